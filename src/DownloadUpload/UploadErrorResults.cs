/*
 * Upload failure kinds; members take values from zero in declared order.
 */
namespace JalviLor.DownloadUpload
{
    public enum UploadErrorResults
    {
        Forbidden,
        Conflict,
        Other,
        NotFound
    }
}
