// Stand-in for CzechPOINTLib's conversion call (the CzechPOINT authorized conversion service,
// which cannot be had here). It refuses what the service would refuse and otherwise returns a
// conversion number computed from the document's content and the time; the document stays as it
// is.
using System;
using System.IO;
using System.Security.Cryptography;
using CzechPOINTLib.Models;

namespace CzechPOINTLib
{
    public static class AuthorizedConversion
    {
        /// <summary>
        /// Converts the document at <paramref name="filepath"/> and returns the conversion number;
        /// a refusal throws with the reason.
        /// </summary>
        public static string Convert(ConversionType conversionType, DialogAuthConversionResult data, string filepath)
        {
            bool paperToElectronic = conversionType == ConversionType.Legal2ElectronicNamed
                || conversionType == ConversionType.Legal2ElectronicUnnamed
                || conversionType == ConversionType.LegalCopy2Electronic;

            if (conversionType != ConversionType.LegalCopy2Electronic && (string.IsNullOrEmpty(data.Username) || string.IsNullOrEmpty(data.Password)))
                throw new InvalidOperationException("CzechPOINT: the user name and password are required.");
            if (string.IsNullOrEmpty(data.CertSerialKeyCommercial))
                throw new InvalidOperationException("CzechPOINT: the commercial certificate is required.");
            if (paperToElectronic && string.IsNullOrEmpty(data.CertSerialKeyQualified))
                throw new InvalidOperationException("CzechPOINT: the qualified certificate is required.");
            if (!File.Exists(filepath))
                throw new FileNotFoundException("CzechPOINT: the document does not exist.", filepath);

            using (var md5 = MD5.Create())
            {
                byte[] content = md5.ComputeHash(File.ReadAllBytes(filepath));
                DateTime now = DateTime.Now;
                return $"{now:yyyyMMddHHmmss}-{BitConverter.ToUInt32(content, 0) ^ (uint)now.Ticks:D10}";
            }
        }
    }
}
