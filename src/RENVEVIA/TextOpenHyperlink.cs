/*
 * Makes links in a TextMeshPro label clickable: a pointer click is hit-tested against the text's
 * link regions, and the matching link ID is opened as a URL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENVEVIA
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextOpenHyperlink : MonoBehaviour, IPointerClickHandler
    {
        private TMP_Text textMeshPro;
        private Camera camera;
        
        private void Awake()
        {
            textMeshPro = GetComponent<TMP_Text>();
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();
            // TMP's hit test takes a null camera for Screen Space Overlay canvases and the
            // canvas's world camera otherwise, so the choice is made once here;
            // GetComponentInParent also finds a Canvas on this same object.
            if(canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                camera = null;
            }
            else
            {
                camera = canvas.worldCamera;
            }
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 mousePos = eventData.position;
            // Hit test at the event position; the link ID is opened as the URL.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(textMeshPro, mousePos, camera);
            if (linkIndex != -1) 
            {
                TMP_LinkInfo linkInfo = textMeshPro.textInfo.linkInfo[linkIndex];
                Application.OpenURL(linkInfo.GetLinkID());
            }
        }

        private void OnDestroy()
        {
            textMeshPro = null;
            camera = null;
        }
    }
}
