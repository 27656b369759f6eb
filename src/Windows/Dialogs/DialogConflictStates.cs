namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Conflict states
    /// </summary>
    public enum DialogConflictStates
    {
        /// <summary>
        /// Overwrite
        /// </summary>
        Overwrite,
        /// <summary>
        /// Download newer
        /// </summary>
        DownloadNewer,
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel,
        /// <summary>
        /// Create copy
        /// </summary>
        CreateCopy
    }
}
