/*
 * Creates a named child GameObject under a given parent and attaches a Shape component of the
 * requested type, wired to a grid and a parent index.
 */
using UnityEngine;

namespace RENVEVIA
{
    public static class ShapeUtils
    {
        public static T CreateShape<T>(Grid grd, int parentIndex,
                                       string shapeName, GameObject parentObject,
                                       Vector3 localPosition,
                                       Shape.FlipMode rotateMode = Shape.FlipMode.none) where T : Shape
        {
            var child = new GameObject {name = shapeName};
            child.transform.parent = parentObject.transform;
            child.transform.localScale = Vector3.one;
            // Scale and position are set after parenting so they are taken relative to the parent.
            child.transform.localPosition = localPosition;
            var shape = child.AddComponent<T>();
            shape.SetParentIndex(parentIndex);
            shape.SetGrid(grd);
            return shape;
        }
    }
}
