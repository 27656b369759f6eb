/*
 * Fetches a document and its metadata from the server through RestClient and turns every outcome
 * into a ResultMessage instead of throwing. DownloadDocument sends one download request and takes
 * the file name from the response's Content-Disposition header. It checks that the resolved path
 * stays inside a folder per host, port and id under the JalviLor directory, writes the bytes there
 * and returns the path as Data. DocumentInfo requests the document's JSON description and
 * deserializes it into DocumentInfo, trying up to three times with growing pauses. Both methods
 * build a fresh RestClient for each request and share no state.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Serilog;
using JalviLor.Models;
using JalviLor.Manager;

namespace JalviLor.DownloadUpload
{
    /// <summary>
    /// DocumentDownloader – requests document info and gets the file from server
    /// </summary>
    public class DocumentDownloader
    {
        /// <summary>
        /// Download document to the local directory of the endpoint
        /// </summary>
        /// <param name="endpoint">Endpoint</param>
        /// <param name="id">ID if the document</param>
        /// <param name="token">Openning token</param>
        /// <returns>ResultMessage, if Success, the Data property cotains downloaded file path</returns>
        public static async Task<ResultMessage<string>> DownloadDocument(string endpoint, int id, string token)
        {
            // Any exception from building the client, parsing the endpoint or creating the folder
            // lands in the outer catch and becomes a failed result carrying the exception message.
            try
            {
                // Download document from Jallevex
                RestClient client = new RestClient(endpoint);
                // The download is sent without a bearer header on a client with a ten-minute
                // timeout. A send failure does not throw here; it arrives as an ExpectationFailed
                // response whose body is a JSON message, and the else branch below handles it.
                HttpResponseMessage fileResponse = await client.DownloadDocumentAsync(token);

                // If success, write file to Temp
                if (fileResponse.IsSuccessStatusCode)
                {
                    // A success status without a Content-Disposition header still gives a failed
                    // result, because the file name comes only from that header.
                    if (fileResponse.Content != null && fileResponse.Content.Headers.ContentDisposition != null)
                    {
                        Uri uri = new Uri(endpoint);
                        // The endpoint must be an absolute URI here, or the Uri constructor
                        // throws. For an https endpoint with host srv and port 8443 the folder is
                        // named srv(8443); when no port is written, Port gives the scheme default,
                        // 443 for https.
                        string jallevexEndpointName = string.Format("{0}({1})", uri.Host, uri.Port);

                        // The files land in JalviLor directory / host(port) / id, and the folder is
                        // created before the name check.
                        var path = Path.Combine(FilePathManager.GetJalviLorDirectory(), jallevexEndpointName, id.ToString());
                        // CreateDirectory creates any missing parent folders and does nothing if
                        // the folder exists, so repeated downloads of the same id reuse it.
                        Directory.CreateDirectory(path);
                        // The name is the extended filename*, else the plain filename without its
                        // quotes. GetFileName strips any directory part the server sends in it,
                        // keeping only the last segment.
                        var fileName = Path.GetFileName(fileResponse.Content.Headers.ContentDisposition.FileNameStar ?? fileResponse.Content.Headers.ContentDisposition.FileName?.Trim('"'));
                        // If the header carries neither name, fileName is null, Path.Combine
                        // throws ArgumentNullException, and the outer catch returns that message.
                        var filepath = Path.Combine(path, fileName);
                        // The base path ends in exactly one separator so the prefix test cannot
                        // accept a sibling folder: with base ...\12\ a file resolving to
                        // ...\123\a.pdf does not match.
                        string baseDirectory = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        // A name of ".." survives GetFileName and resolves to the parent folder.
                        // An empty name resolves to the folder itself, which has no trailing
                        // separator. Both fail this test and are rejected.
                        if (!Path.GetFullPath(filepath).StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
                        {
                            return new ResultMessage<string>(false, $"Invalid file name '{fileName}'.");
                        }
                        // Write failures, such as a locked target, come back as a failed result
                        // with the exception message; an existing file of the same name is
                        // overwritten.
                        try
                        {
                            byte[] bytes = await fileResponse.Content.ReadAsByteArrayAsync();
                            File.WriteAllBytes(filepath, bytes);
                        }
                        catch(Exception ex)
                        {
                            return new ResultMessage<string>(false, ex.Message);
                        }

                        // Data holds the combined path, not the normalized full path used for the
                        // check above.
                        return new ResultMessage<string>(true)
                        {
                            Data = filepath
                        };
                    }
                    else
                    {
                        return new ResultMessage<string>(false, $"Status code {fileResponse.StatusCode}. No content.");
                    }
                }
                // Something terriable happened
                else 
                {
                    if (fileResponse.Content != null)
                    {
                        // The response body becomes the message unchanged. For a send failure
                        // caught inside RestHttpClient, it is JSON text with a message property.
                        string error = await fileResponse.Content.ReadAsStringAsync();
                        return new ResultMessage<string>(false, error);
                    }
                    else
                    {
                        return new ResultMessage<string>(false, $"Status code {fileResponse.StatusCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                return new ResultMessage<string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Gets information about the document, tried up to three times
        /// </summary>
        /// <param name="endpoint">Endpoint</param>
        /// <param name="token">Document token</param>
        /// <returns>Success/Fail</returns>
        public static async Task<ResultMessage<DocumentInfo>> DocumentInfo(string endpoint, string token)
        {
            // Every path through the loop body assigns this, so the method never returns null.
            ResultMessage<DocumentInfo> result = null;
            int attempt = 0;
            // The pre-increment runs the body for attempts 1, 2 and 3 and stops before a fourth.
            // Only a success with a non-empty body ends the loop early, through break.
            while(++attempt <= 3)
            {
                try
                {
                    // Each attempt gets a new client, which uses the default HttpClient timeout
                    // and sends no bearer header.
                    RestClient client = new RestClient(endpoint);
                    HttpResponseMessage fileResponse = await client.DocumentInfoAsync(token);

                    if (fileResponse.IsSuccessStatusCode)
                    {
                        if (fileResponse.Content != null)
                        {
                            string responseContent = await fileResponse.Content.ReadAsStringAsync();
                            // An empty body falls through to the failure assigned below and is
                            // retried like an error status.
                            if (!string.IsNullOrEmpty(responseContent))
                            {
                                // A malformed body throws here; the catch logs it and the loop
                                // retries.
                                DocumentInfo data = JsonConvert.DeserializeObject<DocumentInfo>(responseContent);
                                result = new ResultMessage<DocumentInfo>(true)
                                {
                                    Data = data
                                };
                                break;
                            }
                        }
                        result = new ResultMessage<DocumentInfo>(false, $"Status code {fileResponse.StatusCode}. No content");
                    }
                    else
                    {
                        if (fileResponse.Content != null)
                        {
                            string error = await fileResponse.Content.ReadAsStringAsync();
                            result = new ResultMessage<DocumentInfo>(false, error);
                        }
                        else
                        {
                            result = new ResultMessage<DocumentInfo>(false, $"Status code {fileResponse.StatusCode}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "DocumentInfo-Exception");
                    result = new ResultMessage<DocumentInfo>(false, ex.Message);
                }

                // Pauses grow with the attempt: 500 ms after the first, 1000 ms after the second
                // and none after the third. Three failures therefore wait 1.5 s in total before
                // the method returns.
                if (attempt < 3)
                {
                    Log.Warning($"DocumentInfo-Repeat {attempt}");
                    await Task.Delay(attempt * 500);
                }
            }
            
            // After three failures the caller sees only the last attempt's message.
            return result;
        }
    }
}
