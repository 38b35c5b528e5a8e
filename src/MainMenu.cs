using UnityEngine;

/// <summary>
/// The rate dialog the main menu's Quit button asks for. It sits on the menu's object after
/// GI_MainMenuGUIManager, so it draws after the menu and on top of it.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public bool showrate;

	void OnGUI()
	{
		if (!showrate)
		{
			return;
		}

		Matrix4x4 oldMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1920f, Screen.height / 1080f, 1f));

		GUI.Box(new Rect(560f, 300f, 800f, 400f), "Enjoying the game? Please rate it before you go!");

		if (GUI.Button(new Rect(600f, 560f, 220f, 80f), "Rate Now"))
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
		}

		if (GUI.Button(new Rect(850f, 560f, 220f, 80f), "Exit"))
		{
			Application.Quit();
		}

		if (GUI.Button(new Rect(1100f, 560f, 220f, 80f), "Close"))
		{
			showrate = false;
		}

		GUI.matrix = oldMatrix;
	}
}
