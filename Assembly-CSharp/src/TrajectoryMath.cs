using UnityEngine;

// Positions along a straight or arched flight from start to end; t runs from 0 to 1.
public static class TrajectoryMath
{
	public static Vector3 MathLerpPos(Vector3 start, Vector3 end, float t)
	{
		t = Mathf.Clamp01(t);
		return start + (end - start) * t;
	}

	// Arc that rises by height at its middle; t is clamped to the flight.
	public static Vector3 MathArcPos(Vector3 start, Vector3 end, float t, float height)
	{
		return MathArcPosEx(start, end, Mathf.Clamp01(t), height);
	}

	// Same arc without clamping: past t = 1 it keeps falling along the parabola.
	public static Vector3 MathArcPosEx(Vector3 start, Vector3 end, float t, float height)
	{
		Vector3 p = start + (end - start) * t;
		p.y += height * 4f * t * (1f - t);
		return p;
	}
}
