using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RENVEVIA
{
    /// <summary>
    /// Poisson disc sampling (Bridson's algorithm) over [0, width] x [0, height]: random points,
    /// every two at least radius apart, packed until no more fit. Uses UnityEngine.Random, so a
    /// seeded Random.InitState gives the same points again.
    /// </summary>
    public class PoissonDiscSampler
    {
        // Candidates tried around an active point before it is retired.
        private const int Attempts = 30;

        private readonly float width;
        private readonly float height;
        private readonly float radius;
        private readonly float cellSize;
        private readonly int gridWidth;
        private readonly int gridHeight;
        // Background grid: a cell is small enough to hold at most one point (index + 1, 0 = empty).
        private readonly int[,] grid;
        private readonly List<Vector2> points = new List<Vector2>();
        private readonly List<Vector2> active = new List<Vector2>();

        public PoissonDiscSampler(float width, float height, float radius)
        {
            this.width = width;
            this.height = height;
            this.radius = radius;
            cellSize = radius / (float)Math.Sqrt(2);
            gridWidth = Math.Max(1, (int)Math.Ceiling(width / cellSize));
            gridHeight = Math.Max(1, (int)Math.Ceiling(height / cellSize));
            grid = new int[gridWidth, gridHeight];
        }

        /// <summary>
        /// Samples the points on the first call; later calls return the same list.
        /// </summary>
        public List<Vector2> GetPoints()
        {
            if (points.Count > 0 || width <= 0 || height <= 0 || radius <= 0)
                return points;

            Add(new Vector2(Random.Range(0f, width), Random.Range(0f, height)));

            while (active.Count > 0)
            {
                int index = Random.Range(0, active.Count);
                Vector2 center = active[index];
                bool found = false;

                for (int i = 0; i < Attempts && !found; i++)
                {
                    // Uniform over the ring between radius and 2 * radius.
                    float angle = Random.Range(0f, 2f * (float)Math.PI);
                    float dist = (float)Math.Sqrt(Random.Range(radius * radius, 4f * radius * radius));
                    var candidate = new Vector2(center.x + dist * (float)Math.Cos(angle), center.y + dist * (float)Math.Sin(angle));

                    if (IsFree(candidate))
                    {
                        Add(candidate);
                        found = true;
                    }
                }

                if (!found)
                {
                    active[index] = active[active.Count - 1];
                    active.RemoveAt(active.Count - 1);
                }
            }

            return points;
        }

        private void Add(Vector2 point)
        {
            points.Add(point);
            active.Add(point);
            grid[CellX(point.x), CellY(point.y)] = points.Count;
        }

        private bool IsFree(Vector2 candidate)
        {
            if (candidate.x < 0 || candidate.x > width || candidate.y < 0 || candidate.y > height)
                return false;

            // A point closer than radius can only sit within two cells in each direction.
            int cx = CellX(candidate.x);
            int cy = CellY(candidate.y);
            for (int x = Math.Max(0, cx - 2); x <= Math.Min(gridWidth - 1, cx + 2); x++)
            {
                for (int y = Math.Max(0, cy - 2); y <= Math.Min(gridHeight - 1, cy + 2); y++)
                {
                    if (grid[x, y] == 0)
                        continue;

                    Vector2 other = points[grid[x, y] - 1];
                    float dx = other.x - candidate.x;
                    float dy = other.y - candidate.y;
                    if (dx * dx + dy * dy < radius * radius)
                        return false;
                }
            }

            return true;
        }

        private int CellX(float x)
        {
            return Math.Min(gridWidth - 1, (int)(x / cellSize));
        }

        private int CellY(float y)
        {
            return Math.Min(gridHeight - 1, (int)(y / cellSize));
        }
    }
}
