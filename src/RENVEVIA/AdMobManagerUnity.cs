/*
 * Offers the same public calls as AdMobManager, but uses Unity Ads placements instead. InitAds
 * initializes the SDK once, and only on supported platforms. The SDK handles loading, so readiness
 * comes from Advertisement.IsReady for each placement ID. Interstitials use the same half-gap
 * start and minimum gap, and each show is logged to Analytics. A rewarded video reports its
 * outcome through RewardedHandleShowResult, which grants the reward only when the video finished.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;


namespace RENVEVIA
{
	public class AdMobManagerUnity : SingletonPersistent<AdMobManagerUnity>
	{
		public Action onRewaredVideo;
		PrefsHelper prefsHelper;
		bool inited;
		DateTime lastInterstitialTime;
		private string gameId = "YOUR_UNITY_ADS_GAME_ID";
		/// <summary>
		/// Placement IDs passed to Advertisement.IsReady and Advertisement.Show.
		/// </summary>
		private string interstitialPlacementID = "video";
		private string rewardedPlacementID = "rewardedVideo";

		public bool AdsWanted
		{
			get => prefsHelper.GetValue("adsWanted", true);
			set => prefsHelper.SetValue("adsWanted", value);
		}
		public void StartManager()
		{
		}

		protected override void Init()
		{
			base.Init();
			prefsHelper = new PrefsHelper("ads");
			// Same start offset as AdMobManager: with AdsMinSeconds 140, the first interstitial is
			// allowed 70 s after Init.
			float minSeconds = SingletonPersistent<MainToolbox>.Instance.ServerValues.AdsMinSeconds * 0.5f;
			lastInterstitialTime = Utils.Now().AddSeconds(-minSeconds);
		}

		public void InitAds()
		{
			if (inited)
			{
				return;
			}

			inited = true;

			Debug.Log("#### AdMobManager InitAds");

			// inited is set even when the platform isn't supported, so InitAds never tries again.
			if (Advertisement.isSupported)
			{
				bool testMode = Debug.isDebugBuild;
				Advertisement.Initialize(gameId, testMode);
			}
		}

		#region Interstitial
		void PrepareInterstitial()
		{
			if (!AdsWanted)
			{
				return;
			}
		}

		public bool IsAdAvailable()
		{
			if (!inited)
			{
				return false;
			}

			if (!IsTimeToShowInterstitial())
			{
				return false;
			}

			if (!AdsWanted)
			{
				return false;
			}


			// Unlike AdMobManager, there is no games-started threshold here.
			return Advertisement.IsReady(interstitialPlacementID);
		}

		bool IsTimeToShowInterstitial()
		{
			if (!inited)
			{
				return false;
			}

			TimeSpan time = Utils.Now().Subtract(lastInterstitialTime);
			if (Debug.isDebugBuild)
			{
				Debug.Log
				(
					"#### last ad time: " + time.TotalSeconds + ",  limit: " + SingletonPersistent<MainToolbox>.Instance.ServerValues.AdsMinSeconds
				);
			}

			return (time.TotalSeconds >= SingletonPersistent<MainToolbox>.Instance.ServerValues.AdsMinSeconds);
		}

		public bool ShowAd()
		{
			if (!inited)
			{
				return false;
			}

			if (!IsTimeToShowInterstitial())
			{
				return false;
			}

			if (!Advertisement.IsReady(interstitialPlacementID))
			{
				return false;
			}

			// The gap is measured from the show request, before Advertisement.Show runs.
			lastInterstitialTime = Utils.Now();
			Advertisement.Show(interstitialPlacementID);
			SingletonPersistent<MainToolbox>.Instance.Analytics.LogEvent(Analytics.Category.Intersititial, Analytics.Action.show, "1");

			return true;
		}
		#endregion

		#region Rewarded Video

		private void PrepareRewardedVideo()
		{
		}

		/// <summary>
		/// Called by the SDK with the outcome. Only Finished calls onRewaredVideo and logs a
		/// rewarded event; Skipped and Failed only write to the log.
		/// </summary>
		void RewardedHandleShowResult(ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log("#### Rewarded Video completed - Offer a reward to the player");
					// Reward the user for watching the ad to completion.
					if (onRewaredVideo != null)
					{
						onRewaredVideo();
					}

					SingletonPersistent<MainToolbox>.Instance.Analytics.LogEvent(Analytics.Category.RewardedVideo, Analytics.Action.rewarded, "1");
					break;
				case ShowResult.Skipped:
					Debug.LogWarning("#### Rewarded Video was skipped - Do NOT reward the player");
					// Do not reward the user for skipping the ad.
					break;
				case ShowResult.Failed:
					Debug.LogError("#### Rewarded Video failed to show");
					break;
			}
		}

		public bool IsRewardedVideoAvailable()
		{
			if (!inited)
			{
				return false;
			}

			return Advertisement.IsReady(rewardedPlacementID);
		}

		public void ShowRewardedVideo()
		{
			if (!inited)
			{
				return;
			}

			if (IsRewardedVideoAvailable())
			{
				ShowOptions so = new ShowOptions();
				// Passing the callback through ShowOptions is the only way the result reaches
				// RewardedHandleShowResult.
				so.resultCallback = RewardedHandleShowResult;
				Advertisement.Show(rewardedPlacementID, so);
				// Logged as soon as Show is requested, before the outcome is known.
				SingletonPersistent<MainToolbox>.Instance.Analytics.LogEvent(Analytics.Category.RewardedVideo, Analytics.Action.show, "1");
			}
		}
		#endregion
	}
}
