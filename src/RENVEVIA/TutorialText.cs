/*
 * Shows a tutorial label with a typewriter reveal and fades it out on request. Show resets alpha
 * to full and restarts the reveal coroutine. Hide fades to zero, and then Dectivate stops the
 * reveal and disables the object.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
    public class TutorialText : MonoBehaviour
    {
        private TMP_Text textMeshPro;
        private TextMeshProUGUI textMesh;

        private void Awake()
        {
            textMeshPro = GetComponent<TMP_Text>();
            textMeshPro.enableWordWrapping = true;
        }

        public void Show()
        {
            StopAllCoroutines();

            if(ReferenceEquals(textMesh, null))
                textMesh = GetComponent<TextMeshProUGUI>();
            
            textMesh.SetAlpha(1f);

            gameObject.Activate();
            StartCoroutine(RevealText());
        }

        public void Hide(float time)
        {
            textMesh.DOFade(0f, time).OnComplete(Dectivate);
        }

        public void Dectivate()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        IEnumerator RevealText()
        {            
            // The mesh is rebuilt first so characterCount matches the current text. With 3
            // characters the loop shows 0, 1, 2 and 3 characters at 0.02 s steps and then stops;
            // empty text stops at once.
            textMeshPro.ForceMeshUpdate();	
            int totalVisibleCharacters = textMeshPro.textInfo.characterCount;
            int counter = 0;
            int visibleCount = 0;

            while (true)
            {
                visibleCount = counter % (totalVisibleCharacters + 1);
                textMeshPro.maxVisibleCharacters = visibleCount;
                
                if (visibleCount >= totalVisibleCharacters)
                    break;

                counter += 1;

                yield return new WaitForSeconds(0.02f);
            }
        }
    }
}
