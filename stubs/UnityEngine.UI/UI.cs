// Stand-in for Unity UI (UnityEngine.UI): graphics, buttons, sliders; they keep their state and
// nothing is drawn or laid out. See README.md.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        private static Material defaultMaterial;
        private Material material_;

        // Shared by every graphic that has no material of its own.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default"));
                return defaultMaterial;
            }
        }

        public virtual Color color { get; set; } = Color.white;

        public virtual Material material
        {
            get => material_ != null ? material_ : defaultGraphicMaterial;
            set => material_ = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float fillAmount_ = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fillAmount_;
            set => fillAmount_ = Mathf.Clamp01(value);
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float value_;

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
