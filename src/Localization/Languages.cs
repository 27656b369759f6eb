namespace JalviLor.Localization
{
    /// <summary>
    /// Combo box item; Code should be one of the LocalizationLocal language codes.
    /// </summary>
    public class Languages
    {
        /// <summary>
        /// User friendly language name (diplay name)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Language code @see LocalizationsLocal
        /// </summary>
        public string Code { get; set; }
    }
}
