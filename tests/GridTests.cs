using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using RENVEVIA;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using Grid = RENVEVIA.Grid;

namespace Tests
{
    /// <summary>The shipped levels' grids, built by GameController.PrepareGrid as a level load does.</summary>
    public class GridTests
    {
        internal static Grid Prepare(GameRun run, ConfigLevel level)
        {
            run.Scene.MenuGame.SetConfigs(level.ConfigImages, level);
            return run.Scene.GameController.PrepareGrid(run.Scene.MenuGame, level);
        }

        internal static IEnumerable<ConfigLevel> Levels(GameRun run) =>
            run.Toolbox.ConfigMain.PlayModes.SelectMany(m => m.Images).SelectMany(i => i.Levels);

        static T Field<T>(Grid g, string name) =>
            (T)typeof(Grid).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);

        /// <summary>A piece's mesh vertices in grid space.</summary>
        static Vector3[] Corners(Shape s) =>
            s.GetComponent<MeshFilter>().mesh.vertices.Select(v => v + s.transform.localPosition).ToArray();

        /// <summary>A piece's area from its mesh triangles (a fan: the signed sum is its outline's area).</summary>
        static float Area(Shape s)
        {
            Vector3[] v = Corners(s);
            int[] t = s.GetComponent<MeshFilter>().mesh.triangles;
            float a = 0;
            for (int i = 0; i < t.Length; i += 3)
                a += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z / 2;
            return Math.Abs(a);
        }

