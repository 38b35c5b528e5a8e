using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Unfinished: the public surface only (issue 9 finishes it).
/// </summary>
public class GI_RaceCameraManager : MonoBehaviour
{
	public static GI_RaceCameraManager instance;

	public Camera MainCamera;
	public Camera MirrorCamera;
	public Camera MiniMapCamera;

	public void RegisterCameraChangeCallback(Action callback) { }
	public Vector3 GetCurrentCameraPosition() { return Vector3.zero; }
	public float GetScreenFade() { return 0f; }
	public void SetScreenFade(float fade) { }
	public void SetViewportRect(Rect rect) { }
	public void UpdateMirrorQuality() { }
	public void UpdateMiniMapQuality() { }
}
