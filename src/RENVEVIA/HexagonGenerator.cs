/*
 * Splits one hexagonal cell into a pattern of smaller shapes, with the pattern chosen by a mode.
 * GetBuildPoints first computes the six outer corners. These are optionally mirrored, then scaled
 * to radius in x and radius times scaleY in y, and mode-specific extra points are appended.
 * GenerateShapes then picks groups of those points by index and hands each group to a new Polygon,
 * Triangle or Hexagon created under parentObject, or to PolygonTriangles for a fan of triangles.
 * For each mode, the index layout built by GetBuildPoints and the indices read in GenerateShapes
 * must stay in step. The hexagon, triangle and flip modes are fixed at construction and shared by
 * both steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    /// <summary>
    /// Holds the chosen pattern. Through inherited members it also holds the triangle mode passed
    /// on to PolygonTriangles and the flip mode, which mirrors the build points and is the flip
    /// setting of many of the created shapes.
    /// </summary>
    public class HexagonGenerator : Generator
    {
        /// <summary>
        /// Decides both which extra points GetBuildPoints appends and which shapes GenerateShapes
        /// builds from them; normal skips point building entirely.
        /// </summary>
        private HexagonMode hexagonMode;

        /// <summary>
        /// grd and parIndex go to the base Generator. trMode only matters in triangles mode. flMode
        /// mirrors the build points for flipX and flipY, and is handed to every shape created with
        /// flipMode.
        /// </summary>
        public HexagonGenerator(Grid grd, int parIndex, HexagonMode hexMode, TriangleGenerator.TriangleMode trMode, Shape.FlipMode flMode) : base(grd, parIndex)
        {
            hexagonMode = hexMode;
            // triangleMode and flipMode are not declared in this class, so they are Generator
            // members that this constructor fills in.
            triangleMode = trMode;
            flipMode = flMode;
        }

        /// <summary>
        /// Builds the point set once, then creates the shapes for the current mode, each at
        /// localPosition under parentObject and each given shapeList. Outer corners are indices 0
        /// to 5, running clockwise from the upper right when not mirrored: with radius 1 and scaleY
        /// 1, index 0 is (0.5, 0.866), 1 is (1, 0) and 4 is (-1, 0). Indices 6 and up depend on the
        /// mode, as laid out in GetBuildPoints.
        /// </summary>
        public void GenerateShapes(GameObject parentObject, List<Shape> shapeList, float radius, float scaleY, Vector3 localPosition, float value = 0)
        {
            // Null in normal mode, which is why the normal case never reads points.
            List<Vector3> points = GetBuildPoints(radius, scaleY, value);

            switch (hexagonMode)
            {
                // One Hexagon
                case HexagonMode.normal:
                    Hexagon hexShape = ShapeUtils.CreateShape<Hexagon>(grid, parentIndex, "hex", parentObject, localPosition, Shape.FlipMode.none);
                    // Built straight from radius and scaleY with FlipMode.none, so no point list
                    // is involved.
                    hexShape.GenerateShape(shapeList, radius, scaleY);
                    break;
                // Triangles
                case HexagonMode.triangles:
                    // Here the list is the six corners, then corner 0 again, then the centre;
                    // PolygonTriangles turns it into six triangles around the centre.
                    PolygonTriangles triPolygonTri = new PolygonTriangles(grid, parentIndex, triangleMode);
                    // Passing false means every triangle receives 0 as its shift argument.
                    triPolygonTri.GenerateShapes(parentObject, shapeList, points, localPosition, false);
                    break;
                // Rhombic
                case HexagonMode.rhombic:
                    Polygon rh1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "rh1", parentObject, localPosition, flipMode);
                    // Each rhomb is two adjacent edges plus the centre at index 6, so the three
                    // rhombs over corners 0 to 2, 2 to 4 and 4 to 0 cover the hexagon.
                    rh1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[2], points[6] }, true);

                    Polygon rh2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "rh2", parentObject, localPosition, flipMode);
                    rh2.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[4], points[6] }, true);

                    Polygon rh3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "rh3", parentObject, localPosition, flipMode);
                    rh3.GenerateShape(shapeList, new List<Vector3> { points[4], points[5], points[0], points[6] }, true);

                    break;
                // Eye with Triangles
                case HexagonMode.eyeTriangle:
                    Polygon pl1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl1", parentObject, localPosition, Shape.FlipMode.none);
                    // Each pentagon takes two outer edges and the two inner points facing them.
                    // Inner points 6, 7 and 8 sit a quarter of the way along the long diagonals
                    // from corners 0, 2 and 4.
                    pl1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[2], points[7], points[6] }, true);

                    Polygon pl2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl2", parentObject, localPosition, Shape.FlipMode.none);
                    pl2.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[4], points[8], points[7] }, true);

                    Polygon pl3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl3", parentObject, localPosition, Shape.FlipMode.none);
                    pl3.GenerateShape(shapeList, new List<Vector3> { points[4], points[5], points[0], points[6], points[8] }, true);

                    Triangle tri = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr", parentObject, localPosition, Shape.FlipMode.none);
                    // The remaining central triangle between the three inner points.
                    tri.GenerateShape(shapeList, points[6], points[7], points[8]);
                    break;
                // Basic Eye
                case HexagonMode.eye:
                    Polygon p1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl1", parentObject, localPosition, Shape.FlipMode.none);
                    // Index 6+i is the half-size copy of corner i. Each piece runs along two outer
                    // edges and back through the inner ring; this one spans outer 5, 0, 1 and
                    // inner 7, 6, 11.
                    p1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[7], points[6], points[11], points[5] }, true);

                    Polygon p2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl2", parentObject, localPosition, Shape.FlipMode.none);
                    p2.GenerateShape(shapeList, new List<Vector3> { points[1], points[2], points[3], points[9], points[8], points[7] }, true);

                    Polygon p3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pl3", parentObject, localPosition, Shape.FlipMode.none);
                    p3.GenerateShape(shapeList, new List<Vector3> { points[3], points[4], points[5], points[11], points[10], points[9] }, true);

                    Hexagon hexEye = ShapeUtils.CreateShape<Hexagon>(grid, parentIndex, "hex", parentObject, localPosition, Shape.FlipMode.none);
                    // The centre is a Hexagon at half the radius, the same factor used for the
                    // inner ring, instead of a Polygon over points 6 to 11.
                    hexEye.GenerateShape(shapeList, radius * 0.5f, scaleY);
                    break;
                // Eye Hexagons
                case HexagonMode.eyeHex:
                    Polygon trap1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap1", parentObject, localPosition, flipMode);
                    // Quad i joins outer edge i to i+1 with inner points 6+i+1 and 6+i; six of
                    // them ring the inner hexagon, the last wrapping 5, 0 to 6, 11.
                    trap1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[7], points[6] }, true);

                    Polygon trap2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap2", parentObject, localPosition, flipMode);
                    trap2.GenerateShape(shapeList, new List<Vector3> { points[1], points[2], points[8], points[7] }, true);

                    Polygon trap3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap3", parentObject, localPosition, flipMode);
                    trap3.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[9], points[8] }, true);

                    Polygon trap4 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap4", parentObject, localPosition, flipMode);
                    trap4.GenerateShape(shapeList, new List<Vector3> { points[3], points[4], points[10], points[9] }, true);

                    Polygon trap5 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap5", parentObject, localPosition, flipMode);
                    trap5.GenerateShape(shapeList, new List<Vector3> { points[4], points[5], points[11],  points[10] }, true);

                    Polygon trap6 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "trap6", parentObject, localPosition, flipMode);
                    trap6.GenerateShape(shapeList, new List<Vector3> { points[5], points[0], points[6], points[11] }, true);

                    Hexagon hexPoly = ShapeUtils.CreateShape<Hexagon>(grid, parentIndex, "hex", parentObject, localPosition, Shape.FlipMode.none);
                    hexPoly.GenerateShape(shapeList, radius * 0.5f, scaleY);
                    break;
                // Eye Hexagons Skew
                case HexagonMode.eyeHexSkew:
                    Polygon s1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s1", parentObject, localPosition, flipMode);
                    // Same rings as eyeHex, but the inner edge is taken one step back (6+i and
                    // 6+i-1, wrapping 6 to 11), which shears each quad. Here outer 0, 1 pairs with
                    // inner 6 and 11.
                    s1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[6], points[11] }, true);

                    Polygon s2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s2", parentObject, localPosition, flipMode);
                    s2.GenerateShape(shapeList, new List<Vector3> { points[1], points[2], points[7], points[6] }, true);

                    Polygon s3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s3", parentObject, localPosition, flipMode);
                    s3.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[8], points[7] }, true);

                    Polygon s4 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s4", parentObject, localPosition, flipMode);
                    s4.GenerateShape(shapeList, new List<Vector3> {points[3], points[4], points[9], points[8] }, true);

                    Polygon s5 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s5", parentObject, localPosition, flipMode);
                    s5.GenerateShape(shapeList, new List<Vector3> { points[4], points[5], points[10], points[9] }, true);

                    Polygon s6 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "s6", parentObject, localPosition, flipMode);
                    s6.GenerateShape(shapeList, new List<Vector3> { points[5], points[0], points[11], points[10] }, true);

                    Hexagon hexS = ShapeUtils.CreateShape<Hexagon>(grid, parentIndex, "hex", parentObject, localPosition, Shape.FlipMode.none);
                    hexS.GenerateShape(shapeList, radius * 0.5f, scaleY);
                    break;
                // Eye Star
                case HexagonMode.eyeStar:
                    Triangle stri1 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr1", parentObject, localPosition, Shape.FlipMode.none);
                    // In this mode inner point 6+i lies halfway from the centre toward the middle
                    // of outer edge i. Each edge gives two triangles: (i, i+1, 6+i) against the
                    // edge and (i+1, 7+i, 6+i) pointing inward, wrapping to 11 and 6 at the end.
                    stri1.GenerateShape(shapeList, points[0], points[1], points[6]);

                    Triangle stri2 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr2", parentObject, localPosition, Shape.FlipMode.none);
                    stri2.GenerateShape(shapeList, points[1], points[7], points[6]);

                    Triangle stri3 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr3", parentObject, localPosition, Shape.FlipMode.none);
                    stri3.GenerateShape(shapeList, points[1], points[2], points[7]);

                    Triangle stri4 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr4", parentObject, localPosition, Shape.FlipMode.none);
                    stri4.GenerateShape(shapeList, points[2], points[8], points[7]);

                    Triangle stri5 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr5", parentObject, localPosition, Shape.FlipMode.none);
                    stri5.GenerateShape(shapeList, points[2], points[3], points[8]);

                    Triangle stri6 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr6", parentObject, localPosition, Shape.FlipMode.none);
                    stri6.GenerateShape(shapeList, points[3], points[9], points[8]);

                    Triangle stri7 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr7", parentObject, localPosition, Shape.FlipMode.none);
                    stri7.GenerateShape(shapeList, points[3], points[4], points[9]);

                    Triangle stri8 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr8", parentObject, localPosition, Shape.FlipMode.none);
                    stri8.GenerateShape(shapeList, points[4], points[10], points[9]);

                    Triangle stri9 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr9", parentObject, localPosition, Shape.FlipMode.none);
                    stri9.GenerateShape(shapeList, points[4], points[5], points[10]);

                    Triangle stri10 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr10", parentObject, localPosition, Shape.FlipMode.none);
                    stri10.GenerateShape(shapeList, points[5], points[11], points[10]);

                    Triangle stri11 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr11", parentObject, localPosition, Shape.FlipMode.none);
                    stri11.GenerateShape(shapeList, points[5], points[0], points[11]);

                    Triangle stri12 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr12", parentObject, localPosition, Shape.FlipMode.none);
                    stri12.GenerateShape(shapeList, points[0], points[6], points[11]);

                    Polygon hexs = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "hexa", parentObject, localPosition, flipMode);
                    // The inner hexagon over points 6 to 11 fills the centre left open by the
                    // twelve triangles.
                    hexs.GenerateShape(shapeList, new List<Vector3> { points[6], points[7], points[8], points[9], points[10], points[11] }, true);
                    break;
                // Star
                case HexagonMode.star:
                    Triangle strs1 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr1", parentObject, localPosition, Shape.FlipMode.none);
                    // Only the six outward triangles are made here, one per outer edge i with
                    // inner point 6+i as its tip.
                    strs1.GenerateShape(shapeList, points[0], points[1], points[6]);

                    Triangle strs2 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr2", parentObject, localPosition, Shape.FlipMode.none);
                    strs2.GenerateShape(shapeList, points[1], points[2], points[7]);

                    Triangle strs3 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr3", parentObject, localPosition, Shape.FlipMode.none);
                    strs3.GenerateShape(shapeList, points[2], points[3], points[8]);

                    Triangle strs4 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr4", parentObject, localPosition, Shape.FlipMode.none);
                    strs4.GenerateShape(shapeList, points[3], points[4], points[9]);

                    Triangle strs5 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr5", parentObject, localPosition, Shape.FlipMode.none);
                    strs5.GenerateShape(shapeList, points[4], points[5], points[10]);

                    Triangle strs6 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr6", parentObject, localPosition, Shape.FlipMode.none);
                    strs6.GenerateShape(shapeList, points[5], points[0], points[11]);

                    Polygon hexss = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "star", parentObject, localPosition, flipMode);
                    // Alternating outer corners and inner points in the order 0, 6, 1, 7 through
                    // 5, 11 gives a twelve-corner outline; the six triangles above fill its
                    // notches.
                    hexss.GenerateShape(shapeList, new List<Vector3> { points[0], points[6], points[1], points[7], points[2], points[8], points[3], points[9], points[4], points[10], points[5], points[11] }, true);
                    break;
                // Diamond
                case HexagonMode.diamond:
                    Polygon pd1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p1", parentObject, localPosition, Shape.FlipMode.none);
                    // Quads i, i+1, 7+i, 6+i join each outer edge to the facing edge of the inner
                    // hexagon. Only this first quad is created with FlipMode.none; the other five
                    // use flipMode.
                    pd1.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[7], points[6] }, true);

                    Polygon pd2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p2", parentObject, localPosition, flipMode);
                    pd2.GenerateShape(shapeList, new List<Vector3> { points[1], points[2], points[8], points[7] }, true);

                    Polygon pd3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p3", parentObject, localPosition, flipMode);
                    pd3.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[9], points[8] }, true);

                    Polygon pd4 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p4", parentObject, localPosition, flipMode);
                    pd4.GenerateShape(shapeList, new List<Vector3> { points[3], points[4], points[10], points[9] }, true);

                    Polygon pd5 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p5", parentObject, localPosition, flipMode);
                    pd5.GenerateShape(shapeList, new List<Vector3> { points[4], points[5], points[11], points[10] }, true);

                    Polygon pd6 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p6", parentObject, localPosition, flipMode);
                    pd6.GenerateShape(shapeList, new List<Vector3> { points[5], points[0], points[6], points[11] }, true);

                    Polygon pdd = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "hexa", parentObject, localPosition, Shape.FlipMode.none);
                    pdd.GenerateShape(shapeList, new List<Vector3> { points[6], points[7], points[8], points[9], points[10], points[11] }, true);
                    break;
                // Cairo
                case HexagonMode.cairo:
                    Polygon pc1 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p1", parentObject, localPosition, Shape.FlipMode.none);
                    // Uses edge midpoints 6 (corners 0-1), 7 (1-2), 8 (3-4) and 9 (4-5), plus 10
                    // and 11 on the y axis above and below the centre. The four pentagons meet
                    // along 10 and 11: right around corner 1, bottom around 2 and 3, left around
                    // 4, top around 5 and 0.
                    pc1.GenerateShape(shapeList, new List<Vector3> { points[1], points[7], points[11], points[10], points[6] }, true);

                    Polygon pc2 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p2", parentObject, localPosition, Shape.FlipMode.none);
                    pc2.GenerateShape(shapeList, new List<Vector3> { points[2], points[3], points[8], points[11], points[7] }, true);

                    Polygon pc3 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p3", parentObject, localPosition, Shape.FlipMode.none);
                    pc3.GenerateShape(shapeList, new List<Vector3> { points[4], points[9], points[10], points[11], points[8] }, true);

                    Polygon pc4 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p4", parentObject, localPosition, Shape.FlipMode.none);
                    pc4.GenerateShape(shapeList, new List<Vector3> { points[0], points[6], points[10], points[9], points[5] }, true);

                    break;
                // Test
                case HexagonMode.test:
                    Polygon dpoly = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "dpoly", parentObject, localPosition, Shape.FlipMode.none);
                    // A quad over the four points the test layout leaves in the list.
                    dpoly.GenerateShape(shapeList, new List<Vector3> { points[0], points[1], points[2], points[3] }, true);
                    break;
            }
        }

        /// <summary>
        /// Reads an outer corner with its index turned one step by the rotate flip modes:
        /// rotateLeft reads index minus 1, rotateRight index plus 1, and any other mode the index
        /// itself. Adding 6 before the modulo keeps the result in 0 to 5 for indices 0 to 5; for
        /// example index 0 with rotateLeft gives (0 - 1 + 6) % 6 = 5. It needs at least six points
        /// and only wraps within the outer ring.
        /// </summary>
        private Vector3 GetPoint(List<Vector3> points, int index)
        {
            int dir = 0;
            switch (flipMode)
            {
                case Shape.FlipMode.rotateLeft:
                    dir = -1;
                    break;
                case Shape.FlipMode.rotateRight:
                    dir = 1;
                    break;
            }

            return points[(index + dir + 6) % 6];
        }

        /// <summary>
        /// Returns the six outer corners followed by the extra points for the current mode, or null
        /// for normal. Corners are unit-circle points at 30, 90 and up to 330 degrees, clockwise
        /// from +Y (x from sine, y from cosine). They are mirrored if required, then stretched.
        /// </summary>
        private List<Vector3> GetBuildPoints(float radius, float scaleY, float value)
        {
            if (hexagonMode == HexagonMode.normal)
                return null;

            // The list grows past this starting capacity; modes end with between 4 and 12 entries.
            List<Vector3> points = new List<Vector3>(7);
            // Applied after mirroring, so mirroring works on the unit shape. With radius 2 and
            // scaleY 0.5, the unit corner (0.5, 0.866) becomes (1, 0.866).
            Matrix4x4 scale = Matrix4x4.Scale(new Vector3(radius, radius * scaleY, 1f));

            Matrix4x4 rot = Matrix4x4.identity;
            bool spin = false;
            // flipX turns 180 degrees about Y, which negates x; flipY turns about X, which negates
            // y. Any other flip mode leaves the points unmirrored here.
            switch (flipMode)
            {
                case Shape.FlipMode.flipX:
                    rot = Matrix4x4.Rotate(Quaternion.Euler(0f, 180f, 0f));
                    spin = true;
                    break;
                case Shape.FlipMode.flipY:
                    rot = Matrix4x4.Rotate(Quaternion.Euler(180f, 0f, 0f));
                    spin = true;
                    break;
            }

            // 60 degrees in radians. The half-step offset below puts the corners at 30 + 60i
            // degrees, so corners 1 and 4 land on the x axis.
            float angleStep = 2f * Mathf.PI / 6f;

            for (int i = 0; i < 6; i++)
            {
                float sx = Mathf.Sin(i * angleStep + angleStep * 0.5f);
                float cy = Mathf.Cos(i * angleStep + angleStep * 0.5f);
                Vector3 point = new Vector3(sx, cy, 0f);

                if (spin)
                    point = rot.MultiplyPoint(point);

                points.Add(scale.MultiplyPoint(point));
            }

            Vector3 center = Vector3.zero;

            switch (hexagonMode)
            {
                // triangle
                case HexagonMode.triangles:
                    // Corner 0 is repeated as index 6 so that PolygonTriangles, which pairs each
                    // point with the next, can close the fan with corners 5 and 0. The centre must
                    // come last because PolygonTriangles reads the last entry as the shared apex.
                    points.Add(points[0]);
                    points.Add(center);
                    break;
                // rhombic
                case HexagonMode.rhombic:
                    // Index 6 is the centre, shared by all three rhombs.
                    points.Add(Vector3.zero);
                    break;
                // eyeTriangle
                case HexagonMode.eyeTriangle:
                    // Each Lerp goes a quarter of the way from a corner toward its opposite
                    // corner. Unscaled, corner 0 (0.5, 0.866) toward corner 3 (-0.5, -0.866) gives
                    // (0.25, 0.433); the results are indices 6, 7 and 8 for corners 0, 2 and 4.
                    points.Add(Vector3.Lerp(points[0], points[3], 0.25f));
                    points.Add(Vector3.Lerp(points[2], points[5], 0.25f));
                    points.Add(Vector3.Lerp(points[4], points[1], 0.25f));
                    break;
                // eye
                case HexagonMode.eye:
                case HexagonMode.eyeHex:
                case HexagonMode.eyeHexSkew:
                    // An inner ring at half the radius and the same angles as the corners, so
                    // index 6+i lies midway between the centre and corner i.
                    for (int i = 0; i < 6; i++)
                    {
                        float sx = 0.5f * Mathf.Sin(i * angleStep + angleStep * 0.5f);
                        float cy = 0.5f * Mathf.Cos(i * angleStep + angleStep * 0.5f);
                        Vector3 point = new Vector3(sx, cy, 0f);

                        if (spin)
                            point = rot.MultiplyPoint(point);

                        points.Add(scale.MultiplyPoint(point));
                    }
                    break;
                case HexagonMode.eyeStar:
                case HexagonMode.star:
                case HexagonMode.diamond:
                    // An inner ring at half the radius, turned 30 degrees from the corners. Angle
                    // (i+1)*60 points at the middle of edge i to i+1, so index 6+i sits at
                    // distance 0.5 in that direction, inside that edge's midpoint at 0.866.
                    for (int i = 0; i < 6; i++)
                    {
                        float sx = 0.5f * Mathf.Sin((i + 1) * angleStep);
                        float cy = 0.5f * Mathf.Cos((i + 1) * angleStep);
                        Vector3 point = new Vector3(sx, cy, 0f);

                        if (spin)
                            point = rot.MultiplyPoint(point);

                        points.Add(scale.MultiplyPoint(point));
                    }
                    break;
                case HexagonMode.cairo:
                    // Midpoints of the edges on either side of corners 1 and 4 become indices 6 to
                    // 9. They come from the already mirrored and scaled corners.
                    points.Add(Vector3.Lerp(points[0], points[1], 0.5f));
                    points.Add(Vector3.Lerp(points[1], points[2], 0.5f));
                    points.Add(Vector3.Lerp(points[3], points[4], 0.5f));
                    points.Add(Vector3.Lerp(points[4], points[5], 0.5f));
                    // Indices 10 and 11 sit on the y axis at plus and minus 0.1666 before scaling.
                    // They go through scale but not through the flip rotation.
                    points.Add(scale.MultiplyPoint(new Vector3(0, 0.1666f, 0F)));
                    points.Add(scale.MultiplyPoint(new Vector3(0, -0.1666f, 0F)));
                    break;
                // test
                case HexagonMode.test:
                    // Keeps corners 1 and 4 and the midpoints of edges 2-3 and 5-0. Vector3 is a
                    // struct, so w to z stay valid after the list is cleared, and afterwards
                    // indices 0 to 3 no longer mean outer corners.
                    Vector3 w = points[1];
                    Vector3 x = Vector3.Lerp(points[2], points[3], 0.5f);
                    Vector3 y = points[4];
                    Vector3 z = Vector3.Lerp(points[5], points[0], 0.5f);

                    points.Clear();
                    points.Add(w);
                    points.Add(x);
                    points.Add(y);
                    points.Add(z);
                    break;
            }

            return points;
        }

        /// <summary>
        /// normal through cairo count up from 0, while test is set apart at 100.
        /// </summary>
        public enum HexagonMode
        {
            normal, triangles, rhombic, eye, eyeHex, eyeHexSkew, eyeTriangle, eyeStar, star, diamond, cairo, test = 100
        }
    }
}
