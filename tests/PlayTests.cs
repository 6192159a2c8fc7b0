/*
 * Drives the example game through a GameRun harness, which starts levels, taps shapes, clicks
 * buttons by name and advances time with Program.Wait, and then checks the outcome three ways: on
 * the scene's objects, on the toolbox services, and on a text rendering of the screen. Screen
 * checks match exact lines such as `text   Name: "value"` and `button Name [state] "label"`, so
 * spacing and number formatting are part of what is tested. Each test builds its own GameRun in a
 * using declaration and ends by requiring run.Errors to be empty.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using RENVEVIA;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>Playing a level and its windows, through the example's scene; then the rules underneath.</summary>
    public class PlayTests
    {
        /// <summary>
        /// Plays the first classic animals level and taps shape 0. It checks that the tap advances
        /// that shape's picture, that the game's counter and the stats counter both record it, and
        /// that a win freezes the clock and opens the game-over window.
        /// </summary>
        [Fact]
        public void TapsChangePicturesAndCountAndOneWholePictureEndsTheGame()
        {
            using var run = new GameRun();
            run.Play("classic", "animals", 1);
            MenuGame game = run.Scene.MenuGame;
            Grid grid = run.Scene.GameController.grid;
            Shape shape = run.Shapes[0];
            int before = shape.CurrentImage;
            float start = game.ElapsedTime;
            Assert.True(game.GameRunning);
            Assert.Contains("text   GameTutorial:", run.Screen);
            run.Do("tap 0");
            // The index wraps across the five pictures, so a shape on picture 4 returns to 0.
            Assert.Equal((before + 1) % 5, shape.CurrentImage);
            Assert.Equal(1, game.NumberOfTaps);
            Assert.Equal(1, run.Toolbox.Stats.GetStat(Stats.StatsLong.taps));
            Program.Wait(2f);
            Assert.Equal(start + 2f, game.ElapsedTime, 0.05f);
            string screen = run.Screen;
            // The format "#,0.000" gives three decimals and group separators, so 2.5 s shows as
            // "2.500" and 1234.5 s as "1,234.500".
            Assert.Contains($"text   TimeText: \"{game.ElapsedTime:#,0.000}\"", screen);
            Assert.Contains("text   TapsText: \"1\"", screen);
            Assert.DoesNotContain("GameTutorial", screen); // the pictures' progress replaces it
            for (int i = 0; i < 5; i++)
            {
                // Each of the five pictures has six shapes, and its text shows the rounded
                // percentage of them done. For example, 4 of 6 is 66.67, shown as "67%".
                Assert.Contains($"text   Progress{i + 1}Text: \"{Mathf.RoundToInt(100f * grid.GetShapesDone(i) / 6)}%\"", screen);
                // The fill bar uses the same fraction unrounded, so 4 of 6 gives about 0.667.
                Assert.Equal(grid.GetShapesDone(i) / 6f, run.Get<ImageProgress>($"Progress{i + 1}").image.fillAmount, 0.01f);
            }

            run.Win();
            Assert.False(game.GameRunning);
            // A win requires that at least one picture has all six of its shapes done.
            Assert.Contains(6, Enumerable.Range(0, 5).Select(grid.GetShapesDone));
            float end = game.ElapsedTime;
            Program.Wait(6f);
            // Six seconds after the win the clock has not moved, so it stops at game over. By then
            // the game-over window is also active.
            Assert.Equal(end, game.ElapsedTime);
            Assert.True(run.Scene.WindowGameOver.gameObject.activeSelf);
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// A first win must store its time and taps on the level, and they must read back from a
        /// separately built ConfigMain. The win is shown as a new best on the game-over window. A
        /// later, worse run on the same level must leave that record in place.
        /// </summary>
        [Fact]
        public void GameOverShowsAndSavesTheRecordAndItsButtonsWork()
        {
            using var run = new GameRun();
            MenuGame game = run.Scene.MenuGame;
            ConfigLevel level = run.Level(0, 0, 0);
            run.Play("classic", "animals", 1);
            run.Win();
            Program.Wait(6f);
            int taps = game.NumberOfTaps;
            // The stored time is truncated to milliseconds, so 9.87654 s becomes 9876 and then
            // 9.876. Building the expected value the same way lets the comparisons below be exact.
            float time = (int)(game.ElapsedTime * 1000) / 1000f;
            Assert.Equal(time, level.Time);
            Assert.Equal(taps, level.Taps);
            ConfigLevel saved = new ConfigMain(null, "main").PlayModes[0].Images[0].Levels[0];
            Assert.Equal((time, taps), (saved.Time, saved.Taps));
            string screen = run.Screen;
            Assert.Contains($"text   GameOverTime: \"{game.ElapsedTime:#,0.000}\"", screen);
            Assert.Contains($"text   GameOverTaps: \"{taps}\"", screen);
            // With no earlier record, the best line shows "---", and both the time and the taps
            // count as new bests.
            Assert.Contains("text   GameOverBestTime: \"Best: ---\"", screen);
            Assert.Contains("text   GameOverNewBestTime: \"New best time!\"", screen);
            Assert.Contains("text   GameOverNewBestTaps: \"New best taps!\"", screen);
            // 14 s is the three-star limit for this level, so every star is expected at full
            // scale.
            Assert.True(time < 14f);
            Assert.All(run.Scene.WindowGameOver.stars, s => Assert.Equal(Vector3.one, s.transform.localScale));

            run.Click("GameOverNext", 4f);
            Assert.Equal("Grid_animals-02", run.Scene.GameController.grid.name);
            screen = run.Screen;
            Assert.Contains("button PlayButton [ready]", screen);
            Assert.DoesNotContain("PreviewTutorial", screen); // the tutorial is done
            run.Click("PreviewBack");
            screen = run.Screen;
            // The label counts stars out of three. Level 1's sub-14 s time earns "3 / 3", and
            // level 2 is still unplayed.
            Assert.Contains("button Level1 [ready] \"3 / 3\"", screen);
            Assert.Contains("button Level2 [ready] \"0 / 3\"", screen);

            // A worse result keeps the record.
            run.Click("Level1", 4f);
            run.Click("PlayButton", 4f);
            // Waiting 15 s before playing, and then tapping 25 more times, makes this run worse on
            // both time and taps than the first.
            Program.Wait(15f);
            for (int i = 0; i < 25; i++)
                run.Do("tap 0");
            run.Win();
            Program.Wait(6f);
            Assert.Equal((time, taps), (level.Time, level.Taps));
            screen = run.Screen;
            Assert.DoesNotContain("New best", screen);
            // With no new best, the best line shows the stored taps from the first win.
            Assert.Contains($"text   GameOverBestTaps: \"Best: {taps}\"", screen);
            run.Click("GameOverReplay", 4f);
            Assert.Contains("button PlayButton [ready]", run.Screen);
            run.Click("PlayButton", 4f);
            run.Win();
            Program.Wait(6f);
            run.Click("GameOverMenu");
            Assert.Equal("screens: MenuLevels", run.Screens);
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// The star count depends on the level's time limit multiplied by the mode's coefficient. A
        /// time below the limit earns 3 stars, a time up to 2.5 times the limit earns 2, and
        /// anything beyond that earns 1. In classic the limit is 14, so 13.9 earns 3, 14.1 earns 2,
        /// 34.9 earns 2 and 35.1 earns 1. In firefly the 2.5x boundary is 52.5.
        /// </summary>
        [Fact]
        public void StarsCompareTheTimeWithTheLevelsTimeTimesTheModeCoefficient()
        {
            using var run = new GameRun();
            // The 10 s levels animals-01 and shapes-01 in classic (x1), space-01 and shapes-01 in firefly (x1.5).
            var levels = new[] { (run.Level(0, 0, 0), 14f), (run.Level(0, 2, 0), 14f), (run.Level(1, 0, 0), 21f), (run.Level(1, 2, 0), 21f) };
            foreach ((ConfigLevel level, float limit) in levels)
            {
                // A level that has never been played reports zero stars.
                Assert.Equal(0, level.Stars);
                // Each case sits 0.1 s to either side of a boundary, so behaviour exactly on a
                // boundary is not pinned down.
                foreach ((float time, int stars) in new[] { (limit - 0.1f, 3), (limit + 0.1f, 2), (limit * 2.5f - 0.1f, 2), (limit * 2.5f + 0.1f, 1) })
                {
                    level.Time = time;
                    Assert.Equal(stars, level.Stars);
                }
            }
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// An interstitial counts as shown when the private lastInterstitialTime field no longer
        /// holds the value the test last wrote into it through reflection.
        /// </summary>
        [Fact]
        public void InterstitialsWaitForTwoGamesWantedAdsAndTheMinimumTime()
        {
            using var run = new GameRun();
            AdMobManager ads = run.Toolbox.Ads;
            FieldInfo last = typeof(AdMobManager).GetField("lastInterstitialTime", BindingFlags.Instance | BindingFlags.NonPublic);
            int min = run.Toolbox.ServerValues.AdsMinSeconds;
            DateTime then = default;
            // Ago backdates the last interstitial by the given number of seconds and remembers the
            // written value in `then`, so that Shown can detect a change.
            void Ago(double seconds) => last.SetValue(ads, then = Utils.Now().AddSeconds(-seconds));
            bool Shown() => (DateTime)last.GetValue(ads) != then;
            // The pause window's restart asks for an ad, as the game-over buttons do.
            bool Restart(double ago)
            {
                Ago(ago);
                run.Click("PauseButton");
                run.Click("PauseRestart", 4f);
                run.Click("PlayButton", 4f);
                return Shown();
            }

            run.Play("classic", "animals", 1);
            Assert.False(Restart(min + 1)); // one game started
            ads.AdsWanted = false;
            Assert.False(Restart(min + 1)); // not wanted
            ads.AdsWanted = true;
            // Sixty seconds short of the minimum gap, so the ad is too early even though it is
            // wanted.
            Assert.False(Restart(min - 60)); // too soon
            Ago(min + 1);
            run.Win();
            Program.Wait(6f);
            // Reaching game over alone shows no ad. The Next button below does, because several
            // games have been started by now, ads are wanted and the minimum gap has passed.
            Assert.False(Shown());
            run.Click("GameOverNext");
            Assert.True(Shown());
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// The find helper panel appears once the leading picture is past half: 3 of 6 shapes (50
        /// %) keeps it hidden, while 4 of 6 (67 %) shows it. Using the helper spends one, counts it
        /// in the stats and disables the button. It also outlines in magenta every shape not on the
        /// leading picture.
        /// </summary>
        [Fact]
        public void FindHelperShowsPastHalfAndOutlinesTheShapesOffTheLeadingPicture()
        {
            using var run = new GameRun();
            PlayerInfo player = run.Toolbox.PlayerInfo;
            player.FindHelpers = 0;
            run.Play("classic", "animals", 1);
            GameObject panel = run.Scene.MenuGame.helperPanel.gameObject;
            run.Lead(3); // 50 %
            Assert.False(panel.activeSelf);
            run.Lead(4); // 67 %
            Assert.True(panel.activeSelf);
            run.Click("FindButton"); // none left: pauses instead
            Assert.True(run.Scene.WindowPause.gameObject.activeSelf);
            run.Click("PauseResume");
            // With two helpers left, one click spends exactly one.
            player.FindHelpers = 2;
            run.Click("FindButton");
            Assert.Equal(1, player.FindHelpers);
            Assert.Equal(1, run.Toolbox.Stats.GetStat(Stats.StatsLong.helpers));
            Assert.Contains("button FindButton [it is not interactable] \"Find\" / \"1\"", run.Screen);
            // The leading picture is the one held by the most shapes. In a tie, the group that
            // appears first in shape order wins.
            int lead = run.Shapes.GroupBy(s => s.CurrentImage).OrderByDescending(g => g.Count()).First().Key;
            var block = new MaterialPropertyBlock();
            foreach (Shape shape in run.Shapes)
            {
                shape.GetComponent<MeshRenderer>().GetPropertyBlock(block);
                bool off = shape.CurrentImage != lead;
                // Off-lead shapes get a magenta outline and a faint magenta fill at 15 % strength.
                // Shapes on the lead keep the grid's outline colour and a black fill.
                Assert.Equal(off ? Color.magenta : run.Scene.GameController.grid.outlineColor, block.GetColor("_OutlineColor"));
                Assert.Equal(off ? Color.magenta * 0.15f : Color.black, block.GetColor("_FindHelperColor"));
            }
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// Pausing stops the clock and the game. From the pause window the test mutes sound, earns
        /// helpers from the video button, then resumes, restarts and leaves to the menu.
        /// </summary>
        [Fact]
        public void PauseTogglesSoundGrantsAVideoHelperAndResumesRestartsOrLeaves()
        {
            using var run = new GameRun();
            MenuGame game = run.Scene.MenuGame;
            run.Play("classic", "animals", 1);
            run.Click("PauseButton");
            float paused = game.ElapsedTime;
            Assert.False(game.GameRunning);
            Assert.Contains("button PauseSound [ready] \"(sound on)\"", run.Screen);
            run.Click("PauseSound");
            Assert.False(run.Toolbox.Settings.Sounds);
            // Turning sound off also sets the global AudioListener volume to 0, not just the
            // setting.
            Assert.Equal(0f, AudioListener.volume);
            Assert.Contains("button PauseSound [ready] \"(sound off)\"", run.Screen);
            run.Click("PauseVideo");
            // After the video reward the player has six find helpers, and the pause window's
            // PauseHelpers text shows the same count.
            Assert.Equal(6, run.Toolbox.PlayerInfo.FindHelpers);
            Assert.Equal("6", run.Text("PauseHelpers"));
            // Neither the sound toggle nor the video lets the clock advance while paused.
            Assert.Equal(paused, game.ElapsedTime);
            run.Click("PauseResume");
            Assert.True(game.GameRunning);
            Assert.True(game.ElapsedTime > paused + 1f);

            // A change passed on from a neighbour while paused is dropped; the next tap still counts.
            run.Click("PauseButton");
            // Picture index 0 is passed in as if from a neighbouring shape while the game is
            // paused.
            run.Shapes[0].FromNeighbor(0);
            run.Click("PauseResume");
            run.Do("tap 0");
            Assert.Equal(1, game.NumberOfTaps);
            run.Click("PauseButton");
            run.Click("PauseRestart", 4f);
            Assert.Contains("button PlayButton [ready]", run.Screen);
            // A restart resets taps and time to zero, and the game does not run again until Play
            // is pressed.
            Assert.Equal(0, game.NumberOfTaps);
            Assert.False(game.GameRunning); // the previews add no time
            Assert.Equal(0f, game.ElapsedTime);
            run.Click("PlayButton", 4f);
            run.Click("PauseButton");
            run.Click("PauseMenu");
            Assert.Equal("screens: MenuLevels", run.Screens);
            Assert.False(game.GameRunning);
            // Leaving to the menu removes the grid, so the controller holds none.
            Assert.Null(run.Scene.GameController.grid);
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// Back pauses the game behind a yes/no window. No resumes play, and Yes returns to the
        /// level list with no grid loaded.
        /// </summary>
        [Fact]
        public void BackDuringPlayAsksThenNoResumesAndYesLeaves()
        {
            using var run = new GameRun();
            MenuGame game = run.Scene.MenuGame;
            run.Play("classic", "animals", 1);
            run.Click("GameBack");
            Assert.False(game.GameRunning);
            // The Screens text lists the active screen and then any open windows over it.
            Assert.Equal("screens: MenuGame; windows: WindowYesNo", run.Screens);
            run.Click("No");
            Assert.True(game.GameRunning);
            run.Click("GameBack");
            run.Click("Yes");
            Assert.Equal("screens: MenuLevels", run.Screens);
            Assert.Null(run.Scene.GameController.grid);
            Assert.Empty(run.Errors);
        }
    }
}
