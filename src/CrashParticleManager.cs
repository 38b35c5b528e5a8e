using UnityEngine;

/// <summary>
/// Places a burst of sparks where cars crash. Each burst is a GameObject whose children are its
/// sparks; it is destroyed after BurstTime seconds.
/// </summary>
public class CrashParticleManager : MonoBehaviour
{
	public static CrashParticleManager Instance;

	public float BurstTime = 1.5f;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A burst has one spark per 20 strength and is strength / 250 metres across, both scaled by
	/// "Particle Complexity" / 100: a 1000 hit at full complexity gives 50 sparks over 4 metres, at
	/// 50 it gives 25 sparks over 2 metres. No sparks, no burst.
	/// </summary>
	public void AddCollision(Vector3 position, float strength)
	{
		float complexity = PlayerPrefs.GetInt("Particle Complexity", 100) / 100f;
		int sparks = Mathf.RoundToInt(strength / 20f * complexity);

		if (sparks <= 0)
		{
			return;
		}

		GameObject burst = new GameObject("Crash Burst");
		burst.transform.position = position;
		burst.transform.localScale = Vector3.one * (strength / 250f * complexity);

		for (int i = 0; i < sparks; i++)
		{
			GameObject spark = new GameObject("Spark");
			spark.transform.parent = burst.transform;
			spark.transform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0f, 0.5f), Random.Range(-0.5f, 0.5f));
		}

		Destroy(burst, BurstTime);
	}
}
