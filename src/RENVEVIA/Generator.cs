/*
 * Holds the shared pieces the grid and shape generators build on. MonoBehaviourGC gives Unity
 * behaviours a cached GameController taken from its singleton. Edge is a line segment with a
 * cached length, a direction-free approximate equality, and an overlap test. Generator keeps the
 * grid, modes and parent index that subclasses work with, and can turn and scale a list of points
 * in place according to flipMode.
 */
namespace RENVEVIA {
using System.Collections.Generic;
using UnityEngine;
using static MathUtils;
using static VectorExtensions;

/// <summary>
/// A Grid that also offers a logo texture, set in the Inspector under a spacer.
/// </summary>
public class LogoGrid : Grid
{
    [Space]
    public Texture2D logoImage;

    void Awake()
    {
    }
}

public class MonoBehaviourGC : MonoBehaviour
    {
        private GameController gameController;

        protected GameController GameController
        {
            get
            {
                // ReferenceEquals skips Unity's overloaded null check, so the singleton is fetched
                // only while the field is truly null.
                if (object.ReferenceEquals(gameController, null))
                {
                    gameController = Singleton<GameController>.Instance;
                }

                return gameController;
            }
        }

        /// <summary>
        /// Subclasses that override this should call base so the cached controller is released.
        /// </summary>
        protected virtual void OnDestroy()
        {
            this.gameController = null;
		}
    }
    public class Edge
    {
        public Vector3 point1, point2;
        public Edge(Vector3 p1, Vector3 p2)
        {
            point1 = p1;
            point2 = p2;
            // Magnitude is computed once here from the constructor's points.
            Magnitude = (point2 - point1).magnitude;
        }


        public float Magnitude { get; private set; }
        /// <summary>
        /// Direction does not matter: (a,b) equals (b,a). This is an overload, not an override, so
        /// default collection equality does not use it.
        /// </summary>
        public bool Equals(Edge e)
        {
            if (point1.ApproxEqualsMag(e.point1) && point2.ApproxEqualsMag(e.point2))
                return true;
            if (point1.ApproxEqualsMag(e.point2) && point2.ApproxEqualsMag(e.point1))
                return true;
            return false;
        }
        public bool LiesOn(Edge e)
        {
            if (Mathf.Approximately(e.Magnitude, 0f))
                return false;
            // Edges of equal length count as lying on each other only if they are the same edge.
            if (Mathf.Approximately(Magnitude, e.Magnitude))
                return Equals(e);

            // Otherwise they must share a stretch, not just a corner: two different points, the
            // ends of the shared stretch, lie on both edges.
            Vector3? common = null;
            // Example: this edge (0,0)-(3,0) and e (1,0)-(2,0) have lengths 3 and 1, and both
            // (1,0) and (2,0) lie on both edges, so the result is true.
            foreach (Vector3 p in new[] { point1, point2, e.point1, e.point2 })
            {
                if (!IsPointOnSegment(point1, point2, p) || !IsPointOnSegment(e.point1, e.point2, p))
                    continue;
                if (common.HasValue && !p.ApproxEqualsMag(common.Value))
                    return true;
                common = p;
            }
            return false;
        }
    }

    public class Generator
    {
        protected Grid grid;
        protected TriangleGenerator.TriangleMode triangleMode;
        protected Shape.FlipMode flipMode;
        protected int parentIndex = -1;

        public Generator(Grid grd, int parIndex)
        {
            grid = grd;
            parentIndex = parIndex;
        }

        protected void ScaleAndRotatePoints(List<Vector3> points, float sizeX, float sizeY)
        {
            Matrix4x4 m = Matrix4x4.Scale(new Vector3(sizeX, sizeY, 1f)), m2 = Matrix4x4.identity;
            // A mode with no case leaves m2 as identity. flipX negates x and flipY negates y; both
            // also negate z.
            switch (flipMode)
            {
                case Shape.FlipMode.rotateLeft:
                    {
                        m2 = Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, 90f));
                        break;
                    };
                case Shape.FlipMode.rotateRight:
                    {
                        m2 = Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, -90f));
                        break;
                    };
                case Shape.FlipMode.flipX:
                    {
                        m2 = Matrix4x4.Rotate(Quaternion.Euler(0f, 180f, 0f));
                        break;
                    };
                case Shape.FlipMode.flipY:
                    {
                        m2 = Matrix4x4.Rotate(Quaternion.Euler(180f, 0f, 0f));
                        break;
                    };
                // Unity applies z, then x: (1,0) goes to (0,1), then to (0,-1).
                case Shape.FlipMode.rotateleftAndFlipX:
                    {
                        m2 = Matrix4x4.Rotate(Quaternion.Euler(180f, 0f, 90f));
                        break;
                    };
            }

            // The rotation runs before the scale. With rotateLeft and sizes (2,3), (1,0) becomes
            // (0,1) and then (0,3). Scaling first would give (0,2).
            for (int i = 0; i < points.Count; i++)
            {
                points[i] = m2.MultiplyPoint(points[i]);
                points[i] = m.MultiplyPoint(points[i]);
            }
        }
    }
}
