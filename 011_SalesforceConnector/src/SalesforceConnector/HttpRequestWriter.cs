using System;
using System.IO;
using System.Net;
using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Sends an HttpRequest: g(body) posts the body (or, with no body, gets), i() or the reader
    /// given to i(reader) reads the reply, t() closes it. An error status throws ApiException
    /// with the reply text.
    /// </summary>
    internal class HttpRequestWriter
    {
        private readonly HttpRequest request;
        private ResponseReader reader;
        private HttpWebResponse response;
        private string responseText;

        public HttpRequestWriter(HttpRequest request)
        {
            this.request = request;
        }

        public void i(ResponseReader responseReader) { reader = responseReader; }

        /// <summary>Sends the request with the body.</summary>
        public void g(string body)
        {
            // A null body sends no bytes, so the request is a GET unless Method is set.
            Send(body == null ? null : Encoding.UTF8.GetBytes(body));
        }

        public void g(byte[] body) { Send(body); }

        /// <summary>Reads the reply into the reader.</summary>
        public void i()
        {
            // Does nothing when no reader was given.
            if (reader != null) reader.Set(Text());
        }

        public string Text()
        {
            return responseText;
        }

        public int StatusCode()
        {
            // 0 before any response has been received.
            return response == null ? 0 : (int)response.StatusCode;
        }

        public void t()
        {
            // Can be called more than once.
            if (response != null) response.Close();
            response = null;
        }

        /// <summary>
        /// The SSLServerCert setting: "*" accepts any certificate; otherwise the certificate must
        /// be the one given (its thumbprint, or its base64 or PEM text).
        /// </summary>
        private static bool AcceptCertificate(string accepted, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Net.Security.SslPolicyErrors errors)
        {
            // A certificate without policy errors is always accepted, and "*" accepts any
            // certificate.
            if (errors == System.Net.Security.SslPolicyErrors.None || accepted == "*") return true;
            if (certificate == null) return false;
            // Thumbprint match ignores spaces and case, so "ab cd …" matches "ABCD…".
            if (string.Equals(accepted.Replace(" ", ""), certificate.GetCertHashString(), StringComparison.OrdinalIgnoreCase)) return true;
            string body = Convert.ToBase64String(certificate.GetRawCertData());
            // PEM markers, line breaks and spaces are removed, so PEM text or bare base64 compares
            // against the certificate's DER bytes in base64.
            string given = accepted.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "").Replace("\r", "").Replace("\n", "").Replace(" ", "");
            return given == body;
        }

        private void Send(byte[] body)
        {
            HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
            // With no Method set: GET without a body, POST with one.
            web.Method = request.Method ?? (body == null ? "GET" : "POST");
            if (request.ContentType != null) web.ContentType = request.ContentType;
            if (request.Accept != null) web.Accept = request.Accept;
            int timeout = StringUtil.GetInteger(request.Settings.GetValue("timeout"), 0);
            // Seconds to milliseconds: 30 becomes 30000. Zero or a missing value keeps the
            // default.
            if (timeout > 0) web.Timeout = timeout * 1000;
            string proxyServer = request.Settings.GetValue("proxyserver");
            if (!StringUtil.IsNullOrEmpty(proxyServer))
            {
                // The proxy port defaults to 80.
                web.Proxy = new WebProxy(proxyServer, StringUtil.GetInteger(request.Settings.GetValue("proxyport"), 80));
            }
            string acceptedCertificate = request.Settings.GetValue("sslservercert");
            if (!StringUtil.IsNullOrEmpty(acceptedCertificate))
            {
                // Installed only when the setting is non-empty; otherwise the default validation
                // applies.
                web.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => AcceptCertificate(acceptedCertificate, certificate, errors);
            }
            foreach (var header in request.Headers)
            {
                // HttpWebRequest refuses Content-Type through its Headers collection, so it goes
                // through the property. A header given here overrides request.ContentType.
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) web.ContentType = header.Value;
                else web.Headers[header.Key] = header.Value;
            }
            if (body != null)
            {
                // The length must be set before the request stream is opened.
                web.ContentLength = body.Length;
                using (Stream stream = web.GetRequestStream()) stream.Write(body, 0, body.Length);
            }
            try
            {
                response = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException ex)
            {
                // An error status arrives as a WebException that carries the response, which is
                // kept so its body can be read. A failure with no response becomes HttpException.
                response = ex.Response as HttpWebResponse;
                if (response == null) throw new ApiException("HttpException", ex.Message, ex);
            }
            using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // Always read as UTF-8, whatever charset the reply declares.
                responseText = streamReader.ReadToEnd();
            }
            // The text is stored before this check, so Text() holds the error body either way.
            if ((int)response.StatusCode >= 400 && !StringUtil.GetBoolean(request.Settings.GetValue("acceptfaults"), false))
            {
                throw new ApiException(((int)response.StatusCode).ToString(), "HTTP " + (int)response.StatusCode + ": " + responseText);
            }
        }
    }
}
