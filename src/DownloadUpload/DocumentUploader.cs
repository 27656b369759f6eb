/*
 * Uploads a local file to a REST endpoint and turns the HTTP response into a
 * ResultMessage<UploadResult> that holds either the parsed DocumentInfo or an UploadErrorResults
 * code. UploadDocumentByActionAsync chooses how the request is shaped and then delegates to
 * UploadDocumentAsync. UploadDocumentAsync sends the request, maps status codes and error bodies
 * to results, and turns its own exceptions into failure results instead of rethrowing them.
 */
using JalviLor.Localization;
using JalviLor.Models;
using JalviLor.Models.ActionMetadata;
using JalviLor.Models.EMap.Results;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace JalviLor.DownloadUpload
{
    /// <summary>
    /// On success only Info is set; on every failure path only ErrorResult is set.
    /// </summary>
    public class UploadResult
    {
        public UploadErrorResults ErrorResult { get; set; }
        public DocumentInfo Info { get; set; }
    }

    /// <summary>
    /// Document Uploader
    /// </summary>
    public class DocumentUploader
    {
        #region Public Methods

        /// <summary>
        /// UploadDocumentByActionAsync
        /// </summary>
        public static async Task<ResultMessage<UploadResult>> UploadDocumentByActionAsync(SynchronizerArgumentAction action, string actionMetadata, string endpoint, string token, string filepath, int? revision = null)
        {
            // The test is on the enum member's name, so any action whose name begins with this
            // prefix takes the "new" upload path with the metadata ids.
            if (action.ToString().StartsWith("AuthorizedConversion"))
            {
                // actionMetadata must be Base64 of UTF-8 JSON. Malformed input throws here,
                // outside the try in UploadDocumentAsync, so that exception reaches the caller.
                AuthorizedConversionMetadata metadata = JsonConvert.DeserializeObject<AuthorizedConversionMetadata>(Encoding.UTF8.GetString(Convert.FromBase64String(actionMetadata)));

                return await UploadDocumentAsync(endpoint, token, filepath,
                    revision: revision,
                    mode: "new",
                    idCase: metadata.IdPripad,
                    idVPripadDokumentParentSeq: metadata.IdVPripadDokumentParentSeq);
            }

            // Every other action uploads with the default mode "rev", and idCase and the parent id
            // are left null.
            return await UploadDocumentAsync(endpoint, token, filepath, revision);
        }

        /// <summary>
        /// UploadDocumentAsync
        /// </summary>
        public static async Task<ResultMessage<UploadResult>> UploadDocumentAsync(string endpoint, string token, string filepath, int? revision = null, string mode = "rev", int? idCase = null, int? idVPripadDokumentParentSeq = null)
        {
            try
            {
                RestClient rest = new RestClient(endpoint);

                var result = await rest.UploadDocumentAsync(filepath, token, revision, mode, idCase, idVPripadDokumentParentSeq);

                if (result.IsSuccessStatusCode)
                {
                    // A success status with a null or empty body is not treated as success; it
                    // falls through to the UploadContentFailed result with Other.
                    if (result.Content != null)
                    {
                        var responseRaw = await result.Content.ReadAsStringAsync();

                        if (!string.IsNullOrEmpty(responseRaw))
                        {
                            DocumentInfo info = JsonConvert.DeserializeObject<DocumentInfo>(responseRaw);

                            return new ResultMessage<UploadResult>(true, new UploadResult { Info = info });
                        }
                    }

                    return new ResultMessage<UploadResult>(false, LocalizationLocal.GetString("DO_UploadContentFailed"), new UploadResult { ErrorResult = UploadErrorResults.Other });
                }

                // Forbidden and Conflict carry no message text, only the error code.
                if (result.StatusCode == HttpStatusCode.Forbidden)
                    return new ResultMessage<UploadResult>(false, new UploadResult { ErrorResult = UploadErrorResults.Forbidden });

                if (result.StatusCode == HttpStatusCode.Conflict)
                    return new ResultMessage<UploadResult>(false, new UploadResult { ErrorResult = UploadErrorResults.Conflict });

                if (result.StatusCode == HttpStatusCode.NotFound)
                    return new ResultMessage<UploadResult>(false, LocalizationLocal.GetString("DocumentNotFound"), new UploadResult { ErrorResult = UploadErrorResults.NotFound });

                // For any other status, the body is tried as UploadErrorResult JSON. If parsing
                // throws, the raw body is kept as the message.
                if (result.Content != null)
                {
                    var responseRaw = await result.Content.ReadAsStringAsync();

                    try
                    {
                        UploadErrorResult errorResult = JsonConvert.DeserializeObject<UploadErrorResult>(responseRaw);

                        if (errorResult != null && errorResult.Message != null)
                        {
                            // A body message containing "Document not found" is mapped to
                            // NotFound, the same result as an HTTP 404.
                            if (errorResult.Message.Contains("Document not found"))
                            {
                                return new ResultMessage<UploadResult>(false, LocalizationLocal.GetString("DocumentNotFound"), new UploadResult { ErrorResult = UploadErrorResults.NotFound });
                            }

                            // For example, a body whose Message is "Disk full" yields the message
                            // "Disk full" with code Other.
                            responseRaw = errorResult.Message;
                        }
                    }
                    catch { }

                    return new ResultMessage<UploadResult>(false, responseRaw, new UploadResult { ErrorResult = UploadErrorResults.Other });
                }

                // With no content, the message is only the enum name, such as "Status code
                // InternalServerError".
                return new ResultMessage<UploadResult>(false, $"Status code {result.StatusCode}", new UploadResult { ErrorResult = UploadErrorResults.Other });
            }
            catch (Exception e)
            {
                // Network and parsing exceptions alike become Other, with the exception text as
                // the message.
                return new ResultMessage<UploadResult>(false, e.Message, new UploadResult { ErrorResult = UploadErrorResults.Other });
            }
        }
        #endregion
    }
}
