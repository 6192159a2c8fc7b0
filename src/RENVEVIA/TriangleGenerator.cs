/*
 * Splits one triangle, given as three corners, into child shapes whose pattern depends on the
 * TriangleMode chosen at construction. GenerateShapes reorders the corners and derives helper
 * points such as the centroid, the side midpoints and fractions along the sides. For each piece it
 * creates a Triangle or Polygon through ShapeUtils.CreateShape under parentObject at localPosition
 * and hands it shapeList. Every piece shares the generator's grid and parentIndex. The fractal
 * mode nests further generators in sideCenters mode, so it goes exactly one level deeper.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class TriangleGenerator : Generator
    {
        /// <summary>
        /// Keeps the mode that GenerateShapes switches on; grid and parentIndex go to the base and
        /// are passed on to every created shape.
        /// </summary>
        public TriangleGenerator(Grid grd, int parIndex, TriangleMode trMode) : base(grd, parIndex)
        {
            triangleMode = trMode;
        }

        /// <summary>
        /// Generates triangle in different modes.
        /// </summary>
        public void GenerateShapes(UnityEngine.GameObject parentObject, List<Shape> shapeList, Vector3 point0, Vector3 point1, Vector3 point2,
           int shiftPoints, int divideNum, Vector3 localPosition)
        {
            List<Vector3> verticesList = new List<Vector3>(3) { point0, point1, point2 };

            // Rotates which input corner plays A, B and C, which changes the orientation of
            // asymmetric patterns such as N, amoeba or gem. For shiftPoints = 4 the index is 1, so
            // A = point1, B = point2 and C = point0. A negative shiftPoints leaves a negative
            // remainder in C#, which is not a valid list index.
            int index = shiftPoints % 3;

            Vector3 A = verticesList[(0 + index) % 3];
            Vector3 B = verticesList[(1 + index) % 3];
            Vector3 C = verticesList[(2 + index) % 3];

            // The centroid and side midpoints are shared by several modes, and all of them are
            // computed even when the chosen mode does not use them.
            Vector3 centroid = (A + B + C) * 0.333333f;
            Vector3 AB = (A + B) * 0.5f;
            Vector3 BC = (B + C) * 0.5f;
            Vector3 CA = (C + A) * 0.5f;

            // Each mode adds its pieces in a fixed order with fixed names; an enum value without a
            // case adds nothing.
            switch (triangleMode)
            {
                // The whole triangle as a single piece.
                case TriangleMode.normal:
                    Triangle shape1 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr", parentObject, localPosition, Shape.FlipMode.none);
                    shape1.GenerateShape(shapeList, A, B, C);
                    break;
                // Three triangles, each made of one side plus the centroid, meeting at the
                // centroid.
                case TriangleMode.centroid:
                    Triangle shape2 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr1", parentObject, localPosition, Shape.FlipMode.none);
                    shape2.GenerateShape(shapeList, A, B, centroid);

                    Triangle shape3 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr2", parentObject, localPosition, Shape.FlipMode.none);
                    shape3.GenerateShape(shapeList, B, C, centroid);

                    Triangle shape4 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr3", parentObject, localPosition, Shape.FlipMode.none);
                    shape4.GenerateShape(shapeList, C, A, centroid);
                    break;
                // Medial subdivision into four pieces: three corner triangles with half-length
                // sides, plus the middle triangle joining the three midpoints.
                case TriangleMode.sideCenters:
                    Triangle shape5 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "trs1", parentObject, localPosition, Shape.FlipMode.none);
                    shape5.GenerateShape(shapeList, A, AB, CA);

                    Triangle shape6 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "trs2", parentObject, localPosition, Shape.FlipMode.none);
                    shape6.GenerateShape(shapeList, AB, B, BC);

                    Triangle shape7 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "trs3", parentObject, localPosition, Shape.FlipMode.none);
                    shape7.GenerateShape(shapeList, BC, C, CA);

                    Triangle shape9 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "trs5", parentObject, localPosition, Shape.FlipMode.none);
                    shape9.GenerateShape(shapeList, AB, BC, CA);
                    break;
                // Three quadrilaterals, one per corner, each bounded by the corner, the midpoints
                // of its two sides and the centroid.
                case TriangleMode.centroidAndSideCenters:
                    Polygon shape10 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p1", parentObject, localPosition, Shape.FlipMode.none);
                    shape10.GenerateShape(shapeList, new List<Vector3>(4) { A, AB, centroid, CA }, true);

                    Polygon shape11 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p2", parentObject, localPosition, Shape.FlipMode.none);
                    shape11.GenerateShape(shapeList, new List<Vector3>(4) { AB, B, BC, centroid }, true);

                    Polygon shape12 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "p3", parentObject, localPosition, Shape.FlipMode.none);
                    shape12.GenerateShape(shapeList, new List<Vector3>(4) { BC, C, CA, centroid }, true);
                    break;
                // Six triangles fanned around the centroid, one for each half side, walking A, AB,
                // B, BC, C, CA around the outline.
                case TriangleMode.hexa:
                    Triangle shape13 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th1", parentObject, localPosition, Shape.FlipMode.none);
                    shape13.GenerateShape(shapeList, A, AB, centroid);

                    Triangle shape14 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th2", parentObject, localPosition, Shape.FlipMode.none);
                    shape14.GenerateShape(shapeList, AB, B, centroid);

                    Triangle shape15 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th3", parentObject, localPosition, Shape.FlipMode.none);
                    shape15.GenerateShape(shapeList, B, BC, centroid);

                    Triangle shape16 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th4", parentObject, localPosition, Shape.FlipMode.none);
                    shape16.GenerateShape(shapeList, BC, C, centroid);

                    Triangle shape17 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th5", parentObject, localPosition, Shape.FlipMode.none);
                    shape17.GenerateShape(shapeList, C, CA, centroid);

                    Triangle shape18 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "th6", parentObject, localPosition, Shape.FlipMode.none);
                    shape18.GenerateShape(shapeList, CA, A, centroid);
                    break;
                // A fan of divideNum thin triangles from B to equal steps along side AC. With
                // divideNum = 3 the points are A, A+(C−A)/3, A+2(C−A)/3 and C, giving the
                // triangles (A,B,p1), (p1,B,p2) and (p2,B,C).
                case TriangleMode.N:
                    List<Vector3> points = new List<Vector3>(divideNum + 1);
                    points.Add(A);
                    float divValue = 1f / divideNum;

                    // Only the interior points come from Lerp, so the ends stay exactly A and C.
                    // With divideNum = 1 this adds none and the result is the single triangle A,
                    // B, C.
                    for (int i = 1; i < divideNum; i++)
                    {
                        points.Add(Vector3.Lerp(A, C, divValue * i));
                    }
                    points.Add(C);

                    // GenerateShapes n triangles
                    for (int i = 0; i < divideNum; i++)
                    {
                        // With divideNum = 0, points holds only [A, C] and this loop runs zero
                        // times, so no shape is made.
                        Triangle shape19 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tn", parentObject, localPosition, Shape.FlipMode.none);
                        shape19.GenerateShape(shapeList, points[i], B, points[i + 1]);
                    }
                    break;
                // Points one third along each side, taken in the A→B→C direction, are each joined
                // to the opposite corner. The pairwise crossings of these lines, from
                // MathUtils.LineLineIntersection, become the apexes of three outer triangles
                // standing on the sides and the corners of one inner triangle.
                case TriangleMode.eye:
                    float value = 0.333f;
                    Vector3 A1 = Vector3.Lerp(A, B, value);
                    Vector3 B1 = Vector3.Lerp(B, C, value);
                    Vector3 C1 = Vector3.Lerp(C, A, value);

                    Vector3 intersection1 = MathUtils.LineLineIntersection(A, B1, B, C1);
                    Vector3 intersection2 = MathUtils.LineLineIntersection(B, C1, C, A1);
                    Vector3 intersection3 = MathUtils.LineLineIntersection(A, B1, C, A1);

                    Triangle shape20 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "e1", parentObject, localPosition, Shape.FlipMode.none);
                    shape20.GenerateShape(shapeList, A, B, intersection1);

                    Triangle shape21 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "e2", parentObject, localPosition, Shape.FlipMode.none);
                    shape21.GenerateShape(shapeList, B, C, intersection2);

                    Triangle shape22 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "e3", parentObject, localPosition, Shape.FlipMode.none);
                    shape22.GenerateShape(shapeList, C, A, intersection3);

                    Triangle shape23 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "e4", parentObject, localPosition, Shape.FlipMode.none);
                    shape23.GenerateShape(shapeList, intersection1, intersection2, intersection3);
                    break;
                // Four triangles: the corner at A cut off by AB and CA, the corner at C cut off by
                // CA and BC, and between them the quadrilateral AB, B, BC, CA, split along its
                // diagonal from B to CA.
                case TriangleMode.arrow:
                    Triangle shape24 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "a1", parentObject, localPosition, Shape.FlipMode.none);
                    shape24.GenerateShape(shapeList, A, AB, CA);

                    Triangle shape25 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "a2", parentObject, localPosition, Shape.FlipMode.none);
                    shape25.GenerateShape(shapeList, B, CA, AB);

                    Triangle shape26 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "a3", parentObject, localPosition, Shape.FlipMode.none);
                    shape26.GenerateShape(shapeList, B, BC, CA);

                    Triangle shape27 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "a4", parentObject, localPosition, Shape.FlipMode.none);
                    shape27.GenerateShape(shapeList, C, CA, BC);
                    break;
                // Trisects side AC so that four triangles cover the whole triangle. The first is
                // A, B and the first third-point; the rest split the triangle B, C, A1Amoeba into
                // a wedge from B to BC and two triangles resting on BC.
                case TriangleMode.amoeba:
                    Vector3 A1Amoeba = Vector3.Lerp(A, C, 0.3333f);
                    Vector3 B1Amoeba = Vector3.Lerp(A, C, 0.6666f);

                    Triangle shape28 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "m1", parentObject, localPosition, Shape.FlipMode.none);
                    shape28.GenerateShape(shapeList, A, B, A1Amoeba);

                    Triangle shape29 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "m2", parentObject, localPosition, Shape.FlipMode.none);
                    shape29.GenerateShape(shapeList, B, BC, A1Amoeba);

                    Triangle shape30 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "m3", parentObject, localPosition, Shape.FlipMode.none);
                    shape30.GenerateShape(shapeList, BC, B1Amoeba, A1Amoeba);

                    Triangle shape31 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "m4", parentObject, localPosition, Shape.FlipMode.none);
                    shape31.GenerateShape(shapeList, BC, C, B1Amoeba);
                    break;
                // Uses trisection points on AB, BC and AC. Inter1Gem is where line B–A2Gem crosses
                // line CA–A1Gem, and Inter2Gem is where B–C1Gem crosses CA–B1Gem. Six triangles
                // are laid around these two inner points, each using B, CA or both.
                case TriangleMode.gem:
                    Vector3 A1Gem = Vector3.Lerp(A, B, 0.6666f);
                    Vector3 B1Gem = Vector3.Lerp(B, C, 0.3333f);
                    Vector3 C1Gem = Vector3.Lerp(A, C, 0.6666f);
                    Vector3 A2Gem = Vector3.Lerp(A, C, 0.3333f);
                    Vector3 Inter1Gem = MathUtils.LineLineIntersection(B, A2Gem, CA, A1Gem);
                    Vector3 Inter2Gem = MathUtils.LineLineIntersection(B, C1Gem, CA, B1Gem);

                    Triangle shape32 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg1", parentObject, localPosition, Shape.FlipMode.none);
                    shape32.GenerateShape(shapeList, A, B, Inter1Gem);

                    Triangle shape33 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg2", parentObject, localPosition, Shape.FlipMode.none);
                    shape33.GenerateShape(shapeList, B, Inter2Gem, Inter1Gem);

                    Triangle shape34 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg3", parentObject, localPosition, Shape.FlipMode.none);
                    shape34.GenerateShape(shapeList, B, C, Inter2Gem);

                    Triangle shape35 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg4", parentObject, localPosition, Shape.FlipMode.none);
                    shape35.GenerateShape(shapeList, C, CA, Inter2Gem);

                    Triangle shape36 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg5", parentObject, localPosition, Shape.FlipMode.none);
                    shape36.GenerateShape(shapeList, CA, Inter1Gem, Inter2Gem);

                    Triangle shape37 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tg6", parentObject, localPosition, Shape.FlipMode.none);
                    shape37.GenerateShape(shapeList, A, Inter1Gem, CA);
                    break;
                // Every side is trisected. Each corner keeps the small triangle formed with the
                // two third-points nearest to it, and the six third-points, listed in order around
                // the outline, form the central hexagon.
                case TriangleMode.hexaEye:
                    Vector3 A1hexaEye = Vector3.Lerp(A, B, 0.3333f);
                    Vector3 A2hexaEye = Vector3.Lerp(A, B, 0.6666f);

                    Vector3 B1hexaEye = Vector3.Lerp(B, C, 0.3333f);
                    Vector3 B2hexaEye = Vector3.Lerp(B, C, 0.6666f);

                    Vector3 C1hexaEye = Vector3.Lerp(C, A, 0.3333f);
                    Vector3 C2hexaEye = Vector3.Lerp(C, A, 0.6666f);

                    Triangle shape38 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tx1", parentObject, localPosition, Shape.FlipMode.none);
                    shape38.GenerateShape(shapeList, A, A1hexaEye, C2hexaEye);

                    Triangle shape39 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tx2", parentObject, localPosition, Shape.FlipMode.none);
                    shape39.GenerateShape(shapeList, B, B1hexaEye, A2hexaEye);

                    Triangle shape40 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tx3", parentObject, localPosition, Shape.FlipMode.none);
                    shape40.GenerateShape(shapeList, C, C1hexaEye, B2hexaEye);

                    Polygon shape41 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "hexa", parentObject, localPosition, Shape.FlipMode.none);
                    // The capacity of 7 only reserves space; six points are passed.
                    shape41.GenerateShape(shapeList, new List<Vector3>(7) { A1hexaEye, A2hexaEye, B1hexaEye, B2hexaEye, C1hexaEye, C2hexaEye }, true);
                    break;
                // One level of recursion. Each half-size corner triangle goes to a new generator
                // in sideCenters mode, which splits it into four, and the middle triangle AB, BC,
                // CA is added whole, for 13 triangles in all. shiftPoints 0 keeps the corner
                // orders as written, and sideCenters ignores divideNum 0.
                case TriangleMode.fractal:
                    TriangleGenerator shape42 = new TriangleGenerator(grid, parentIndex, TriangleMode.sideCenters);
                    shape42.GenerateShapes(parentObject, shapeList, A, AB, CA, 0, 0, localPosition);

                    TriangleGenerator shape43 = new TriangleGenerator(grid, parentIndex, TriangleMode.sideCenters);
                    shape43.GenerateShapes(parentObject, shapeList, B, BC, AB, 0, 0, localPosition);

                    TriangleGenerator shape44 = new TriangleGenerator(grid, parentIndex, TriangleMode.sideCenters);
                    shape44.GenerateShapes(parentObject, shapeList, C, CA, BC, 0, 0, localPosition);

                    Triangle shape48 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr", parentObject, localPosition, Shape.FlipMode.none);
                    shape48.GenerateShape(shapeList, AB, BC, CA);
                    break;
                // Three bands parallel to AB. ab1 and ca2 lie one third of the way from AB toward
                // C, and bc1 and ca1 lie two thirds of the way. The two quadrilaterals and the tip
                // triangle at C cover the triangle.
                case TriangleMode.stripes:
                    Vector3 ab1 = Vector3.Lerp(B, C, 0.3333f);
                    Vector3 bc1 = Vector3.Lerp(B, C, 0.6666f);
                    Vector3 ca1 = Vector3.Lerp(C, A, 0.3333f);
                    Vector3 ca2 = Vector3.Lerp(C, A, 0.6666f);

                    Polygon shape49 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pol1", parentObject, localPosition, Shape.FlipMode.none);
                    shape49.GenerateShape(shapeList, new List<Vector3>(4) { A, B, ab1, ca2 }, true);

                    Polygon shape50 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pol2", parentObject, localPosition, Shape.FlipMode.none);
                    shape50.GenerateShape(shapeList, new List<Vector3>(4) { ab1, bc1, ca1, ca2 }, true);

                    Triangle shape51 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr", parentObject, localPosition, Shape.FlipMode.none);
                    shape51.GenerateShape(shapeList, C, ca1, bc1);
                    break;
                // Each side midpoint moves 15% of the way toward the opposite corner. A thin
                // triangle stands on each side with that point as its apex, and the six-point
                // polygon through the corners and these points fills the rest.
                case TriangleMode.flowerOfLife:
                    float value4 = 0.15f;
                    Vector3 point11 = Vector3.Lerp(AB, C, value4);
                    Vector3 point22 = Vector3.Lerp(BC, A, value4);
                    Vector3 point33 = Vector3.Lerp(CA, B, value4);

                    Triangle shape52 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr1", parentObject, localPosition, Shape.FlipMode.none);
                    shape52.GenerateShape(shapeList, A, B, point11);

                    Triangle shape53 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr2", parentObject, localPosition, Shape.FlipMode.none);
                    shape53.GenerateShape(shapeList, B, C, point22);

                    Triangle shape54 = ShapeUtils.CreateShape<Triangle>(grid, parentIndex, "tr3", parentObject, localPosition, Shape.FlipMode.none);
                    shape54.GenerateShape(shapeList, C, A, point33);

                    Polygon shape55 = ShapeUtils.CreateShape<Polygon>(grid, parentIndex, "pol", parentObject, localPosition, Shape.FlipMode.none);
                    shape55.GenerateShape(shapeList, new List<Vector3>(6) { A, point11, B, point22, C, point33 }, true);
                    break;
            }
        }

        /// <summary>
        /// Types of triangle.
        /// </summary>
        public enum TriangleMode
        {
            normal,
            centroid,
            sideCenters,
            centroidAndSideCenters,
            hexa,
            hexaEye,
            /// <summary>
            /// The only mode that reads divideNum.
            /// </summary>
            N,
            eye,
            arrow,
            amoeba,
            gem,
            fractal,
            stripes,
            flowerOfLife
        }
    }
}
