/*
 * Plays one assigned clip through the object's own AudioSource on demand; Awake checks that the
 * clip is set and turns off automatic playback, so sound comes only from Play.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
    [RequireComponent (typeof (AudioSource))]
    public class AudioAction : MonoBehaviour
    {
        [SerializeField] protected AudioClip audioClip;

        private AudioSource          audioSource;

        protected virtual void Awake ()
        {
            Assert.IsAssigned (audioClip);

            audioSource = gameObject.GetComponent<AudioSource> ();
            audioSource.playOnAwake = false;
        }

        public void Play ()
        {
            audioSource.PlayOneShot (audioClip);
        }

        void OnDestroy ()
        {
            audioSource = null;
        }
    }
}
