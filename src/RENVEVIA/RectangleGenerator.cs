using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    /// <summary>
    /// Builds the pieces of one rectangular cell according to rectangleMode and adds them under the
    /// parent object and to the shared shape list. Pieces are built in the unit cell (-0.5..0.5),
    /// then turned by flipMode and stretched to the cell by ScaleAndRotatePoints, so together they
    /// cover the cell exactly.
    /// </summary>
    public class RectangleGenerator : Generator
    {
        private RectangleMode rectangleMode;
        private GameObject parent;
        private List<Shape> shapes;
        private Vector3 position;

        // Unit cell corners, clockwise from the bottom left. Corner m sits at border position m
        // (see Perimeter).
        private static readonly Vector3[] corners = { P(-0.5f, -0.5f), P(-0.5f, 0.5f), P(0.5f, 0.5f), P(0.5f, -0.5f) };

        /// <summary>
        /// trMode is used only where triangles are cut (triangle and triangles).
        /// </summary>
        public RectangleGenerator(Grid grd, int parIndex, RectangleMode rectMode, TriangleGenerator.TriangleMode trMode, Shape.FlipMode flMode) : base(grd, parIndex)
        {
            rectangleMode = rectMode;
            triangleMode = trMode;
            flipMode = flMode;
        }

        /// <summary>
        /// Every piece in a cell gets the same localPosition, so all point coordinates are relative
        /// to the cell centre. N counts the pieces of the modes that have a count (at least 1);
        /// value is where tileRatio cuts across the cell (0.5 when outside 0..1).
        /// </summary>
        public void GenerateShapes(GameObject parentObject, List<Shape> shapeList, float width, float height, int N, Vector3 localPosition, float value)
        {
            parent = parentObject;
            shapes = shapeList;
            position = localPosition;
            N = Mathf.Max(1, N);

            var pieces = new List<List<Vector3>>();
            // Side midpoints, clockwise from the left side.
            var mids = new[] { P(-0.5f, 0f), P(0f, 0.5f), P(0.5f, 0f), P(0f, -0.5f) };
            float k = 0.15f, c = 0.2f, o = 0.5f - 1f / (2f + Mathf.Sqrt(2f));

            switch (rectangleMode)
            {
                case RectangleMode.normal:
                    pieces.Add(new List<Vector3>(corners));
                    break;
                // The two halves on either side of the diagonal from the bottom left. Each is cut by
                // TriangleGenerator, whose side AC is the diagonal.
                case RectangleMode.triangle:
                    pieces.Add(new List<Vector3> { corners[0], corners[1], corners[2] });
                    pieces.Add(new List<Vector3> { corners[2], corners[3], corners[0] });
                    break;
                // A fan of N triangles (at least 2) from the bottom-left corner to the far sides:
                // the top side is cut into (N + 1) / 2 parts and the right side into N / 2, each triangle
                // clockwise like the other pieces.
                case RectangleMode.triangles:
                    int count = Mathf.Max(2, N), top = (count + 1) / 2, right = count / 2;
                    var far = new List<Vector3>();
                    for (int i = 0; i <= top; i++)
                        far.Add(P((float)i / top - 0.5f, 0.5f));
                    for (int i = 1; i <= right; i++)
                        far.Add(P(0.5f, 0.5f - (float)i / right));
                    for (int i = 0; i < far.Count - 1; i++)
                        pieces.Add(new List<Vector3> { far[i + 1], corners[0], far[i] });
                    break;
                // A half-size rectangle with four trapezoids around it.
                case RectangleMode.eye:
                    Ring(pieces, corners, Inner(corners, 0f));
                    break;
                // The same with the inner rectangle turned by 15 degrees.
                case RectangleMode.eyeSkew:
                    Ring(pieces, corners, Inner(corners, 15f));
                    break;
                // A half-size rhombus with four pentagons around it, one on each corner.
                case RectangleMode.eyeRhombus:
                    Ring(pieces, mids, Inner(mids, 0f));
                    break;
                // A half-size square with four tiles turning around it (a pinwheel).
                case RectangleMode.eyeTiles:
                    pieces.Add(R(-0.5f, -0.5f, 0.25f, -0.25f));
                    pieces.Add(R(0.25f, -0.5f, 0.5f, 0.25f));
                    pieces.Add(R(-0.25f, 0.25f, 0.5f, 0.5f));
                    pieces.Add(R(-0.5f, -0.25f, -0.25f, 0.5f));
                    pieces.Add(R(-0.25f, -0.25f, 0.25f, 0.25f));
                    break;
                // Bands side by side between cuts from the top side to the bottom side: straight for
                // tiles (N) and tileRatio (two, cut at value), slanted one way for stripes, slanted
                // in turn for trapezoids and zig-zag for lightning. A band's points run clockwise,
                // which the lightning keeps, as Shape does not sort its points.
                case RectangleMode.tiles:
                case RectangleMode.tileRatio:
                case RectangleMode.stripes:
                case RectangleMode.trapezoids:
                case RectangleMode.lightning:
                    bool ratio = rectangleMode == RectangleMode.tileRatio;
                    int n = ratio ? 2 : N;
                    List<Vector3> left = null;
                    for (int i = 0; i <= n; i++)
                    {
                        float x = ratio && i == 1 ? (value > 0f && value < 1f ? value : 0.5f) - 0.5f : (float)i / n - 0.5f;
                        float s = 0f;
                        if (i > 0 && i < n)
                        {
                            if (rectangleMode == RectangleMode.stripes) s = 0.5f / n;
                            if (rectangleMode == RectangleMode.trapezoids) s = (i % 2 == 0 ? 0.25f : -0.25f) / n;
                            if (rectangleMode == RectangleMode.lightning) s = 0.15f / n;
                        }

                        var cut = new List<Vector3> { P(x + s, 0.5f), P(x - s, -0.5f) };
                        // Small enough bends keep each band star-shaped around its points' average.
                        if (rectangleMode == RectangleMode.lightning && s != 0f)
                            cut.InsertRange(1, new[] { P(x - s, 0.1f), P(x + s, -0.1f) });

                        if (left != null)
                        {
                            left.Reverse();
                            left.AddRange(cut);
                            pieces.Add(left);
                        }
                        left = cut;
                    }
                    break;
                // The left half and the right half cut in two.
                case RectangleMode.tiles3:
                    pieces.Add(R(-0.5f, -0.5f, 0f, 0.5f));
                    pieces.Add(R(0f, 0f, 0.5f, 0.5f));
                    pieces.Add(R(0f, -0.5f, 0.5f, 0f));
                    break;
                // N by N tiles.
                case RectangleMode.waffle:
                    for (int i = 0; i < N; i++)
                        for (int j = 0; j < N; j++)
                            pieces.Add(R((float)i / N - 0.5f, (float)j / N - 0.5f, (float)(i + 1) / N - 0.5f, (float)(j + 1) / N - 0.5f));
                    break;
                // The centre shapes below touch the sides; Fill adds the pieces between them and the
                // sides.
                case RectangleMode.star:
                    Fill(pieces, mids[0], P(-k, k), mids[1], P(k, k), mids[2], P(k, -k), mids[3], P(-k, -k));
                    break;
                case RectangleMode.hexagon:
                    Fill(pieces, mids[0], P(-0.25f, 0.5f), P(0.25f, 0.5f), mids[2], P(0.25f, -0.5f), P(-0.25f, -0.5f));
                    break;
                // A regular octagon in a square cell.
                case RectangleMode.octagon:
                    Fill(pieces, P(-0.5f, o), P(-o, 0.5f), P(o, 0.5f), P(0.5f, o), P(0.5f, -o), P(o, -0.5f), P(-o, -0.5f), P(-0.5f, -o));
                    break;
                case RectangleMode.cross:
                    Fill(pieces, P(-0.5f, c), P(-c, c), P(-c, 0.5f), P(c, 0.5f), P(c, c), P(0.5f, c),
                        P(0.5f, -c), P(c, -c), P(c, -0.5f), P(-c, -0.5f), P(-c, -c), P(-0.5f, -c));
                    break;
                // Four blades, each with one edge straight over the next blade's inner corner.
                case RectangleMode.shuriken:
                    Fill(pieces, P(-0.5f, c), P(-c, c), P(c, 0.5f), P(c, c), P(0.5f, -c), P(c, -c), P(-c, -0.5f), P(-c, -c));
                    break;
                // A cut gem: a flat top, a wide girdle and a point at the bottom.
                case RectangleMode.gem:
                    Fill(pieces, P(-0.5f, k), P(-0.25f, 0.5f), P(0.25f, 0.5f), P(0.5f, k), P(0f, -0.5f));
                    break;
                case RectangleMode.diamond:
                    Fill(pieces, mids);
                    break;
                // Four triangles from the sides to the flap's tip below the centre.
                case RectangleMode.envelope:
                    for (int i = 0; i < 4; i++)
                        pieces.Add(new List<Vector3> { corners[i], corners[(i + 1) % 4], P(0f, -k) });
                    break;
            }

            for (int i = 0; i < pieces.Count; i++)
            {
                var p = pieces[i];
                ScaleAndRotatePoints(p, width, height);
                if (rectangleMode == RectangleMode.triangle || rectangleMode == RectangleMode.triangles)
                    new TriangleGenerator(grid, parentIndex, triangleMode).GenerateShapes(parentObject, shapeList, p[0], p[1], p[2], 0, N, localPosition);
                else
                    CreatePiece(p, rectangleMode.ToString() + i);
            }
        }

        /// <summary>
        /// A Triangle for three points, a Rectangle for an upright rectangle, otherwise a Polygon.
        /// Points are put clockwise, the order Shape sorts polygons into.
        /// </summary>
        private void CreatePiece(List<Vector3> p, string name)
        {
            float area = 0f;
            Vector3 min = p[0], max = p[0];
            bool upright = p.Count == 4;
            for (int i = 0; i < p.Count; i++)
            {
                Vector3 q = p[(i + 1) % p.Count];
                area += p[i].x * q.y - q.x * p[i].y;
                min = Vector3.Min(min, p[i]);
                max = Vector3.Max(max, p[i]);
                upright &= Mathf.Abs(p[i].x - q.x) < 0.0001f || Mathf.Abs(p[i].y - q.y) < 0.0001f;
            }
            if (area > 0f)
                p.Reverse();

            if (p.Count == 3)
                ShapeUtils.CreateShape<Triangle>(grid, parentIndex, name, parent, position).GenerateShape(shapes, p[0], p[1], p[2]);
            else if (upright)
                ShapeUtils.CreateShape<Rectangle>(grid, parentIndex, name, parent, position).GenerateShape(shapes,
                    new List<Vector3> { min, new Vector3(min.x, max.y, 0f), max, new Vector3(max.x, min.y, 0f) });
            else
                ShapeUtils.CreateShape<Polygon>(grid, parentIndex, name, parent, position, flipMode).GenerateShape(shapes, p, true);
        }

        /// <summary>
        /// Adds the centre polygon, given clockwise from a point on a side, and the pieces between
        /// it and the sides: one for each run of its points that leaves the sides.
        /// </summary>
        private static void Fill(List<List<Vector3>> pieces, params Vector3[] centre)
        {
            var inner = new List<Vector3>();
            Vector3 from = centre[0];
            for (int i = 1; i <= centre.Length; i++)
            {
                Vector3 p = centre[i % centre.Length];
                if (Perimeter(p) < 0f)
                {
                    inner.Add(p);
                    continue;
                }
                Between(pieces, from, p, inner);
                from = p;
                inner.Clear();
            }
            pieces.Add(new List<Vector3>(centre));
        }

        /// <summary>
        /// Adds the inner polygon and, for each pair of outer side points, the piece between them
        /// and the matching inner edge.
        /// </summary>
        private static void Ring(List<List<Vector3>> pieces, IList<Vector3> outer, List<Vector3> inner)
        {
            for (int i = 0; i < outer.Count; i++)
                Between(pieces, outer[i], outer[(i + 1) % outer.Count], new List<Vector3> { inner[i], inner[(i + 1) % inner.Count] });
            pieces.Add(inner);
        }

        /// <summary>
        /// Adds the piece bounded by the sides going clockwise from a to b (corners included) and
        /// by the inner points leading from a to b. Nothing is added when a and b share a side and
        /// there are no inner points.
        /// </summary>
        private static void Between(List<List<Vector3>> pieces, Vector3 a, Vector3 b, List<Vector3> inner)
        {
            float s = Perimeter(a), t = Perimeter(b);
            if (t <= s)
                t += 4f;

            var piece = new List<Vector3> { a };
            for (int m = (int)s + 1; m < t; m++)
                piece.Add(corners[m % 4]);
            piece.Add(b);
            for (int i = inner.Count - 1; i >= 0; i--)
                piece.Add(inner[i]);

            if (piece.Count > 2)
                pieces.Add(piece);
        }

        /// <summary>
        /// Position of a unit cell side point going clockwise from the bottom-left corner: 0 there,
        /// 1 at the top left, 2 at the top right, 3 at the bottom right. -1 for points inside.
        /// </summary>
        private static float Perimeter(Vector3 p)
        {
            if (p.x == -0.5f) return p.y + 0.5f;
            if (p.y == 0.5f) return p.x + 1.5f;
            if (p.x == 0.5f) return 2.5f - p.y;
            if (p.y == -0.5f) return 3.5f - p.x;
            return -1f;
        }

        /// <summary>
        /// The points at half size, turned by the given degrees around the centre.
        /// </summary>
        private static List<Vector3> Inner(IList<Vector3> points, float degrees)
        {
            Matrix4x4 m = Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, degrees));
            var inner = new List<Vector3>(points.Count);
            for (int i = 0; i < points.Count; i++)
                inner.Add(m.MultiplyPoint(points[i] * 0.5f));
            return inner;
        }

        private static List<Vector3> R(float x0, float y0, float x1, float y1)
        {
            return new List<Vector3> { P(x0, y0), P(x0, y1), P(x1, y1), P(x1, y0) };
        }

        private static Vector3 P(float x, float y)
        {
            return new Vector3(x, y, 0f);
        }

        public enum RectangleMode
        {
            normal, triangle, triangles, eye, eyeSkew, eyeRhombus, eyeTiles, lightning, tiles, tileRatio, tiles3, trapezoids, waffle, star, hexagon, octagon, cross, stripes, shuriken, gem, envelope, diamond
        }
    }
}
