/*
 * Represents one level: display settings and a grid from XML, plus the player's progress as a time
 * and a tap count, where -1 means not recorded. Progress round-trips through a compact prefs
 * record read by LoadFromPref and produced by GetPrefString. The star rating compares the time
 * against a threshold scaled by the mode config found up the parent chain.
 */
using System.Xml.Linq;
using UnityEngine;

namespace RENVEVIA
{
    public class ConfigLevel : Config
    {
        public string Icon { get; private set; }
        public ConfigGrid Grid { get; private set; }
        public Color BackgroundColor { get; private set; } = new Color(0.392f, 0.392f, 0.392f);
        /// <summary>
        /// White unless the level names a textColor.
        /// </summary>
        public Color TextColor { get; private set; } = new Color(1f, 1f, 1f);

        public bool Unlocked
        {
            get { return Taps > 0; }
        }

        public ConfigImages ConfigImages
        {
            get
            {
                // The cast throws if the parent is a different Config type.
                return (ConfigImages)ParentConfig;
            }
        }

        private int taps = -1;
        public int Taps
        {
            get
            {
                return taps;
            }
            set
            {
                taps = value;
                // Marks the level for saving; LoadFromPref writes the field directly and clears
                // the flag.
                prefsInvalidated = true;
            }
        }

        private float starsBestTimeConfig = 100f;

        private float StarsBestTime
        {
            get
            {
                var modeConfig = this.GetModeConfig();
                // Needs a ConfigMode somewhere up the parent chain.
                return this.starsBestTimeConfig * modeConfig.TimeCoeffiecient;
            }
        }

        /// <summary>
        /// Holds whole milliseconds. A value of -1 reads back as -0.001 seconds, which Stars treats
        /// as no time.
        /// </summary>
        private int time = -1;
        public float Time
        {
            get
            {
                return time / 1000.0f;
            }
            set
            {
                time = (int)(value * 1000);
            }
        }

        public int Stars
        {
            get
            {
                float time = Time;
                if (time < 0) return 0;

                float bestTime = StarsBestTime;


                // For example, an XML time of 100 is stored as 140. With a coefficient of 1, a
                // time of 120 earns 3 stars, 300 earns 2 (below 350) and 400 earns 1.
                if (time < bestTime) return 3;

                float time2stars = bestTime * 2.5f;

                if (time < time2stars) return 2;

                return 1;
            }
        }

        public ConfigLevel(Config parentConfig, string configName) : base(parentConfig, configName)
        {
            // This runs after Load, so the given name replaces any name read from the resource.
            Name = configName;
        }

        public ConfigLevel(Config parentConfig, XElement node) : base(parentConfig, node) { }

        protected override void Parse(XElement node)
        {
            if (node == null) return;
            base.Parse(node);

            Icon = node.AttributeValue("icon", (string)null);

            BackgroundColor = node.ChildValue("backgroundColor", BackgroundColor);
            TextColor = node.ChildValue("textColor", TextColor);

            XElement elGrid = node.Element("grid");
            if (elGrid == null) return;
            this.Grid = new ConfigGrid(elGrid);
        }

        public void SetId(string id)
        {
            this.Id = id;
        }

        public void SetStarsBestTime(float time)
        {
            // Stored as 1.4 times the configured time; the mode coefficient is applied later, in
            // StarsBestTime.
            this.starsBestTimeConfig = time * 1.4f;
        }

        public object Clone(Config parentConfig)
        {
            // Progress is not copied, so the clone starts with time and taps at -1. Grid is shared
            // by reference.
            ConfigLevel cfLevel = new ConfigLevel(parentConfig, (XElement)null)
            {
                Name = this.Name,
                Id = this.Id,
                Icon = this.Icon,
                BackgroundColor = this.BackgroundColor,
                TextColor = this.TextColor,

                starsBestTimeConfig = this.starsBestTimeConfig,
                Grid = this.Grid,
            };
            return cfLevel;
        }

        public ConfigLevel GetNextLevel()
        {
            var modeConfig = this.GetModeConfig();
            return modeConfig.GetNexLevel(this);
        }

        public void LoadFromPref(string pref)
        {
            this.time = -1;
            this.taps = -1;

            // State is reset first, so an empty record leaves the level as never played.
            this.prefsInvalidated = false;

            if (string.IsNullOrEmpty(pref))
            {
                return;
            }

            // Skips the two-character id, then reads time and taps as base-36 fields separated by
            // ';', the layout that GetPrefString writes.
            string str = pref.Substring(2);
            string[] arrStrings = str.Split(';');
            this.time = (int)Utils.DecodeBase36(arrStrings[0]);
            this.taps = (int)Utils.DecodeBase36(arrStrings[1]);
        }

        public string GetPrefString()
        {
            // Returns null only when both values are unset; a single set value still produces a
            // record.
            if (this.time == -1 && this.taps == -1)
            {
                return null;
            }
            return string.Format("{0}{1};{2}", this.Id, Utils.EncodeBase36(this.time), Utils.EncodeBase36(this.taps));
        }

        public bool IsDone()
        {
            if (time == -1 || taps == -1) return false;
            return true;
        }
    }
}
