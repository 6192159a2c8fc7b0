/*
 * Shop window that grants find helpers through in-app purchases and a rewarded video. ShowWindow
 * fills the pack labels, subscribes to reward and purchase events and disables the video button.
 * Once the fade-in ends, OnShown initialises ads and polls until a video is ready. Rewards and
 * purchases add helpers, refresh the count and play a sound, and CloseWindow unsubscribes and
 * stops the polling.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace RENVEVIA
{
    public class WindowShop : Window
    {
        [Space]
        public TextMeshProUGUI infoText;
        public GameObject infinityIcon;
        [Space]
        public TextMeshProUGUI smallVisionText;
        public TextMeshProUGUI normalVisionText;
        [Space]
        public Button visionVideo;

        private AudioSource audioSource;

        protected override void Awake()
        {
            base.Awake();

            Assert.IsAssigned(infoText);
            Assert.IsAssigned(infinityIcon);

            Assert.IsAssigned(smallVisionText);
            Assert.IsAssigned(normalVisionText);

            Assert.IsAssigned(visionVideo);

            visionVideo.onClick.AddListener(ShowVisionRewardedVideo);

            audioSource = GetComponent<AudioSource>();
        }

        public override void ShowWindow(TweenCallback closeCallback)
        {
            base.ShowWindow(closeCallback);


            smallVisionText.text = "+" + Utils.GetNumber(GameValues.smallVisions, 12);
            normalVisionText.text = "+" + Utils.GetNumber(GameValues.normalVisions, 12);

            // Both subscriptions are removed in CloseWindow, so each showing adds one of each.
            MainToolbox.Ads.onRewaredVideo += OnRewardedVideoRewarded;
            MainToolbox.IAPManager.OnItemPurchased += OnItemPurchased;

            // Kept off until the polling in CheckRewardedWideo finds a video ready.
            visionVideo.interactable = false;

            RefreshInfo();
        }

        protected override void OnShown()
        {
            base.OnShown();

            MainToolbox.Ads.InitAds();
            StartCoroutine(CheckRewardedWideo());
        }

        IEnumerator CheckRewardedWideo()
        {
            // Waits 1 s, then checks every 2 s, and stops at the first check that finds a video,
            // leaving the button enabled.
            yield return new WaitForSeconds(1f);

            while(visionVideo.interactable == false)
            {
                visionVideo.interactable = MainToolbox.Ads.IsRewardedVideoAvailable();
                yield return new WaitForSeconds(2f);
            }
        }

        protected override void CloseWindow()
        {
            MainToolbox.Ads.onRewaredVideo -= OnRewardedVideoRewarded;
            MainToolbox.IAPManager.OnItemPurchased -= OnItemPurchased;

            // Ends the polling coroutine if the window closes before a video became ready.
            StopAllCoroutines();

            base.CloseWindow();
        }

        private void RefreshInfo()
        {
            bool infinites = MainToolbox.PlayerInfo.InfinityVisions;
            infoText.gameObject.SetActive(!infinites);
            infoText.text = Utils.GetNumber(MainToolbox.PlayerInfo.FindHelpers, 12);
            infinityIcon.SetActive(infinites);
        }

        private void ShowVisionRewardedVideo()
        {
            // Polling has already ended once the button was enabled, so after one press the button
            // stays off until the window is shown again.
            visionVideo.interactable = false;

            if(MainToolbox.Ads.IsRewardedVideoAvailable())
            {
                MainToolbox.Ads.ShowRewardedVideo();
            }
        }

        private void OnRewardedVideoRewarded()
        {
            // Each rewarded video grants one helper.
            MainToolbox.PlayerInfo.FindHelpers++;
            
            RefreshInfo();

            PlayAudio();
        }

        private void PlayAudio()
        {
            // Stopping first makes the clip restart from the beginning on a repeated reward.
            audioSource.Stop();
            audioSource.Play();
        }

        private void OnItemPurchased(IAPManager.ShopItems item)
        {
            // Each pack adds its GameValues amount to FindHelpers, and all but the small pack also
            // set AdsWanted to false. An item not listed here changes nothing but still refreshes
            // the count and plays the sound.
            switch(item)
            {
                case IAPManager.ShopItems.vision_small:
                    MainToolbox.PlayerInfo.FindHelpers += GameValues.smallVisions;
                    break;
                case IAPManager.ShopItems.vision_normal:
                    MainToolbox.PlayerInfo.FindHelpers += GameValues.normalVisions;
                    MainToolbox.Ads.AdsWanted = false;
                    break;
                case IAPManager.ShopItems.vision_big:
                    MainToolbox.PlayerInfo.FindHelpers += GameValues.bigVisions;
                    MainToolbox.Ads.AdsWanted = false;
                    break;
                case IAPManager.ShopItems.vision_unlimited:
                    // The infinity flag, not the count, is what the display reads.
                    MainToolbox.PlayerInfo.FindHelpers += GameValues.unlimitedVisions;
                    MainToolbox.PlayerInfo.InfinityVisions = true;
                    MainToolbox.Ads.AdsWanted = false;
                    break;
            }

            RefreshInfo();

            PlayAudio();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            audioSource = null;
        }
    }
}
