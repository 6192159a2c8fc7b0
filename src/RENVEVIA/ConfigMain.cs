/*
 * Turns the main configuration XML into named image lists, shared picture sets and play modes.
 * Parse runs the base parse, then fills ImageSets and GenericImages, then reads the modes: public
 * ones go into PlayModes, and non-public ones named "logo" or "welcome" are kept apart. Each
 * public mode's generic picture entries are then swapped for copies of the shared set before its
 * levels and preferences load. The lookup and preference methods read the collections Parse
 * filled, which stay null when their XML node is missing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Xml.Linq;

namespace RENVEVIA
{
	public class ConfigMain : Config
	{
		public ConfigMode logo { get; private set; }
		public ConfigMode welcome { get; private set; }
		public Dictionary<string, List<string>> ImageSets { get; private set; }
		public Dictionary<string, ConfigImages> GenericImages { get; private set; }
		public List<ConfigMode> PlayModes { get; private set; }

		public ConfigMain(Config parentConfig, string configName) : base(parentConfig, configName)
		{ }

		protected override void Parse(XElement node)
		{
			base.Parse(node);

			XElement imageSetsNode = node.Element("imageSets");
			if (imageSetsNode != null)
				ImageSets = imageSetsNode.GetDictionary<string>("name", "images", "image");

			XElement genericImagesNode = node.Element("genericImages");
			if (genericImagesNode != null)
			{
				IEnumerable<XElement> imagesNode = genericImagesNode.Elements("images");
				if (imagesNode != null)
				{
					GenericImages = new Dictionary<string, ConfigImages>();
					foreach (XElement elem in imagesNode)
					{
						ConfigImages newConfigImages = new ConfigImages(this, elem);
						// Dictionary.Add throws if two shared sets carry the same name.
						GenericImages.Add(newConfigImages.Name, newConfigImages);
					}
				}
			}

			XElement modesNode = node.Element("modes");
			if (modesNode != null)
			{
				IEnumerable<XElement> modeNode = modesNode.Elements("mode");
				if (modeNode != null)
				{
					PlayModes = new List<ConfigMode>();
					foreach (XElement elem in modeNode)
					{
						ConfigMode newModeConfig = new ConfigMode(this, elem);
						if (!string.IsNullOrEmpty(newModeConfig.ShowPrefName))
						{
							// A missing preference counts as true, so a mode is only hidden when
							// the stored value is false.
							bool show = ObscuredPrefs.GetBool(newModeConfig.ShowPrefName, true);
							if (!show)
								continue;
						}
						if (newModeConfig.Public)
							PlayModes.Add(newModeConfig);
						else
						{
							// Non-public modes with any other name are dropped; a later "logo" or
							// "welcome" node replaces an earlier one.
							switch (newModeConfig.Name)
							{
								case "logo": logo = newModeConfig; break;
								case "welcome": welcome = newModeConfig; break;
							}
						}
					}
				}
			}

			// Runs only after every mode and all shared picture sets are read, so any mode can
			// refer to a shared set. Each mode gets its own copy, parented to that mode, so modes
			// never share one instance. A config with no modes node has none to post-process.
			for (int iMode = 0; PlayModes != null && iMode < PlayModes.Count; iMode++)
			{
				// The count is read once, which is enough because entries are replaced in place,
				// never added or removed.
				for (int iImgNum = 0, imageCount = PlayModes[iMode].Images.Count; iImgNum < imageCount; iImgNum++)
				{
					if (PlayModes[iMode].Images[iImgNum].IsGeneric)
					{
						// An unknown name returns null here, and the Clone call then throws.
						ConfigImages targetConfigImage = GetGenericImages(PlayModes[iMode].Images[iImgNum].Name);
						PlayModes[iMode].Images[iImgNum] = (ConfigImages)targetConfigImage.Clone(PlayModes[iMode]);
						// The shared set has no material of its own: it takes the mode's.
						PlayModes[iMode].Images[iImgNum].SetMaterial(PlayModes[iMode].MaterialName);
					}
				}
				// Runs after the swap so the level list sees the mode's final pictures.
				PlayModes[iMode].RefreshLevelList();
				PlayModes[iMode].LoadFromPrefs();
			}
		}

		public ConfigMode GetModeConfig(string name)
		{
			// Null or empty gives null, as does a name matching no public mode; the first match
			// wins.
			if (string.IsNullOrEmpty(name)) return null;

			ConfigMode targetMode = null;
			for (int iMode = 0; iMode < PlayModes.Count; iMode++)
			{
				if (PlayModes[iMode].Name == name)
				{
					targetMode = PlayModes[iMode];
					break;
				}
			}

			return targetMode;
		}

		/// <summary>
		/// Largest picture count over public modes: modes with 3 and 5 pictures give 5; no modes
		/// give 0.
		/// </summary>
		public int GetMaxNumberOfImages()
		{
			int maxImages = 0;
			for (int iMode = 0; iMode < PlayModes.Count; iMode++)
			{
				if (PlayModes[iMode].Images.Count > maxImages)
					maxImages = PlayModes[iMode].Images.Count;
			}
			return maxImages;
		}
		
		public List<string> GetImageSet(string setName)
		{
			// An unknown set name gives null instead of an exception.
			if (!ImageSets.ContainsKey(setName)) return null;
			return ImageSets[setName];
		}
		
		public ConfigImages GetGenericImages(string name)
		{
			if (!GenericImages.ContainsKey(name)) return null;
			return GenericImages[name];
		}

		/// <summary>
		/// Only public modes are reached; logo and welcome are not loaded here.
		/// </summary>
		public void LoadFromPrefs()
		{
			for (int iMode = 0; iMode < PlayModes.Count; iMode++)
			{
				PlayModes[iMode].LoadFromPrefs();
			}
		}

		public void SavePrefs()
		{
			for (int iMode = 0; iMode < PlayModes.Count; iMode++)
			{
				PlayModes[iMode].SavePrefs();
			}
		}
	}
}
