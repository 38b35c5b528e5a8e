/*
 * Serializable settings for a car's head lights, brake lights, grouped objects and emissive light
 * materials. Each light info keeps its Light reference outside serialization, and the material
 * descriptor derives its colours by scaling one emission colour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CarHeadLightInfo
{
    public LightType Type;
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it; it holds a value only once
    /// assigned through Light.
    /// </summary>
    private Light _Light;
    public Vector3 LocalPosition = Vector3.zero;
    public float SpotAngle = 70;
    public float Range = 22;
    public float DayIntensity = 1;
    public float NightIntensity = 3.5f;
    public Color LightColor = Color.white;
    public Light Light
    {
        get{ return _Light; }
        set{ _Light = value; }
    }
}
[Serializable]
public class CarBrakeLightInfo
{
    public LightType Type = LightType.Point;
    private Light _Light;
    public Vector3 LocalPosition = Vector3.zero;
    /// <summary>
    /// The On and Off pairs describe the two brake states, defaulting to 8 when on and 2 when off.
    /// </summary>
    public float OnIntensity = 8f;
    public float OnRange = 8f;
    public float OffIntensity = 2f;
    public float OffRange = 2f;
    public Color LightColor = Color.red;
    public Light Light
    {
        get{ return _Light; }
        set{ _Light = value; }
    }
}

[Serializable]
public class GameObjectGroup
{
    public List<GameObject> GameObjects = new List<GameObject>();
}
[Serializable]
public class LightMaterialDescriptor
{
    [SerializeField]
    private float _offIntensity;
    [SerializeField]
    private Color _emissionColor = Color.black;
    [SerializeField]
    private float _onIntensity = 0.5f;
    [SerializeField]
    private float _boostIntensity = 5f;
    public Color onColor
    {
        get
        {
            // Multiplying a Color by a float scales all four channels, alpha included, so an
            // emission of (1, 0.5, 0, 1) with the default 0.5 gives (0.5, 0.25, 0, 0.5).
            return _emissionColor * _onIntensity;
        }
    }

    public Color offColor
    {
        get
        {
            return _emissionColor * _offIntensity;
        }
    }

    public Color boostIntensity
    {
        get
        {
            return _emissionColor * _boostIntensity;
        }
    }
}
