// Stand-in for TextMeshPro (TMPro): UI text that keeps its settings and reads its rich-text tags
// (character count, links); no glyphs are laid out. See README.md.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string id, text;

        public string GetLinkID() => id;
        public string GetLinkText() => text;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        private static readonly Regex Tag = new Regex("<[^<>]*>");
        private static readonly Regex Link = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);

        internal static TMP_TextInfo Parse(string text)
        {
            var info = new TMP_TextInfo();
            text = text ?? "";
            info.characterCount = Tag.Replace(text, "").Length;
            var links = new List<TMP_LinkInfo>();
            foreach (Match m in Link.Matches(text))
            {
                links.Add(new TMP_LinkInfo { id = m.Groups[1].Value, text = Tag.Replace(m.Groups[2].Value, "") });
            }
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            return info;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string text_ = "";
        private TMP_TextInfo textInfo_;

        public virtual string text
        {
            get => text_;
            set { text_ = value; textInfo_ = null; }
        }

        public float fontSize { get; set; } = 36f;
        public bool enableWordWrapping { get; set; } = true;
        public int maxVisibleCharacters { get; set; } = 99999;

        // Read from the text's tags when first asked for after a change.
        public TMP_TextInfo textInfo => textInfo_ ?? (textInfo_ = TMP_TextInfo.Parse(text_));

        public void ForceMeshUpdate() => textInfo_ = TMP_TextInfo.Parse(text_);
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // No layout here: any point counts as over the first link, if the text has one.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return text.textInfo.linkCount > 0 ? 0 : -1;
        }
    }
}
