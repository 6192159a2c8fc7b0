// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once and showing one raises
// its events in order. Gender and NativeAdType stand in the game's src/GoogleMobileAds. See README.md.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) => Debug.Log("[AdMob] Initialize " + appId);
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class CustomNativeEventArgs : EventArgs { }

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			// OnAdLoaded is raised before LoadAd returns, unlike the SDK, which reports a load
			// later, once the ad has arrived.
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("[AdMob] interstitial " + adUnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() => loaded = false;
	}

	/// <summary>
	/// One shared instance, as in the SDK. Handlers of destroyed components (an earlier run of the engine)
	/// are skipped.
	/// </summary>
	public class RewardBasedVideoAd
	{
		private bool loaded;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			// The request and adUnitId are ignored here, and OnAdLoaded fires before LoadAd
			// returns.
			loaded = true;
			Raise(OnAdLoaded, EventArgs.Empty);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("[AdMob] rewarded video");
			Raise(OnAdOpening, EventArgs.Empty);
			Raise(OnAdStarted, EventArgs.Empty);
			Raise(OnAdRewarded, new Reward());
			Raise(OnAdClosed, EventArgs.Empty);
		}

		private void Raise<T>(EventHandler<T> handlers, T args)
		{
			if (handlers == null) return;
			foreach (EventHandler<T> handler in handlers.GetInvocationList())
			{
				if (handler.Target is UnityEngine.Object target && target == null) continue;
				handler(this, args);
			}
		}
	}
}
