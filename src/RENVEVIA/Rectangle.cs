/*
 * Builds two-triangle quad meshes, either as a centred rectangle of a given size or from four
 * caller points re-centred on their average. Both paths fill buildPoints, set the vertices and the
 * indices (0,1,2),(0,2,3) on a mesh from CreateMesh, then call SetGenerics with shapeList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class Rectangle : Shape
    {
        public void GenerateShape(List<Shape> shapeList, float sizeX, float sizeY)
        {
            // Unit-square corners in order around the origin; scaling by sizeX = 2 and sizeY = 4
            // gives (±1, ±2).
            buildPoints = new List<Vector3>(4) { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0),
                new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };

            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(sizeX, sizeY, 1f));
            Mesh mesh = CreateMesh();

            for (int i = 0; i < buildPoints.Count; i++)
            {
                buildPoints[i] = scaleMatrix.MultiplyPoint(buildPoints[i]);
            }
            mesh.SetVertices(buildPoints);
            mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

            SetGenerics(shapeList, mesh);
        }

        /// <summary>
        /// Generates rectangle with points inputs from user.
        /// </summary>
        public void GenerateShape(List<Shape> shapeList, List<Vector3> points)
        {
            buildPoints = new List<Vector3>(points);

            Mesh mesh = CreateMesh();
            #region Fixing shape offset
            // The average of the points becomes the object's offset. For (0,0),(0,2),(4,2),(4,0)
            // it is (2,1), the vertices become (±2, ±1) and localPosition moves by (2,1), so the
            // shape stays where it was drawn.
            Vector3 gravity = Vector3.zero;

            // Find shape gravity.
            for (int i = 0; i < buildPoints.Count; i++)
            {
                gravity += buildPoints[i];
            }
            gravity /= buildPoints.Count;

            // Find points offset from gravity.
            for (int i = 0; i < buildPoints.Count; i++)
            {
                buildPoints[i] = buildPoints[i] - gravity;
            }
            transform.localPosition += gravity;
            #endregion

            mesh.SetVertices(buildPoints);
            mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
            SetGenerics(shapeList, mesh);
        }
    }
}
