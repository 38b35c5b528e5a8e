using UnityEngine;

/// <summary>
/// The race screen of a track scene: the race GUI and the crash sparks.
/// </summary>
public static class RaceHud
{
	public static void Build()
	{
		GameObject hud = new GameObject("Race HUD");
		hud.AddComponent<GI_RaceGUIManager>();
		hud.AddComponent<CrashParticleManager>();
	}
}
