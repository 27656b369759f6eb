using System;
using System.Net.Http;

namespace JalviLor.Utils;

public static class StringExtensions
{
    /// <summary>
    /// Vrací ukázkový formát endpointu - jiné v settings, musí se serializovat na formát pro jallevex local
    /// </summary>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static string ToNormalizedEndpoint(this string endpoint)
    {
        var uri = new Uri(endpoint.Replace("\\","/"));
        return $"{uri.Scheme}://{uri.Host}:{uri.Port}/";
    }
}
