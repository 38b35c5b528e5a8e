using UnityEngine;

/// <summary>
/// Unfinished: the public surface only (issue 10 finishes it).
/// </summary>
public class MainMenu : MonoBehaviour
{
	public bool showrate;
}
