/*
 * Loads a named configuration from an encrypted XML resource, or takes an already parsed element,
 * and reads its name and id; subclasses extend the virtual Parse. Configs form a tree through
 * ParentConfig. The prefs key prefix joins the parent's id with this one, and the mode config is
 * found by walking up to the nearest ConfigMode.
 */
using System.Text;
using System.Xml.Linq;
using UnityEngine;

namespace RENVEVIA
{
    public class Config : PrefsValues
    {
        public string Name { get; protected set; }
        public Config ParentConfig { get; private set; }
        public string Id { get; protected set; }

        private ConfigMode configMode = null;

        /// <summary>
        /// Joins the parent's Id and this Id: parent "m1" and own "A" give "m1A". With no parent,
        /// or an empty parent Id, the result is just this Id.
        /// </summary>
        public string PrefsIdPreffix
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (ParentConfig != null)
                {
                    string parentMode = ParentConfig.Id;
                    if (!string.IsNullOrEmpty(parentMode))
                    {
                        sb.Append(parentMode);
                    }
                }
                sb.Append(Id);
                return sb.ToString();
            }
        }

        protected bool prefsInvalidated = false;

        /// <summary>
        /// Parse is virtual and runs here, inside the base constructor. Subclass field initializers
        /// already hold their defaults, but subclass constructor bodies run afterwards and can
        /// overwrite parsed values.
        /// </summary>
        public Config(Config parentConfig, string configName)
        {
            ParentConfig = parentConfig;
            Load(configName);
        }

        public Config(Config parentConfig, XElement node)
        {
            ParentConfig = parentConfig;
            Parse(node);
        }

        public void Load(string name)
        {
            try
            {
                // The resource name is the lower-case MD5 of the config name, under
                // Resources/Configs. A missing resource returns quietly and leaves Name and Id
                // null.
                string fileName = CryptUtils.MD5(name).ToLower();
                TextAsset data = Resources.Load<TextAsset>("Configs/" + fileName);
                if (null == data) return;

                string str = data.ToString().TrimEnd('\0');
                XDocument doc = XDocument.Parse(CryptUtils.GetDecrypted(str));
                Parse(doc.Root);
            }
            catch (System.Xml.XmlException e)
            {
                Debug.LogError("Config Load " + name + " \n" + e.Message);
            }
        }

        protected virtual void Parse(XElement node)
        {
            if (node == null)
                return;

            Name = node.AttributeValue("name", (string)null);
            Id = node.AttributeValue("id", (string)null);
        }

        public void SetParentConfig(Config prConfig)
        {
            ParentConfig = prConfig;
        }

        public ConfigMode GetModeConfig()
        {
            // Only a found mode is cached, so while none exists the lookup repeats on every call.
            if (configMode != null) return configMode;

            if (this is ConfigMode)
            {
                configMode = (ConfigMode)this;
                return configMode;
            }

            if (ParentConfig != null)
            {
                configMode = ParentConfig.GetModeConfig();
                return configMode;
            }

            return configMode;
        }
    }
}
