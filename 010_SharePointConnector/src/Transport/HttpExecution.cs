using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// One HTTP exchange over HttpWebRequest, set up from an HttpRequestConfig (URL, headers,
	/// authorization, accept, content type, user agent, timeout, proxy or TUNNEL firewall, the
	/// server certificate to accept and the client certificate). The body is set with v
	/// (text) or a (bytes); t sends a GET, V a POST, c a PUT. The response's headers and body go to
	/// the sink bound with t(sink) (a StorageArgs); P and r give the response headers and status.
	/// A status of 400 or more is raised as an RSBException with the status and the body.
	/// </summary>
	internal class HttpExecution
	{
		private readonly HttpRequestConfig config;
		private byte[] body;
		private object sink;
		private HeaderMap responseHeaders = new HeaderMap();
		private int status;
		private HttpWebRequest request;

		public HttpExecution(SharePointConnector.HttpRequestConfig arg0)
		{
			config = arg0;
		}

		public HttpExecution(SharePointConnector.HttpRequestConfig arg0, bool arg1)
		{
			config = arg0;
		}

		/// <summary>The request body, as bytes.</summary>
		public void a(object arg0)
		{
			body = arg0 as byte[];
		}

		/// <summary>Sends the request with PUT.</summary>
		public void c()
		{
			Send("PUT");
		}

		/// <summary>Ends the exchange.</summary>
		public void L()
		{
			U();
		}

		public SharePointConnector.HeaderMap P()
		{
			return responseHeaders;
		}

		public int r()
		{
			return status;
		}

		/// <summary>Sends the request with GET (POST when a body is set).</summary>
		public void t()
		{
			Send(body == null ? "GET" : "POST");
		}

		/// <summary>Binds the sink the response goes to.</summary>
		public void t(object arg0)
		{
			sink = arg0;
		}

		/// <summary>Stops a request under way.</summary>
		public void U()
		{
			if (request != null)
			{
				request.Abort();
				request = null;
			}
		}

		/// <summary>Sends the request with the method.</summary>
		public void U(string arg0)
		{
			Send(arg0);
		}

		/// <summary>Sends the request with POST.</summary>
		public void V()
		{
			Send("POST");
		}

		/// <summary>The request body, as text.</summary>
		public void v(string arg0)
		{
			body = arg0 == null ? null : Encoding.UTF8.GetBytes(arg0);
		}

		/// <summary>
		/// The proxy an HTTP(S) request goes through: a TUNNEL firewall (type 1) as an HTTP CONNECT
		/// proxy, else the proxy server (null: none). SOCKS4 and SOCKS5 firewalls (2, 3) are refused,
		/// as neither the framework's HTTP client nor a served package carries HTTP(S) over SOCKS.
		/// </summary>
		internal static IWebProxy Proxy(FirewallOptions firewall, string server, int port, string user, string password)
		{
			if (!StringUtil.IsNullOrEmpty(firewall.Host) && firewall.Type > 1)
			{
				throw new CryptoException("FirewallType " + (firewall.Type == 2 ? "SOCKS4" : "SOCKS5") + " is not available for HTTP(S) requests; use a TUNNEL firewall or a proxy.");
			}
			if (!StringUtil.IsNullOrEmpty(firewall.Host) && firewall.Type == 1)
			{
				server = firewall.Host;
				port = firewall.Port;
				user = firewall.User;
				password = firewall.Password;
			}
			if (StringUtil.IsNullOrEmpty(server))
			{
				return null;
			}
			WebProxy proxy = new WebProxy(server, port);
			if (!StringUtil.IsNullOrEmpty(user))
			{
				proxy.Credentials = new NetworkCredential(user, password ?? "");
			}
			return proxy;
		}

		/// <summary>The server certificate to accept: a certificate file, or the certificate's bytes (PEM or DER).</summary>
		internal static X509Certificate2 ServerCertificate(CertificateData data)
		{
			string pem = data.Bytes != null ? Encoding.ASCII.GetString(data.Bytes) : "";
			if (pem.Contains("-----BEGIN"))
			{
				data.Bytes = Convert.FromBase64String(System.Text.RegularExpressions.Regex.Replace(pem, "-----[^-]+-----|\\s", ""));
			}
			return data.Bytes != null ? new X509Certificate2(data.Bytes) : new X509Certificate2(data.Name);
		}

		/// <summary>Whether the server's certificate is trusted by the framework or is the one to accept.</summary>
		internal static bool Accepts(X509Certificate2 expected, X509Certificate certificate, SslPolicyErrors errors)
		{
			return errors == SslPolicyErrors.None || (expected != null && certificate != null && expected.GetCertHashString() == certificate.GetCertHashString());
		}

		/// <summary>The client certificate: a PFX file or blob (store type 3, PFXBLOB: Base64 text), else the first of the user's (store type 1: the machine's) store that matches the subject ("*" any).</summary>
		internal static X509Certificate2 ClientCertificate(CertificateData data)
		{
			if (data.Bytes != null || data.StoreType == 3 || StringUtil.z(data.Store))
			{
				return data.Bytes != null || data.StoreType == 3 ? new X509Certificate2(data.Bytes ?? Convert.FromBase64String(data.Store), data.Password) : new X509Certificate2(data.Store, data.Password);
			}
			X509Store store = new X509Store(data.Store, data.StoreType == 1 ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				foreach (X509Certificate2 candidate in store.Certificates)
				{
					if (candidate.HasPrivateKey && (StringUtil.IsNullOrEmpty(data.Subject) || data.Subject == "*" || candidate.Subject.IndexOf(data.Subject, StringComparison.OrdinalIgnoreCase) >= 0))
					{
						return candidate;
					}
				}
			}
			finally
			{
				store.Close();
			}
			throw new CryptoException("No client certificate matches '" + data.Subject + "' in the store " + data.Store + ".");
		}

		/// <summary>Sends the request with the method; the response body, as text.</summary>
		internal string Send(string method)
		{
			request = (HttpWebRequest)WebRequest.Create(config.GetUrl());
			request.Method = method;
			if (config.GetTimeout() > 0)
			{
				request.Timeout = config.GetTimeout() * 1000;
			}
			if (!StringUtil.IsNullOrEmpty(config.GetAccept()))
			{
				request.Accept = config.GetAccept();
			}
			if (!StringUtil.IsNullOrEmpty(config.GetUserAgent()))
			{
				request.UserAgent = config.GetUserAgent();
			}
			if (!StringUtil.IsNullOrEmpty(config.GetAuthentication()))
			{
				request.Headers["Authorization"] = config.GetAuthentication();
			}
			else if (!StringUtil.IsNullOrEmpty(config.GetUser()))
			{
				request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(config.GetUser() + ":" + config.GetPassword()));
			}
			FirewallOptions firewall = new FirewallOptions { Type = Math.Max(0, Array.IndexOf(new[] { "NONE", "TUNNEL", "SOCKS4", "SOCKS5" }, (config.GetFirewallType() ?? "").ToUpper())),
				Host = config.GetFirewallServer(), Port = config.GetFirewallPort(), User = config.GetFirewallUser(), Password = config.GetFirewallPassword() };
			IWebProxy proxy = Proxy(firewall, StringUtil.ToBool(config.GetProxyAuto(), false) ? null : config.GetProxyServer(), config.GetProxyPort(), config.GetProxyUser(), config.GetProxyPassword());
			if (proxy != null)
			{
				request.Proxy = proxy;
			}
			string serverCert = config.GetSslCert();
			if (!StringUtil.IsNullOrEmpty(serverCert))
			{
				// SSLServerCert: "*" accepts any certificate, else the certificate's file or PEM text.
				X509Certificate2 expected = serverCert == "*" ? null : ServerCertificate(StringUtil.z(serverCert) ? new CertificateData(serverCert) : new CertificateData(StringUtil.Tr(serverCert)));
				request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => serverCert == "*" || Accepts(expected, certificate, errors);
			}
			if (!StringUtil.IsNullOrEmpty(serverCert) || !StringUtil.IsNullOrEmpty(config.GetSslClientCert()))
			{
				// A connection another setting opened (and checked) is not taken for this one.
				request.ConnectionGroupName = serverCert + "|" + config.GetSslClientCert();
			}
			if (!StringUtil.IsNullOrEmpty(config.GetSslClientCert()))
			{
				int storeType = StringUtil.Tk(config.GetSslClientCertType());
				if (storeType == -1)
				{
					throw new RSBException("", "The SSLClientCertType value '" + config.GetSslClientCertType() + "' is invalid.");
				}
				request.ClientCertificates.Add(ClientCertificate(new CertificateData(storeType, config.GetSslClientCert(), config.GetSslClientCertPassword(), config.GetSslClientCertSubject())));
			}
			foreach (System.Collections.DictionaryEntry header in config.GetHeaders())
			{
				request.Headers[(string)header.Key] = (string)header.Value;
			}
			if (body != null)
			{
				request.ContentType = StringUtil.IfEmpty(config.GetContentType(), "application/x-www-form-urlencoded");
				using (Stream output = request.GetRequestStream())
				{
					output.Write(body, 0, body.Length);
				}
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex) when (ex.Response is HttpWebResponse)
			{
				response = (HttpWebResponse)ex.Response;
			}
			using (response)
			{
				status = (int)response.StatusCode;
				responseHeaders = new HeaderMap();
				StorageArgs args = sink as StorageArgs;
				foreach (string name in response.Headers.AllKeys)
				{
					responseHeaders.D(name, response.Headers[name]);
					if (args != null)
					{
						args.OnHeader(name, response.Headers[name]);
					}
				}
				byte[] data;
				using (Stream input = response.GetResponseStream())
				using (MemoryStream copy = new MemoryStream())
				{
					input.CopyTo(copy);
					data = copy.ToArray();
				}
				if (status >= 400)
				{
					throw new RSBException(status.ToString(), status + " " + response.StatusDescription + ": " + Encoding.UTF8.GetString(data));
				}
				if (args != null)
				{
					args.Deliver(data);
				}
				return Encoding.UTF8.GetString(data);
			}
		}
	}
}
