/*
 * Describes a set of levels sharing an image set, colour and material, parsed from XML. Per-level
 * progress is stored as one prefs string under the config's prefix key. Each level is created with
 * this set as its parent, so the levels' prefix and mode lookups go through this object. Progress
 * is read with LoadFromPrefs and written with SavePrefs.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using System.Text;

namespace RENVEVIA
{
	public class ConfigImages : Config
	{
		public string Icon { get; private set; }
		public string ImageSet { get; private set; }
		public Color Color { get; private set; } = Color.white;
		public bool IsGeneric { get; private set; }
		public string Material { get; private set; }
		public List<ConfigLevel> Levels { get; private set; }

		public ConfigImages(Config parentConfig, string configName) : base(parentConfig, configName) { }

		public ConfigImages(Config parentConfig, XElement node) : base(parentConfig, node) { }

		protected override void Parse(XElement node)
		{
			if (node == null) return;

			base.Parse(node);
			string attr = node.AttributeValue("attr", (string)null);
			// A generic set stops here, leaving ImageSet, Icon and Levels null.
			if (attr == "generic")
			{
				IsGeneric = true;
				return;
			}

			ImageSet = node.AttributeValue("imageSet", (string)null);
			Icon = this.ImageSet;
			Color = node.AttributeValue("color", Color);

			IEnumerable<XElement> elLevels = node.Elements("level");
			if (elLevels == null) return;
			Levels = new List<ConfigLevel>();
			foreach (XElement elLevel in elLevels)
			{
				string name = elLevel.AttributeValue("name", (string)null);
				if (string.IsNullOrEmpty(name)) continue;
				// The string constructor also runs Load with the level name, which looks up that
				// level's own resource. The id and time come from this element's attributes.
				ConfigLevel cfLevel = new ConfigLevel(this, name);
				string id = elLevel.AttributeValue("id", (string)null);
				cfLevel.SetId(id);

				// A missing time defaults to 100, which SetStarsBestTime stores as 140.
				float time = elLevel.AttributeValue("time", 100.0f);
				cfLevel.SetStarsBestTime(time);

				Levels.Add(cfLevel);
			}
		}

		public object Clone(Config parentConfig)
		{
			// A null element makes Parse return at once, so every value comes from the initializer
			// below. Levels must be non-null, and each level is cloned with the new set as its
			// parent.
			ConfigImages cfImages = new ConfigImages(parentConfig, (XElement)null)
			{
				Name = this.Name,
				Id = this.Id,
				Icon = this.Icon,
				ImageSet = this.ImageSet,
				IsGeneric = false,
				Material = this.Material,
				Color = this.Color
			};

			cfImages.Levels = new List<ConfigLevel>(Levels.Count);

			for (int i = 0; i < Levels.Count; i++)
			{
				ConfigLevel cfLevel = (ConfigLevel)Levels[i].Clone(cfImages);
				cfImages.Levels.Add(cfLevel);
			}

			return cfImages;
		}

		public float GetDoneProgress(out int done)
		{
			int total = Levels.Count;
			done = 0;
			// A level counts as done when its Taps is above zero. For example, 3 of 4 levels give
			// done = 3 and 0.75; no levels give 0.
			if (total == 0) return 0;
			for (int i = 0; i < total; i++)
			{
				if (Levels[i].Taps > 0)
				{
					done++;
				}
			}
			return (float)done / total;
		}

		public void SetMaterial(string materialName)
		{
			if (string.IsNullOrEmpty(materialName)) return;
			Material = materialName;
		}

		private ConfigLevel GetLevelById(string id)
		{
			for (int i = 0; i < Levels.Count; i++)
			{
				if (Levels[i].Id == id)
				{
					return Levels[i];
				}
			}

			return null;
		}

		public int GetLevelIndex(ConfigLevel cfLevel)
		{
			// A level that is not in the list yields 0, the same as the first level.
			int levelIndex = 0;
			for (int i = 0; i < Levels.Count; i++)
			{
				if (Levels[i] == cfLevel)
				{
					levelIndex = i;
					break;
				}
			}
			return levelIndex;
		}

		public void LoadFromPrefs()
		{
			string preffix = PrefsIdPreffix;
			string str = GetValue(preffix, (string)null);

			if (string.IsNullOrEmpty(str))
			{
				return;
			}

			string[] arrPrefsString = str.Split('|');

			foreach (string prefLevelStr in arrPrefsString)
			{
				// Each record starts with a two-character level id. Records whose id matches no
				// level are skipped, and levels without a record keep their current state.
				string id = prefLevelStr.Substring(0, 2);
				ConfigLevel cfLevel = GetLevelById(id);
				if (cfLevel == null) continue;
				cfLevel.LoadFromPref(prefLevelStr);
			}
		}

		public void SavePrefs()
		{
			string preffix = PrefsIdPreffix;
			StringBuilder sb = new StringBuilder();
			int levelsCount = Levels.Count;
			for (int i = 0; i < levelsCount; i++)
			{
				string prefString = Levels[i].GetPrefString();
				if (string.IsNullOrEmpty(prefString))
					continue;

				sb.Append(prefString);
				sb.Append('|');
			}
			string str = sb.ToString();
			// With no level progress nothing is written, so any string stored earlier stays in
			// prefs.
			if (string.IsNullOrEmpty(str)) return;
			str = str.TrimEnd('|');
			SetValue(preffix, str);
		}
	}
}
