/*
 * Wraps Google Mobile Ads interstitial and rewarded video ads in a singleton component. Init sets
 * the interstitial timer, and InitAds then starts the SDK once and begins loading both ad types.
 * When an ad closes, a fresh one is loaded. When a load fails, a coroutine retries it after 20
 * seconds. An interstitial is offered only when ads are wanted, enough time has passed since the
 * last one and at least two games have started. A finished rewarded video calls onRewaredVideo.
 */
using System;
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;


namespace RENVEVIA
{
	public class AdMobManager : SingletonPersistent<AdMobManager>
	{
		InterstitialAd interstitial;
		RewardBasedVideoAd rewardedVideo;
		/// <summary>
		/// Single delegate field: assigning it replaces any earlier listener, and
		/// HandleRewardBasedVideoRewarded skips it when it is null.
		/// </summary>
		public Action onRewaredVideo;
		PrefsHelper prefsHelper;
		bool inited;
		/// <summary>
		/// Time the last interstitial was shown. IsTimeToShowInterstitial compares it with
		/// ServerValues.AdsMinSeconds.
		/// </summary>
		DateTime lastInterstitialTime;

		public bool AdsWanted
		{
			// Stored through PrefsHelper("ads"), so the key is "ads" + "adsWanted". It defaults to
			// true when nothing is stored.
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
			// Starts the timer half a gap in the past. With AdsMinSeconds 140, minSeconds is 70
			// and lastInterstitialTime is now minus 70 s, so the first interstitial is allowed 70
			// s after Init.
			float minSeconds = SingletonPersistent<MainToolbox>.Instance.ServerValues.AdsMinSeconds * 0.5f;
			lastInterstitialTime = Utils.Now().AddSeconds(-minSeconds);
		}

		public void InitAds()
		{
			// Guard against repeated calls: without it the handlers below would be added again to
			// the shared rewarded instance and fire twice.
			if (inited)
			{ 
				return;
			}

			inited = true;

			Debug.Log("#### AdMobManager InitAds");

			// Initialize the Google Mobile Ads SDK.
			MobileAds.Initialize("YOUR_ADMOB_APP_ID");

			//interstitial
			PrepareInterstitial();

			//Rewarded video
			rewardedVideo = RewardBasedVideoAd.Instance;
			// RewardBasedVideoAd.Instance is one shared object, so these handlers are attached
			// once and kept for the app's lifetime.
			rewardedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

			PrepareRewardedVideo();
		}

		#region Interstitial
		void PrepareInterstitial()
		{
			// When the user opted out, no interstitial is created and the field stays null, so
			// IsAdAvailable and ShowAd return false.
			if (!AdsWanted)
			{ 
				return;
			}
			
			// Debug builds load from a different ad unit ID than release builds.
			string adUnitId = Debug.isDebugBuild ? "ca-app-pub-3940256099942544/1033173712" : "YOUR_INTERSTITIAL_AD_UNIT_ID";
			interstitial = new InterstitialAd(adUnitId);

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();

			// Register for ad events.
			interstitial.OnAdOpening += OnAdInterstitialOpened;
			interstitial.OnAdClosed += OnAdInterstitialClosed;
			interstitial.OnAdLoaded += OnAdInterstitialLoaded;
			interstitial.OnAdFailedToLoad += OnAdIntertitialFailed;

			// Loading is asynchronous; the outcome arrives through OnAdInterstitialLoaded or
			// OnAdIntertitialFailed.
			interstitial.LoadAd(request);
		}

		void OnAdInterstitialOpened(object sender, EventArgs args)
		{ }

		void OnAdInterstitialClosed(object sender, EventArgs args)
		{
			// A shown interstitial object is destroyed and replaced by a newly loaded one, so the
			// next ShowAd has a fresh ad.
			ClearAdInterstitial();
			PrepareInterstitial();
		}

