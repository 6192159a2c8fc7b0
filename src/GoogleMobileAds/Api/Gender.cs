namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Values are explicit, so reordering the members does not change them.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown gender
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Male gender
        /// </summary>
        Male = 1,

        /// <summary>
        /// Female gender
        /// </summary>
        Female = 2
    }

}
