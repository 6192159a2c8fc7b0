/*
 * Base for modal windows. ShowWindow fades in the backing Image and punches the panel's scale.
 * CloseWindow shrinks the panel and fades the back out, and then OnCloseWindow runs the stored
 * close callback and deactivates the object. Subclasses hook OnShown, which runs when the fade-in
 * ends, and override CloseWindow to unhook their own handlers before calling the base.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Input = UnityEngine.Input;

namespace RENVEVIA
{
    public class Window : MonoBehaviour
    {
        [Space]
        public Button closeBtton;
        [Space]
        public GameObject panel;

        private Image backImage;
        protected TweenCallback closeWindowCallback;

        private MainToolbox mainToolbox;
        /// <summary>
        /// Cached on first read, so the singleton is looked up once per window.
        /// </summary>
        protected MainToolbox MainToolbox
        {
            get
            {
                if(mainToolbox == null)
                    mainToolbox = SingletonPersistent<MainToolbox>.Instance;

                return mainToolbox;
            }
        }

        protected virtual void Awake()
        {
            Assert.IsAssigned(panel);
        
            backImage = GetComponent<Image>();
            Assert.IsAssigned(backImage);

            if(!ReferenceEquals(closeBtton, null))
                closeBtton.onClick.AddListener(CloseWindow);
        }

        public virtual void ShowWindow(TweenCallback closeCallback)
        {
            closeWindowCallback = closeCallback;

            gameObject.SetActive(true);
            backImage.SetAlpha(0f);
            backImage.DOFade(0.745f, .5f).OnComplete(OnShown);
            // CloseWindow leaves the panel at zero scale, so the scale is reset to one before the
            // punch.
            panel.transform.localScale = Vector3.one;
            panel.transform.DOPunchScale(0.05f * Vector3.one, 0.5f, 10);
        }

        protected virtual void OnShown(){ }

        protected virtual void CloseWindow()
        {
            panel.transform.DOScale(Vector3.zero, 0.1f);
            backImage.DOFade(0f, .3f).OnComplete(OnCloseWindow);
        }

        private void OnCloseWindow()
        {
            // The callback runs before the object is deactivated; a subclass may clear
            // closeWindowCallback first to skip it.
            closeWindowCallback?.Invoke();

            gameObject.Deactivate();
        }

        protected void CheckShowAd()
        {
            if(SingletonPersistent<MainToolbox>.Instance.Ads.IsAdAvailable())
            {
                SingletonPersistent<MainToolbox>.Instance.Ads.ShowAd();
            }
        }

        protected virtual void OnDestroy()
        {
            backImage = null;
            mainToolbox = null;
        }
    }
}
