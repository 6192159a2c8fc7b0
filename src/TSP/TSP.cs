/*
 * Computes the cheapest closed tour that starts and ends at city 0 and visits every city, under
 * the graph's edge weights, using a dynamic program over subsets. The constructor encodes each
 * subset of cities 1..V-1 as a bitmask and indexes it within its cardinality group. Dynamic then
 * fills cost tables one cardinality at a time and keeps only two layers. Main reads points from a
 * file, builds the graph and prints the cost and the elapsed milliseconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TSP
{
    class TSP
    {
        int V;
        int setSize;
        float[,] edges;
        float[][,] A;
        int[] S;
        int[][] sets;
        int[] cardCount;

        public TSP(AdjMatrixEdgeWeightedGraph G)
        {
            V = G.V;
            edges = G.edgeArr;

            // Bit i of a mask stands for city i+1; city 0 is the fixed start and is never in a
            // set. With V=4 there are 8 masks, and sets gets groups of 3, 3 and 1.
            setSize = (int)Math.Pow(2, V - 1);
            S = new int[setSize];                // to find row where set A was stored
            sets = new int[V - 1][];            // sets[1] has all sets of cardinality 2
            cardCount = new int[V - 1];

            A = new float[2][,];

            int size;
            for (int k = 0; k < V - 1; k++)
            {
                size = Combinations(V - 1, k + 1);
                sets[k] = new int[size];
            }

            // codifying sets by its cardinality
            for (int set = 1; set < setSize; ++set)
            {
                var set_cardinality = Cardinality(set);
                // Masks are visited in increasing order, so S[set] is the set's row within its
                // group and within that layer of A. Single-city sets arrive as 1, 2, 4 and so on,
                // so row v holds city v+1.
                S[set] = cardCount[set_cardinality - 1];
                sets[set_cardinality - 1][cardCount[set_cardinality - 1]++] = set;
            }
        }


        public float Dynamic()
        {
            int size;
            for (int i = 0; i < 2; i++)
            {
                size = Combinations(V - 1, i + 1);
                A[i] = new float[size, i + 1];
            }

            int bSet, binv;

            float min = 0;

            for (int v = 0; v < cardCount[0]; ++v)
            {
                // The cost for the set holding only city v+1 is the direct edge from city 0.
                A[0][v, 0] = edges[0, v + 1];
            }

            // iterate through all sets
            for (int k = 1; k < V - 1; ++k)
            {
                // iterate through the sets with k cities
                for (int j = 0; j < cardCount[k]; ++j)
                {
                    // A[k%2][j, c] is the cheapest path from city 0 through every city of set j
                    // that ends at the set's c-th member in bit order.
                    bSet = sets[k][j];
                    int index = 0;
                    for (int v1 = 0; v1 < V - 1; ++v1)
                    {
                        // if the city is in the set
                        if (((bSet >> v1) & 1) == 1)
                        {
                            // v2 runs in bit order and skips v1, so sub_index is v2's column in
                            // the smaller set binv.
                            int sub_index = 0;
                            min = float.PositiveInfinity;
                            for (int v2 = 0; v2 < V - 1; ++v2)
                            {
                                binv = bSet - (1 << v1);
                                // if city is inside subset
                                if (((bSet >> v2) & 1) == 1 && v1 != v2)
                                {
                                    var subset_index = S[binv];
                                    min = Math.Min(min, A[(k - 1) % 2][subset_index, sub_index++] + edges[v2 + 1, v1 + 1]);
                                }
                            }
                            A[k % 2][j, index++] = min;
                        }
                    }
                }
                size = Combinations(V - 1, k + 2);
                // Replaces the layer from two steps back with one sized for sets of k+2 cities, so
                // only two layers exist at once.
                A[(k + 1) % 2] = null;
                A[(k + 1) % 2] = new float[size, k + 2];
            }

            min = float.PositiveInfinity;

            for (int v1 = 0; v1 < V - 1; ++v1)
            {
                // The last layer has one row, the set of all cities; each end city adds the edge
                // back to city 0. With V=2 the main loop is skipped and the result is edges[0,1] +
                // edges[1,0].
                float currentPathCost = A[(V - 2) % 2][0, v1] + edges[v1 + 1, 0];
                min = Math.Min(min, currentPathCost);
            }

            return min;
        }

        byte Cardinality(int i)
        {
            byte count = 0;
            while (i > 0)
            {
                count = (byte)(count + (i & 1));
                i >>= 1;
            }
            return count;
        }

        /// <summary>
        /// Each running product divides exactly by i+1: C(5,2) goes 5, then 20/2 = 10. When k &gt;
        /// n a factor of zero gives 0.
        /// </summary>
        public int Combinations(int n, int k)
        {
            long c = 1;
            for (int i = 0; i < k; i++)
            {
                c *= n - i;
                c /= i + 1;
            }

            return (int)c;
        }

        private static void Main(string[] args)
        {
            DateTime start = DateTime.UtcNow;
            // Input is the vertex count on the first line, then one "x y" pair per line, with a dot
            // as the decimal point whatever the culture.
            using StreamReader sr = new StreamReader(args[0]);
            int vertices = int.Parse(sr.ReadLine());
            float[,] points = new float[vertices, 2];
            string[] str;

            //Reading points of graph  
            for (int i = 0; i < vertices; i++)
            {
                str = sr.ReadLine().Split(' ');
                points[i, 0] = float.Parse(str[0], CultureInfo.InvariantCulture);
                points[i, 1] = float.Parse(str[1], CultureInfo.InvariantCulture);
            }

            AdjMatrixEdgeWeightedGraph graph = new AdjMatrixEdgeWeightedGraph(points);

            TSP DP = new TSP(graph);
            float cost = DP.Dynamic();

            Console.WriteLine(cost);
            TimeSpan dt = DateTime.UtcNow - start;
            Console.WriteLine(dt.TotalMilliseconds);
        }
    }
}
