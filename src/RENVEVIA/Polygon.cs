/*
 * Passes the caller's points to the shared base-class polygon builder, with both trailing flags
 * fixed to true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class Polygon : Shape
    {
        public void GenerateShape(List<Shape> shapeList, List<Vector3> points, bool useLocalZero = true)
        {
            GeneratePolygon(shapeList, points, useLocalZero, true, true);
        }
    }
}