		/// <summary>
		/// Handlers are detached before Destroy so the old object can't call back. Setting the
		/// field to null makes every null check treat the ad as unavailable.
		/// </summary>
		void ClearAdInterstitial()
		{
			if (interstitial == null)
			{ 
				return;
			}
			
			interstitial.OnAdOpening -= OnAdInterstitialOpened;
			interstitial.OnAdClosed -= OnAdInterstitialClosed;
			interstitial.OnAdLoaded -= OnAdInterstitialLoaded;
			interstitial.OnAdFailedToLoad -= OnAdIntertitialFailed;
			
			interstitial.Destroy();
			interstitial = null;
		}

		private void OnAdInterstitialLoaded(object sender, EventArgs e)
		{ }

		private void OnAdIntertitialFailed(object sender, AdFailedToLoadEventArgs e)
		{
			ClearAdInterstitial();
			// Each failure schedules another attempt in 20 s. The retry stops by itself once
			// AdsWanted is false, because PrepareInterstitial then returns early.
			StartCoroutine(PrepareInterstitialDelayed());
		}

		IEnumerator PrepareInterstitialDelayed()
		{
			yield return new WaitForSeconds(20f);
			PrepareInterstitial();
		}

		/// <summary>
		/// Checks readiness in order: init, time gap, opt-out, an existing object, games started,
		/// then loaded. ShowAd itself checks only init, the gap and loaded state.
		/// </summary>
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

			if (interstitial == null)
			{
				return false;
			}

			long starts = SingletonPersistent<MainToolbox>.Instance.Stats.GetStat(Stats.StatsLong.gamesStarted);
			// gamesStarted of 0 or 1 returns false; from 2 the load state decides.
			if (starts < 2)
			{
				return false;
			}

			return interstitial.IsLoaded();
		}

		bool IsTimeToShowInterstitial()
		{
			if (!inited)
			{
				return false;
			}

			// Example: AdsMinSeconds 140 and the last ad 100 s ago gives TotalSeconds 100, which
			// is below 140, so this returns false.
			TimeSpan time = Utils.Now().Subtract(lastInterstitialTime);
			if (Debug.isDebugBuild)
			{
				Debug.Log
				(
					"#### last ad time: " + time.TotalSeconds + ",  limit: " + SingletonPersistent<MainToolbox>.Instance.ServerValues.AdsMinSeconds
				);
				if (interstitial != null)
				{ 
					Debug.Log("#### interstitial loaded: " + interstitial.IsLoaded());
				}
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

			if (interstitial == null)
			{
				return false;
			}

			if (!interstitial.IsLoaded())
			{
				return false;
			}

			// The timestamp is taken when Show is requested, so the next gap is counted from here.
			lastInterstitialTime = Utils.Now();
			interstitial.Show();

			return true;
		}
		#endregion

		#region Rewarded Video

		private void PrepareRewardedVideo()
		{
			string adUnitId = Debug.isDebugBuild ? "ca-app-pub-3940256099942544/5224354917" : "YOUR_REWARDED_AD_UNIT_ID";
			AdRequest request = new AdRequest.Builder().Build();
			// The shared rewarded instance is reloaded with a new request after every close or
			// failure.
			rewardedVideo.LoadAd(request, adUnitId);
		}

		public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
		{ }

		public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			// Retries after 20 s on every failure. Unlike the interstitial, this path does not
			// check AdsWanted, so rewarded videos load even when ads are turned off.
			StartCoroutine(TryRewardedVideoAgain());
		}

		IEnumerator TryRewardedVideoAgain()
		{
			yield return new WaitForSeconds(20f);
			PrepareRewardedVideo();
		}

		public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
		{ }

		public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
		{ }

		public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
		{
			PrepareRewardedVideo();
		}

		public void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			if (onRewaredVideo == null)
			{
				return;
			}
			onRewaredVideo();
		}

		public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
		{ }

		public bool IsRewardedVideoAvailable()
		{
			if (!inited)
			{ 
				return false;
			}

			// rewardedVideo is assigned only in InitAds, so the inited guard keeps this from
			// dereferencing null.
			return rewardedVideo.IsLoaded();
		}

		public void ShowRewardedVideo()
		{
			if (!inited)
			{
				return;
			}

			// When no video is loaded, nothing happens and the caller gets no signal.
			if (rewardedVideo.IsLoaded())
			{
				rewardedVideo.Show();
			}
		}
		#endregion
	}
}
