namespace JalviLor.Models
{
    /// <summary>
    /// JalviLor.exe actions
    /// </summary>
    public enum SynchronizerArgumentAction
    {
        /// <summary>
        /// Used to open Jallevex Authorized Document for download.
        /// </summary>
        Download,
        /// <summary>
        /// See the entry "jallevex" in CzechPointLib.ini file.
        /// </summary>
        AuthorizedConversionEL,
        /// <summary>
        /// See the entry "jallevex2" in CzechPointLib.ini file.
        /// </summary>
        AuthorizedConversionLE,
        /// <summary>
        /// Order for work statement in personnal costs
        /// </summary>
        OpenWorkStatement,
        /// <summary>
        /// See the entry "jallevex3" in CzechPointLib.ini file.
        /// </summary>
        AuthorizedConversionELzMU,
        /// <summary>
        /// See the entry "jallevex4" in CzechPointLib.ini file.
        /// </summary>
        AuthorizedConversionLEzMU,
        /// <summary>
        /// See the entry "jallevex5" in CzechPointLib.ini file.
        /// </summary>
        AuthorizedConversionLEzMUWS
    }
}
