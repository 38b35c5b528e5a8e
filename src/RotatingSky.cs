/*
 * Turns the scene's skybox by writing its _Rotation each frame, at a speed that ramps linearly
 * from InitialSpeed to FinalSpeed over RampTime seconds after Start and then holds.
 */
using UnityEngine;

public class RotatingSky : MonoBehaviour {
	private Material skyMaterial;
	public float InitialSpeed;
	public float FinalSpeed = 2.5f;
	public float RampTime = 20.0f;
	public float InitialRotation = 0;
	public float speed;

	private float _angle = 0;
	private float _startTime = 0.0f;
	private float _endTime = 0.0f;

	void Start () {
		_startTime = Time.time;
		_endTime = _startTime + RampTime;
	}

	void Update () {
		if (skyMaterial == null) {
			skyMaterial = UnityEngine.RenderSettings.skybox;
			if(skyMaterial == null) return;
			_angle = InitialRotation;
		}
		// Ten seconds into a 20-second ramp gives shift 0.5, the midpoint speed; past the end it
		// stays 1.
		float shift = Mathf.Clamp01(Mathf.InverseLerp(_startTime, _endTime, Time.time));
		speed = Mathf.Lerp(InitialSpeed, FinalSpeed, shift);
		_angle += speed * Time.deltaTime;
		if (_angle > 360) _angle -= 360;
		else if (_angle < 0) _angle += 360;
		skyMaterial.SetFloat("_Rotation", _angle);
	}
}
