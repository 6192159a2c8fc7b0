/*
 * Plays the game by button name through the example's scene and checks what the menus show:
 * progress per mode and per image set, locked and open buttons, stars, level previews, the shop,
 * the stats window and progress kept across restarts. Screens are read as text from run.Screen,
 * where each button line gives its name, a bracketed state and its quoted texts. Some tests write
 * records straight into ConfigLevel to set up progress; others play a level with Win or Lead. Only
 * direct calls to IAPManager.ProcessPurchase grant purchases, because UnityPurchasing.Initialize
 * always reports PurchasingUnavailable.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RENVEVIA;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>The menus, the shop and stats windows and saved progress, through the example's scene.</summary>
    public class MenuTests
    {
        [Fact]
        public void StartShowsTheModesWithProgressAndTheNoAdsButton()
        {
            using var run = new GameRun();
            Assert.NotNull(run.Toolbox.IAPManager);
            // Other tests rely on this order: PlayModes[0] is classic and PlayModes[1] is firefly.
            Assert.Equal(new[] { "classic", "firefly" }, run.Toolbox.ConfigMain.PlayModes.Select(m => m.Name));
            string screen = run.Screen;
            Assert.Equal("screens: MenuModes", run.Screens);
            // Classic has 23 levels in all, 8 of them in animals and 8 in cities.
            Assert.Contains("button Mode_classic [ready] \"classic | 0% (0 / 23)\"", screen);
            Assert.Contains("button Mode_firefly [ready] \"firefly | 0% (0 / 24)\"", screen);
            Assert.Contains("button StatsButton [ready]", screen);
            Assert.Contains("button ShopButton [ready]", screen);
            Assert.Contains("button NoAdsButton [ready] \"No ads\" / \"$3.49\"", screen);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void BrowsingShowsLocksProgressAndStarsAndBackGoesUpOneScreen()
        {
            using var run = new GameRun();
            run.Click("Mode_classic");
            string screen = run.Screen;
            Assert.Contains("button animals [ready] \"0% (0 / 8)\"", screen);
            Assert.Contains("button cities [it is not interactable]", screen);
            Assert.Contains("button shapes [it is not interactable]", screen);
            run.Click("animals");
            screen = run.Screen;
            Assert.Contains("button Level1 [ready] \"0 / 3\"", screen);
            Assert.Contains("button Level2 [it is not interactable] \"0 / 3\"", screen);
            // Animals has eight levels, so there is no Level9 button.
            Assert.DoesNotContain("Level9", screen);

            // Records as wins leave them: animals-01 fast (3 stars), animals-08 slow (1 star).
            run.Level(0, 0, 0).Time = 5;
            // Six taps in 5 s earns 3 stars; animals-08, at 100 s, earns 1.
            run.Level(0, 0, 0).Taps = 6;
            run.Level(0, 0, 7).Time = 100;
            run.Level(0, 0, 7).Taps = 30;
            run.Click("LevelsBack");
            screen = run.Screen;
            Assert.Equal("screens: MenuImages", run.Screens);
            // Progress counts levels with taps, so 2 of 8 gives 25%.
            Assert.Contains("button animals [ready] \"25% (2 / 8)\"", screen);
            // Cities opens once the last animals level has taps.
            Assert.Contains("button cities [ready] \"0% (0 / 8)\"", screen);
            Assert.Contains("button shapes [it is not interactable]", screen);
            // The fill is the 3 + 1 stars earned out of 8 levels × 3 = 24.
            Assert.Equal(4f / 24, run.Get<UnityEngine.UI.Image>("ImageSet1Star").fillAmount);
            run.Click("animals");
            screen = run.Screen;
            Assert.Contains("button Level1 [ready] \"3 / 3\"", screen);
            // Level2 opens because Level1 has taps, and Level3 stays locked because Level2 has
            // none. Level8 stays locked despite its record, since locks follow the level before.
            Assert.Contains("button Level2 [ready] \"0 / 3\"", screen);
            Assert.Contains("button Level3 [it is not interactable]", screen);
            Assert.Contains("button Level8 [it is not interactable] \"1 / 3\"", screen);
            run.Click("LevelsBack");
            run.Click("ImagesBack");
            // 2 / 23 is 8.7%, shown rounded as 9%.
            Assert.Contains("button Mode_classic [ready] \"classic | 9% (2 / 23)\"", run.Screen);
            run.Click("Mode_firefly"); // its own sets, its own progress
            screen = run.Screen;
            Assert.Contains("button space [ready] \"0% (0 / 8)\"", screen);
            Assert.Contains("button flowers [it is not interactable]", screen);
            Assert.Contains("button shapes [it is not interactable]", screen);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void LoadingALevelShowsItsPreviewsAndTheTutorialToANewPlayer()
        {
            using var run = new GameRun();
            run.OpenLevel("classic", "animals", 1);
            string screen = run.Screen;
            for (int i = 1; i <= 5; i++)
                Assert.Contains($"button Preview{i} [ready]", screen);
            Assert.Contains("text   PreviewTutorial: \"Every tap", screen);
            Assert.Contains("button PlayButton [ready]", screen);
            // The five preview sprites appear in the order of the Preview1 to Preview5 buttons.
            Assert.Equal(new[] { "cat", "dog", "fox", "owl", "bear" }, run.Scene.MenuGame.previewImages.Select(i => i.sprite.name));
            Assert.Equal("Grid_animals-01", run.Scene.GameController.grid.name);
            run.Click("PreviewBack");
            Assert.Equal("screens: MenuLevels", run.Screens);
            // Reopening the level needs the 4 s load again before a preview can be clicked.
            run.Click("Level1", 4f);
            run.Click("Preview3", 4f); // a preview starts the game too
            Assert.True(run.Scene.MenuGame.GameRunning);
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ShopShowsPricesAndGrantsOnlyVideosAndProcessedPurchases()
        {
            using var run = new GameRun();
            PlayerInfo player = run.Toolbox.PlayerInfo;
            run.Click("NoAdsButton"); // unpaid: ads stay on
            Assert.True(run.Toolbox.Ads.AdsWanted);
            run.Toolbox.IAPManager.ProcessPurchase(Purchase("no_ads")); // bought with the shop closed
            Assert.False(run.Toolbox.Ads.AdsWanted);
            Assert.DoesNotContain("NoAdsButton", run.Screen);
            run.Toolbox.Ads.AdsWanted = true; // the bigger packs below turn them off again
            run.Click("ShopButton", 4f);
            string screen = run.Screen;
            // The player starts with 5 helpers.
            Assert.Contains("text   ShopHelpers: \"5\"", screen);
            Assert.Contains("button BuySmallVision [ready] \"+15\" / \"$1.49\"", screen);
            Assert.Contains("button BuyNormalVision [ready] \"+50\" / \"$3.49\"", screen);
            run.Click("BuySmallVision"); // the store is unavailable: nothing is bought
            Assert.Equal(5, player.FindHelpers);
            run.Click("ShopVideo");
            // A rewarded video from the shop adds one helper at once.
            Assert.Equal(6, player.FindHelpers);
            Assert.Equal("6", run.Text("ShopHelpers"));
            // vision_small adds 15 helpers (6 to 21) and leaves ads on; vision_normal adds 50 (21
            // to 71) and turns them off.
            run.Toolbox.IAPManager.ProcessPurchase(Purchase("vision_small"));
            Assert.Equal(21, player.FindHelpers);
            Assert.True(run.Toolbox.Ads.AdsWanted);
            run.Toolbox.IAPManager.ProcessPurchase(Purchase("vision_normal"));
            Assert.Equal(71, player.FindHelpers);
            Assert.False(run.Toolbox.Ads.AdsWanted);
            run.Click("ShopClose");
            // Ads are off, so NoAdsButton stays hidden after the shop closes.
            Assert.DoesNotContain("NoAdsButton", run.Screen);
            Assert.Empty(run.Errors);
        }

        /// <summary>
        /// ProductDefinition keeps only the id, so the type and the empty price do not matter here.
        /// </summary>
        static PurchaseEventArgs Purchase(string id) =>
            new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable), new ProductMetadata(""), true));

        [Fact]
        public void StatsWindowShowsTheTotalsAndOpensThePrivacyLink()
        {
            using var run = new GameRun();
            MenuGame game = run.Scene.MenuGame;
            run.Play("classic", "animals", 1);
            // Lead(4) gets four shapes onto the target picture first, so FindButton then has work
            // to do and uses the one helper that StatsHelpers shows.
            run.Lead(4);
            run.Click("FindButton");
            run.Win();
            // Six seconds lets the win reach the game-over window and save the record.
            Program.Wait(6f);
            float time = game.ElapsedTime;
            int taps = game.NumberOfTaps;
            Assert.True(time < 14f); // 3 stars
            run.Click("GameOverMenu");
            run.Click("LevelsBack");
            run.Click("ImagesBack");
            run.Click("StatsButton", 2f);
            Assert.Equal("1", run.Text("StatsGamesPlayed"));
            Assert.Equal($"0 m {(int)time} s", run.Text("StatsTimeInGame"));
            // Taps per minute is taps over elapsed minutes, shown to one decimal.
            Assert.Equal($"{taps} <size=40>({taps / (time / 60f):0.0} taps/min)</size>", run.Text("StatsTaps"));
            Assert.Equal("2", run.Text("StatsNewRecords"));
            Assert.Equal("1", run.Text("StatsHelpers"));
            // The 47 levels are classic's 23 plus firefly's 24, and 1 / 47 is 2.13%.
            Assert.Equal("2.13% <size=40>(1 / 47)</size>", run.Text("StatsProgress"));
            // Each of the 47 levels can give 3 stars, 141 in all.
            Assert.Equal("2.13% <size=40>(3 / 141)</size>", run.Text("StatsStars"));

            TextWriter console = Console.Out;
            var output = new StringWriter();
            // The privacy link is opened by printing to the console, so the console is captured
            // and restored in finally.
            Console.SetOut(output);
            try { run.Click("StatsVersion"); }
            finally { Console.SetOut(console); }
            Assert.Contains("Open URL: http://www.lanmerel.com/privacy_policy.html", output.ToString());
            Assert.Empty(run.Errors);
        }

        [Fact]
        public void ProgressAndSettingsAreKeptAcrossRestarts()
        {
            using var run = new GameRun();
            run.Play("classic", "animals", 1);
            run.Click("PauseButton");
            run.Click("PauseSound");
            run.Click("PauseResume");
            run.Win();
            Program.Wait(6f);
            ConfigLevel won = run.Level(0, 0, 0);
            Assert.StartsWith("quit", run.Do("quit"));
            // AudioListener.volume is static and would carry over, so it is reset; the next run
            // must set it back to 0 from the saved setting.
            AudioListener.volume = 1f; // a new process

            // The same DataPath makes the second run load what the first saved.
            using var again = new GameRun(1, run.DataPath);
            Assert.Equal(won.Time, again.Level(0, 0, 0).Time);
            Assert.Equal(won.Taps, again.Level(0, 0, 0).Taps);
            Assert.False(again.Toolbox.Settings.Sounds);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(1, again.Toolbox.Stats.GetStat(Stats.StatsLong.gamesPlayed));
            // 1 / 23 is 4.3%, shown as 4%.
            Assert.Contains("\"classic | 4% (1 / 23)\"", again.Screen);
            again.Click("Mode_classic");
            again.Click("animals");
            // Level2 is open because Level1's record was kept.
            Assert.Contains("button Level2 [ready]", again.Screen);
            Assert.Empty(run.Errors);
        }
    }
}
