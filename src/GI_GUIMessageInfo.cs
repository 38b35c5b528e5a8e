/*
 * Plain holder pairing a race driver controller with a message and a duration.
 */
using UnityEngine;

public class GI_GUIMessageInfo
{
	public GI_RaceDriverAbstractController TheController;
	public string TheMessage;
	public float TheDuration;
}
