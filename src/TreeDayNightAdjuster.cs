/*
 * Tints this renderer's material between a day and a night colour to follow the race track
 * manager's time of day; it starts on the day colour and writes the colour only when the time of
 * day changes.
 */
using UnityEngine;



public class TreeDayNightAdjuster : MonoBehaviour {

	public Color DaytimeColor;
	public Color NightimeColor;

	private GI_RaceTrackManager TrackManager;
	private Material SurfaceMaterial;
	private GI_RaceTrackManager_TimeOfDay TimeOfDay;

	void Awake() {
		TrackManager = GI_RaceTrackManager.instance;
		SurfaceMaterial = GetComponent<Renderer>().material;

		TimeOfDay = GI_RaceTrackManager_TimeOfDay.Day;
		SurfaceMaterial.SetColor("_Color", DaytimeColor);
	}

	void Update () {
		if(!SurfaceMaterial || !TrackManager)
			return;

		GI_RaceTrackManager_TimeOfDay timeOfDay = TrackManager.timeOfDay;
		if(TimeOfDay != timeOfDay) {
			if( timeOfDay == GI_RaceTrackManager_TimeOfDay.Day) {
				SurfaceMaterial.SetColor("_Color", DaytimeColor);
			} else {
				SurfaceMaterial.SetColor("_Color", NightimeColor);
			}
			TimeOfDay = timeOfDay;
		}
	}

	void OnDestroy() {
		// The tree's own material instance goes with it.
		Destroy(SurfaceMaterial);
	}
}
