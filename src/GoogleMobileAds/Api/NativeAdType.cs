namespace GoogleMobileAds.Api
{

    /// <summary>
    /// Native ad types.
    /// See <see href="https://support.google.com/admob/answer/6239062?hl=en">native express</see> and
    /// <see href="https://support.google.com/admob/answer/3486802?hl=en">native advanced</see>
    /// for more info.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom Templates
        /// </summary>
        CustomTemplate = 0,
    }

}
