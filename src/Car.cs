using UnityEngine;

/// <summary>
/// Unfinished: the public surface only (issue 6 finishes it).
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Car : MonoBehaviour
{
	public bool isSlipping { get { return false; } }

	public void SetCarMode(GI_CarMode mode) { }
	public GI_CarMode GetCarMode() { return GI_CarMode.Live; }
	public GI_RaceDriverController_GearStatus GetGearStatus() { return GI_RaceDriverController_GearStatus.Neutral; }

	public float GetCurrentMPH() { return 0f; }
	public int GetCurrentGear() { return 0; }
	public float GetCurrentRPM() { return 0f; }
	public float GetCurrentThrottle() { return 0f; }
	public float GetTopSpeed() { return 0f; }
	public Vector3 GetVelocity() { return Vector3.zero; }
	public Vector3 GetAngularVelocity() { return Vector3.zero; }
	public Vector3 GetPosition() { return transform.position; }
	public Quaternion GetRotation() { return transform.rotation; }
	public void SetSidewaysStiffnessOverride(float stiffness) { }

	public void ApplyEngineDamage(float damage) { }
	public void ApplyBrakingDamage(float damage) { }
	public void ApplySteeringDamage(float damage) { }
	public void ApplyFrontBodyDamage() { }
	public void ApplyRearBodyDamage() { }
	public void ApplyLeftBodyDamage() { }
	public void ApplyRightBodyDamage() { }
	public void UndoFrontBodyDamage() { }
	public void UndoRearBodyDamage() { }
	public void UndoLeftBodyDamage() { }
	public void UndoRightBodyDamage() { }
	public void GetHealth(out float bumper, out float engine, out float transmission) { bumper = engine = transmission = 100f; }
	public void Stall(float seconds) { }
	public void NoControl(float seconds) { }

	public void SetFocus(bool focus, bool updateMiniMap) { }
	public bool HasFocus() { return false; }

	public int GetReplayStream() { return -1; }
	public void SetStateFromKey(Vector3 position, Vector3 velocity, Vector3 angularVelocity, Quaternion rotation, Vector3 steeringThrottleRPM, bool slipping, bool handBrake, bool snap, bool reSync) { }
	public void SetPausedDeltaTime(float deltaTime) { }
	public SoundController GetSoundController() { return null; }

	public float GetEfficiencyRating() { return 0f; }
	public float GetHandlingRating() { return 0f; }
	public float GetGearRatiosRating() { return 0f; }
}
