/*
 * Serializable record of one track: its scene reference and name, display texts, length, image,
 * best qualifying time and an open flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GI_Track
{
    public UnityEngine.Object Scene;
    public String DisplayName = String.Empty;
    public String Location = String.Empty;
    public String Description = String.Empty;
    public String SceneName = String.Empty;
    public float Length;
    public Texture2D Image;
    public float BestQualifyingTime;
    public bool Open;
}
