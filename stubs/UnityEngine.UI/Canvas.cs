// Stand-in for Unity's Canvas (UnityEngine): a UI root that keeps its settings; nothing is drawn. See README.md.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        // No layout or mesh is built here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }
}
