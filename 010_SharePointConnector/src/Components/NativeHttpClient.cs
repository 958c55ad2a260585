using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace SharePointConnector
{
	/// <summary>
	/// The Azure file-share client over the framework's HttpWebRequest: the account (w), its
	/// access key (s, signed as a SharedKey) or a SharedAccessSignature option, the share (r) and
	/// the Endpoint option (".core.windows.net"), the proxy (VG, iy), the firewall (tV, wB), the
	/// server certificate to accept (hT, or any with the AcceptAnyServerCert option) and the client
	/// certificate (EQ) are kept; a fetches a file and hands its bytes to
	/// the connection's record event, P lists a directory of the share into n (from the marker r
	/// gives). A server certificate that neither the framework nor these settings trust goes to the
	/// connection's certificate event. The members no job calls stay compile-level declarations.
	/// </summary>
	internal class NativeHttpClient : ICryptoEngine
	{
		private readonly HttpConnection connection;
		private string account, key, share, signature, endpoint = ".core.windows.net", marker;
		private int timeout = 60;
		private NativeProxySettings proxy;
		private readonly ProxyOptions proxyOptions = new ProxyOptions();
		private FirewallOptions firewall = new FirewallOptions();
		private bool acceptAnyServerCert;
		private X509Certificate2 serverCert, clientCert;
		private readonly ArrayList items = new ArrayList();

		public NativeHttpClient(SharePointConnector.HttpConnection arg0, object arg1)
		{
			connection = arg0;
		}

		/// <summary>GET of the share's path with the query; a failure's message carries the service's error.</summary>
		private byte[] Get(string path, string query)
		{
			string url = "https://" + account + ".file" + endpoint + "/" + share + "/" + Uri.EscapeUriString(path.TrimStart('/')) + "?" + query;
			url = StringUtil.IsNullOrEmpty(signature) ? url.TrimEnd('?') : url + (query.Length > 0 ? "&" : "") + signature.TrimStart('?');
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Timeout = timeout * 1000;
			IWebProxy through = HttpExecution.Proxy(firewall, proxy == null ? null : proxy.Host, proxy == null ? 0 : proxy.Port, proxyOptions.User, proxyOptions.Password);
			if (through != null)
			{
				request.Proxy = through;
			}
			if (clientCert != null)
			{
				request.ClientCertificates.Add(clientCert);
			}
			request.ServerCertificateValidationCallback = Validate;
			request.ConnectionGroupName = acceptAnyServerCert + "|" + (serverCert == null ? "" : serverCert.Thumbprint) + "|" + (clientCert == null ? "" : clientCert.Thumbprint);
			string date = DateTime.UtcNow.ToString("R");
			request.Headers["x-ms-date"] = date;
			request.Headers["x-ms-version"] = "2019-02-02";
			if (!StringUtil.IsNullOrEmpty(key))
			{
				// The SharedKey: the HMAC-SHA256, under the decoded key, of the GET's empty standard
				// headers, its x-ms headers and the account's resource with the sorted parameters.
				string toSign = "GET\n\n\n\n\n\n\n\n\n\n\n\nx-ms-date:" + date + "\nx-ms-version:2019-02-02\n/" + account + request.RequestUri.AbsolutePath;
				string[] parameters = query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
				Array.Sort(parameters, StringComparer.Ordinal);
				foreach (string parameter in parameters)
				{
					toSign += "\n" + parameter.Substring(0, parameter.IndexOf('=')) + ":" + Uri.UnescapeDataString(parameter.Substring(parameter.IndexOf('=') + 1));
				}
				using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(key)))
				{
					request.Headers["Authorization"] = "SharedKey " + account + ":" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign)));
				}
			}
			try
			{
				using (WebResponse response = request.GetResponse())
				using (MemoryStream data = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(data);
					return data.ToArray();
				}
			}
			catch (WebException ex) when (ex.Response != null)
			{
				using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
				{
					throw new CryptoException(ex.Message + " " + reader.ReadToEnd());
				}
			}
		}

		private bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			if (acceptAnyServerCert || HttpExecution.Accepts(serverCert, certificate, errors))
			{
				return true;
			}
			bool[] accept = { false };
			connection.OnRawData(certificate.GetRawCertData(), certificate.Subject, certificate.Issuer, errors.ToString(), accept);
			return accept[0];
		}

		public void a(string arg0)
		{
			byte[] data = Get(arg0, "");
			connection.OnRecord(0, 0, data.Length, data);
		}

		public void Dispose()
		{
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			clientCert = HttpExecution.ClientCertificate(arg0);
		}

		public void Gj()
		{
		}

		public void GZ(int arg0)
		{
			timeout = arg0;
		}

		public void hT(SharePointConnector.CertificateData arg0)
		{
			serverCert = HttpExecution.ServerCertificate(arg0);
		}

		/// <summary>The proxy's sign-in (sent to the proxy) and SSL options (kept, not sent).</summary>
		public ProxyOptions iy()
		{
			return proxyOptions;
		}

		/// <summary>The settings the client starts with (O, k, r(bool)): the framework's own defaults stand for them.</summary>
		public void k(string arg0)
		{
		}

		public System.Collections.ArrayList n()
		{
			return items;
		}

		public void O(int arg0)
		{
		}

		/// <summary>Lists the directory (an entry's type is 0 for a file, 1 for a directory).</summary>
		public void P(string arg0)
		{
			XmlDocument list = new XmlDocument();
			list.Load(new MemoryStream(Get(arg0, "restype=directory&comp=list" + (StringUtil.IsNullOrEmpty(marker) ? "" : "&marker=" + Uri.EscapeDataString(marker)))));
			items.Clear();
			foreach (XmlNode entry in list.SelectNodes("/EnumerationResults/Entries/*"))
			{
				items.Add(new ResponseItem(entry.SelectSingleNode("Name").InnerText, entry.Name == "File" ? 0 : 1));
			}
			XmlNode next = list.SelectSingleNode("/EnumerationResults/NextMarker");
			marker = next == null ? null : next.InnerText;
		}

		public string r()
		{
			return marker;
		}

		public void r(bool arg0)
		{
		}

		public void r(object arg0)
		{
			share = (string)arg0;
		}

		public void s(string arg0)
		{
			key = arg0;
		}

		public FirewallOptions tV()
		{
			return firewall;
		}

		/// <summary>The proxy the requests go through.</summary>
		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			proxy = arg0;
		}

		public void w(string arg0)
		{
			account = arg0;
		}

		/// <summary>The options: SharedAccessSignature, Endpoint and AcceptAnyServerCert=true are kept; the others change nothing here.</summary>
		string ICryptoEngine.w(string arg0)
		{
			if (StringUtil.EqualsIgnoreCase(arg0, "AcceptAnyServerCert=true"))
				acceptAnyServerCert = true;
			else if (arg0.StartsWith("SharedAccessSignature="))
				signature = arg0.Substring(22);
			else if (arg0.StartsWith("Endpoint="))
				endpoint = arg0.Substring(9);
			return "";
		}

		object ICryptoEngine.J()
		{
			throw new System.NotImplementedException("NativeHttpClient.J");
		}

		void ICryptoEngine.O()
		{
			throw new System.NotImplementedException("NativeHttpClient.O");
		}

		/// <summary>Starts the firewall settings anew (none).</summary>
		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			firewall = new FirewallOptions();
		}
	}
}
