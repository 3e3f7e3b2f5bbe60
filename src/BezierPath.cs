using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A path through world space. With 3n+1 points (n >= 1) it is a chain of cubic bezier segments
/// p0,c1,c2,p1,c1,c2,p2...; with any other count it is a polyline through all points. Paths can be
/// chained with NextPath. Length and the arc length table are built on first use, so Points must
/// be set before the path is first read.
/// </summary>
public class BezierPath : MonoBehaviour
{
	public class BezierPathPoint
	{
		public Vector3		position;
		public Quaternion	rotation = Quaternion.identity;
		public BezierPath	currentPath;
		/// <summary>
		/// Fraction (0..1) of currentPath's length.
		/// </summary>
		public float		distanceFromStart;
	}

	public Vector3[]	Points;
	public BezierPath	NextPath;

	// samples per cubic segment for the arc length table
	const int SEGMENT_SAMPLES = 32;

	#region Arc length table
	List<Vector3>	Samples;		// positions along the whole path
	List<float>		SampleDistances;	// distance from the start at each sample
	float			_Length;

	bool IsCubic {
		get { return Points.Length >= 4 && (Points.Length - 1) % 3 == 0; }
	}

	int SegmentCount {
		get { return IsCubic ? (Points.Length - 1) / 3 : Points.Length - 1; }
	}

	void BuildTable()
	{
		Samples = new List<Vector3>();
		SampleDistances = new List<float>();
		_Length = 0;
		if (Points == null || Points.Length == 0)
			return;

		Samples.Add(Points[0]);
		SampleDistances.Add(0);
		int steps = IsCubic ? SEGMENT_SAMPLES : 1;
		for (int seg = 0; seg < SegmentCount; seg++) {
			for (int i = 1; i <= steps; i++) {
				Vector3 pos = PointOnSegment(seg, (float)i / steps);
				_Length += Vector3.Distance(Samples[Samples.Count - 1], pos);
				Samples.Add(pos);
				SampleDistances.Add(_Length);
			}
		}
	}

	Vector3 PointOnSegment(int seg, float u)
	{
		if (!IsCubic)
			return Vector3.Lerp(Points[seg], Points[seg + 1], u);

		Vector3 p0 = Points[seg * 3], c1 = Points[seg * 3 + 1], c2 = Points[seg * 3 + 2], p1 = Points[seg * 3 + 3];
		float v = 1 - u;
		return v * v * v * p0 + 3 * v * v * u * c1 + 3 * v * u * u * c2 + u * u * u * p1;
	}
	#endregion

	/// <summary>
	/// Approximate arc length in world units (0 without at least two points).
	/// </summary>
	public float Length {
		get {
			if (Samples == null)
				BuildTable();
			return _Length;
		}
	}

	/// <summary>
	/// t is a fraction of this path's length, measured along the curve. Past 1 the leftover
	/// distance carries on into NextPath (as a fraction of its length); without one, the point
	/// stops at the end.
	/// </summary>
	public void Evaluate(float t, ref BezierPathPoint p)
	{
		float length = Length;
		if (t > 1 && NextPath != null) {
			float nextLength = NextPath.Length;
			NextPath.Evaluate(nextLength > 0 ? (t - 1) * length / nextLength : 0, ref p);
			return;
		}

		t = Mathf.Clamp01(t);
		p.currentPath = this;
		p.distanceFromStart = t;
		if (Samples.Count == 0)
			return;
		if (Samples.Count == 1) {
			p.position = Samples[0];
			return;
		}

		// find the sample interval holding the distance
		float distance = t * length;
		int i = 1;
		while (i < Samples.Count - 1 && SampleDistances[i] < distance)
			i++;

		float span = SampleDistances[i] - SampleDistances[i - 1];
		float k = span > 0 ? (distance - SampleDistances[i - 1]) / span : 0;
		if (IsCubic) {
			int seg = (i - 1) / SEGMENT_SAMPLES;
			float u = ((i - 1) % SEGMENT_SAMPLES + k) / SEGMENT_SAMPLES;
			p.position = PointOnSegment(seg, u);
		} else
			p.position = Vector3.Lerp(Samples[i - 1], Samples[i], k);

		// The chord of the interval stands for the tangent.
		Vector3 direction = Samples[i] - Samples[i - 1];
		if (direction.sqrMagnitude > 0)
			p.rotation = Quaternion.LookRotation(direction);
	}

	/// <summary>
	/// True when position is within radius of a segment end point (p0, p1, ...; every point of a
	/// polyline).
	/// </summary>
	public bool IsNearNode(Vector3 position, float radius)
	{
		if (Points == null)
			return false;

		int step = IsCubic ? 3 : 1;
		for (int i = 0; i < Points.Length; i += step) {
			if (Vector3.Distance(Points[i], position) <= radius)
				return true;
		}
		return false;
	}
}
