/*
 * Splits a point list into a fan of triangles that all share the list's last point as apex, one
 * new TriangleGenerator per consecutive pair i, i+1 for i from 0 to Count minus 3; shiftTriangles
 * passes i instead of 0 to each.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class PolygonTriangles : Generator
    {
        public PolygonTriangles(Grid grd, int parIndex, TriangleGenerator.TriangleMode trMode) : base(grd, parIndex)
        {
            triangleMode = trMode;
        }

        public void GenerateShapes(GameObject parentObject, List<Shape> shapeList, List<Vector3> points, Vector3 localPosition, bool shiftTriangles)
        {
            for (int i = 0; i < points.Count - 2; i++)
            {
                TriangleGenerator triGen = new TriangleGenerator(grid, parentIndex, triangleMode);
                triGen.GenerateShapes(parentObject, shapeList, points[i], points[i + 1], points[points.Count - 1], shiftTriangles ? i : 0, 0, localPosition);
            }
        }
    }
}
