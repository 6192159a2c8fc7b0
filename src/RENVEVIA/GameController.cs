/*
 * Scene-wide controller that sets frame rate, physics and audio options at startup, drives a
 * looping shader time value, and owns the Grid of the current level. PrepareGrid builds a fresh
 * inactive grid for a level, and ShowGrid and ActivateGrid then act on it. HideAndDestroyGrid
 * clears the reference, so those calls need another PrepareGrid first. Prefs are saved when the
 * app is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RENVEVIA
{
    public class GameController : Singleton<GameController>
    {
        public float                    ImageSizeX                        { get; private set; } = 15;
        public float                    ImageSizeY                        { get; private set; } = 10;
        public float                    ImageHalfSizeX                    { get; private set; } = 7.5f;
        public float                    ImageHalfSizeY                    { get; private set; } = 5;

        [Space]
        public Grid                     grid;

        float                           timeY;

        void Awake ()
        {
            if (UnityEngine.Debug.isDebugBuild)
                Application.targetFrameRate = 200;
            else
            {
                // Outside debug builds the all-unlocked switch on the shared debug asset is forced
                // off.
                ConfigDebug.Instance.allUnlocked = false;
            }

            // Lets physics queries such as raycasts hit the back faces of triangles.
            Physics.queriesHitBackfaces = true;

            ImageHalfSizeX = ImageSizeX * 0.5f;
            ImageHalfSizeY = ImageSizeY * 0.5f;
        }

        void Start ()
        {
            bool sounds                  = SingletonPersistent<MainToolbox>.Instance.Settings.Sounds;
            AudioListener.volume         = (sounds ? 1.0f : 0.0f);
        }

        void LateUpdate ()
        {
            timeY                       += Time.deltaTime;
            // Wraps to 0 on reaching 4π, about 12.57 seconds, before being sent to shaders as
            // _TimeY.
            if (timeY >= Mathf.PI * 4)
                timeY                    = 0;

            Shader.SetGlobalFloat ("_TimeY", timeY);
        }

        public Grid PrepareGrid (MenuGame mnGame, ConfigLevel config)
        {
            const bool checkForClear    = true;

            // ReferenceEquals tests the C# reference, not Unity's overloaded null, so a grid that
            // was destroyed but is still referenced is also replaced; because checkForClear is
            // constant, every call builds a new grid.
            if (checkForClear && !object.ReferenceEquals (grid, null))
            {
                Destroy (grid.gameObject);
                grid                    = null;
            }

            if (object.ReferenceEquals (grid, null))
            {
                GameObject go           = new GameObject ("Grid_" + config.Name);
                go.transform.parent     = transform;
                go.transform.localPosition = Vector3.zero;

                grid                    = go.AddComponent<Grid> ();
            }

            grid.gameObject.SetActive (false);
            grid.PrepareGrid (mnGame, config);
            Resources.UnloadUnusedAssets ();

            return grid;
        }

        public void ShowGrid (TweenCallback doneCallback)
        {
            grid.Show (doneCallback);
        }

        public void ActivateGrid ()
        {
            grid.ActivateGrid ();
        }

        public void HideAndDestroyGrid ()
        {
            grid.KillMyself ();
            grid            = null;
        }

        public void OnImageChange (int previousIndex, int newIndex)
        {
        }

        void OnApplicationPause (bool pause)
        {
            if (pause)
            {
                // The config save runs first, and PlayerPrefs.Save then writes all pending
                // PlayerPrefs changes to disk.
                SingletonPersistent<MainToolbox>.Instance.ConfigMain.SavePrefs ();

                PlayerPrefs.Save ();
            }
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
        }
    }
}
