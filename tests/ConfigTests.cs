using System.Linq;
using System.Xml.Linq;
using RENVEVIA;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>The config rules the menus and the game-over window rest on.</summary>
    public class ConfigTests
    {
        [Fact]
        public void PrefsStringsReadBackAndTheSharedSetKeepsProgressPerMode()
        {
            using var run = new GameRun();
            ConfigMode classic = run.Toolbox.ConfigMain.PlayModes[0], firefly = run.Toolbox.ConfigMain.PlayModes[1];
            ConfigImages mine = classic.Images.Single(i => i.Name == "common");
            ConfigImages other = firefly.Images.Single(i => i.Name == "common");
            // One generic set, two copies: each with its mode's material and levels.
            Assert.Equal(("shapes", "shapes"), (mine.ImageSet, other.ImageSet));
            Assert.Equal((classic.MaterialName, firefly.MaterialName), (mine.Material, other.Material));
            Assert.NotEqual(mine.Material, other.Material);

            ConfigLevel a = mine.Levels[0], b = mine.Levels[1];
            a.Taps = 12;
            a.Time = 34.5678f; // kept in whole milliseconds
            b.Taps = 3;        // no time: saved as -1
            mine.SavePrefs();
            other.SavePrefs();
            a.Taps = b.Taps = 99;
            a.Time = b.Time = 1;
            mine.LoadFromPrefs();
            other.LoadFromPrefs();

            Assert.Equal((12, 34.567f, true), (a.Taps, a.Time, a.IsDone()));
            Assert.Equal((3, -0.001f, false), (b.Taps, b.Time, b.IsDone()));
            Assert.All(other.Levels, l => Assert.Equal((-1, false), (l.Taps, l.IsDone())));
            Assert.Null(new MainWithoutModes().PlayModes);
            Assert.Empty(run.Errors);
        }

        /// <summary>A main config read from a node with no modes in it.</summary>
        class MainWithoutModes : ConfigMain
        {
            public MainWithoutModes() : base(null, "no such config") => Parse(new XElement("config", new XAttribute("name", "main")));
        }

        [Fact]
        public void LevelsFollowAcrossImageSetsWithLocksAndProgress()
        {
            using var run = new GameRun();
            ConfigMode classic = run.Toolbox.ConfigMain.PlayModes[0];
            var all = classic.Images.SelectMany(i => i.Levels).ToList();
            ConfigLevel lastAnimals = classic.Images[0].Levels[^1], firstCities = classic.Images[1].Levels[0];

            Assert.Null(classic.GetPreviousLevel(all[0]));
            Assert.Null(classic.GetNexLevel(all[^1]));
            Assert.Null(classic.GetNexLevel(run.Toolbox.ConfigMain.PlayModes[1].Images[0].Levels[0]));
            Assert.Same(firstCities, lastAnimals.GetNextLevel());
            Assert.Same(lastAnimals, classic.GetPreviousLevel(firstCities));

            // A level opens once the one before it has taps.
            Assert.False(classic.GetPreviousLevel(firstCities).Unlocked);
            lastAnimals.Taps = 40;
            lastAnimals.Time = 1;
            Assert.True(classic.GetPreviousLevel(firstCities).Unlocked);

            // Done needs taps and a time; the set's progress counts taps alone.
            firstCities.Taps = 5;
            ConfigMode.ProgressInfo info = classic.GetProgressInfo();
            Assert.Equal((1, all.Count, 3, 1f / all.Count), (info.done, info.count, info.stars, info.progress));
            Assert.Equal(1f / classic.Images[1].Levels.Count, classic.Images[1].GetDoneProgress(out int done));
            Assert.Equal(1, done);
            Assert.Empty(run.Errors);
        }
    }
}
