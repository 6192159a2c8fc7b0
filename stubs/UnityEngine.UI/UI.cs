// Stand-in for Unity UI (UnityEngine.UI): graphics, buttons, sliders; they keep their state and
// nothing is drawn or laid out. See README.md.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        // Shared by every graphic that has no material of its own.
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        Material material_;

        public Color color { get; set; } = Color.white;
        public Material material
        {
            get => material_ != null ? material_ : defaultMaterial;
            set => material_ = value;
        }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        float fillAmount_ = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount
        {
            get => fillAmount_;
            set => fillAmount_ = Mathf.Clamp01(value);
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        float value_;

        // Kept between the default minValue 0 and maxValue 1.
        public float value
        {
            get => value_;
            set => value_ = Mathf.Clamp01(value);
        }
    }

    public class GraphicRaycaster : Behaviour { }

    public static class LayoutRebuilder
    {
        // No layout groups are laid out here.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
