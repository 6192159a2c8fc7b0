/*
 * Tests a TSP solver in two ways. One runs the console program's private static Main on a
 * temporary points file and parses what it prints. The other compares the Dynamic method's tour
 * cost with a brute-force search over every visiting order of eight random points. Both reach the
 * TSP.TSP type by reflection through the assembly that holds AdjMatrixEdgeWeightedGraph.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    public class TspTests
    {
        // Runs the console program's own entry point on a points file and returns its output lines.
        static string[] RunProgram(string pointsText)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, pointsText);
            var main = typeof(TSP.AdjMatrixEdgeWeightedGraph).Assembly.GetType("TSP.TSP")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            TextWriter previous = Console.Out;
            Console.SetOut(output);
            // The finally block restores the console and deletes the temporary file even when Main
            // throws. Reflection delivers such an exception wrapped in a
            // TargetInvocationException.
            try { main.Invoke(null, new object[] { new[] { file } }); }
            finally { Console.SetOut(previous); File.Delete(file); }
            // RemoveEmptyEntries drops the empty piece left after the final newline.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void FivePointsPrintTheShortestRoundTripThenTheTime()
        {
            // Invariant culture makes the program print '.' decimals and lets double.Parse read
            // them back the same way.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // A 3 x 4 rectangle with one point inside: the best tour detours through (1, 2)
            // instead of running the left side, 10 + 2 * sqrt(5).
            string[] lines = RunProgram("5\n0 0\n3 0\n3 4\n0 4\n1 2\n");

            Assert.Equal(2, lines.Length);
            // The expected length is about 14.4721, and it is compared to four decimal places.
            Assert.Equal(10 + 2 * Math.Sqrt(5), double.Parse(lines[0]), 4);
            Assert.True(double.Parse(lines[1]) >= 0);
        }

        [Fact]
        public void DynamicProgrammeMatchesEveryPermutation()
        {
            // The fixed seed makes the eight integer points, each coordinate in 0–99, the same on
            // every run.
            var random = new Random(7);
            const int n = 8;
            var points = new float[n, 2];
            for (int i = 0; i < n; i++)
            {
                points[i, 0] = random.Next(0, 100);
                points[i, 1] = random.Next(0, 100);
            }
            var graph = new TSP.AdjMatrixEdgeWeightedGraph(points);
            var solver = typeof(TSP.AdjMatrixEdgeWeightedGraph).Assembly.GetType("TSP.TSP");
            object dp = Activator.CreateInstance(solver, graph);
            float cost = (float)solver.GetMethod("Dynamic").Invoke(dp, null);

            // Brute force: city 0 fixed, every order of the others.
            int[] order = { 1, 2, 3, 4, 5, 6, 7 };
            float best = float.PositiveInfinity;
            do
            {
                // The tour closes with the edge from city 0 to the first city and the edge from
                // the last city back to 0.
                float length = graph.edgeArr[0, order[0]] + graph.edgeArr[order[n - 2], 0];
                for (int i = 0; i + 1 < order.Length; i++)
                    length += graph.edgeArr[order[i], order[i + 1]];
                best = Math.Min(best, length);
            } while (NextPermutation(order));

            Assert.Equal(best, cost, 3);
        }

        /// <summary>
        /// Rearranges the array in place into the next permutation in lexicographic order, and
        /// returns false once it is fully descending. For example, {1,3,2} finds i=0 and j=2, swaps
        /// to {2,3,1}, then reverses the tail to give {2,1,3}.
        /// </summary>
        static bool NextPermutation(int[] a)
        {
            int i = a.Length - 2;
            while (i >= 0 && a[i] >= a[i + 1]) i--;
            if (i < 0) return false;
            int j = a.Length - 1;
            while (a[j] <= a[i]) j--;
            (a[i], a[j]) = (a[j], a[i]);
            Array.Reverse(a, i + 1, a.Length - i - 1);
            return true;
        }
    }
}
