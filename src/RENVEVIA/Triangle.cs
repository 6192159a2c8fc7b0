/*
 * Builds a single-triangle mesh for a Shape from three points, recentred on their centroid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class Triangle : Shape
    {
        public void GenerateShape(List<Shape> shapeList,
                                  Vector3 p1, Vector3 p2, Vector3 p3)
        {
            buildPoints = new List<Vector3>(3) {p1, p2, p3};
            // For (0,0,0), (3,0,0) and (0,3,0) this gives about (1,1,0). The vertices are shifted
            // by it and the transform is moved by it, so the drawn position stays the same.
            var centroid = (p1 + p2 + p3) * 0.3333f;
            var tr = transform.localPosition;
            for (var i = 0; i < buildPoints.Count; i++)
                buildPoints[i] = buildPoints[i] - centroid;
            transform.localPosition = centroid + tr;

            if (CheckIntersectionPolygon(shapeList, false)) return;

            var mesh = CreateMesh();
            mesh.SetVertices(buildPoints);
            mesh.triangles = new[] {0, 1, 2};

            SetGenerics(shapeList, mesh);
        }
    }
}
