/*
 * Builds the objects of the career scenes and the screens around them, with public builders called
 * from the scene registry and four helpers. MainCamera makes a tagged camera at a given pose.
 * Holder makes an inactive parent for prefabs. Box makes a rendered box with a collider, and Text
 * makes a text mesh. Each builder adds a scene manager or GUI component and fills its fields with
 * the objects it has just made, so an object must be created before any field or Find that refers
 * to it. Photo textures come from GameData's photo names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The career's scenes, the quick race picker, the profile screen, the replay archive and the
/// controller warning: each scene manager and GUI with the objects it looks up, named as it looks
/// them up. Prefabs a scene instantiates are kept under an inactive holder of that scene.
/// </summary>
public static class CareerScenes
{
	public static void BuildProfile()
	{
		// The profile screen opens in load-or-create mode, and its scene manager and GUI share one
		// object. The podium is only placed at the origin and has no component of its own.
		GameObject profile = new GameObject("Profile");
		profile.AddComponent<GI_SceneManager_Profile>();
		GI_ProfileGUIManager gui = profile.AddComponent<GI_ProfileGUIManager>();
		gui.DisplayMode = GI_GUIProfileDisplayMode.LoadCreateProfile;
		gui.MySkin = new GUISkin();
		gui.StatsBarTexture = new Texture2D(266, 22);
		gui.InsetCamera = new GameObject("Inset Camera").AddComponent<Camera>();
		new GameObject("Podium").transform.position = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// The camera looks down -z, so its right is -x: the photos run along -x, three to a bank of
	/// 270.88 (the picker's fixed bank width), each bank centred on the camera that shows it.
	/// </summary>
	public static void BuildQuickRace()
	{
		Transform camera = MainCamera(new Vector3(0f, 0f, 53.7f), Quaternion.Euler(0f, 180f, 0f));

		// The photo prefab sits under the inactive holder, so the template itself is not shown,
		// and its Locked overlay also starts hidden.
		GameObject holder = Holder();
		GameObject photo = Box("Photo", holder.transform, Vector3.zero, new Vector3(50f, 35f, 1f));
		TextMesh overlay = Text("Overlay Text", photo.transform, new Vector3(0f, 0f, -1f), "Locked");
		overlay.gameObject.SetActive(false);

		GameObject picker = new GameObject("Quick Race");
		GI_QuickRaceGUIManager gui = picker.AddComponent<GI_QuickRaceGUIManager>();
		gui.MySkin = new GUISkin();
		gui.ExitIcon = new Texture2D(210, 210);
		GI_SceneManager_QuickRace manager = picker.AddComponent<GI_SceneManager_QuickRace>();
		manager.PhotoPrefab = photo;
		manager.PhotoTextures = TrackPhotos();
		manager.PhotoSpacing = new Vector3(-57.5f, 0f, 0f);
		// This is the extra step between banks. Three photo steps of -57.5 give -172.5, and
		// -270.88 + 172.5 = -98.38, so three photo steps plus this one add up to -270.88.
		manager.GroupSpacing = new Vector3(-270.88f + 3 * 57.5f, 0f, 0f);
		manager.CameraTransform = camera;
		manager.Curve = new AnimationCurve();
		// These texts and the two buttons are children of the camera at local z 140, in front of
		// the lens, so they stay fixed in view wherever the camera is moved.
		manager.ShowingRacesText = Text("Showing Races Text", camera, new Vector3(0f, 60f, 140f), string.Empty);
		manager.SelectARaceText = Text("Select A Race Text", camera, new Vector3(0f, 50f, 140f), "Select A Race");
		manager.NextButtonObject = Box("Next Button", camera, new Vector3(100f, -60f, 140f), new Vector3(20f, 20f, 1f));
		manager.PrevButtonObject = Box("Prev Button", camera, new Vector3(-100f, -60f, 140f), new Vector3(20f, 20f, 1f));
		// The materials are read back from the button renderers, so the manager holds the
		// instances those buttons draw with. Each button has its own material from Box, so
		// changing one leaves the other alone.
		manager.NextButtonMaterial = manager.NextButtonObject.GetComponent<Renderer>().material;
		manager.PrevButtonMaterial = manager.PrevButtonObject.GetComponent<Renderer>().material;
	}

	public static void BuildNextStage()
	{
		GameObject stage = new GameObject("Next Stage");
		stage.AddComponent<GI_SceneManager_NextStage>();
		// Between stages, the results GUI shows qualifying times.
		ResultsGUI(stage, GI_GUIResultsDisplayMode.QualifyingTimes);
	}

	public static void BuildResults(GI_GUIResultsDisplayMode mode)
	{
		GameObject results = new GameObject("Results");
		results.AddComponent<GI_SceneManager_Results>();
		ResultsGUI(results, mode);
	}

	static void ResultsGUI(GameObject owner, GI_GUIResultsDisplayMode mode)
	{
		// Shared by the next-stage and results scenes. The mode alone picks which table the GUI
		// shows, and the caller adds the scene manager.
		GI_ResultsGUIManager gui = owner.AddComponent<GI_ResultsGUIManager>();
		gui.DisplayMode = mode;
		gui.MySkin = new GUISkin();
	}

	/// <summary>
	/// A cork board with six photos on each side, the cups, and seven camera waypoints (the scene
	/// manager turns pages on 1, 2, 3 and 6).
	/// </summary>
	public static void BuildTournamentWinner()
	{
		// The camera starts at the position of the first waypoint, (0, -40, -60), so the route
		// begins without a jump.
		Transform camera = MainCamera(new Vector3(0f, -40f, -60f), Quaternion.identity);

		GameObject winner = new GameObject("Tournament Winner");
		GI_CameraWaypointAnimator cwa = winner.AddComponent<GI_CameraWaypointAnimator>();
		cwa.CameraTransform = camera;
		// From the overview to the board (1), close up for the stamps (2, 3), back to the cup, and
		// the board again to turn it (6). The creep from 2 to 3 lasts while a page of six is stamped.
		Vector3[] route = { new Vector3(0f, -40f, -60f), new Vector3(-40f, -40f, -35f), new Vector3(-40f, -40f, -20f), new Vector3(-40f, -40f, -19f),
			new Vector3(-20f, -45f, -40f), new Vector3(0f, -50f, -5f), new Vector3(-40f, -40f, -45f) };
		for (int i = 0; i < route.Length; i++)
		{
			GI_CameraWaypointAnimator_Waypoint waypoint = new GI_CameraWaypointAnimator_Waypoint();
			waypoint.Waypoint = new GameObject("Waypoint " + i).transform;
			waypoint.Waypoint.position = route[i];
			waypoint.Curve = new AnimationCurve();
			// Only waypoint 3 gets 0.1, a fifth of the 0.5 that every other waypoint uses.
			waypoint.MoveSpeed = (i == 3) ? 0.1f : 0.5f;
			cwa.Waypoints.Add(waypoint);
		}

		GI_SceneManager_TournamentWinner manager = winner.AddComponent<GI_SceneManager_TournamentWinner>();
		manager.TrackPhotos = TrackPhotos();
		manager.LeftCorkBoard = new GameObject("Left Cork Board").transform;
		manager.LeftCorkBoard.position = new Vector3(-40f, -40f, 0f);
		for (int side = 0; side < 2; side++)
		{
			// Side 0 is the front face at local z -1 and side 1 the back at +1. Headers, photos
			// and their overlays all take the z of their side.
			float z = (side == 0) ? -1f : 1f;
			manager.LeftCorkBoardHeaderText.Add(Text("Cork Board Header " + (side + 1), manager.LeftCorkBoard, new Vector3(0f, 20f, z), string.Empty));
			for (int i = 0; i < 6; i++)
			{
				// There are three columns and two rows per side: i % 3 picks an x of -15, 0 or 15,
				// and i / 3 picks a y of 8 or -8. For example, i = 4 on side 1 lands at (0, -8, 1)
				// and is named Photograph 11. Photographs holds the front six, then the back six.
				GameObject photo = Box("Photograph " + (side * 6 + i + 1), manager.LeftCorkBoard, new Vector3(-15f + 15f * (i % 3), 8f - 16f * (i / 3), z), new Vector3(12f, 9f, 0.2f));
				// The overlay is offset by z again from its photo, so it sits in front of the
				// photo on that side.
				Text("Photo Overlay Text", photo.transform, new Vector3(0f, 0f, z), string.Empty);
				manager.Photographs.Add(photo);
			}
		}

		GameObject holder = Holder();
		// The trophies are kept in the order gold, silver, bronze under an inactive holder, as
		// prefabs for the manager.
		foreach (string cup in new string[] { "Trophy Gold", "Trophy Silver", "Trophy Bronze" })
		{
			manager.Trophies.Add(Box(cup, holder.transform, Vector3.zero, new Vector3(3f, 6f, 3f)));
		}

		// A null parent puts these texts at the scene root, where the local position is the world
		// position.
		manager.HeaderTextTransform = Text("Header Text", null, new Vector3(0f, -20f, 0f), string.Empty).transform;
		manager.FooterTextTransform = Text("Footer Text", null, new Vector3(0f, -60f, 0f), string.Empty).transform;
		manager.TournamentName = Text("Tournament Name", null, new Vector3(40f, -35f, 0f), string.Empty);
		manager.Trophy = Text("Trophy", null, new Vector3(40f, -40f, 0f), string.Empty);
		manager.Recipient = Text("Recipient", null, new Vector3(40f, -45f, 0f), string.Empty);
	}

	public static void BuildNextTournament()
	{
		// Placed on -z with no rotation, the camera looks along +z towards the texts near the
		// origin.
		MainCamera(new Vector3(0f, 0f, -20f), Quaternion.identity);

		GI_SceneManager_NextTournament manager = new GameObject("Next Tournament").AddComponent<GI_SceneManager_NextTournament>();
		// Each animated text comes with its own curve and speed. The press-any-key text is handed
		// over as a whole object.
		manager.NextTournamentText = Text("Next Tournament Text", null, new Vector3(0f, 2f, 0f), "Next Tournament").transform;
		manager.NextTournamentAnimCurve = new AnimationCurve();
		manager.NextTournamentAnimSpeed = 1f;
		manager.TournamentNameText = Text("Tournament Name Text", null, new Vector3(0f, 0f, 0f), string.Empty).transform;
		manager.TournamentNameAnimCurve = new AnimationCurve();
		manager.TournamentNameAnimSpeed = 1f;
		manager.PressAnyKeyObject = Text("Press Any Key", null, new Vector3(0f, -3f, 0f), "Press Any Key").gameObject;
	}

	/// <summary>
	/// The master pillar (its cups and certificate hidden until the season's result shows one) and
	/// a pillar prefab with its three waypoints, texts, cups, certificate and question mark.
	/// </summary>
	public static void BuildTrophyRoom()
	{
		Transform camera = MainCamera(new Vector3(0f, 10f, -60f), Quaternion.identity);

		GameObject room = new GameObject("Trophy Room");
		// The waypoint animator gets only the camera; no waypoints are added to it here.
		room.AddComponent<GI_CameraWaypointAnimator>().CameraTransform = camera;
		GI_SceneManager_TrophyRoom manager = room.AddComponent<GI_SceneManager_TrophyRoom>();
		manager.SeasonStatus = Text("Season Status", null, new Vector3(0f, 30f, 0f), string.Empty);

		manager.MasterPillar = Box("Master Pillar", null, Vector3.zero, new Vector3(10f, 20f, 10f));
		Text("Dynamic Text", manager.MasterPillar.transform, new Vector3(0f, 12f, -6f), string.Empty);
		foreach (string name in new string[] { "Question Mark", "Trophy Gold", "Trophy Silver", "Trophy Bronze", "Certificate" })
		{
			// Every piece takes the same local spot, 13 up, so whichever one is shown appears in
			// the same place.
			Box(name, manager.MasterPillar.transform, new Vector3(0f, 13f, 0f), new Vector3(3f, 6f, 3f)).SetActive(false);
		}
		// Transform.Find searches the pillar's direct children by name, so this line must come
		// after the loop that creates Certificate. The text then hides and shows with the
		// certificate.
		Text("Dynamic Text", manager.MasterPillar.transform.Find("Certificate"), new Vector3(0f, 0f, -2f), string.Empty);

		// The prefab pillar is active under an inactive holder, and unlike the master's pieces,
		// its own pieces are left active.
		GameObject pillar = Box("Trophy Pillar", Holder().transform, Vector3.zero, new Vector3(8f, 16f, 8f));
		for (int i = 1; i <= 3; i++)
		{
			Transform waypoint = new GameObject("Waypoint " + i).transform;
			waypoint.parent = pillar.transform;
			// The waypoints step towards the pillar, all 10 up: i = 1 gives local z -30, i = 2
			// gives -20 and i = 3 gives -10.
			waypoint.localPosition = new Vector3(0f, 10f, -10f * (4 - i));
		}
		Text("Dynamic Text 1", pillar.transform, new Vector3(0f, 10f, -5f), string.Empty);
		Text("Dynamic Text 2", pillar.transform, new Vector3(0f, 9f, -5f), string.Empty);
		foreach (string name in new string[] { "Question Mark", "Trophy Gold", "Trophy Silver", "Trophy Bronze", "Certificate" })
		{
			Box(name, pillar.transform, new Vector3(0f, 11f, 0f), new Vector3(3f, 6f, 3f));
		}
		Text("Dynamic Text", pillar.transform.Find("Certificate"), new Vector3(0f, 0f, -2f), string.Empty);
		manager.TrophyPillarPrefabs.Add(pillar);

		// The final waypoint is a root object, so (0, 15, -40) is its world position.
		manager.FinalWaypointTransform = new GameObject("Final Waypoint").transform;
		manager.FinalWaypointTransform.position = new Vector3(0f, 15f, -40f);
	}

	public static void BuildControllerWarning()
	{
		MainCamera(new Vector3(0f, 0f, -10f), Quaternion.identity);
		// The warning text is a plain root object; the manager only receives the fade material.
		Text("Controller Warning Text", null, Vector3.zero, "A controller or a wheel is recommended");
		GI_SceneManager_ControllerWarning manager = new GameObject("Controller Warning").AddComponent<GI_SceneManager_ControllerWarning>();
		manager.FadeOutMaterial = new Material(Shader.Find("Unlit/Transparent"));
	}

	public static void BuildReplayArchive()
	{
		// This builder creates no camera and no scene manager, only the archive GUI with its skin
		// and exit icon.
		GI_ReplayArchiveGUIManager gui = new GameObject("Replay Archive").AddComponent<GI_ReplayArchiveGUIManager>();
		gui.GUISkin = new GUISkin();
		gui.ExitIcon = new Texture2D(230, 200);
	}

	static List<Texture2D> TrackPhotos()
	{
		// Each call builds a new list of new textures, one per entry of GameData.TrackPhotoNames,
		// in that order and named after it. The quick race and tournament winner scenes therefore
		// never share texture objects.
		List<Texture2D> photos = new List<Texture2D>();
		foreach (string name in GameData.TrackPhotoNames)
		{
			Texture2D photo = new Texture2D(1024, 512);
			photo.name = name;
			photos.Add(photo);
		}
		return photos;
	}

	static Transform MainCamera(Vector3 position, Quaternion rotation)
	{
		GameObject camera = new GameObject("Main Camera");
		// The MainCamera tag is what Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = position;
		camera.transform.rotation = rotation;
		return camera.transform;
	}

	/// <summary>
	/// Keeps a scene's prefabs out of play; gone with the scene.
	/// </summary>
	static GameObject Holder()
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return holder;
	}

	/// <summary>
	/// A box that is seen and can be pointed at: renderer with its own material, and a collider.
	/// </summary>
	static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject box = new GameObject(name);
		// A null parent leaves the box at the root, where the local position equals the world
		// position. The rotation is reset to match the parent.
		box.transform.parent = parent;
		box.transform.localPosition = localPosition;
		box.transform.localRotation = Quaternion.identity;
		// Each box gets a new material of its own, so a change to one box's colour does not reach
		// another.
		box.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		// Only the collider's size is set. Its centre stays at the object's origin, so the box is
		// centred on the given position.
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	static TextMesh Text(string name, Transform parent, Vector3 localPosition, string text)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		// Placement works as in Box, but this adds a text mesh with no collider or material.
		// Callers pass an empty string where the text is left to be set later.
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}
}
