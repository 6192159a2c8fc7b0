using System.Collections.Generic;

namespace Delaunay.Geo {
	/// <summary>
	/// The closed half-plane of the points (x, y) with a * x + b * y &lt;= c. Works in doubles so
	/// that cells clipped apart from each other still meet on their shared edges.
	/// </summary>
	internal struct HalfPlane {
		private readonly double a, b, c;

		public HalfPlane(double a, double b, double c) {
			this.a = a;
			this.b = b;
			this.c = c;
		}

		/// <summary>
		/// The points at least as near to (sx, sy) as to (ox, oy): the side of their perpendicular
		/// bisector that holds (sx, sy).
		/// </summary>
		public static HalfPlane Nearer(double sx, double sy, double ox, double oy) {
			double a = ox - sx, b = oy - sy;
			return new HalfPlane(a, b, (a * (sx + ox) + b * (sy + oy)) * 0.5);
		}

		/// <summary>
		/// Clips a convex polygon to this half-plane (Sutherland-Hodgman). The corners keep their
		/// order and winding; an empty list comes back when nothing is left.
		/// </summary>
		public List<(double x, double y)> Clip(List<(double x, double y)> polygon) {
			var result = new List<(double x, double y)>(polygon.Count + 1);
			for (int i = 0; i < polygon.Count; i++) {
				var cur = polygon[i];
				var next = polygon[(i + 1) % polygon.Count];
				double dc = a * cur.x + b * cur.y - c;
				double dn = a * next.x + b * next.y - c;
				if (dc <= 0)
					result.Add(cur);
				if ((dc < 0 && dn > 0) || (dc > 0 && dn < 0)) {
					double t = dc / (dc - dn);
					result.Add((cur.x + t * (next.x - cur.x), cur.y + t * (next.y - cur.y)));
				}
			}
			return result;
		}
	}
}
