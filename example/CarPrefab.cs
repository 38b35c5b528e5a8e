using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cars, kept as prefabs under the inactive holder: one per team, each quicker in one way
/// (pull, grip, top speed) and slower in another. Every car has the same wheelbase and steering
/// lock, so a steering value drives the same circle in each.
/// </summary>
public static class CarPrefab
{
	public static List<GameObject> BuildAll(Transform holder)
	{
		List<GameObject> cars = new List<GameObject>();
		cars.Add(Build(holder, "Red Car", Color.red, 50f, 10f, 26f));
		cars.Add(Build(holder, "Blue Car", Color.blue, 56f, 8.5f, 30f));
		cars.Add(Build(holder, "Green Car", Color.green, 62f, 7f, 34f));
		return cars;
	}

	/// <summary>
	/// The car root, on the "Car" layer, holds the Rigidbody, Car, CrashController and
	/// SoundController; the child "Body" its box collider on the "Car" layer; the child "Mini Map
	/// Token" its token on the mini map; the child "Interior Info Panel" the in-car gauges.
	/// </summary>
	static GameObject Build(Transform holder, string name, Color colour, float topSpeed, float acceleration, float grip)
	{
		GameObject root = new GameObject(name);
		root.layer = LayerMask.NameToLayer("Car");
		root.transform.parent = holder;
		root.AddComponent<Rigidbody>();
		Car car = root.AddComponent<Car>();
		car.TopSpeed = topSpeed;
		car.Acceleration = acceleration;
		car.Grip = grip;
		root.AddComponent<CrashController>();
		root.AddComponent<SoundController>();

		GameObject body = Child(root.transform, "Body", Vector3.zero);
		body.layer = LayerMask.NameToLayer("Car");
		BoxCollider box = body.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.7f, 0f);
		box.size = new Vector3(2f, 1.4f, 4.6f);

		GameObject token = Child(root.transform, "Mini Map Token", new Vector3(0f, 50f, 0f));
		Renderer tokenRenderer = token.AddComponent<MeshRenderer>();
		GI_MiniMapToken miniMapToken = token.AddComponent<GI_MiniMapToken>();
		miniMapToken.FocusMaterial = new Material(Shader.Find("Unlit/Color"));
		miniMapToken.FocusMaterial.SetColor("_Color", Color.yellow);
		miniMapToken.NonFocusMaterial = new Material(Shader.Find("Unlit/Color"));
		miniMapToken.NonFocusMaterial.SetColor("_Color", colour);
		tokenRenderer.sharedMaterial = miniMapToken.NonFocusMaterial;

		GameObject panelObject = Child(root.transform, "Interior Info Panel", new Vector3(0f, 1f, 0.5f));
		GI_InteriorInfoPanel panel = panelObject.AddComponent<GI_InteriorInfoPanel>();
		panel.SpeedNeedle = Child(panelObject.transform, "Speed Needle", new Vector3(-0.2f, 0f, 0f)).transform;
		panel.RPMNeedle = Child(panelObject.transform, "RPM Needle", new Vector3(0.2f, 0f, 0f)).transform;
		panel.SpeedNeedleRotateRange = new Vector2(0f, 270f);
		panel.RPMNeedleRotateRange = new Vector2(0f, 270f);
		panel.SpeedText = Child(panelObject.transform, "Speed", new Vector3(-0.2f, -0.1f, 0f)).AddComponent<Text>();
		panel.RPMText = Child(panelObject.transform, "RPM", new Vector3(0.2f, -0.1f, 0f)).AddComponent<Text>();
		panel.DistanceText = Child(panelObject.transform, "Distance", new Vector3(0f, -0.2f, 0f)).AddComponent<Text>();

		return root;
	}

	static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = localPosition;
		return child;
	}
}
