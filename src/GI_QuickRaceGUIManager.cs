/*
 * Draws a quick-race overlay with Unity IMGUI, stretched from a 1920x1080 layout, with an optional
 * background and an Exit button that opens the main menu through the game manager singleton;
 * ExecuteInEditMode also runs it in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GI_QuickRaceGUIManager : MonoBehaviour 
{
	public GUISkin MySkin;
	public Texture2D BackgroundTexture;	
	public Texture2D ExitIcon;
	
	void OnGUI()
	{
		ControlFreak2.CFCursor.visible = true;
		
		GUI.skin = MySkin;

		float rx = Screen.width / 1920f;
		// Separate x and y scales stretch the layout to fill the screen.
		float ry = Screen.height / 1080f;
		
		Matrix4x4 oldMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(rx, ry, 1f));

		
		if (BackgroundTexture)
		{
			Rect rect = new Rect(0, 0, 1920, 1080);
			GUI.DrawTexture(rect, BackgroundTexture);
		}
	
		if (GUI.Button(new Rect(1700, 860, 210, 210), new GUIContent("Exit", ExitIcon), "Icon Button" ))
		{
			if (GI_GameManager.instance != null)
			{
				GI_GameManager.instance.ShowMainMenu();
			}
		}
		
		GUI.matrix = oldMat;
	}
}
