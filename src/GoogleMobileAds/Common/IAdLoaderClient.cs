using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform ad loader. The outcome of LoadAd is reported only through the two events below.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Raised when an ad is not successfully loaded.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when an AdLoader receives a CustomNativeTemplateAd.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads a new ad.
        void LoadAd(AdRequest request);
    }
}
