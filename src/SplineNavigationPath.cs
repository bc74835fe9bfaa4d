using UnityEngine;

/// <summary>
/// A smooth path through the child points: a Catmull-Rom spline that passes through each point.
/// </summary>
public class SplineNavigationPath : NavigationPath
{
	public override Vector3 NavigationPointAt(float time)
	{
		int segment;
		float t;
		if (!Segment(time, out segment, out t))
			return transform.position;

		Vector3 p0 = Point(segment - 1);
		Vector3 p1 = Point(segment);
		Vector3 p2 = Point(segment + 1);
		Vector3 p3 = Point(segment + 2);
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2.0f * p1) + (p2 - p0) * t + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * t2 + (3.0f * p1 - p0 - 3.0f * p2 + p3) * t3);
	}
}
