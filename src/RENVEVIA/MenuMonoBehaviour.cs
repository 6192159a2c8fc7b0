using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RENVEVIA
{
    /// <summary>
    /// Base for one menu screen. Input stays off while it animates and comes back on only in
    /// OnShown, a full AnimationTime after MoveToCenter.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MenuMonoBehaviour : MonoBehaviour
    {
        #region Variables
        [Space]
        public Menu menu;
        [Space]
        [SerializeField]
        private RectTransform infoPanel;
        [Space]
        public MenuMonoBehaviour menuPrev;
        public MenuMonoBehaviour menuNext;
        [Space]
        public Button backButton;
        #endregion Variables

        #region Properties
        protected MainToolbox MainToolbox
        {
            get
            {
                if (mainToolbox == null)
                {
                    mainToolbox = SingletonPersistent<MainToolbox>.Instance;
                }

                return mainToolbox;
            }
        }

        protected float AnimationTime
        {
            get
            {
                // Zero means "not loaded yet". If GameValues.animationTime is itself zero, it is
                // read again on every access.
                if (Mathf.Approximately(animationTime, 0f))
                {
                    animationTime = MainToolbox.GameValues.animationTime;
                }

                return animationTime;
            }
        }

        private RectTransform RectTransform
        {
            get
            {
                // ReferenceEquals skips Unity's destroyed-object check, so a cached component is
                // kept even after it is destroyed. OnDestroy clears these fields.
                if (ReferenceEquals(rectTransform, null))
                {
                    rectTransform = GetComponent<RectTransform>();
                }

                return rectTransform;
            }
        }

        private GraphicRaycaster Raycaster
        {
            get
            {
                if (ReferenceEquals(raycaster, null))
                {
                    raycaster = GetComponent<GraphicRaycaster>();
                }

                return raycaster;
            }
        }

        protected Vector2 ScreenSize { get; private set; }

        // Property exists in case we need to access it from MonoBehaviour enabled by default
        // (if so, awake is already called and component is not accessed yet)
        private AudioSource AudioSource
        {
            get
            {
                if (ReferenceEquals(audioSource, null))
                {
                    audioSource = GetComponent<AudioSource>();
                }

                return audioSource;
            }
        }

        protected Color DefaultColor { get; private set; } = new Color(0.196f, 0.196f, 0.196f);
        #endregion Properties

        #region Methods

        #region System Methods
        protected virtual void Awake()
        {
            // Disable to keep inactive at start and to turn on when animation is finished
            Raycaster.enabled = false;

            Assert.IsAssigned(menu);

            // The menu object must carry a Canvas itself, or the next line fails on a null.
            Canvas rootCanvas = menu.GetComponent<Canvas>();
            RectTransform rootRectTransform = rootCanvas.GetComponent<RectTransform>();
            // Size in parent units. For example, a 1080 by 1920 canvas at scale 0.5 gives 540 by
            // 960.
            ScreenSize = new Vector2(
                rootRectTransform.rect.width * rootRectTransform.localScale.x,
                rootRectTransform.rect.height * rootRectTransform.localScale.y);

            // Default back button action
            if (!ReferenceEquals(backButton, null))
            {
                backButton.onClick.AddListener(BackButtonClick);
            }

            // Cached for use
            AudioSource.playOnAwake = false;
        }

        public virtual void Init()
        {
        }

        protected virtual void Start()
        {
            Init();

            // Force the layout update to prevent the button image disappearance throughout the scene.
            LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);

            Canvas.ForceUpdateCanvases();
        }

        protected void MoveToY(RectTransform transform, float y, TweenCallback callback)
        {
            transform
                .DOAnchorPosY(y, AnimationTime)
                .SetEase(easeType)
                .OnComplete(callback);
        }

        // Should be called from any derived implementation,
        // (when possible, before it's own functionality)
        public virtual void MoveToCenter(bool fromLeft, TweenCallback callback)
        {
            OnStartShow(fromLeft);

            // Control activation by state
            // You can define additional parameters on start and end of animation as callbacks
            DOTween.Sequence()
                .SetDelay(AnimationTime)
                .AppendCallback(callback)
                .OnComplete(OnShown);

            // Activated after OnStartShow has reset the button and panel, so the screen appears
            // already in its starting state.
            gameObject.SetActive(true);
        }

        // Sometimes we need additional action on hiding element (callback), so we can reset it's state
        public virtual void MoveToLeft(TweenCallback callback)
        {
            OnStartHide();
            // Same steps as MoveToRight. The screen is switched off one AnimationTime later.
            AnimateDeactivation(callback);
        }

        private void AnimateDeactivation(TweenCallback callback)
        {
            // Control activation by state
            // You can define additional parameters on start and end of animation as callbacks
            DOTween.Sequence()
                .SetDelay(AnimationTime)
                .AppendCallback(callback)
                .OnComplete(Deactivate);
        }

        // Should be called from any derived implementation,
        // (when possible, after it's own functionality)
        public virtual void MoveToRight(TweenCallback callback)
        {
            OnStartHide();
            AnimateDeactivation(callback);
        }

        protected void Deactivate()
        {
            gameObject.SetActive(false);
        }

        protected virtual void BackButtonClick()
        {
            MoveToRight(null);

            // Screens without a previous screen only hide on back.
            if (!ReferenceEquals(menuPrev, null))
            {
                menuPrev.MoveToCenter(true, null);
            }
        }

        // We want to apply individual color to the background of each screen, we provide animation in base class.
        protected virtual void AnimateCameraColor()
        {
            KillCameraTweener();
            // Requires a camera tagged as main in the scene.
            cameraTweener = Camera.main.DOColor(cameraColor, AnimationTime).SetEase(easeType);
        }

        // Kill against DOTween errors
        protected void KillCameraTweener()
        {
            if (cameraTweener == null)
            {
                return;
            }

            // Read before the kills and written back after them, so the background stays at the
            // color the tween had reached.
            Color currentColor = Camera.main.backgroundColor;
            DOTween.Kill(cameraTweener);
            // This also stops any other tween on the main camera, not just the stored one.
            DOTween.Kill(Camera.main);
            Camera.main.backgroundColor = currentColor;
            cameraTweener = null;
        }

        // Default method for playing continuous audio clip (stops when runs out)
        // (changes form prev to new clip; no reset since there is no loop)
        protected void PlayClip(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }

            // Any clip that is still playing is cut off before the new one starts.
            AudioSource.Stop();
            AudioSource.clip = clip;
            AudioSource.Play();
        }

        // After call, menu is visible, but is non-interactible
        // (MoveToCenter became base.OnStartShow(fromLeft) before other custom changes)
        protected virtual void OnStartShow(bool fromLeft)
        {
            // Blocks clicks during the show animation. OnShown turns them back on.
            Raycaster.enabled = false;

            AnimateCameraColor();

            showFromLeft = fromLeft;

            if (!ReferenceEquals(backButton, null))
            {
                backButton.gameObject.SetActive(true);

                // Starts the button fully transparent so the fade-in always begins from zero.
                backButton.targetGraphic
                    .SetAlpha(0f);
                backButton.targetGraphic
                    .AnimateAlpha(true, AnimationTime * 0.5f, AnimationTime * 0.5f);
            }


            if (infoPanel != null)
            {
                // The panel is placed at the hidden position at once. It slides down to infoPanelY
                // only after the screen has arrived.
                infoPanel.SetAnchoredPositionY(infoPanelHideY);
            }
        }

        // After call, menu is invisible
        // (MoveToRight became base.OnStartHide() after other custom changes)
        protected virtual void OnStartHide()
        {
            Raycaster.enabled = false;

            KillCameraTweener();

            if (!ReferenceEquals(infoPanel, null))
            {
                MoveToY(infoPanel, infoPanelHideY, null);
            }

            if (!ReferenceEquals(backButton, null))
            {
                // A fast fade. With an AnimationTime of 0.4 it takes 0.052 seconds.
                backButton.targetGraphic
                    .AnimateAlpha(false, AnimationTime * 0.13f, 0f);
            }
        }

        // After call, menu is visible and interactible
        // (MoveToCenter became base.OnShown() after other custom changes)
        protected virtual void OnShown()
        {
            if (!ReferenceEquals(infoPanel, null))
            {
                MoveToY(infoPanel, infoPanelY, null);
            }

            Raycaster.enabled = true;

            // Need to call on showing because at that time
            // the loaded resources are actually being used
            Resources.UnloadUnusedAssets();
        }
        #endregion System Methods

        protected virtual void OnDestroy()
        {
            rectTransform = null;

            if (!ReferenceEquals(backButton, null))
            {
                // Removes every listener on the button, including ones added outside this class.
                backButton.onClick.RemoveAllListeners();
            }

            audioSource = null;
            mainToolbox = null;
            raycaster = null;
        }
        #endregion Methods

        protected Ease easeType = Ease.OutQuad;
        protected float infoPanelHideY = 150f;
        protected float infoPanelY = -100f;
        protected Color cameraColor = new Color(0.196f, 0.196f, 0.196f);
        /// <summary>
        /// Static, so all screens share one camera tween. Starting a color change on one screen
        /// stops whichever screen's tween is still running.
        /// </summary>
        protected static Tweener cameraTweener = null;
        private MainToolbox mainToolbox = null;
        private float animationTime = 0f;
        private RectTransform rectTransform;
        private GraphicRaycaster raycaster;
        protected bool inited = false;
        // Used in MoveToCenter
        protected bool showFromLeft = false;
        private AudioSource audioSource;
    }
}
