namespace JalviLor.Utils
{
    /// <summary>
    /// Supported extensions
    /// </summary>
    public enum FileExtensions
    {
        /// <summary>
        /// Unknown
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Excel
        /// </summary>
        XLS,
        /// <summary>
        /// Text
        /// </summary>
        TXT,
        /// <summary>
        /// PDF
        /// </summary>
        PDF,
        /// <summary>
        /// WAV
        /// </summary>
        WAV,
        /// <summary>
        /// Zip
        /// </summary>
        ZIP,
        /// <summary>
        /// Mp3
        /// </summary>
        MP3,
        /// <summary>
        /// Word
        /// </summary>
        DOC,
        /// <summary>
        /// Jpeg
        /// </summary>
        JPG,
        /// <summary>
        /// PowerPoint
        /// </summary>
        PPT,
        /// <summary>
        /// Png
        /// </summary>
        PNG
    }
}
