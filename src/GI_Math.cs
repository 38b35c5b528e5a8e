using UnityEngine;

/// <summary>
/// Small maths helpers shared by the drivers, triggers and track interfaces.
/// </summary>
public static class GI_Math
{
	/// <summary>
	/// Metres per second to miles per hour.
	/// </summary>
	public const float MPSTOMPH = 2.2369363f;

	/// <summary>
	/// The rotation's local right, up and forward axes in world space.
	/// </summary>
	public static void LocalAxisFromQuaternion(Quaternion rot, out Vector3 right, out Vector3 up, out Vector3 look)
	{
		right = rot * Vector3.right;
		up = rot * Vector3.up;
		look = rot * Vector3.forward;
	}

	/// <summary>
	/// Two spheres moving in straight lines over one time unit, A from a0 to a1 and B from b0 to b1.
	/// Answers whether their paths meet; u0 is the time they first touch and u1 the time they part,
	/// both along the whole lines (so u0 can be negative or past 1). Spheres that already overlap
	/// give u0 = u1 = 0.
	/// </summary>
	public static bool SphereSweepSphere(float ra, Vector3 a0, Vector3 a1, float rb, Vector3 b0, Vector3 b1, ref float u0, ref float u1)
	{
		Vector3 va = a1 - a0;
		Vector3 vb = b1 - b0;
		Vector3 ab = b0 - a0;
		Vector3 vab = vb - va;
		float rab = ra + rb;

		float c = Vector3.Dot(ab, ab) - rab * rab;
		if (c <= 0f)
		{
			u0 = 0f;
			u1 = 0f;
			return true;
		}

		// |ab + vab * u| = rab gives a * u^2 + b * u + c = 0; with no relative motion they never meet.
		float a = Vector3.Dot(vab, vab);
		float b = 2f * Vector3.Dot(vab, ab);
		float q = b * b - 4f * a * c;
		if (a <= 0f || q < 0f)
		{
			return false;
		}

		float sq = Mathf.Sqrt(q);
		u0 = (-b - sq) / (2f * a);
		u1 = (-b + sq) / (2f * a);
		return true;
	}
}
