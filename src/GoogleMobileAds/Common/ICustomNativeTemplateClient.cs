using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Access to one loaded custom native template ad. Text and image assets are looked up by key,
    /// using the names from GetAvailableAssetNames.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns an ID identifying the corresponding native ad format.
        string GetTemplateId();

        // Returns the image byte array corresponding to the key that is passed in.
        byte[] GetImageByteArray(string key);

        // Returns the available asset names of all available assets.
        List<string> GetAvailableAssetNames();

        // Returns the Text corrresponding to the key that is passed in.
        string GetText(string key);

        // Performs the click action corresponding to the key that is passed in.
        void PerformClick(string assetName);

        // Records the impression.
        void RecordImpression();
    }
}
