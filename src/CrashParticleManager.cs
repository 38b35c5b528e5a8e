using UnityEngine;

/// <summary>
/// Unfinished: the public surface only (issue 10 finishes it).
/// </summary>
public class CrashParticleManager : MonoBehaviour
{
	public static CrashParticleManager Instance;

	public void AddCollision(Vector3 position, float strength) { }
}
