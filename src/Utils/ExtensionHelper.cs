/*
 * Maps a file extension, with or without a leading dot and in any case, to a FileExtensions group,
 * folding old and new Office formats, jpg/jpeg and zip/7z together and returning UNKNOWN
 * otherwise.
 */
using System;

namespace JalviLor.Utils;

public class ExtensionHelper
{
    public static FileExtensions GetExtension(string extension)
    {
        // Removes every dot, not only the leading one, so ".tar.gz" becomes "targz" and maps to
        // UNKNOWN; a null argument throws.
        switch (extension.Replace(".", "").ToLower())
        {
            case "xls": return FileExtensions.XLS;
            case "xlsx": return FileExtensions.XLS;
            case "doc": return FileExtensions.DOC;
            case "docx": return FileExtensions.DOC;
            case "ppt": return FileExtensions.PPT;
            case "pptx": return FileExtensions.PPT;
            case "txt": return FileExtensions.TXT;
            case "pdf": return FileExtensions.PDF;
            case "jpg": return FileExtensions.JPG;
            case "jpeg": return FileExtensions.JPG;
            case "png": return FileExtensions.PNG;
            case "mp3": return FileExtensions.MP3;
            case "wav": return FileExtensions.WAV;
            case "zip": return FileExtensions.ZIP;
            case "7z": return FileExtensions.ZIP;
            default: return FileExtensions.UNKNOWN;
        }
    }
}
