/*
 * Wraps HttpClient for the server API and for OpenID Connect sign-in. RestHttpClient sets a base
 * address, adds batch and language headers, and converts send exceptions into ExpectationFailed
 * responses with a JSON message body. When a request asks for authorization, it attaches a bearer
 * token and signs in through the system browser if none is held. After a 401 it refreshes the
 * access token, clones the request and sends it once more. The tokens are static, so all
 * RestHttpClient instances share one login. RestClient rewrites the endpoint host, holds one
 * RestHttpClient and exposes one method per API call, swapping in a ten-minute-timeout client for
 * uploads and downloads.
 */
using JalviLor.Localization;
using JalviLor.Models.ActionMetadata;
using JalviLor.Models.EMap.MethodInputs;
using JalviLor.Properties;
using JalviLor.Utils;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace JalviLor.DownloadUpload
{
    /// <summary>
    /// RestHttpClient – Http client extended by attaching US on Endpoint
    /// </summary>
    public class RestHttpClient : HttpClient
    {
        /// <summary>
        /// Static, so a token obtained by one instance serves all the others, including clients
        /// created later through RestClient.SetHttpClient. Null means no login yet and triggers
        /// interactive login on the next authorized send.
        /// </summary>
        private static string AccessToken { get; set; }
        /// <summary>
        /// Read only by TryLogin to obtain a new access token; when it is null or empty, that
        /// refresh fails.
        /// </summary>
        private static string RefreshToken { get; set; }

        internal RestHttpClient(string endpoint)
        {
            if (!endpoint.StartsWith("http"))
            {
                endpoint = "https://" + endpoint + "/";
            }
            BaseAddress = new Uri(endpoint);
        }

        /// <summary>
        /// Overwrites the static tokens shared by every instance; LogOffEIdentity passes null for
        /// both.
        /// </summary>
        public void SetLoginInfo(string accessToken, string refreshToken)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        private OidcClient GetOidcClient(Window loginWindow)
        {
            // The redirect URI is built from browser.Port rather than the literal 7891, so it
            // always matches the port the browser object reports.
            SystemBrowser browser = new SystemBrowser(loginWindow, 7891);
            string redirectUri = $"http://127.0.0.1:{browser.Port}/";

            // The offline_access scope asks the provider for a refresh token, which LoginEIdentity
            // requires and TryLogin later uses.
            var options = new OidcClientOptions
            {
                Authority = "https://login.example",
                ClientId = "YOUR_CLIENT_ID",
                ClientSecret = "YOUR_CLIENT_SECRET",
                Scope = "openid jallevex.api offline_access",
                FilterClaims = false,
                RedirectUri = redirectUri,
                Browser = browser,
                RefreshTokenInnerHttpHandler = new HttpClientHandler()
            };
            OidcClient client = new OidcClient(options);
            
            return client;
        }

        public async Task<LoginResult> LoginEIdentity(Window loginWindow = null)
        {
            OidcClient client = GetOidcClient(loginWindow);
            var result = await client.LoginAsync(new LoginRequest());
            // A result missing either token counts as a failed login: the error is logged and
            // LoginException is thrown, and the stored tokens stay as they were.
            if (string.IsNullOrEmpty(result?.AccessToken) || string.IsNullOrEmpty(result?.RefreshToken))
            {
                Log.Error("{Type} - Invalid tokens. Result={Result}, Endpoint={Endpoint}", nameof(RestClient), result.Error, BaseAddress);
                throw new LoginException(LocalizationLocal.GetString("LoginFailed"));
            }
            SetLoginInfo(result?.AccessToken, result?.RefreshToken);
            return result;
        }

        public async Task LogOffEIdentity(Window loginWindow)
        {
            // Logout errors are only logged. The finally block clears both tokens whether logout
            // worked or not, so the next authorized request starts a fresh interactive login.
            try
            {
                Log.Information("{Type} - LogOffEIdentity. Endpoint={Endpoint}", nameof(RestClient), BaseAddress);
                OidcClient client = GetOidcClient(loginWindow);
                await client.LogoutAsync(new LogoutRequest());
            }
            catch (Exception e)
            {
                Log.Error(e, "{Type} - LogOffEIdentity exception. Result={Result}, Endpoint={Endpoint}", nameof(RestClient), e.Message, BaseAddress);
            }
            finally
            {
                SetLoginInfo(null, null);
            }

        }

        private async Task<HttpResponseMessage> SendAuthorizedAsync(HttpRequestMessage request, CancellationToken cancellationToken, bool retry = false)
        {
            // With no access token, sign-in runs through the system browser with no owner window.
            // A failed sign-in throws out of this call, and the Post, Get and Patch wrappers turn
            // that into an ExpectationFailed response.
            if (AccessToken == null)
                await LoginEIdentity(null);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
            // Sent through HttpClient.SendAsync, not the wrappers, so no batch or language headers
            // are added here; the calling wrapper has already put them on the request.
            HttpResponseMessage response = await this.SendAsync(request);
            // Only 401 starts the refresh path; any other status, 403 included, is returned to the
            // caller unchanged.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The retry flag limits a request to two sends: a second 401 after refreshing
                // throws instead of recursing again.
                if (retry)
                    throw new Exception(LocalizationLocal.GetString("LoginFailed"));

                await TryLogin();

                // HttpClient refuses to send the same request message twice, so resending needs a
                // clone with buffered content.
                request = await Clone(request);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);

                // The recursive call sets the header again from the refreshed token and, being
                // marked as a retry, throws on another 401.
                return await SendAuthorizedAsync(request, cancellationToken, true);
            }

            return response;
        }

        private async Task TryLogin()
        {
            // Throws when no refresh token is stored, and also when the token response lacks
            // access_token, whatever its status. SendAuthorizedAsync does not fall back to
            // interactive login in either case.
            if (string.IsNullOrEmpty(RefreshToken))
                throw new Exception(LocalizationLocal.GetString("LoginFailed"));

            // A separate plain HttpClient, so this post carries no bearer token, batch header or
            // language header.
            using (var rest = new HttpClient())
            {
                var data = new FormUrlEncodedContent(new Dictionary<string, string>()
                {
                    { "client_id", "YOUR_CLIENT_ID" },
                    { "client_secret", "YOUR_CLIENT_SECRET"},
                    { "grant_type", "refresh_token" },
                    { "refresh_token", RefreshToken },
                });

                var response = await rest.PostAsync("https://login.example/connect/token", data);
                var jsonResponse = await response.Content.ReadAsStringAsync();
                var tokenResponse = new { access_token = "" };
                tokenResponse = JsonConvert.DeserializeAnonymousType(jsonResponse, tokenResponse);

                if (string.IsNullOrEmpty(tokenResponse?.access_token))
                    throw new Exception(LocalizationLocal.GetString("LoginFailed"));

                // Only the access token is replaced; RefreshToken keeps its old value even if the
                // response carried a new one.
                AccessToken = tokenResponse.access_token;
            }
        }

        /// <summary>
        /// HEADER_BATCH_ID
        /// </summary>
        public static string HEADER_BATCH_ID = "Batch-Id";

        /// <summary>
        /// Builds a resendable copy with the same method, URI, version, properties and headers. The
        /// copied headers include the old Authorization header, which the caller then overwrites.
        /// </summary>
        public async Task<HttpRequestMessage> Clone(HttpRequestMessage req)
        {
            HttpRequestMessage clone = new HttpRequestMessage(req.Method, req.RequestUri);

            clone.Content = req.Content;

            clone.Version = req.Version;

            foreach (KeyValuePair<string, object> prop in req.Properties)
                clone.Properties.Add(prop);

            foreach (KeyValuePair<string, IEnumerable<string>> header in req.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);

            // Copy the request's content (via a MemoryStream) into the cloned object
            if (req.Content != null)
            {
                // The original content is read fully into memory and the stream is rewound to
                // position 0, so the clone's StreamContent starts from the first byte.
                MemoryStream ms = new MemoryStream();
                await req.Content.CopyToAsync(ms);
                ms.Position = 0;

                clone.Content = new StreamContent(ms);

                // Copy the content headers
                if (req.Content.Headers != null)
                    foreach (KeyValuePair<string, IEnumerable<string>> h in req.Content.Headers)
                        clone.Content.Headers.Add(h.Key, h.Value);
            }

            return clone;
        }

        /// <summary>
        /// Adds the batch header only when batchId has a value, and always adds a language header
        /// taken from the saved language setting.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent iContent, int? batchId = null, bool withAuthorization = false)
        {
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, requestUri);
            requestMessage.Content = iContent;
            if (batchId.HasValue)
                requestMessage.Headers.Add(HEADER_BATCH_ID, batchId.ToString());
            requestMessage.Headers.Add("language", LocalizationLocal.GetJallevexLanguageCode(Settings.Default.Language));

            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Authorized calls go through SendAuthorizedAsync, with its login and single
                // refresh; other calls go straight to HttpClient.SendAsync without a token.
                if (withAuthorization)
                    response = await SendAuthorizedAsync(requestMessage, default);
                else
                    response = await base.SendAsync(requestMessage);
            }
            catch (TaskCanceledException e)
            {
                // Send exceptions, including timeouts that surface as TaskCanceledException,
                // become an ExpectationFailed response whose JSON body has a message property, so
                // callers check the status instead of catching.
                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.Content = new StringContent(JsonConvert.SerializeObject(new { message = e.Message }));
            }
            catch (Exception e)
            {
                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.Content = new StringContent(JsonConvert.SerializeObject(new { message = e.Message }));
            }
            finally
            {
                // The content is disposed after every attempt, successful or not, so the same
                // content object cannot be posted twice.
                iContent.Dispose();
            }
            return response;
        }

        public async Task<HttpResponseMessage> GetAsync(string requestUri, int? batchId = null, bool withAuthorization = false)
        {
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
            if (batchId.HasValue)
                requestMessage.Headers.Add(HEADER_BATCH_ID, batchId.ToString());
            requestMessage.Headers.Add("language", LocalizationLocal.GetJallevexLanguageCode(Settings.Default.Language));

            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                if (withAuthorization)
                    response = await SendAuthorizedAsync(requestMessage, default);
                else
                    response = await base.SendAsync(requestMessage);
            }
            catch (Exception e)
            {
                // One catch handles every exception and appends the inner message after a space.
                // For example, outer "An error occurred while sending the request." with inner
                // "Unable to connect" gives "An error occurred while sending the request. Unable
                // to connect".
                string innerExc = "";
                if (e.InnerException != null)
                    innerExc = " " + e.InnerException.Message;

                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.Content = new StringContent(JsonConvert.SerializeObject(new { message = e.Message + innerExc }));
            }
            return response;
        }

        /// <summary>
        /// Same headers and error handling as PostAsync, except that the content is left undisposed
        /// for the caller.
        /// </summary>
        public async Task<HttpResponseMessage> PatchAsync(string requestUri, HttpContent iContent, int? batchId = null, bool withAuthorization = false)
        {
            HttpRequestMessage requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri);
            requestMessage.Content = iContent;
            if (batchId.HasValue)
                requestMessage.Headers.Add(HEADER_BATCH_ID, batchId.ToString());
            requestMessage.Headers.Add("language", LocalizationLocal.GetJallevexLanguageCode(Settings.Default.Language));

            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                if (withAuthorization)
                    response = await SendAuthorizedAsync(requestMessage, default);
                else
                    response = await base.SendAsync(requestMessage);
            }
            catch (TaskCanceledException e)
            {
                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.Content = new StringContent(JsonConvert.SerializeObject(new { message = e.Message }));
            }
            catch (Exception e)
            {
                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.Content = new StringContent(JsonConvert.SerializeObject(new { message = e.Message }));
            }
            return response;
        }
    }

    /// <summary>
    /// RestClient – wrapper for RestHttpClient, which is extended by attaching US on Endpoint
    /// </summary>
    public class RestClient
    {
        /// <summary>
        /// RestClient
        /// </summary>
        /// <param name="endpoint"></param>
        public RestClient(string endpoint)
        {
            // Every match of three dot-separated labels ending in cz or cloud is rewritten,
            // keeping the first label and replacing the rest with a fixed domain; for host
            // abc.firm.cz only abc survives. The pattern is not anchored, and endpoints without a
            // match pass through unchanged.
            var newEndPoint = Regex.Replace(endpoint, @"([\w-]+)\.([\w-]+)\.(cz|cloud)", "$1.app.example");
            Client = new RestHttpClient(newEndPoint);
        }

        /// <summary>
        /// Set HttpClient
        /// </summary>
        /// <param name="client"></param>
        public void SetHttpClient(RestHttpClient client)
        {
            // Replacing the client keeps the login, because RestHttpClient holds the tokens
            // statically.
            Client = client;
        }

        /// <summary>
        /// HttpClient
        /// </summary>
        internal RestHttpClient Client { get; private set; }

        /// <summary>
        /// Upload conversion document to jallevex api
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="token">Authorization token</param>
        /// <param name="originalRevision">OriginalRevision ID</param>
        /// <param name="mode">Document upload mode ("rev","curEdit","curViewNew")</param>
        /// <param name="idCase">Target Case ID</param>
        /// <param name="idVPripadDokumentParentSeq">Target Document ID</param>
        public Task<HttpResponseMessage> UploadDocumentAsync(string path, string token, int? originalRevision = null, string mode = "rev", int? idCase = null, int? idVPripadDokumentParentSeq = null)
        {
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing. The stream belongs to the multipart content, which PostAsync disposes
            // after sending.
            var streamContent = new StreamContent(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            var content = new MultipartFormDataContent();
            // Both the form field name and the file name are the file's name without its folder.
            content.Add(streamContent, Path.GetFileName(path), Path.GetFileName(path));
            // Missing ids go into the query as the literal text null: originalRevision 15 with no
            // case gives orgRev=15&idPripad=null.
            string orgrev = !originalRevision.HasValue ? "null" : originalRevision.Value.ToString();
            string idpripad = !idCase.HasValue ? "null" : idCase.Value.ToString();
            string idvpripaddokument = !idVPripadDokumentParentSeq.HasValue ? "null" : idVPripadDokumentParentSeq.Value.ToString();
            // The timeout can only be set before a client's first request, so the upload takes a new
            // client for the same address.
            SetHttpClient(new RestHttpClient(Client.BaseAddress.AbsoluteUri) { Timeout = new TimeSpan(0, 10, 0) });
            // The token travels only in the query string; this post sends no bearer header.
            return Client.PostAsync($"api/doc-opener/upload?token={token}&mode={mode}&orgRev={orgrev}&idPripad={idpripad}&idVPripadDokumentParentSeq={idvpripaddokument}", content);
        }

        /// <summary>
        /// Log authorized conversion to jallevex api
        /// </summary>
        /// <param name="token">Authorization token</param>
        /// <param name="model">Authorized conversion data</param>
        public Task<HttpResponseMessage> LogAuthorizedConversionAsync(string token, LogAuthorizedConversion model)
        {
            // Posts the model as UTF-8 JSON, authorized by the token in the query rather than by a
            // bearer header.
            var jsonStr = JsonConvert.SerializeObject(model);
            var content = new StringContent(jsonStr, System.Text.Encoding.UTF8, "application/json");
            return Client.PostAsync($"api/doc-opener/logAuthorizedConversion?token={token}", content);
        }

        /// <summary>
        /// Sends a bearer token, so it may open the interactive login when none is held.
        /// </summary>
        public Task<HttpResponseMessage> GetDocumentTokenAsync(int idDokument)
        {
            return Client.GetAsync($"api/doc-opener/issue-token/{idDokument}", null, true);
        }

        /// <summary>
        /// Download document as bytes from JallevexITP without using WebClient
        /// </summary>
        /// <param name="token">Openning token</param>
        public Task<HttpResponseMessage> DownloadDocumentAsync(string token)
        {
            // The same ten-minute client swap as UploadDocumentAsync, so a long transfer is not
            // cut off by the default timeout.
            SetHttpClient(new RestHttpClient(Client.BaseAddress.AbsoluteUri) { Timeout = new TimeSpan(0, 10, 0) });
            return Client.GetAsync($"api/doc-opener/download?token={token}");
        }

        public Task<HttpResponseMessage> DocumentInfoAsync(string token)
        {
            // Uses whatever client is current, so after a download or upload through the same
            // RestClient it also has the ten-minute timeout.
            return Client.GetAsync($"api/doc-opener/info?token={token}");
        }

        #region DataverseServices
        public Task<HttpResponseMessage> FullTextSearchPripadyGetAsync(string text, bool onlyActiveCases = false)
        {
            // Asks for the first page of ten matches.
            var input = new
            {
                Top = 10,
                Skip = 0,
                Text = text,
                OnlyActiveCases = onlyActiveCases
            };
            var jsonStr = JsonConvert.SerializeObject(input);
            var content = new StringContent(jsonStr, System.Text.Encoding.UTF8, "application/json");
            return Client.PostAsync("emap/method/FullTextSearchPripadyGetJsonSp", content, withAuthorization: true);
        }

        public Task<HttpResponseMessage> AKFinanceNakladyZalozitUpravitSpAsync(AKFinanceNakladyZalozitUpravitSp data)
        {
            var jsonStr = JsonConvert.SerializeObject(data);
            var content = new StringContent(jsonStr, System.Text.Encoding.UTF8, "application/json");
            return Client.PostAsync("emap/method/AKFinanceNakladyZalozitUpravitSp", content, withAuthorization: true);
        }

        /// <summary>
        /// A null searchText is serialized as JSON null, not omitted.
        /// </summary>
        public Task<HttpResponseMessage> VPripadyProduktyUdalostiSeznamGetByProduktSpAsync(string product, string searchText=null)
        {
            var input = new
            {
                Produkt = product,
                SearchText = searchText
            };
            var jsonStr = JsonConvert.SerializeObject(input);
            var content = new StringContent(jsonStr, System.Text.Encoding.UTF8, "application/json");
            return Client.PostAsync("emap/method/VPripadyProduktyUdalostiSeznamGetByProduktSp", content, withAuthorization: true);
        }

        public Task<HttpResponseMessage> GetDatailMeAsync()
        {
            return Client.GetAsync("emap/core/detailme", withAuthorization: true);
        }

        public Task<HttpResponseMessage> GetDruhyOdmenAsync()
        {
            // OData query that expands the related list sorted by nazev.
            return Client.GetAsync("emap/akcPripadyDruhyOdmenyVw?$expand=fK_AKCFinanceNakladyTypy_DruhOdmeny_List($orderBy=nazev)", withAuthorization: true);
        }

        public Task<HttpResponseMessage> GetPripadAsync(int idPripad)
        {
            // Selects a fixed set of columns for one record by its key and expands
            // FK_NastaveniZakaznik_IdNastaveniZakaznik_Detail.
            return Client.GetAsync($"emap/pripady(idPripad={idPripad})?$select=idpripad,cislopripadu,akvec,akdruhodmeny,produkt,castkasazbypraci,castkasazbypraci2,castkasazbypraci3,menavyuctovani&$expand=FK_NastaveniZakaznik_IdNastaveniZakaznik_Detail", withAuthorization: true);
        }

        public Task<HttpResponseMessage> GetZamestnanecAsync(int idZamestnanec, int idUser)
        {
            // Filters on both ids together, so the result is a collection that is empty when the
            // pair does not match.
            return Client.GetAsync($"emap/zamestnanciVw?$filter=idZamestnanec eq {idZamestnanec} and idUser eq {idUser}&$select=idZamestnanec,idUser,zaraditJako,aktivni,sazbaPraci,evxUser", withAuthorization: true);
        }
        #endregion
    }
}
