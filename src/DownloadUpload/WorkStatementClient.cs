/*
 * Wraps a RestClient bound to one endpoint and turns its HTTP responses into ResultMessage values.
 * LoginAsync runs an interactive sign-in on the given window, reads the signed-in user's detail
 * and looks up the matching employee through GetZamestnanciVwAsync. It accepts the login only if
 * that employee is active, and logs off again on each rejection after the token is obtained. On
 * success it stores the endpoint and a logged-in flag in the application settings; LogOffAsync
 * clears that flag. The remaining data methods each send one request and hand the response to
 * ProcesResultAsync, which takes its error text from GetMessageFromContent.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using JalviLor.Localization;
using JalviLor.Models;
using JalviLor.Models.EMap;
using JalviLor.Models.EMap.MethodInputs;
using JalviLor.Models.WorkStatement.Results;
using JalviLor.Properties;
using IdentityModel.OidcClient;
using Newtonsoft.Json;
using Serilog;

namespace JalviLor.DownloadUpload
{
    public class WorkStatementClient
    {
        /// <summary>
        /// Used in every log entry, and saved to settings as the active endpoint after a successful
        /// login.
        /// </summary>
        private string Endpoint { get; set; }

        /// <summary>
        /// Created once in the constructor, so login, log off and every data call on this instance
        /// use the same object.
        /// </summary>
        private RestClient RestClient { get; set; }

        public WorkStatementClient(string endpoint)
        {
            this.Endpoint = endpoint;
            this.RestClient = new RestClient(endpoint);
        }

        public async Task<ResultMessage<ZamestnanciVw>> LoginAsync(Window window)
        {
            try
            {
                // An error flag or a missing access token is reported as a failed token refresh.
                // Neither of these two paths calls log off.
                LoginResult result = await this.RestClient.Client.LoginEIdentity(window);
                if (result.IsError)
                {
                    Log.Warning("{Type} - IsError. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), result.Error, this.Endpoint);
                    return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + result.Error);
                }

                if (result.AccessToken == null)
                {
                    Log.Warning("{Type} - AccessToken=null. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), result.Error, this.Endpoint);
                    return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + result.Error);
                }

                Log.Information("{Type} - Get AccessToken success. Endpoint={Endpoint}", nameof(WorkStatementClient), this.Endpoint);

                HttpResponseMessage res = await this.RestClient.GetDatailMeAsync();
                if(res.IsSuccessStatusCode)
                {
                    string content = await res.Content?.ReadAsStringAsync();
                    
                    // An empty body deserializes to null and so takes the insufficient-access
                    // branch below.
                    if (content != null)
                    {
                        UserWithDetail detaiMe = JsonConvert.DeserializeObject<UserWithDetail>(content);

                        // A null user detail is treated as the account having no access at this
                        // endpoint. The session is closed before returning.
                        if(detaiMe == null)
                        {
                            Log.Warning("{Type} - Get user failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), "User does not exist in specified endpoint", this.Endpoint);
                            await this.RestClient.Client.LogOffEIdentity(window);

                            return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("LoginInsufficientAccess"));
                        }

                        // Both ids come from the user detail record. The lookup goes through
                        // ProcesResultAsync, so its failure message has already been extracted
                        // from the error body.
                        ResultMessage<EMapResult<ZamestnanciVw>> getZamestnanecRes = await this.GetZamestnanciVwAsync(detaiMe.IdEmployee, detaiMe.IdUser);
                        if (getZamestnanecRes.IsSuccess)
                        {
                            // Null data, or a result with no values, is handled the same way as an
                            // inactive employee.
                            ZamestnanciVw zamestnanecVw = getZamestnanecRes.Data?.Values?.FirstOrDefault();
                            if (zamestnanecVw == null || !zamestnanecVw.Aktivni)
                            {
                                Log.Warning("{Type} - Get zamestanciVw failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), "Employee is not active", this.Endpoint);
                                await this.RestClient.Client.LogOffEIdentity(window);

                                return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("LoginInsufficientAccess"));
                            }
                            else
                            {
                                Log.Information("{Type} - Get ZamestnanciVw success. Endpoint={Endpoint}", nameof(WorkStatementClient), this.Endpoint);
                                // Settings are written only here, after every check has passed.
                                Settings.Default.WSEndpoint = this.Endpoint;
                                Settings.Default.WSIsLoggedIn = true;
                                Settings.Default.Save();
                                return new ResultMessage<ZamestnanciVw>(true, zamestnanecVw);
                            }
                        }
                        else
                        {
                            Log.Warning("{Type} - Get zamestanciVw failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), getZamestnanecRes.Message, this.Endpoint);
                            // The employee lookup's own message is passed back to the caller after
                            // the session is closed.
                            await this.RestClient.Client.LogOffEIdentity(window);
                            return new ResultMessage<ZamestnanciVw>(false, getZamestnanecRes.Message);
                        }
                    }

                    // Reached only when the body read gives null even though the status was a
                    // success code.
                    Log.Warning("{Type} - Get user failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), res.StatusCode + ": No content", this.Endpoint);
                    await this.RestClient.Client.LogOffEIdentity(window);
                    return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("LoginFailed") + ": No content");
                }

                // For a non-success status the session is ended before the error body is examined,
                // so every return below leaves the user logged off.
                Log.Warning("{Type} - Get user failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), res.StatusCode, this.Endpoint);
                await this.RestClient.Client.LogOffEIdentity(window);

                if (res.Content != null)
                {
                    string message = GetMessageFromContent(await res.Content.ReadAsStringAsync());
                    if (message != null)
                    {
                        Log.Warning("{Type} - Get user failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), message, this.Endpoint);
                        // A server message containing this text is reported as a missing endpoint,
                        // with a localized message. Any other message is returned as it is.
                        if (message.Contains("Cannot open database"))
                        {
                            return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("LoginEndpointNotExist"));
                        }

                        return new ResultMessage<ZamestnanciVw>(false, message);
                    }
                }

                // Reached when there is no response content, or when GetMessageFromContent returns
                // null.
                Log.Warning("{Type} - Get user failed. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), res.StatusCode + ": No content", this.Endpoint);
                return new ResultMessage<ZamestnanciVw>(false, LocalizationLocal.GetString("LoginFailed") + ": No content");
            }
            catch (LoginException e)
            {
                // Only a LoginException triggers log off here. Any other exception, even one
                // thrown after sign-in succeeded, returns without logging off.
                Log.Error(e, "{Type} - Login exception - logOff. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), e.Message, this.Endpoint);
                await this.RestClient.Client.LogOffEIdentity(window);

                return new ResultMessage<ZamestnanciVw>(false, e.Message);
            }
            catch (Exception e)
            {
                Log.Error(e, "{Type} - Login exception. Result={Result}, Endpoint={Endpoint}", nameof(WorkStatementClient), e.Message, this.Endpoint);
                return new ResultMessage<ZamestnanciVw>(false, e.Message);
            }
        }

        public async Task<ResultMessage<string>> LogOffAsync(Window loginWindow)
        {
            try
            {
                // The settings flag is cleared only after log off completes. If log off throws,
                // WSIsLoggedIn keeps its value. WSEndpoint is left unchanged in both cases.
                await this.RestClient.Client.LogOffEIdentity(loginWindow);
                Settings.Default.WSIsLoggedIn = false;
                Settings.Default.Save();
                return new ResultMessage<string>(true);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new ResultMessage<string>(false, e.Message);
            }
        }

        /// <summary>
        /// Like the query methods below, this catches any exception from sending the request or
        /// processing the response. It returns the exception message as a failed result.
        /// </summary>
        public async Task<ResultMessage<EMapResult<ZamestnanciVw>>> GetZamestnanciVwAsync(int idZamestnanec, int idUser)
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.GetZamestnanecAsync(idZamestnanec, idUser);
                return await this.ProcesResultAsync<EMapResult<ZamestnanciVw>>(response);
            }
            catch (Exception e)
            {
                return new ResultMessage<EMapResult<ZamestnanciVw>>(false, e.Message);
            }
        }

        /// <summary>
        /// onlyActiveCases defaults to false, and both arguments are passed to the RestClient call
        /// unchanged.
        /// </summary>
        public async Task<ResultMessage<EMapResult<WorkStatementSearchResult>>> FullTextSearchPripadyGetAsync(string text, bool onlyActiveCases = false)
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.FullTextSearchPripadyGetAsync(text, onlyActiveCases);
                return await this.ProcesResultAsync<EMapResult<WorkStatementSearchResult>>(response);
            }
            catch (Exception e)
            {
                return new ResultMessage<EMapResult<WorkStatementSearchResult>>(false, e.Message);
            }
        }

        /// <summary>
        /// searchText is optional and is passed on as null when the caller omits it.
        /// </summary>
        public async Task<ResultMessage<EMapResult<WorkStatementEventCategoryResult>>> VPripadyProduktyUdalostiSeznamGetByProduktSpAsync(string product, string searchText = null)
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.VPripadyProduktyUdalostiSeznamGetByProduktSpAsync(product, searchText);
                return await this.ProcesResultAsync<EMapResult<WorkStatementEventCategoryResult>>(response);
            }
            catch (Exception e)
            {
                return new ResultMessage<EMapResult<WorkStatementEventCategoryResult>>(false, e.Message);
            }
        }

        public async Task<ResultMessage<EMapResult<AKCPripadyDruhyOdmenyVw>>> GetDruhyOdmenAsync()
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.GetDruhyOdmenAsync();
                return await this.ProcesResultAsync<EMapResult<AKCPripadyDruhyOdmenyVw>>(response);
            }
            catch (Exception e)
            {
                return new ResultMessage<EMapResult<AKCPripadyDruhyOdmenyVw>>(false, e.Message);
            }
        }

        /// <summary>
        /// Handles the response itself instead of calling ProcesResultAsync. As a result, a
        /// non-success body is returned raw rather than passed through GetMessageFromContent, and a
        /// success with an empty body gives the localized failure message.
        /// </summary>
        public async Task<ResultMessage<Udalosti>> CreateVykazAsync(AKFinanceNakladyZalozitUpravitSp data)
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.AKFinanceNakladyZalozitUpravitSpAsync(data);
                if (response.IsSuccessStatusCode)
                {
                    if (response.Content != null)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(content))
                        {
                            Udalosti udalosti = JsonConvert.DeserializeObject<Udalosti>(content);
                            return new ResultMessage<Udalosti>(true, udalosti);
                        }
                    }

                    return new ResultMessage<Udalosti>(false, LocalizationLocal.GetString("DO_UploadContentFailed"));
                }

                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    return new ResultMessage<Udalosti>(false, "Forbidden");
                }

                if (response.Content != null)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    return new ResultMessage<Udalosti>(false, content);
                }

                return new ResultMessage<Udalosti>(false, $"Status code {response.StatusCode}");
            }
            catch (Exception e)
            {
                return new ResultMessage<Udalosti>(false, e.Message);
            }
        }

        public async Task<ResultMessage<Pripady>> GetPripadAsync(int idPripad)
        {
            try
            {
                HttpResponseMessage response = await this.RestClient.GetPripadAsync(idPripad);
                return await this.ProcesResultAsync<Pripady>(response);
            }
            catch (Exception e)
            {
                return new ResultMessage<Pripady>(false, e.Message);
            }
        }

        /// <summary>
        /// Maps a response to a result. A success with a non-empty body gives the deserialized T. A
        /// success with an empty or missing body gives a localized failure. Forbidden gives the
        /// fixed text Forbidden. Any other status gives the message extracted from the body or,
        /// without a body, the status code. Deserialization errors are caught and returned as the
        /// failure message.
        /// </summary>
        public async Task<ResultMessage<T>> ProcesResultAsync<T>(HttpResponseMessage res)
        {
            try
            {
                if (res.IsSuccessStatusCode)
                {
                    if (res.Content != null)
                    {
                        string content = await res.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(content))
                        {
                            T data = JsonConvert.DeserializeObject<T>(content);
                            return new ResultMessage<T>(true, data);
                        }
                    }

                    return new ResultMessage<T>(false, LocalizationLocal.GetString("DO_UploadContentFailed"));
                }

                if (res.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    return new ResultMessage<T>(false, "Forbidden");
                }

                if (res.Content != null)
                {
                    string content = GetMessageFromContent(await res.Content.ReadAsStringAsync());
                    return new ResultMessage<T>(false, content);
                }

                return new ResultMessage<T>(false, $"Status code {res.StatusCode}");
            }
            catch (Exception e)
            {
                return new ResultMessage<T>(false, e.Message);
            }
        }

        /// <summary>
        /// Pulls a readable error out of a JSON object body, trying the message property before
        /// $body; for example {"message":"Not found"} yields Not found. An object that has neither
        /// property is returned unchanged as text.
        /// </summary>
        private static string GetMessageFromContent(string content)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(content);
                Newtonsoft.Json.Linq.JToken message = jObject["message"];
                if (message != null)
                {
                    return message.ToString();
                }

                message = jObject["$body"];
                if (message != null)
                {
                    return message.ToString();
                }
            }
            catch (Exception)
            {
                // JObject.Parse throws for text that is not JSON and for JSON that is not an
                // object, such as an array. In those cases the raw text becomes the message.
                return content;
            }

            return content;
        }
    }
}
