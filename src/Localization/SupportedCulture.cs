namespace JalviLor.Localization
{
    /// <summary>
    /// Language
    /// </summary>
    public enum SupportedCulture
    {
        /// <summary>
        /// Czech
        /// </summary>
        Czech = 0,
        /// <summary>
        /// Slovak
        /// </summary>
        Slovak = 1,
        /// <summary>
        /// Russian
        /// </summary>
        Russian = 2,
        /// <summary>
        /// English
        /// </summary>
        English = 3
    }
}
