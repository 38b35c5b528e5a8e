using UnityEngine;

/// <summary>
/// The cameras of a track or menu scene under the camera manager: the main camera (tagged
/// MainCamera) with its fade plane, the rear-view mirror and the mini-map.
/// </summary>
public static class CameraRig
{
	public static GI_RaceCameraManager Build()
	{
		GI_RaceCameraManager manager = new GameObject("Race Camera Manager").AddComponent<GI_RaceCameraManager>();
		// After the chase shot: beside the front wheel, ahead looking back, high behind.
		manager.ShotOffsets.Add(new Vector3(5f, 1.5f, 3f));
		manager.ShotOffsets.Add(new Vector3(0f, 1.5f, 10f));
		manager.ShotOffsets.Add(new Vector3(-6f, 12f, -18f));

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		manager.MainCamera = mainCamera.AddComponent<Camera>();

		GameObject fade = new GameObject("Screen Fade");
		fade.transform.parent = mainCamera.transform;
		fade.transform.localPosition = new Vector3(0f, 0f, 0.5f);
		manager.ScreenFadeRenderer = fade.AddComponent<MeshRenderer>();
		manager.ScreenFadeRenderer.material = new Material(Shader.Find("Unlit/Transparent"));

		manager.MirrorCamera = new GameObject("Mirror Camera").AddComponent<Camera>();
		manager.MirrorCamera.rect = new Rect(0.35f, 0.85f, 0.3f, 0.12f);

		manager.MiniMapCamera = new GameObject("Mini-Map Camera").AddComponent<Camera>();
		manager.MiniMapCamera.rect = new Rect(0.8f, 0.05f, 0.18f, 0.3f);

		return manager;
	}
}
