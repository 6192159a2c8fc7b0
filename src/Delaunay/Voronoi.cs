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

		private readonly List<Site> sites = new List<Site>();
		private readonly Rect plotBounds;

		/// <summary>
		/// colors may be null; they are not used. A point given twice counts once.
		/// </summary>
		public Voronoi(List<Vector2> points, List<uint> colors, Rect plotBounds) {
			this.plotBounds = plotBounds;
			foreach (var point in points) {
				if (Find(point) == null)
					sites.Add(new Site(point));
			}
		}

		/// <summary>
		/// The corners of the cell of site p, clipped to the bounds, counter-clockwise (y up)
		/// around it. Empty when p is not a site.
		/// </summary>
		public List<Vector2> Region(Vector2 p) {
			var region = new List<Vector2>();
			Site site = Find(p);
			if (site == null)
				return region;

			var cell = new List<(double x, double y)> {
				(plotBounds.xMin, plotBounds.yMin), (plotBounds.xMax, plotBounds.yMin),
				(plotBounds.xMax, plotBounds.yMax), (plotBounds.xMin, plotBounds.yMax)
			};
			Vector2 s = site.Coord();
			foreach (var other in sites) {
				if (other == site || cell.Count == 0)
					continue;
				Vector2 o = other.Coord();
				cell = HalfPlane.Nearer(s.x, s.y, o.x, o.y).Clip(cell);
			}

			for (int i = 0; i < cell.Count; i++) {
				var prev = cell[(i + cell.Count - 1) % cell.Count];
				if (Math.Abs(cell[i].x - prev.x) > MergeDistance || Math.Abs(cell[i].y - prev.y) > MergeDistance)
					region.Add(new Vector2((float)cell[i].x, (float)cell[i].y));
			}
			return region;
		}

		private Site Find(Vector2 p) {
			foreach (var site in sites) {
				Vector2 c = site.Coord();
				if (c.x == p.x && c.y == p.y)
					return site;
			}
			return null;
		}
	}
}
