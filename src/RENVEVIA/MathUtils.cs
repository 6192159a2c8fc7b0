using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
	/// <summary>
	/// Plane geometry on the x and y of Vector3 points; z is carried along where a point is made.
	/// </summary>
	public static class MathUtils
	{
		const float Epsilon = 1e-5f;

		public static bool IsZero(float value)
		{
			return Mathf.Abs(value) < Epsilon;
		}

		static float Cross(Vector3 a, Vector3 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		/// <summary>
		/// True when segments p-p2 and q-q2 cross or touch at one point. Parallel segments never count.
		/// </summary>
		public static bool LineSegementsIntersect(Vector3 p, Vector3 p2, Vector3 q, Vector3 q2, out Vector3 intersection)
		{
			intersection = Vector3.zero;
			Vector3 r = p2 - p;
			Vector3 s = q2 - q;
			float rxs = Cross(r, s);
			if (IsZero(rxs))
				return false;
			float t = Cross(q - p, s) / rxs;
			float u = Cross(q - p, r) / rxs;
			if (t < -Epsilon || t > 1 + Epsilon || u < -Epsilon || u > 1 + Epsilon)
				return false;
			intersection = p + r * t;
			return true;
		}

		/// <summary>
		/// Even-odd rule: a ray from the point crosses the polygon's edges an odd number of times.
		/// </summary>
		public static bool PointInPolygon(Vector3 point, List<Vector3> polygon)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
			{
				Vector3 a = polygon[i];
				Vector3 b = polygon[j];
				if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}

		/// <summary>
		/// Meeting point of the infinite lines a1-a2 and b1-b2; parallel lines give a1.
		/// </summary>
		public static Vector3 LineLineIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
		{
			Vector3 r = a2 - a1;
			float rxs = Cross(r, b2 - b1);
			if (IsZero(rxs))
				return a1;
			return a1 + r * (Cross(b1 - a1, b2 - b1) / rxs);
		}

		/// <summary>
		/// True when p lies on the segment a-b, within a small distance.
		/// </summary>
		public static bool IsPointOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float lengthSqr = ab.sqrMagnitude;
			float t = lengthSqr < Epsilon * Epsilon ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSqr);
			return (a + ab * t - p).sqrMagnitude < 1e-6f;
		}
	}

	public static class VectorExtensions
	{
		public static bool ApproxEquals(this Vector3 a, Vector3 b)
		{
			return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
		}

		public static bool ApproxEqualsMag(this Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < 1e-6f;
		}
	}
}
