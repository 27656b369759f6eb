// Stand-in for SignLib (a signing library that no registry serves): the user picks a certificate
// of the current user's store through the framework's own certificate picker.
using System.Security.Cryptography.X509Certificates;

namespace SignLib.Certificates
{
    public class DigitalCertificate
    {
        /// <summary>
        /// Shows the certificates of the current user's personal store; those with a private key
        /// only when <paramref name="withPrivateKey"/>. Null when none is picked.
        /// </summary>
        public static X509Certificate2 LoadCertificate(bool withPrivateKey, string title, string message, string filter)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                var certificates = new X509Certificate2Collection();
                foreach (var certificate in store.Certificates)
                {
                    if ((!withPrivateKey || certificate.HasPrivateKey) && certificate.Subject.Contains(filter))
                        certificates.Add(certificate);
                }

                var picked = X509Certificate2UI.SelectFromCollection(certificates, title, message, X509SelectionFlag.SingleSelection);
                return picked.Count > 0 ? picked[0] : null;
            }
            finally
            {
                store.Close();
            }
        }
    }
}
