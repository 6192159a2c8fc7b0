/*
 * Plays the inherited clip whenever the sibling Button is clicked, adding the listener on enable
 * and removing it on disable so that re-enabling never adds a second one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
    public class AudioActionButton : AudioAction
    {
        private Button               button;

        protected override void Awake ()
        {
            base.Awake ();

            button = gameObject.GetComponent<Button> ();
        }

        void OnEnable ()
        {
            button.onClick.AddListener (Play);
        }

        void OnDisable ()
        {
            button.onClick.RemoveListener (Play);
        }
    }
}
