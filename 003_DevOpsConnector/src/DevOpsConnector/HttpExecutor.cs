using System;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Sends an exchange with the given method: d for a call whose reply is not read, n for a
	/// download (the reply's bytes). A status of 400 or more raises a DataAccessException with the
	/// status as its code and the reply text as its message. The request's settings choose the
	/// way: ProxyServer/ProxyPort once ProxyAutoDetect is off (else the system's proxy), and
	/// SSLServerCert, a server certificate trusted besides the system's ("*" any, or the
	/// certificate's thumbprint, file or PEM text).
	/// </summary>
	internal class HttpExecutor {
		public void d(HttpBody exchange, string method) {
			n(exchange, method);
		}

		public byte[] n(HttpBody exchange, string method) {
			HttpRequest request = exchange.Request;
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
			web.Method = method.ToUpperInvariant();
			web.CookieContainer = new CookieContainer();
			ApplyProxy(web, request.Settings);
			string authorization = request.GetAuthorization();
			if (authorization != null) web.Headers[HttpRequestHeader.Authorization] = authorization;
			foreach (var header in request.Headers) {
				if (string.Equals(header.Key, "Accept", StringComparison.OrdinalIgnoreCase)) web.Accept = header.Value;
				else if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = header.Value;
				else web.Headers[header.Key] = header.Value;
			}
			if (exchange.Body != null) {
				byte[] body = Encoding.UTF8.GetBytes(exchange.Body);
				web.ContentType = request.ContentType ?? "application/json";
				web.ContentLength = body.Length;
				try {
					using (Stream stream = web.GetRequestStream()) stream.Write(body, 0, body.Length);
				} catch (WebException ex) {
					throw new DataAccessException("", ex.Message, ex);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) throw new DataAccessException("", ex.Message, ex);
			}
			using (response) {
				exchange.SetResponse(response);
				byte[] content;
				using (Stream stream = response.GetResponseStream())
				using (MemoryStream copy = new MemoryStream()) {
					if (stream != null) stream.CopyTo(copy);
					content = copy.ToArray();
				}
				if ((int)response.StatusCode >= 400) {
					throw new DataAccessException(((int)response.StatusCode).ToString(), Encoding.UTF8.GetString(content));
				}
				return content;
			}
		}

		private static void ApplyProxy(HttpWebRequest web, DataRow2 settings) {
			if (settings == null) return;
			string server = settings.Dz("ProxyServer");
			if (!StringUtil.yc(settings.Dz("ProxyAutoDetect"), true) && !StringUtil.QL(server)) {
				web.Proxy = new WebProxy(server, StringUtil.P(settings.Dz("ProxyPort"), 80));
			}
			string trusted = settings.Dz("SSLServerCert");
			if (!StringUtil.QL(trusted)) {
				web.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None || Trusted(trusted, certificate);
			}
		}

		private static bool Trusted(string trusted, System.Security.Cryptography.X509Certificates.X509Certificate certificate) {
			if (trusted == "*") return true;
			System.Security.Cryptography.X509Certificates.X509Certificate2 presented = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);
			if (string.Equals(trusted.Replace(":", "").Replace(" ", ""), presented.Thumbprint, StringComparison.OrdinalIgnoreCase)) return true;
			byte[] expected = null;
			if (trusted.Contains("-----BEGIN")) {
				string body = trusted.Substring(trusted.IndexOf("-----", 5) + 5);
				expected = Convert.FromBase64String(body.Substring(0, body.IndexOf("-----")).Trim());
			} else if (File.Exists(trusted)) {
				expected = new System.Security.Cryptography.X509Certificates.X509Certificate2(trusted).RawData;
			}
			return expected != null && System.Linq.Enumerable.SequenceEqual(expected, presented.RawData);
		}
	}
}
