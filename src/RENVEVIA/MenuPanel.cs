using DG.Tweening;
using UnityEngine;

namespace RENVEVIA
{
    /// <summary>
    /// Panel that slides along one axis between a shown and a hidden anchored coordinate;
    /// left/right use X, top/bottom use Y.
    /// </summary>
    public class MenuPanel : MonoBehaviour
    {
        public enum Position
        {
            left,
            right,
            top,
            bottom
        }

        [Space]
        public float showPosition;
        public float hidePositon;
        [Space] public Position position = Position.top;

        private RectTransform rectTransform;

        public void SetToHidePosition()
        {
            // Stops any running slide first so it cannot move the panel back after the snap to
            // hidden.
            DOTween.Kill(rectTransform);

            if(ReferenceEquals(rectTransform, null))
                rectTransform = GetComponent<RectTransform>();

            switch (position)
            {
                case Position.left:
                case Position.right:
                    rectTransform.SetAnchoredPositionX(hidePositon);
                    break;
                case Position.top:
                case Position.bottom:
                    rectTransform.SetAnchoredPositionY(hidePositon);
                    break;
            }

            gameObject.Deactivate();
        }

        public void Show(float time, TweenCallback completeCallback = null)
        {
            gameObject.Activate();

            if(ReferenceEquals(rectTransform, null))
                rectTransform = GetComponent<RectTransform>();

            // Kills tweens on both the object and the rect so a previous show or hide cannot fight
            // the new slide.
            DOTween.Kill(gameObject);
            DOTween.Kill(rectTransform);

            switch (position)
            {
                case Position.left:
                case Position.right:
                    // The callback fires only if the slide completes; a later Kill drops it.
                    rectTransform.DOAnchorPosX(showPosition, time).OnComplete(completeCallback);
                    break;
                case Position.top:
                case Position.bottom:
                    rectTransform.DOAnchorPosY(showPosition, time).OnComplete(completeCallback);
                    break;
            }
        }

        public void Hide(float time)
        {
            if(ReferenceEquals(rectTransform, null))
                rectTransform = GetComponent<RectTransform>();

            DOTween.Kill(gameObject);
            DOTween.Kill(rectTransform);

            // The panel is switched off once it has slid out.
            switch (position)
            {
                case Position.left:
                case Position.right:
                    rectTransform.DOAnchorPosX(hidePositon, time).OnComplete(gameObject.Deactivate);
                    break;
                case Position.top:
                case Position.bottom:
                    rectTransform.DOAnchorPosY(hidePositon, time).OnComplete(gameObject.Deactivate);
                    break;
            }
        }

        private void OnDestroy()
        {
            rectTransform = null;
        }
    }
}
