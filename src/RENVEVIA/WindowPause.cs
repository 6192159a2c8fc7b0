/*
 * Pause window built on the base Window. ShowWindow sets the sound toggle glyph and rewires Menu
 * and Restart. It enables the find-helper button only if a rewarded video is ready, resets the +1
 * label and subscribes to the rewarded-video event, which CloseWindow unsubscribes. A rewarded
 * video plays a sound, pulses the +1 label and refreshes the helper count or infinity icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace RENVEVIA
{
    public class WindowPause : Window
    {
        [Space]
        public TextMeshProUGUI infoText;
        public GameObject infinityIcon;
        [Space]
        public Button menuButton;
        public Button restartButton;
        public Button playButton;
        [Space]
        public Button soundButton;
        public TextMeshProUGUI soundButtonText;
        [Space]
        public Button findHelperButton;
        public TextMeshProUGUI findPlusOneText;

        private AudioSource audioSource;

        protected override void Awake()
        {
            base.Awake();

            Assert.IsAssigned(infoText);
            Assert.IsAssigned(infinityIcon);

            Assert.IsAssigned(menuButton);
            Assert.IsAssigned(restartButton);
            Assert.IsAssigned(playButton);

            Assert.IsAssigned(soundButton);
            Assert.IsAssigned(soundButtonText);

            Assert.IsAssigned(findHelperButton);
            Assert.IsAssigned(findPlusOneText);

            soundButton.onClick.AddListener(SoundButtonClick);
            findHelperButton.onClick.AddListener(SearchButtonClick);
            // Play only closes, so the stored close callback still runs. Listeners added in Awake
            // persist, because ShowWindow clears only Menu and Restart.
            playButton.onClick.AddListener(CloseWindow);

            audioSource = GetComponent<AudioSource>();
        }

        public void ShowWindow(UnityAction goToMenu, UnityAction restart, TweenCallback closeCallback)
        {
            base.ShowWindow(closeCallback);
            
            bool sounds = MainToolbox.Settings.Sounds;
            soundButtonText.text = sounds ? "\uF028" : "\uF026";

            menuButton.onClick.RemoveAllListeners();
            // Menu and Restart end the round, so only Play runs the close callback that resumes it.
            menuButton.onClick.AddListener(() => closeWindowCallback = null);
            menuButton.onClick.AddListener(CloseWindow);
            menuButton.onClick.AddListener(CheckShowAd);
            if(goToMenu != null)
                menuButton.onClick.AddListener(goToMenu);

            restartButton.onClick.RemoveAllListeners();
            restartButton.onClick.AddListener(() => closeWindowCallback = null);
            // Listener order matters: the callback is cleared before CloseWindow starts, so
            // OnCloseWindow later finds it null.
            restartButton.onClick.AddListener(CloseWindow);
            restartButton.onClick.AddListener(CheckShowAd);
            if(restart != null)
                restartButton.onClick.AddListener(restart);



            // Checked once per showing; SearchButtonClick turns the button off after one press.
            findHelperButton.interactable = MainToolbox.Ads.IsRewardedVideoAvailable();
            
            // The +1 pulse tween uses this label as its target, so this kills any pulse still
            // running before its size and position are set back.
            DOTween.Kill(findPlusOneText);
            findPlusOneText.rectTransform.anchoredPosition = new Vector2(-84f, 56);
            findPlusOneText.fontSize = 44;

            // Paired with the removal in CloseWindow, so each showing holds one subscription.
            MainToolbox.Ads.onRewaredVideo += OnRewardedVideoRewarded;
            
            MainToolbox.Analytics.LogEvent(Analytics.Category.Windows, Analytics.Action.open, "pause");

            RefreshInfo();
        }

        protected override void CloseWindow()
        {
            MainToolbox.Ads.onRewaredVideo -= OnRewardedVideoRewarded;

            base.CloseWindow();
        }

        private void RefreshInfo()
        {
            // With infinite helpers the count is hidden and the infinity icon is shown instead.
            bool infinites = MainToolbox.PlayerInfo.InfinityVisions;
            infoText.gameObject.SetActive(!infinites);
            infoText.text = Utils.GetNumber(MainToolbox.PlayerInfo.FindHelpers, 12);
            infinityIcon.SetActive(infinites);
        }

        private void OnRewardedVideoRewarded()
        {
            // Stopping first restarts the clip when rewards arrive close together.
            audioSource.Stop();
            audioSource.Play();

            // Font size runs from 44 to 60 in 0.2 s. Six yoyo loops give three swells over 1.2 s,
            // and the even count ends back at 44.
            DOTween.To(() => {return 44f;}, delegate(float fs){findPlusOneText.fontSize = fs;}, 60f, 0.2f).SetTarget(findPlusOneText).SetLoops(6, LoopType.Yoyo);

            RefreshInfo();
        }

        private void SoundButtonClick()
        {
            bool setSounds = !MainToolbox.Settings.Sounds;
            MainToolbox.Settings.Sounds = setSounds;
            soundButtonText.text = setSounds ? "\uF028" : "\uF026";
        }

        private void SearchButtonClick()
        {
            // Disabled at once so a second press cannot request another video; only the next
            // ShowWindow enables it again.
            findHelperButton.interactable = false;

            if(MainToolbox.Ads.IsRewardedVideoAvailable())
            {
                MainToolbox.Ads.ShowRewardedVideo();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            audioSource = null;
        }
    }
}
