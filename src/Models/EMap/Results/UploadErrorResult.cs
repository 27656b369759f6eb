/*
 * Error payload pairing message text with an integer status code.
 */
namespace JalviLor.Models.EMap.Results
{
    public class UploadErrorResult
    {
        public string Message { get; set; }

        public int StatusCode { get; set; }
    }
}
