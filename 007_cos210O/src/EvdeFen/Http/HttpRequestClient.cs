using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// The HTTP client of the operations: U sends the request the settings (HttpSettings) describe with the
	/// body given to b, hands each response header to the listener's t and the body, in chunks,
	/// to its g (kind 1); M holds the response headers. A status of 400 or more raises an error
	/// after the body has been handed on, so the caller can read the server's message.
	/// </summary>
	internal class HttpRequestClient {
		private readonly HttpSettings settings;
		private object listener;
		private string body;
		private HttpWebResponse response;
		private readonly gcY<string, string> headers = new gcY<string, string>(StringComparer.OrdinalIgnoreCase);

		internal HttpRequestClient(HttpSettings settings) {
			this.settings = settings;
		}

		/// <summary>Sets the listener (IResponseHeaderReceiver for headers, IResponseBodyReceiver for the body).</summary>
		public void E(object listener) {
			this.listener = listener;
		}

		/// <summary>Sets the request body.</summary>
		public void b(string postData) {
			body = postData;
		}

		/// <summary>The response headers, by lower-case name.</summary>
		public gcY<string, string> M() {
			return headers;
		}

		/// <summary>Sends the request with the method.</summary>
		public void U(string method) {
			string url = settings.Get("url");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.AllowAutoRedirect = true;
			int timeout = 60;
			int.TryParse(settings.Get("timeout"), out timeout);
			if (timeout > 0) {
				request.Timeout = timeout * 1000;
			}
			if (!string.IsNullOrEmpty(settings.accept)) {
				request.Accept = settings.accept;
			}
			if (!string.IsNullOrEmpty(settings.authorization)) {
				request.Headers["Authorization"] = settings.authorization;
			}
			string cookies = Cookies();
			if (cookies.Length > 0) {
				request.Headers["Cookie"] = cookies;
			}
			int headerCount = settings.settings.GetAttrCount("header:name");
			for (int i = 0; i < headerCount; i++) {
				string name = settings.settings.GetAttr("header:name", i);
				string value = settings.settings.GetAttr("header:value", i);
				if (!string.IsNullOrEmpty(name) && value != null) {
					request.Headers[name] = value;
				}
			}
			string proxy = settings.Get("proxyserver");
			if (!string.IsNullOrEmpty(proxy) && !Exempt(request.RequestUri.Host, settings.Get("proxyexceptions"))) {
				int port = 80;
				int.TryParse(settings.Get("proxyport"), out port);
				request.Proxy = new WebProxy(proxy, port);
			}
			string certificate = settings.Get("sslservercert");
			if (!string.IsNullOrEmpty(certificate)) {
				request.ServerCertificateValidationCallback = delegate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors errors) {
					return certificate == "*" || (cert != null && string.Equals(cert.GetCertHashString(), certificate.Replace(":", "").Replace(" ", ""), StringComparison.OrdinalIgnoreCase));
				};
			}
			if (body != null && method != "GET") {
				byte[] data = Encoding.UTF8.GetBytes(body);
				request.ContentType = string.IsNullOrEmpty(settings.contentType) ? "application/json" : settings.contentType;
				request.ContentLength = data.Length;
				using (Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			} else if (method != "GET") {
				request.ContentLength = 0;
			}
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new Uz("Timeout".Equals(ex.Status.ToString()) ? "Timeout" : "500", ex.Status == WebExceptionStatus.Timeout ? "Timeout. Please try again." : ex.Message);
				}
			}
			foreach (string name in response.Headers.AllKeys) {
				headers.T(name.ToLowerInvariant(), response.Headers[name]);
				IResponseHeaderReceiver headerListener = listener as IResponseHeaderReceiver;
				if (headerListener != null) {
					headerListener.t(name, response.Headers[name]);
				}
			}
			string text = ReadBody();
			int status = (int)response.StatusCode;
			if (status >= 400) {
				throw new Uz(status.ToString(), "HTTP protocol error. " + status + " " + response.StatusDescription + ". " + text);
			}
		}

		/// <summary>Whether the host is one of the ProxyExceptions (separated by ';' or ','), reached without the proxy.</summary>
		private static bool Exempt(string host, string exceptions) {
			foreach (string name in Bc.p(exceptions, true, ";", true)) {
				foreach (string one in Bc.p(name, true, ",", true)) {
					if (string.Equals(one, host, StringComparison.OrdinalIgnoreCase)) {
						return true;
					}
				}
			}
			return false;
		}

		private string ReadBody() {
			MemoryStream all = new MemoryStream();
			using (Stream stream = response.GetResponseStream()) {
				byte[] buffer = new byte[8192];
				long position = 0;
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] chunk = new byte[read];
					Array.Copy(buffer, chunk, read);
					all.Write(chunk, 0, read);
					IResponseBodyReceiver bodyListener = listener as IResponseBodyReceiver;
					if (bodyListener != null) {
						bodyListener.g(1, position, read, chunk);
					}
					position += read;
				}
			}
			return Encoding.UTF8.GetString(all.ToArray());
		}

		private string Cookies() {
			StringBuilder text = new StringBuilder();
			string cookies = settings.Get("cookies");
			int count = settings.settings.GetAttrCount("cookie:name");
			for (int i = 0; i < count; i++) {
				if (text.Length > 0) {
					text.Append("; ");
				}
				text.Append(settings.settings.GetAttr("cookie:name", i)).Append('=').Append(settings.settings.GetAttr("cookie:value", i));
			}
			if (text.Length == 0 && !string.IsNullOrEmpty(cookies)) {
				text.Append(cookies);
			}
			return text.ToString();
		}

		/// <summary>Closes the response.</summary>
		public void J() {
			if (response != null) {
				response.Close();
			}
		}
	}
}
