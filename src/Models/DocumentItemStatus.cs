namespace JalviLor.Models
{
    /// <summary>
    /// Document Item Status
    /// </summary>
    public enum DocumentItemStatus
    {
        /// <summary>
        /// Uploading
        /// </summary>
        Uploading = 0,
        /// <summary>
        /// Uploaded
        /// </summary>
        Uploaded = 1,
        /// <summary>
        /// Error
        /// </summary>
        Error = 2,
        /// <summary>
        /// Default
        /// </summary>
        Default = 3,
        /// <summary>
        /// Downloading
        /// </summary>
        Downloading = 4,
        /// <summary>
        /// Converting
        /// </summary>
        Converting = 5
    }
}
