using System.Collections.Generic;
using UnityEngine;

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
	/// The car root holds the Rigidbody, Car, CrashController and SoundController; the child "Body"
	/// its box collider on the "Car" layer; the child "Mini Map Token" its token on the mini map.
	/// </summary>
	static GameObject Build(Transform holder, string name, Color colour, float topSpeed, float acceleration, float grip)
	{
		GameObject root = new GameObject(name);
		root.transform.parent = holder;
		root.AddComponent<Rigidbody>();
		Car car = root.AddComponent<Car>();
		car.TopSpeed = topSpeed;
		car.Acceleration = acceleration;
		car.Grip = grip;
		root.AddComponent<CrashController>();
		root.AddComponent<SoundController>();

		GameObject body = new GameObject("Body");
		body.layer = LayerMask.NameToLayer("Car");
		body.transform.parent = root.transform;
		body.transform.localPosition = Vector3.zero;
		BoxCollider box = body.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.7f, 0f);
		box.size = new Vector3(2f, 1.4f, 4.6f);

		GameObject token = new GameObject("Mini Map Token");
		token.transform.parent = root.transform;
		token.transform.localPosition = new Vector3(0f, 50f, 0f);
		Renderer tokenRenderer = token.AddComponent<MeshRenderer>();
		GI_MiniMapToken miniMapToken = token.AddComponent<GI_MiniMapToken>();
		miniMapToken.FocusMaterial = new Material(Shader.Find("Unlit/Color"));
		miniMapToken.FocusMaterial.SetColor("_Color", Color.yellow);
		miniMapToken.NonFocusMaterial = new Material(Shader.Find("Unlit/Color"));
		miniMapToken.NonFocusMaterial.SetColor("_Color", colour);
		tokenRenderer.sharedMaterial = miniMapToken.NonFocusMaterial;

		return root;
	}
}