        /// <summary>The area its stored edges enclose (they follow its outline, in grid space).</summary>
        static float EdgeArea(Shape s) => Math.Abs(((List<Edge>)typeof(Shape).GetField("edges", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(s)).Sum(e => e.point1.x * e.point2.y - e.point2.x * e.point1.y) / 2);

        [Fact]
        public void EveryLevelBuildsPiecesCoveringTheBoardAndAPathThroughThem()
        {
            using var run = new GameRun();
            var types = new HashSet<Grid.GridType>();
            var wrongArea = new List<string>();
            var block = new MaterialPropertyBlock();
            foreach (ConfigLevel level in Levels(run))
            {
                Grid g = Prepare(run, level);
                List<Shape> shapes = Field<List<Shape>>(g, "shapes");
                types.Add(g.gridType);
                Assert.NotEmpty(shapes);
                Assert.Equal(level.GetModeConfig().MaterialName, g.ShapeMaterial?.name);
                foreach (Shape s in shapes)
                {
                    MeshRenderer r = s.GetComponent<MeshRenderer>();
                    r.GetPropertyBlock(block);
                    Assert.NotNull(block.GetTexture("_MainTex"));
                    Assert.Same(g.ShapeMaterial, r.sharedMaterial);
                    // The edges run round the whole outline, also where clipping added a board corner.
                    Assert.True(Math.Abs(EdgeArea(s) - Area(s)) < 0.001f, $"{level.Name} {s.name}: {EdgeArea(s)} {Area(s)}");
                    // Clipping keeps every corner on the 15 x 10 board (the game allows 0.001 over).
                    if (g.checkBorders)
                        Assert.All(Corners(s), c => Assert.True(Math.Abs(c.x) <= 7.5011f && Math.Abs(c.y) <= 5.0011f, level.Name));
                }
                // The pieces cover the board once; clipped ones stop 0.001 inside its edges.
                float area = shapes.Sum(Area);
                if (Math.Abs(area - 150) > (g.checkBorders ? 0.05f : 0.002f))
                    wrongArea.Add($"{level.Name} {g.gridType} {g.hexagonMode}: {area}");

                // Pieces wholly off the board (and merged ones) are destroyed at the frame's end.
                int built = g.GetComponentsInChildren<Shape>(true).Length;
                EngineHost.RunFrame(0);
                Assert.Equal(shapes.Count, g.GetComponentsInChildren<Shape>(true).Length);
                Assert.True(!g.checkBorders || built > shapes.Count, level.Name);

                // The path visits every shape once, from neighbour to neighbour, or falls back to
                // index order; the levels shown along it have a real one.
                List<int> order = Field<List<int>>(g, "orderList");
                var indices = Enumerable.Range(0, shapes.Count);
                Assert.Equal(indices, order.OrderBy(i => i));
                bool walk = order.Zip(order.Skip(1), (a, b) => shapes[a].IsNeighbor(shapes[b])).All(n => n);
                Assert.True(walk || order.SequenceEqual(indices), level.Name);
                Assert.True(walk || g.showMode < Grid.ShowMode.pathAlpha, level.Name);
            }
            Assert.Equal(Enum.GetValues<Grid.GridType>(), types.OrderBy(t => t));
            Assert.Empty(wrongArea);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void EdgesOfDifferentLengthLieOnEachOtherAlongAStretchNotAtACorner()
        {
            var a = new Vector3(0, 0, 0);
            var side = new Edge(a, new Vector3(2, 0, 0));
            Assert.True(side.LiesOn(new Edge(new Vector3(0.5f, 0, 0), new Vector3(1.5f, 0, 0))));
            Assert.True(new Edge(new Vector3(1, 0, 0), new Vector3(2.5f, 0, 0)).LiesOn(side));
            // Sides that only meet at a corner, across or in line.
            Assert.False(side.LiesOn(new Edge(a, new Vector3(0, 1, 0))));
            Assert.False(new Edge(a, new Vector3(0, 1, 0)).LiesOn(side));
            Assert.False(side.LiesOn(new Edge(new Vector3(2, 0, 0), new Vector3(3, 0, 0))));
        }

        [Fact]
        public void UnionsReplacePairsOfNeighboursByOneShapeOfTheirArea()
        {
            using var run = new GameRun();
            foreach (ConfigLevel level in Levels(run).Where(l => l.Grid.CheckUnions))
            {
                Grid g = Prepare(run, level);
                List<Shape> shapes = Field<List<Shape>>(g, "shapes");
                // The pieces before the unions, in their order (those clipped away have no mesh).
                List<Shape> before = g.GetComponentsInChildren<Shape>(true)
                    .Where(s => s.ParentIndex != -7 && s.GetComponent<MeshFilter>() != null).ToList();
                // A union is named after the indices of its pair: "-7_un_i,j_(...)".
                List<Shape> unions = shapes.Where(s => s.ParentIndex == -7).ToList();
                var pairs = unions.Select(u => u.name.Split('_')[2].Split(',').Select(int.Parse).ToArray()).ToList();
                Assert.NotEmpty(pairs);
                Assert.Equal(2 * pairs.Count, pairs.SelectMany(p => p).Distinct().Count());
                Assert.Equal(before.Count - pairs.Count, shapes.Count);
                for (int u = 0; u < unions.Count; u++)
                    Assert.True(Math.Abs(Area(unions[u]) - Area(before[pairs[u][0]]) - Area(before[pairs[u][1]])) < 0.01f,
                        $"{level.Name} {unions[u].name}: {Area(unions[u])}");
                Assert.True(Math.Abs(before.Sum(Area) - shapes.Sum(Area)) < 0.01f, level.Name);
            }
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void EveryShowModeCallsBackAndActivatesTheShapesInPlace()
        {
            using var run = new GameRun();
            ConfigLevel level = Levels(run).First(); // 3 x 2 rectangles
            GameController gc = run.Scene.GameController;
            var block = new MaterialPropertyBlock();
            foreach (Grid.ShowMode mode in Enum.GetValues<Grid.ShowMode>().Where(m => m != Grid.ShowMode.none)) // none: no override
            {
                Grid g = Prepare(run, level);
                g.showMode = mode;
                int done = 0;
                gc.ShowGrid(() => done++);
                List<Shape> shapes = run.Shapes;
                if (mode == Grid.ShowMode.alphaFromLeft)
                {
                    List<float> Alphas() => shapes.OrderBy(s => s.transform.localPosition.x).Select(s =>
                    {
                        s.GetComponent<MeshRenderer>().GetPropertyBlock(block);
                        return block.GetFloat("_Alpha");
                    }).ToList();
                    // No delay is negative: the leftmost (x -5.15) waits (x + 7.5) / 15 + 0.01 s.
                    Program.Wait(0.1f);
                    Assert.All(Alphas(), a => Assert.Equal(0f, a));
                    // Then the further left, the more visible so far.
                    Program.Wait(0.5f);
                    List<float> alphas = Alphas();
                    Assert.Equal(alphas.OrderByDescending(a => a), alphas);
                    Assert.True(alphas[0] > alphas[^1], string.Join(" ", alphas));
                }
                Program.Wait(3f);
                Assert.True(done == 1, $"{mode}: {done}");
                Assert.True(mode != Grid.ShowMode.hidden || shapes.All(s => !s.gameObject.activeSelf));
                gc.ActivateGrid();
                Program.Wait(mode == Grid.ShowMode.random || mode == Grid.ShowMode.path ? 7f : 0.1f);
                foreach (Shape s in shapes)
                {
                    Vector3 off = s.transform.localPosition - s.StartLocalPosition * (1 + g.startScale);
                    Assert.True(s.gameObject.activeInHierarchy && s.Interactable && s.transform.localScale == Vector3.one
                        && new Vector2(off.x, off.y).magnitude < 0.001f, $"{mode} {s.name}");
                }
            }
            Assert.Empty(run.Errors);
        }
    }
}
