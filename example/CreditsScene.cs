using UnityEngine;

/// <summary>
/// Closing Credits: a track in cinematic mode behind the credit roll, which quits at its end.
/// </summary>
public static class CreditsScene
{
	public static void Build()
	{
		TrackScene.BuildTrack();
		// The camera manager wakes before the credits, which take its fade in their Awake.
		CameraRig.Build();

		GameObject credits = new GameObject("Closing Credits");
		credits.AddComponent<GI_SceneManager_ClosingCredits>();
		credits.AddComponent<GI_ClosingCredits>();
	}
}
