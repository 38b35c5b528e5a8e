using UnityEngine;

/// <summary>
/// The track every track scene and menu shows: a ring of interfaces round a circle, driven
/// clockwise seen from above (so always turning right), three race lines, a single-file grid on the
/// middle line just behind the start line (interface 0), the dressing, and one of each zone where
/// the cars pass. A car on the middle line held at a steering value of atan(WheelBase / Radius) /
/// MaxSteerAngle (in radians; about 0.0318 for the example's cars) drives round it.
/// </summary>
public static class TrackScene
{
	const int InterfaceCount = 36;
	const float Radius = 150f;
	const float Width = 20f;
	const float LineSpeed = 110f;
	const int GridSlots = 8;

	/// <summary>
	/// A race track scene: the track, the cameras and the race GUI.
	/// </summary>
	public static void BuildRace()
	{
		BuildTrack();
		CameraRig.Build();
		RaceHud.Build();
	}

	/// <summary>
	/// The fallback scene: the track in cinematic mode.
	/// </summary>
	public static void BuildDefault()
	{
		BuildTrack();
		CameraRig.Build();
		new GameObject("Scene Manager").AddComponent<GI_SceneManager_Default>();
	}

	/// <summary>
	/// The track manager comes first, so that the dressing finds it when it wakes.
	/// </summary>
	public static void BuildTrack()
	{
		GI_RaceTrackManager manager = new GameObject("Track Manager").AddComponent<GI_RaceTrackManager>();

		float spacing = 2f * Mathf.PI * Radius / InterfaceCount;
		for (int i = 0; i < InterfaceCount; i++)
		{
			float angle = i * 360f / InterfaceCount;
			GI_RaceTrackManager_TrackInterface ti = new GI_RaceTrackManager_TrackInterface(RingPoint(angle, Radius), Quaternion.Euler(0f, angle, 0f), Width, LayerMask.GetMask("Road"));
			// The constructor builds the walls before it knows the right axis; setting the rotation
			// builds them again.
			ti.SetRotation(Quaternion.Euler(0f, angle, 0f));
			ti.SetRadius(spacing);
			for (int line = 0; line < 3; line++)
			{
				ti.AddRaceLineNode(null);
				ti.RecalculateRaceLineNode(line, 0.25f + 0.25f * line);
				ti.GetRaceLineNode(line).speed = LineSpeed;
			}
			manager.TrackInterfaces.Add(ti);
		}

		for (int i = 0; i < GridSlots; i++)
		{
			float angle = -(6f + 8f * i) / Radius * Mathf.Rad2Deg;
			GameObject slot = new GameObject("Grid Slot " + (i + 1));
			slot.transform.position = RingPoint(angle, Radius);
			slot.transform.rotation = Quaternion.Euler(0f, angle, 0f);
			manager.StartingGrid.Add(new GI_RaceTrackManager_StartingGridReference(slot, 1));
		}

		GameObject road = Dressing("Road", RingPoint(0f, Radius), Color.gray);
		road.layer = LayerMask.NameToLayer("Road");
		GI_RaceTrackManager_TrackSurfaceModifier surface = new GI_RaceTrackManager_TrackSurfaceModifier();
		surface.surfaceMaterial = road.GetComponent<Renderer>().sharedMaterial;
		// The inspector's values: the road grey by a dry day, 0.3 wet, 0.2 at night, 0.1 wet at night,
		// wetness 0.8 when wet, normal strength 1; the grandstand 0.2 grey at night.
		surface.Update(GI_RaceTrackManager_Weather.Dry, GI_RaceTrackManager_TimeOfDay.Day,
			Color.gray, new Color(0.3f, 0.3f, 0.3f), 0f, 0.8f, 1f, 1f,
			new Color(0.2f, 0.2f, 0.2f), new Color(0.1f, 0.1f, 0.1f), 0f, 0.8f, 1f, 1f);
		manager.SurfaceModifiers.Add(surface);

		Dressing("Grandstand", RingPoint(10f, Radius + 25f), Color.white).AddComponent<DayNightMaterialManager>().albedoColorNight = new Color(0.2f, 0.2f, 0.2f);
		Lamps lamp = Dressing("Lamp", RingPoint(20f, Radius + 12f), Color.white).AddComponent<Lamps>();
		lamp.LampColor = Color.yellow;
		TreeDayNightAdjuster tree = Dressing("Tree", RingPoint(45f, Radius - 20f), Color.green).AddComponent<TreeDayNightAdjuster>();
		tree.DaytimeColor = Color.green;
		tree.NightimeColor = Color.black;

		RenderSettings.skybox = new Material(Shader.Find("Skybox/Cubemap"));
		new GameObject("Sky").AddComponent<RotatingSky>().InitialSpeed = 0.5f;
		SceneSound crowd = new GameObject("Crowd").AddComponent<SceneSound>();
		crowd.transform.position = RingPoint(10f, Radius + 25f);
		crowd.SoundName = "Crowd";
		crowd.Attenuation = AudioRolloffMode.Linear;
		GameObject terrain = new GameObject("Terrain");
		terrain.AddComponent<Terrain>();
		TerrainLOD terrainLOD = terrain.AddComponent<TerrainLOD>();
		terrainLOD.MaxVegetationDistance = 250f;
		terrainLOD.MaxVegetationDensity = 1f;

		// The grid zone covers the whole grid; the others lie across the track a little further on
		// each, the hand-brake zone over the outer line only.
		StartingGridController grid = Zone<StartingGridController>("Starting Grid Zone", new Vector3(-144f, 1f, -32f), new Vector3(24f, 10f, 70f));
		grid.DestructionTime = 20f;
		Zone<TrafficDiffuseZone>("Traffic Diffuse Zone", RingPoint(90f, Radius), new Vector3(12f, 10f, 12f));
		Zone<TimedTrafficDiffuseZone>("Timed Traffic Diffuse Zone", RingPoint(120f, Radius), new Vector3(12f, 10f, 12f)).DestructionInSeconds = 60f;
		Zone<NoRecoveryOverrideZone>("No Recovery Zone", RingPoint(150f, Radius), new Vector3(12f, 10f, 12f));
		Zone<PlayerTractionHelperZone>("Traction Helper Zone", RingPoint(180f, Radius), new Vector3(12f, 10f, 12f)).StiffnessOverride = 2f;
		Zone<TimedSensitivityOverrideZone>("Timed Sensitivity Zone", RingPoint(210f, Radius), new Vector3(12f, 10f, 12f)).DestructionInSeconds = 60f;
		Zone<TimedTargetSpeedOverride>("Timed Target Speed Zone", RingPoint(240f, Radius), new Vector3(12f, 10f, 12f)).DestructionInSeconds = 60f;
		Zone<HandBrakeZone>("Hand Brake Zone", RingPoint(270f, Radius + 6.5f), new Vector3(12f, 10f, 7f));

		// At each quarter of the ring, where a box lines up with the track: kerbs on both edges and
		// barriers a little beyond them. The outer barriers close into a square round the whole
		// ring, so a car that runs wide meets one wherever it leaves the track.
		int barrierLayer = LayerMask.NameToLayer("Track Barriers");
		int kerbLayer = LayerMask.NameToLayer("Kerb");
		for (int quarter = 0; quarter < 4; quarter++)
		{
			float angle = quarter * 90f;
			bool alongZ = (quarter % 2 == 0);
			Box("Outer Barrier", RingPoint(angle, Radius + Width / 2f + 2f), Across(alongZ, 1f, 2f, 2f * (Radius + Width / 2f + 3f))).gameObject.layer = barrierLayer;
			Box("Inner Barrier", RingPoint(angle, Radius - Width / 2f - 2f), Across(alongZ, 1f, 2f, 30f)).gameObject.layer = barrierLayer;
			Box("Outer Kerb", RingPoint(angle, Radius + Width / 2f - 0.5f), Across(alongZ, 1f, 0.2f, 20f)).gameObject.layer = kerbLayer;
			Box("Inner Kerb", RingPoint(angle, Radius - Width / 2f + 0.5f), Across(alongZ, 1f, 0.2f, 20f)).gameObject.layer = kerbLayer;
		}
	}

