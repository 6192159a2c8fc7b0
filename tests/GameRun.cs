using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Example;
using RENVEVIA;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game the example's way (its scene, its player loop) in a data folder of its own,
    /// and plays it with the example's typed commands. Logged errors are collected.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly GameScene Scene;
        public readonly string DataPath;
        public readonly List<string> Errors = new List<string>();

        public GameRun(int seed = 1, string dataPath = null)
        {
            DataPath = dataPath ?? Directory.CreateTempSubdirectory("renvevia-").FullName;
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
            EngineHost.Reset();
            DOTween.KillAll();
            UnityEngine.Random.InitState(seed);
            Application.logMessageReceived += OnLog;
            Scene = GameScene.Build();
            Program.Wait(1f);
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                Errors.Add(condition + "\n" + stackTrace);
        }

        public MainToolbox Toolbox => SingletonPersistent<MainToolbox>.Instance;

        /// <summary>Runs one of the example's commands and returns what it printed.</summary>
        public string Do(string command)
        {
            var output = new StringWriter();
            Program.Execute(Scene, command, output);
            return output.ToString();
        }

        /// <summary>Clicks a button by name, then lets the given game time pass.</summary>
        public void Click(string name, float wait = 1.5f)
        {
            string said = Do("click " + name);
            Assert.True(said.StartsWith("clicked"), said);
            Program.Wait(wait);
        }

        public List<Shape> Shapes => Program.Shapes(Scene);

        /// <summary>From the main screen to the preview of a level, by the menus.</summary>
        public void OpenLevel(string mode, string imageSet, int level)
        {
            Click("Mode_" + mode);
            Click(imageSet);
            Click("Level" + level, 4f);
        }

        /// <summary>From the main screen into play of a level.</summary>
        public void Play(string mode, string imageSet, int level)
        {
            OpenLevel(mode, imageSet, level);
            Click("PlayButton", 4f);
        }

        /// <summary>Plays the loaded level: turns every shape to the picture most of them show.</summary>
        public void Win() => Lead(int.MaxValue);

        /// <summary>Taps shapes until that many show the picture most of them show.</summary>
        public void Lead(int count)
        {
            List<Shape> shapes = Shapes;
            int target = shapes.GroupBy(s => s.CurrentImage).OrderByDescending(g => g.Count()).First().Key;
            foreach (Shape shape in shapes)
            {
                while (shape.CurrentImage != target && Scene.MenuGame.GameRunning && shapes.Count(s => s.CurrentImage == target) < count)
                {
                    Assert.StartsWith("tapped", Do("tap " + shapes.IndexOf(shape)));
                    Program.Wait(0.5f);
                }
            }
        }

        /// <summary>The scene's component on the object of that name.</summary>
        public T Get<T>(string name) where T : Component =>
            Scene.Root.GetComponentsInChildren<T>(true).First(c => c.name == name);

        public string Text(string name) => Get<TMPro.TMP_Text>(name).text;

        /// <summary>The example's listing of shown screens, windows, texts and buttons.</summary>
        public string Screen => Do("screen");

        /// <summary>Its first line: the shown screens and windows.</summary>
        public string Screens => Screen.Split('\n')[0].TrimEnd();

        public ConfigLevel Level(int mode, int set, int level) =>
            Toolbox.ConfigMain.PlayModes[mode].Images[set].Levels[level];

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineHost.Reset();
            DOTween.KillAll();
        }
    }
}
