using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unfinished: the public surface only (issue 10 finishes it).
/// </summary>
public class GI_RaceGUIManager : MonoBehaviour
{
	public static GI_RaceGUIManager instance;

	public GUISkin MySkin;

	public void EnqueueMessage(GI_GUIMessageInfo info, GI_GUIMessagePriority priority) { }
	public void SetControllerMessageOverride(string message) { }
	public void RegisterInteriorInfoPanel(GI_InteriorInfoPanel panel) { }
	public void UnregisterInteriorInfoPanel(GI_InteriorInfoPanel panel) { }
}
