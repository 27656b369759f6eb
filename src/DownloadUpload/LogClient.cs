/*
 * Sends one audit record about a conversion to a remote log service and reports the service's
 * integer reply. LogAuthorizedConversionAsync fills the record with the caller's values, the
 * machine name and a local IP address from getIpAddress. It posts the record through a RestClient
 * built for the given endpoint. The response, or any exception, is mapped to a ResultMessage<int>
 * whose data is -1 on every failure path.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using JalviLor.Localization;
using JalviLor.Models;
using JalviLor.Models.ActionMetadata;
using Newtonsoft.Json;

namespace JalviLor.DownloadUpload
{
    public class LogClient
    {
        public static async Task<ResultMessage<int>> LogAuthorizedConversionAsync(string endpoint, string token, string conversionType, string state, string username, string inputDesignation, DateTime? writtenDate, string conversionNumber = null, string msg = null)
        {
            try
            {
                // The record is built inside the try, so an exception from getIpAddress's DNS
                // lookups also ends up as a failed result instead of escaping to the caller.
                LogAuthorizedConversion model = new LogAuthorizedConversion()
                {
                    ConversionType = conversionType,
                    State = state,
                    Username = username,
                    ConversionNumber = conversionNumber,
                    Msg = msg,
                    PCName = Environment.MachineName,
                    Ip = getIpAddress(),
                    InputDesignation = inputDesignation,
                    WrittenDate = writtenDate,
                };

                RestClient restClient = new RestClient(endpoint);
                HttpResponseMessage response = await restClient.LogAuthorizedConversionAsync(token, model);

                if (response.IsSuccessStatusCode)
                {
                    if (response.Content != null)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(content))
                        {
                            // The body is read as a bare JSON number; for example, a body of 42
                            // yields a successful result carrying 42.
                            int res = JsonConvert.DeserializeObject<int>(content);
                            return new ResultMessage<int>(true, res);
                        }
                    }

                    return new ResultMessage<int>(false, LocalizationLocal.GetString("DO_UploadContentFailed"), -1);
                }

                // Forbidden and Conflict both return -1 with no message text. Other failures carry
                // the response body or the status code.
                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    return new ResultMessage<int>(false, -1);
                }

                if (response.StatusCode == HttpStatusCode.Conflict)
                {
                    return new ResultMessage<int>(false, -1);
                }

                if (response.Content != null)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    return new ResultMessage<int>(false, content, -1);
                }

                return new ResultMessage<int>(false, $"Status code {response.StatusCode}", -1);
            }
            catch (Exception e)
            {
                return new ResultMessage<int>(false, e.Message, -1);
            }
        }

        /// <summary>
        /// Returns the first IPv4 address that is not 127.0.0.1. If there is none, it falls back to
        /// the first address in the list, which may be IPv6 or loopback. It returns null when the
        /// host reports no addresses at all.
        /// </summary>
        private static string getIpAddress()
        {
            string ip = null;

            string host = Dns.GetHostName();
            IPAddress[] addrList = Dns.GetHostAddresses(host);
            if (addrList.Length > 0)
            {
                var addr = addrList.Where(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !x.ToString().Equals("127.0.0.1")).FirstOrDefault();
                if (addr != null)
                {
                    ip = addr.ToString();
                }
                else
                {
                    ip = addrList[0].ToString();
                }
            }

            return ip;
        }
    }
}
