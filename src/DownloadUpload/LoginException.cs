/*
 * Exception thrown when interactive login returns an empty access or refresh token.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace JalviLor.DownloadUpload
{
    public class LoginException : Exception
    {
        public LoginException(string message)
            : base(message)
        {
        }
    }
}
