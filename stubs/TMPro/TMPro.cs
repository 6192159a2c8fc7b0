// Stand-in for TextMeshPro (TMPro): UI text that keeps its settings and reads its rich-text tags
// (character count, links); no glyphs are laid out. See README.md.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string id;
        public string GetLinkID() => id;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_LinkInfo[] linkInfo;

        internal TMP_TextInfo(string text)
        {
            characterCount = Regex.Replace(text, "<[^<>]*>", "").Length;
            var links = Regex.Matches(text, "<link=\"?([^\">]*)\"?>");
            linkInfo = new TMP_LinkInfo[links.Count];
            for (int i = 0; i < links.Count; i++) linkInfo[i].id = links[i].Groups[1].Value;
        }
    }

    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public bool enableWordWrapping { get; set; } = true;
        public int maxVisibleCharacters { get; set; } = 99999;

        // Read from the text's tags each time.
        public TMP_TextInfo textInfo => new TMP_TextInfo(text ?? "");
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // No layout here: any point counts as over the first link, if the text has one.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) =>
            text.textInfo.linkInfo.Length > 0 ? 0 : -1;
    }
}
