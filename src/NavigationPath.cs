using UnityEngine;

/// <summary>
/// A path through the positions of this object's children, in child order. Path time t runs from
/// 0 at the first point to the child count minus one at the last, and stays at the ends outside
/// that range.
/// </summary>
public class NavigationPath : MonoBehaviour
{
	/** Straight segments between the points. */
	public virtual Vector3 NavigationPointAt(float time)
	{
		int segment;
		float t;
		if (!Segment(time, out segment, out t))
			return transform.position;
		return Vector3.Lerp(Point(segment), Point(segment + 1), t);
	}

	protected Vector3 Point(int index)
	{
		return transform.GetChild(Mathf.Clamp(index, 0, transform.childCount - 1)).position;
	}

	/** Splits path time into a segment index and the fraction along it; false when there are no points. */
	protected bool Segment(float time, out int segment, out float t)
	{
		int count = transform.childCount;
		segment = 0;
		t = 0;
		if (count == 0)
			return false;

		float clamped = Mathf.Clamp(time, 0.0f, count - 1);
		segment = Mathf.Min(Mathf.FloorToInt(clamped), System.Math.Max(count - 2, 0));
		t = count > 1 ? clamped - segment : 0;
		return true;
	}
}
