/*
 * Runs the game frame by frame through EngineHost.RunFrame and Program.Wait and checks what
 * changes each frame: the global shader time, tiles of a moving grid carried across and wrapped
 * around the board, the firefly light following a tap, the frame-rate display, and the Unity Ads
 * variant of the ad manager. Every test starts from a fresh GameRun, whose constructor has already
 * let one second of game time pass, so starting values are read after that second. Each test ends
 * by requiring that nothing was logged as an error.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using RENVEVIA;
using TMPro;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using Grid = RENVEVIA.Grid;

namespace Tests
{
    /// <summary>What the game does every frame, and the Unity Ads variant of the ad manager.</summary>
    public class FrameTests
    {
        [Fact]
        public void ShaderTimeGrowsEachFrameAndWrapsAtFourPi()
        {
            using var run = new GameRun();
            // The constructor's first second has already advanced the value, so only the step from
            // here is checked.
            float t = Shader.GetGlobalFloat("_TimeY");
            EngineHost.RunFrame(0.5f);
            Assert.Equal(t + 0.5f, Shader.GetGlobalFloat("_TimeY"), 4);
            // Any value past 0.5 plus 4π is beyond 4π, so this frame must wrap; the expected value
            // is exactly 0, not the overshoot.
            EngineHost.RunFrame(4 * Mathf.PI);
            Assert.Equal(0f, Shader.GetGlobalFloat("_TimeY"));
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void MovingGridCarriesTilesRightAndWrapsThemToTheLeft()
        {
            using var run = new GameRun();
            Grid g = GridTests.Prepare(run, GridTests.Levels(run).First()); // 3 x 2 rectangles 5 x 5
            run.Scene.GameController.ShowGrid(null);
            // The show animation needs these three seconds to finish before ActivateGrid, so the
            // tiles start from their resting places.
            Program.Wait(3f);
            run.Scene.GameController.ActivateGrid();
            g.gridMode = Grid.GridMode.moveHorizontalRight;
            // The rightmost tile is the first to reach the board's right edge at x 7.5.
            Shape s = run.Shapes.OrderBy(x => x.transform.localPosition.x).Last();
            MeshRenderer r = s.GetComponent<MeshRenderer>();
            var block = new MaterialPropertyBlock();
            float x0 = s.transform.localPosition.x;

            EngineHost.RunFrame(1f);
            // A one-second frame moves it by exactly MoveSpeed, so the speed is in board units per
            // second.
            Assert.Equal(x0 + g.MoveSpeed, s.transform.localPosition.x, 4);
            // Cut by the right edge: the shader gets the share still on the board.
            r.GetPropertyBlock(block);
            Assert.InRange(r.bounds.min.x, 0f, 7.4f);
            // The tile is 5 wide, so the ratio is the width still left of x 7.5 over 5; with min.x
            // at 5 it would be 0.5.
            Assert.Equal((7.5f - r.bounds.min.x) / 5, block.GetFloat("_Ratio"), 4);

            // Wholly past it, the tile goes one board (and the start gap) back to the left...
            EngineHost.RunFrame(4f);
            // After five seconds it has moved 5 × MoveSpeed, then jumped back by the 15-wide board
            // scaled by 1 + startScale.
            Assert.Equal(x0 + 5 * g.MoveSpeed - 15 * (1 + g.startScale), s.transform.localPosition.x, 4);
            // ...where the left edge cuts it (a negative share).
            EngineHost.RunFrame(0.1f);
            r.GetPropertyBlock(block);
            // Here the share is −(max.x + 7.5) / 5; with max.x at −5, 2.5 units are on the board
            // and the ratio is −0.5.
            Assert.Equal((-7.5f - r.bounds.max.x) / 5, block.GetFloat("_Ratio"), 4);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void FireflyLightMovesTowardTheTappedShape()
        {
            using var run = new GameRun();
            run.OpenLevel("firefly", "space", 1);
            run.Click("PlayButton", 4f);
            Grid g = run.Scene.GameController.grid;
            // The vector is read afresh on each call, so every assert sees the current light
            // position.
            Vector2 Light() => g.ShapeMaterial.GetVector("_LightCenter");
            Shape s = run.Shapes.OrderBy(x => x.transform.localPosition.x).First();
            // The shape's place in 0..1 across the picture.
            Vector2 target = new Vector2(s.transform.localPosition.x / 15, s.transform.localPosition.y / 10) + new Vector2(0.5f, 0.5f);
            Vector2 start = new Vector2(0.5f, 0.5f);
            Assert.True(Light() == start);

            // The tap command takes the shape's index in run.Shapes.
            Assert.StartsWith("tapped", run.Do("tap " + run.Shapes.IndexOf(s)));
            EngineHost.RunFrame(0.1f);
            // 0.85 a second, straight toward it.
            Assert.Equal(0.085f, (Light() - start).magnitude, 4);
            // The remaining distance shrinks by exactly the distance moved, so the light travels
            // in a straight line.
            Assert.Equal((target - start).magnitude - 0.085f, (target - Light()).magnitude, 4);
            Program.Wait(1f);
            // After 1.1 s the light sits exactly on the target, so it stops there rather than
            // passing it.
            Assert.True(Light() == target);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void FpsDisplayShowsTheFrameRateOnlyInADevelopmentBuild()
        {
            // Environment variables are shared by the whole process, so the value is restored in
            // the finally block.
            string saved = Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD");
            try
            {
                Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", null);
                using (var run = new GameRun())
                    Assert.False(run.Scene.Menu.fpsDisplay.activeSelf);
                Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", "1");
                using (var run = new GameRun())
                {
                    Program.Wait(3f); // frames of 1/30 s
                    Assert.True(run.Scene.Menu.fpsDisplay.activeInHierarchy);
                    // Frames of 1/30 s give a displayed rate of exactly 30.
                    Assert.Equal("30", run.Scene.Menu.fpsDisplay.GetComponent<TextMeshProUGUI>().text);
                    Assert.Empty(run.Errors);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", saved);
            }
        }

        [Fact]
        public void UnityAdsVariantRewardsAFinishedVideoAndSpacesInterstitials()
        {
            using var run = new GameRun();
            AdMobManagerUnity ads = SingletonPersistent<AdMobManagerUnity>.Instance;
            int rewards = 0;
            ads.onRewaredVideo = () => rewards++;
            // Before InitAds nothing is available, and asking for a video grants no reward.
            ads.ShowRewardedVideo();
            Assert.False(ads.IsRewardedVideoAvailable() || ads.IsAdAvailable() || ads.ShowAd());
            Assert.Equal(0, rewards);

            ads.InitAds();
            // InitAds alone makes a rewarded video available, and showing it calls onRewaredVideo
            // once.
            Assert.True(ads.IsRewardedVideoAvailable());
            ads.ShowRewardedVideo();
            Assert.Equal(1, rewards);

            // An interstitial only once AdsMinSeconds have passed since the last, and ads are wanted.
            Assert.False(ads.IsAdAvailable());
            // lastInterstitialTime is private. Setting it exactly AdsMinSeconds back shows that
            // reaching the minimum counts as enough.
            typeof(AdMobManagerUnity).GetField("lastInterstitialTime", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(ads, Utils.Now().AddSeconds(-run.Toolbox.ServerValues.AdsMinSeconds));
            ads.AdsWanted = false;
            // AdsWanted false blocks an interstitial even when enough time has passed.
            Assert.False(ads.IsAdAvailable());
            ads.AdsWanted = true;
            Assert.True(ads.IsAdAvailable() && ads.ShowAd());
            // Showing an interstitial restarts the wait, so a second one is refused straight away.
            Assert.False(ads.IsAdAvailable() || ads.ShowAd());
            Assert.Empty(run.Errors);
        }
    }
}
