using System;

namespace TSP
{
    /// <summary>
    /// Complete graph over the given points: edgeArr[i, j] is the straight-line distance between
    /// point i and point j.
    /// </summary>
    public class AdjMatrixEdgeWeightedGraph
    {
        public int V { get; private set; }
        public float[,] edgeArr { get; private set; }

        public AdjMatrixEdgeWeightedGraph(float[,] points)
        {
            V = points.GetLength(0);
            edgeArr = new float[V, V];
            for (int i = 0; i < V; i++)
            {
                for (int j = 0; j < V; j++)
                {
                    float dx = points[i, 0] - points[j, 0];
                    float dy = points[i, 1] - points[j, 1];
                    edgeArr[i, j] = (float)Math.Sqrt(dx * dx + dy * dy);
                }
            }
        }
    }
}
