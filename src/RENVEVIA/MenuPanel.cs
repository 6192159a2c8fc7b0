/*
 * Slides a UI panel in and out along one axis with DOTween. Left and right move the anchored X,
 * and top and bottom move the anchored Y, between showPosition and hidePositon. Show activates the
 * object before sliding in, Hide deactivates it when the slide ends, and SetToHidePosition jumps
 * to the hidden spot at once. The RectTransform is fetched on first use and shared by all three
 * paths.
 */
using DG.Tweening;
using UnityEngine;

namespace RENVEVIA
{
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
            // Stops any running slide first, so a pending Hide cannot finish later and move or
            // switch off the panel again.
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

            Slide(showPosition, time, completeCallback);
        }

        public void Hide(float time)
        {
            // The panel is switched off once it has slid out.
            Slide(hidePositon, time, gameObject.Deactivate);
        }

        private void Slide(float toPosition, float time, TweenCallback completeCallback)
        {
            if(ReferenceEquals(rectTransform, null))
                rectTransform = GetComponent<RectTransform>();

            // Killing both targets drops a slide that is still in progress without running its
            // OnComplete, so an earlier Hide's deactivate cannot fire after a Show.
            DOTween.Kill(gameObject);
            DOTween.Kill(rectTransform);

            switch (position)
            {
                case Position.left:
                case Position.right:
                    rectTransform.DOAnchorPosX(toPosition, time).OnComplete(completeCallback);
                    break;
                case Position.top:
                case Position.bottom:
                    rectTransform.DOAnchorPosY(toPosition, time).OnComplete(completeCallback);
                    break;
            }
        }

        private void OnDestroy()
        {
            rectTransform = null;
        }
    }
}
