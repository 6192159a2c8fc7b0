/*
 * Reads one mode's settings from an XML node: visibility, display overrides, a time factor and a
 * list of image configs, each given the mode's material name. RefreshLevelList then copies the
 * levels of all images, in image order, into one private list. The previous/next lookups and the
 * progress summary read that list, so it must be filled after parsing for them to return anything
 * useful. Loading and saving prefs is handed to each image in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace RENVEVIA
{
    public class ConfigMode : Config
    {
        public bool Public                                                 { get; private set; } = true;
        public Grid.Mode           Mode                                    { get; private set; }
        public Color               OverrideColor                           { get; private set; } = Color.white;
        public Color               OverrideOutlineColor                    { get; private set; } = Color.black;
        public String              ShowPrefName                            { get; private set; }
        public String              MaterialName                            { get; private set; }
        public Grid.ShowMode       OverrideShowMode                        { get; private set; } = Grid.ShowMode.none;
        public List<ConfigImages>  Images                                  { get; private set; }
        public float               TimeCoeffiecient                        { get; private set; } = 1.0f;

        private List<ConfigLevel>  levelsList                              = new List<ConfigLevel>();

        private int                prefVersion                             = 1;
        private String             prefInfoName                            = "info";

        public ConfigMode (Config parentConfig, XElement node) : base (parentConfig, node)
        {
        }

        /// <summary>
        /// A null node returns at once, leaving every property at its initializer and Images null;
        /// otherwise the base class parses first, then this class reads its own attributes, falling
        /// back to the current values.
        /// </summary>
        protected override void Parse (XElement node)
        {
            if (node == null)
                return;

            base.Parse (node);

            ShowPrefName            = node.AttributeValue<String> ("showPrefName", null);
            Public                  = node.AttributeValue<bool>   ("public", Public);
            MaterialName            = node.AttributeValue<String> ("material", null);
            OverrideColor           = node.AttributeValue<Color>  ("color",          OverrideColor);
            // With no showMode attribute this stores -1 cast to Grid.ShowMode, not the
            // initializer's Grid.ShowMode.none.
            OverrideShowMode        = (Grid.ShowMode)node.AttributeValue<int> ("showMode", -1);
            OverrideOutlineColor    = node.AttributeValue<Color> ("outLineColor", OverrideOutlineColor);
            TimeCoeffiecient        = node.AttributeValue<float> ("timeCf", TimeCoeffiecient);

            // Images.
            IEnumerable<XElement> nodes = node.Elements ("images");
            if (nodes == null)
                return;

            // Each parse builds a new list, and every image gets this mode as its parent and the
            // mode's material name, which may be null.
            Images = new List<ConfigImages> ();
            foreach (XElement n in nodes)
            {
                ConfigImages config = new ConfigImages (this, n);
                config.SetMaterial (MaterialName);
                Images.Add (config);
            }
        }

        /// <summary>
        /// Appends rather than replaces: with images of 2 and 3 levels the list gains 5 entries,
        /// image 0's levels first.
        /// </summary>
        public void RefreshLevelList ()
        {
            for (int i = 0, ic = Images.Count; i < ic; i++)
            {
                for (int l = 0, lc = Images [i].Levels.Count; l < lc; l++)
                    levelsList.Add (Images [i].Levels [l]);
            }
        }

        public void SetMode (Grid.Mode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Returns null when the level is not in the list or is the first one; with levels A, B, C,
        /// asking for B gives A.
        /// </summary>
        public ConfigLevel GetPreviousLevel (ConfigLevel config)
        {
            if (!levelsList.Contains (config))
                return null;

            int currLevelIndex = levelsList.IndexOf (config);
            if (currLevelIndex == 0)
                return null;

            return levelsList [currLevelIndex - 1];
        }

        /// <summary>
        /// Returns null when the level is not in the list or is the last one; with levels A, B, C,
        /// asking for B gives C and asking for C gives null.
        /// </summary>
        public ConfigLevel GetNexLevel (ConfigLevel config)
        {
            if (!levelsList.Contains (config))
                return null;

            int currLevelIndex = levelsList.IndexOf (config);
            if (currLevelIndex >= levelsList.Count - 1)
                return null;

            return levelsList [currLevelIndex + 1];
        }

        /// <summary>
        /// Counts finished levels and sums stars over the flattened list; with 4 levels and 3 done,
        /// progress is 3 / 4 = 0.75, and with no levels 0 / 0 gives NaN.
        /// </summary>
        public ProgressInfo GetProgressInfo ()
        {
            ProgressInfo info = new ProgressInfo
            {
                done                                   = 0,
                count                                  = levelsList.Count,
                stars                                  = 0
            };

            for (int i = 0; i < info.count; i++)
            {
                if (levelsList [i].IsDone ())
                    info.done++;

                info.stars                            += levelsList [i].Stars;
            }

            info.progress                              = (float)info.done / info.count;

            return info;
        }

        public struct ProgressInfo
        {
            public float progress;
            public int   done;
            public int   count;
            public int   stars;
        }

        /// <summary>
        /// Needs Images, which Parse sets only when it is given a node.
        /// </summary>
        public void LoadFromPrefs ()
        {
            for (int i = 0; i < Images.Count; i++)
                Images [i].LoadFromPrefs ();
        }

        public void SavePrefs ()
        {
            for (int i = 0; i < Images.Count; i++)
                Images [i].SavePrefs ();
        }
    }
}
