using System;
using System.Collections.Generic;
using Delaunay.Geo;
using UnityEngine;

namespace Delaunay {
	/// <summary>
	/// Voronoi diagram of a set of points inside a bounding rectangle. Each cell is found on its
	/// own: the bounds are clipped by the bisector half-plane of every other site, so the cells
	/// are convex and together cover the bounds without overlap.
	/// </summary>
	public class Voronoi {
		// Corners nearer than this to the previous one are dropped (a clip line through a corner).
		private const double MergeDistance = 1e-6;

		private readonly List<Vector2> sites;
		private readonly Rect plotBounds;

		/// <summary>
		/// colors may be null; they are not used.
		/// </summary>
		public Voronoi(List<Vector2> points, List<uint> colors, Rect plotBounds) {
			sites = points;
			this.plotBounds = plotBounds;
		}

		/// <summary>
		/// The corners of the cell of site p, clipped to the bounds, counter-clockwise (y up)
		/// around it.
		/// </summary>
		public List<Vector2> Region(Vector2 p) {
			var region = new List<Vector2>();
			var cell = new List<(double x, double y)> {
				(plotBounds.xMin, plotBounds.yMin), (plotBounds.xMax, plotBounds.yMin),
				(plotBounds.xMax, plotBounds.yMax), (plotBounds.xMin, plotBounds.yMax)
			};
			foreach (Vector2 o in sites) {
				if (o.Equals(p) || cell.Count == 0)
					continue;
				cell = HalfPlane.Nearer(p.x, p.y, o.x, o.y).Clip(cell);
			}

			for (int i = 0; i < cell.Count; i++) {
				var prev = cell[(i + cell.Count - 1) % cell.Count];
				if (Math.Abs(cell[i].x - prev.x) > MergeDistance || Math.Abs(cell[i].y - prev.y) > MergeDistance)
					region.Add(new Vector2((float)cell[i].x, (float)cell[i].y));
			}
			return region;
		}
	}
}
