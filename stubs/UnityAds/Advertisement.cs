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
		static bool isInitialized;

		public static bool isSupported => true;

		public static void Initialize(string gameId, bool testMode) => isInitialized = true;

		public static bool IsReady(string placementId) => isInitialized;

		public static void Show(string placementId, ShowOptions showOptions = null)
		{
			Debug.Log("[UnityAds] " + placementId);
			showOptions?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
