// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are ready once initialised and a shown ad
// finishes at once. See README.md.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;

		public static bool IsReady(string placementId = null) => isInitialized;

		public static void Show(string placementId) => Show(placementId, null);

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("[UnityAds] " + placementId);
			showOptions?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
