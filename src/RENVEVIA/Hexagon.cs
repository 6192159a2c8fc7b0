/*
 * Builds a flat hexagon mesh of a given radius, stretched vertically by scaleY, as a triangle fan
 * around the local origin. The corner ring goes to the base-class intersection test against
 * shapeList first. Only when that test returns false is a mesh created, the centre appended and
 * the result handed to SetGenerics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class Hexagon : Shape
    {
        public void GenerateShape(List<Shape> shapeList, float radius, float scaleY)
        {
            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(1f, scaleY, 1f));
            buildPoints = new List<Vector3>(8);

            float angle = Mathf.PI / 3;
            // Seven 60° steps starting at 30° give the six corners plus a repeat of the first
            // (390° is 30°), which closes the ring. For example, i = 0 gives (0.5·radius,
            // 0.866·radius·scaleY).
            for (int i = 0; i < 7; i++)
            {
                float x = radius * Mathf.Sin((i * angle) + (angle * 0.5f));
                float y = radius * Mathf.Cos((i * angle) + (angle * 0.5f));
                Vector3 point = scaleMatrix.MultiplyPoint(new Vector3(x, y, 0.0f));
                buildPoints.Add(point);
            }

            // Check intersection for FIRST gen logic
            if (CheckIntersectionPolygon(shapeList, true))
            {
                return;
            }

            #region Polygons create triangles for mesh
            Mesh mesh = CreateMesh();
            // The centre is added last, so its index is Count − 1, which the fan uses as every
            // triangle's third vertex.
            buildPoints.Add(Vector3.zero);
            mesh.SetVertices(buildPoints);

            // Calculate triangles as if its a polygon. We add point zero as last point and connect all to it.
            int[] triangles = new int[buildPoints.Count * 3];
            for (int i = 0; i < buildPoints.Count; i++)
            {
                triangles[3 * i] = i;
                triangles[3 * i + 1] = (i + 1) % buildPoints.Count;
                triangles[3 * i + 2] = buildPoints.Count - 1;
            }
            mesh.triangles = triangles;
            #endregion

            SetGenerics(shapeList, mesh);
        }
    }
}
