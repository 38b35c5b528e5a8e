using UnityEngine;
using System.Collections.Generic;

// Having these here means that it is easy to edit the credits in the inspector.

[System.Serializable]
public class GI_CreditRollItem
{
	public string Title;
	public List<string> Names = new List<string>();
}

[System.Serializable]
public class GI_CreditRoll
{
	/// <summary>
	/// Spacing values for the credits layout; lists start empty so inspector editing never meets
	/// null.
	/// </summary>
	public float InnerVSpace = 50.0f;
	public float OuterVSpace = 200.0f;
	public List<GI_CreditRollItem> Credits = new List<GI_CreditRollItem>();
}