	// A box's size across the track, up and along it, where the track runs along z or along x.
	static Vector3 Across(bool alongZ, float across, float height, float along)
	{
		return alongZ ? new Vector3(across, height, along) : new Vector3(along, height, across);
	}

	/// <summary>
	/// The point at an angle (degrees, clockwise from the start line) round the ring at a radius:
	/// the start line lies at (-radius, 0, 0), and the track runs towards +z from there.
	/// </summary>
	static Vector3 RingPoint(float angle, float radius)
	{
		float a = angle * Mathf.Deg2Rad;
		return new Vector3(-radius * Mathf.Cos(a), 0f, radius * Mathf.Sin(a));
	}

	static GameObject Dressing(string name, Vector3 position, Color colour)
	{
		GameObject dressing = new GameObject(name);
		dressing.transform.position = position;
		Material material = new Material(Shader.Find("Standard"));
		material.SetColor("_Color", colour);
		dressing.AddComponent<MeshRenderer>().sharedMaterial = material;
		return dressing;
	}

	static T Zone<T>(string name, Vector3 position, Vector3 size) where T : MonoBehaviour
	{
		BoxCollider box = Box(name, position, size);
		box.isTrigger = true;
		return box.gameObject.AddComponent<T>();
	}

	static BoxCollider Box(string name, Vector3 position, Vector3 size)
	{
		GameObject boxObject = new GameObject(name);
		boxObject.transform.position = position;
		BoxCollider box = boxObject.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}
}
