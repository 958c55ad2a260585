using System;
using System.Security.Cryptography;

namespace ProviderMetadata
{
    /// <summary>
    /// Decides whether a server certificate that the TLS layer did not accept is accepted after
    /// all: when the configured SSLServerCert is "*", or is the certificate itself (base64) or
    /// its SHA-1 thumbprint.
    /// </summary>
    internal static class CertificateValidator
    {
        /// <summary>For a named connection and user (both only for the log).</summary>
        internal static bool D(string connectionName, string expected, string user, byte[] certEncoded, bool accepted)
        {
            return V(expected, null, certEncoded, accepted);
        }

        internal static bool V(string expected, string unused, byte[] certEncoded, bool accepted)
        {
            if (accepted)
                return true;
            if (StringUtil.BH(expected) || certEncoded == null)
                return false;
            string value = expected.Trim();
            if (value == "*")
                return true;
            if (string.Equals(value.Replace("\r", "").Replace("\n", ""), Convert.ToBase64String(certEncoded), StringComparison.Ordinal))
                return true;
            using (SHA1 sha1 = SHA1.Create())
            {
                string thumbprint = BitConverter.ToString(sha1.ComputeHash(certEncoded)).Replace("-", "");
                return string.Equals(value.Replace(":", "").Replace(" ", ""), thumbprint, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
