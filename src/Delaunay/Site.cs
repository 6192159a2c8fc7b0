using UnityEngine;

namespace Delaunay {
	/// <summary>
	/// One input point of a Voronoi diagram.
	/// </summary>
	internal class Site : ICoord {
		private readonly Vector2 coord;

		public Site(Vector2 coord) {
			this.coord = coord;
		}

		public Vector2 Coord() {
			return coord;
		}
	}
}
