/*
 * Lets a type report its position as one Unity 2D vector.
 */
using UnityEngine;

namespace Delaunay {
	internal interface ICoord {
		Vector2 Coord();
	}
}
