/*
 * Shows a progress value as a filled image with a percentage label. Update eases the displayed
 * value each frame toward the target set through SetWantedProgress. Init runs from Awake, gives
 * the image its own material copy and resets the display to zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
    public class ImageProgress : MonoBehaviour
    {
        [Space]
        public Image image;

        public TextMeshProUGUI text;

        private float lastProgress;

        private float wantedProgress;

        private int lastTextProgress;

        private int wantedTextProgress;

        /// <summary>
        /// Returns the target value, not the eased value currently drawn.
        /// </summary>
        public float Progress => wantedProgress;

        private void Awake()
        {
            Assert.IsAssigned(image);
            Assert.IsAssigned(text);

            Init();
        }

        private void Update()
        {
            // Speed scales with the remaining gap, so the value eases out: going from 0 toward 1,
            // the speed starts at 5 per second, a 0.02 s frame moves it by 0.1, and each later
            // frame moves it less.
            var speed = Mathf.Abs(wantedProgress - lastProgress) * 5f;
            var progress = Mathf.MoveTowards(lastProgress, wantedProgress, speed * Time.deltaTime);
            wantedTextProgress = (int)(progress * 100f);
            // The fill and the label are only rewritten when the value actually moves, which avoids
            // rebuilding the text every frame.
            if (!Mathf.Approximately(progress, lastProgress))
            {
                lastProgress = progress;
                image.fillAmount = progress;
                text.text = Mathf.RoundToInt(progress * 100f) + "%";
            }
        }

        private void Init()
        {
            var progressMaterial = Instantiate(image.material);
            image.material = progressMaterial;
            image.fillAmount = 0f;
            text.text = "0%";
            wantedTextProgress = 0;
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
        }

        public void SetSprite(string spriteName)
        {
            image.sprite = Resources.Load<Sprite>(spriteName);
        }

        public void SetWantedProgress(float newProgress)
        {
            wantedProgress = newProgress;
        }
    }
}
