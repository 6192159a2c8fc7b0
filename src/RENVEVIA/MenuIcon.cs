/*
 * Runs a UI menu icon that caches its RectTransform, Button and Image, records its starting
 * anchored position, and builds DOTween sequences that shrink it toward the anchor or grow it back
 * at that recorded spot. Awake sends button clicks to an overridable OnClick, and the position is
 * recorded by Start or by the first move call, whichever comes first. SetLocked greys the image
 * and disables the button unless a debug build has everything unlocked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA {
    public class MenuIcon : MonoBehaviour {
        /// <summary>
        /// Starts as the zero vector and is replaced by the real anchored position in Init.
        /// </summary>
        public Vector3 OriginalPosition { get; protected set; } = Vector2.zero;

        private RectTransform rectTransform;
        private MaterialPropertyBlock materialPropertyBlock;
        private Button button;
        private Image image;
        private float animationTime;
        private bool inited;

        protected Ease easeType = Ease.OutQuad;

        protected Color unlockedColor = Color.white;

        protected Color lockedColor = new Color(0.75f, 0.75f, 0.75f);
        public RectTransform RectTransform {
            get {
                // ReferenceEquals tests only for a C# null, not Unity's destroyed-object equality,
                // so GetComponent runs once until OnDestroy clears the field.
                if (ReferenceEquals(rectTransform, null)) {
                    rectTransform = gameObject.GetComponent<RectTransform>();
                }

                return rectTransform;
            }
        }
        private MaterialPropertyBlock MaterialPropertyBlock {
            get {
                if (materialPropertyBlock == null) {
                    materialPropertyBlock = new MaterialPropertyBlock();
                }

                return materialPropertyBlock;
            }
        }
        protected Button Button {
            get {
                if (ReferenceEquals(button, null)) {
                    button = gameObject.GetComponent<Button>();
                }

                return button;
            }
        }

        protected Image Image {
            get {
                if (ReferenceEquals(image, null)) {
                    image = GetComponent<Image>();
                }

                return image;
            }
        }

        protected float AnimationTime {
            get {
                // Zero marks the value as not yet loaded, so the shared animation time is read
                // from MainToolbox on first use; if that shared value is zero, it is read again on
                // every access.
                if (Mathf.Approximately(animationTime, 0)) {
                    animationTime = SingletonPersistent<MainToolbox>.Instance.GameValues.animationTime;
                }

                return animationTime;
            }
        }

        protected virtual void Awake() {
            Button.onClick.AddListener(OnClick);
        }

        protected virtual void Start() {
            Init();
        }

        private void Init() {
            // The guard keeps the first position; if Init ran after MoveToLeft had moved the icon
            // to zero, the recorded position would be lost.
            if (inited) {
                return;
            }

            inited = true;
            OriginalPosition = RectTransform.anchoredPosition;
        }

        protected virtual void OnClick() {

        }

        public Sequence MoveToLeft() {
            Init();
            Sequence sequence = DOTween.Sequence();
            // Insert at 0 runs the scale and move in parallel, so with an animation time of 0.4
            // both take 0.2 seconds.
            sequence.Append(RectTransform.DOScale(Vector3.zero, AnimationTime * 0.5f));
            sequence.Insert(0, RectTransform.DOAnchorPos(Vector2.zero, AnimationTime * 0.5f));
            return sequence;
        }

        public virtual Sequence MoveToCenter(bool fromLeft, float delay) {
            Init();
            // The icon snaps back to its recorded position at zero scale and stays hidden until
            // OnPlay activates it.
            RectTransform.anchoredPosition = OriginalPosition;
            RectTransform.localScale = Vector3.zero;
            Dectivate();
            Sequence sequence = DOTween.Sequence();
            sequence.Append(RectTransform.DOScale(Vector3.one, AnimationTime * 0.5f));
            // With an animation time of 0.4 and a delay of 0.1, the icon waits 0.3 seconds and
            // then grows over 0.2 seconds.
            sequence.SetDelay(AnimationTime * 0.5f + delay);
            sequence.OnPlay(Activate);
            return sequence;
        }

        public Sequence MoveToRight() {
            return MoveToLeft();
        }

        public void Activate() {
            gameObject.SetActive(true);
        }

        public void Dectivate() {
            gameObject.SetActive(false);
        }

        protected void SetInteractable() {
            SetInteractable(true);
        }

        protected void SetInteractable(bool interactable) {
            Button.interactable = interactable;
        }

        public Image GetImage() {
            return Image;
        }

        public virtual void SetLocked(bool locked) {
            // In debug builds, the allUnlocked setting leaves the button and colour unchanged.
            if (Debug.isDebugBuild) {
                if (SingletonScriptable<ConfigDebug>.Instance.allUnlocked) {
                    return;
                }
            }

            Button.interactable = !locked;
            Image.color = locked ? lockedColor : unlockedColor;
        }

        protected virtual void OnDestroy() {
            // Clearing the caches makes each getter fetch its component again if it is used later.
            rectTransform = null;
            button = null;
            image = null;
            materialPropertyBlock = null;
        }
    }
}
