using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace SharePointConnector
{
	/// <summary>
	/// The document-library client of the SharePoint SOAP services: the site
	/// (ox), the sign-in (oj user, n password, a auth scheme: 0 none, 1 basic...), the library (c,
	/// SetLibrary), and the calls: upload (content from oK stream or l local file, then ot target
	/// path, or n(name, comment)) through Copy CopyIntoItems; a library item by path (ol, read
	/// back with oW), a folder (oi) through Lists UpdateListItems; the versions of a file
	/// (ListVersions, GetVersion*) through Versions GetVersions. Yp reads ("Name") or sets
	/// ("Name=Value") a setting; "TransferredData" is the last response. The firewall, proxy and
	/// certificate settings are kept. A failed call throws a CryptoException with the server's
	/// message.
	/// </summary>
	internal class DocumentClient
	{
		private const string SoapNs = "http://schemas.microsoft.com/sharepoint/soap/";

		private readonly object owner;
		private readonly Dictionary<string, string> config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string siteUrl = "";
		private string user;
		private string password;
		private int authScheme;
		private int timeout = 60;
		private string library = "";
		private byte[] content;
		private string response = "";
		private readonly List<XmlElement> versions = new List<XmlElement>();

		public DocumentClient(object arg0)
		{
			owner = arg0;
		}

		/// <summary>Resets the proxy settings.</summary>
		public void a()
		{
			config.Remove("ProxyServer");
			config.Remove("ProxyPort");
		}

		/// <summary>The auth scheme: 0 none, 1 basic, 2 digest, 3 NTLM, 4 negotiate, 5 SharePoint online, 7 SSO.</summary>
		public void a(int arg0)
		{
			authScheme = arg0;
		}

		/// <summary>The document library the calls work on.</summary>
		public void c(object arg0)
		{
			library = Convert.ToString(arg0) ?? "";
		}

		public string GetVersionComments(int arg0)
		{
			return Version(arg0, "comments");
		}

		public int GetVersionCount()
		{
			return versions.Count;
		}

		public string GetVersionCreatedBy(int arg0)
		{
			return Version(arg0, "createdBy");
		}

		public string GetVersionDate(int arg0)
		{
			return Version(arg0, "created");
		}

		public string GetVersionLabel(int arg0)
		{
			return Version(arg0, "version").TrimStart('@');
		}

		public object GetVersionSize(int arg0)
		{
			long size;
			return long.TryParse(Version(arg0, "size"), out size) ? size : 0L;
		}

		public string GetVersionUrl(int arg0)
		{
			return Version(arg0, "url");
		}

		private string Version(int index, string name)
		{
			return versions[index].GetAttribute(name);
		}

		/// <summary>The content of the next upload: the local file's bytes.</summary>
		public void l(string arg0)
		{
			content = File.ReadAllBytes(arg0);
		}

		/// <summary>Reads the versions of the file of the library (Versions GetVersions).</summary>
		public void ListVersions(string arg0)
		{
			Call("Versions", "GetVersions", Param("fileName", ItemUrl(arg0)));
			versions.Clear();
			foreach (XmlNode node in Select("//*[local-name()='result']"))
			{
				versions.Add((XmlElement)node);
			}
		}

		/// <summary>The password.</summary>
		public void n(string arg0)
		{
			password = arg0;
		}

		/// <summary>Uploads the content (l) to the library under the name; the comment is the check-in comment.</summary>
		public void n(string arg0, string arg1)
		{
			Upload(arg0);
		}

		/// <summary>Adds a folder to the library (Lists UpdateListItems, a New folder item).</summary>
		public void oi(string arg0)
		{
			Call("Lists", "UpdateListItems", Param("listName", library) + "<updates><Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"New\"><Field Name=\"ID\">New</Field><Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">" + SecurityElement.Escape(arg0) + "</Field></Method></Batch></updates>");
			XmlNode code = SelectOne("//*[local-name()='ErrorCode']");
			if (code != null && code.InnerText != "0x00000000")
			{
				XmlNode text = SelectOne("//*[local-name()='ErrorText']");
				throw new CryptoException(500, text == null ? code.InnerText : text.InnerText);
			}
		}

		/// <summary>The user.</summary>
		public void oj(string arg0)
		{
			user = arg0;
		}

		/// <summary>The content of the next upload: the stream's bytes.</summary>
		public void oK(object arg0)
		{
			using (MemoryStream copy = new MemoryStream())
			{
				((Stream)arg0).CopyTo(copy);
				content = copy.ToArray();
			}
		}

		/// <summary>Reads the library item at the path (Lists GetListItems by FileRef); oW reads the answer.</summary>
		public void ol(object arg0)
		{
			string path = new Uri(ItemUrl(Convert.ToString(arg0))).AbsolutePath;
			Call("Lists", "GetListItems", Param("listName", library) + "<query><Query><Where><Eq><FieldRef Name=\"FileRef\" /><Value Type=\"Text\">" + SecurityElement.Escape(path) + "</Value></Eq></Where></Query></query><queryOptions><QueryOptions><ViewAttributes Scope=\"RecursiveAll\" /></QueryOptions></queryOptions>");
		}

		/// <summary>The timeout in seconds.</summary>
		public void om(int arg0)
		{
			timeout = arg0;
		}

		public void oo(string arg0)
		{
			config["ProxyServer"] = arg0;
		}

		/// <summary>Uploads the content (oK or l) to the library under the path.</summary>
		public void ot(object arg0)
		{
			Upload(Convert.ToString(arg0));
		}

		public void oU(int arg0)
		{
			config["ProxyPort"] = arg0.ToString();
		}

		/// <summary>The value the XPath (soap:, rs:, z: prefixes) selects in the last response, or "".</summary>
		public string oW(string arg0)
		{
			XmlDocument document = Response();
			XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
			names.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
			names.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
			names.AddNamespace("z", "#RowsetSchema");
			string xpath = arg0.Replace("/GetListItemsResponse/GetListItemsResult/listitems/", "/sp:GetListItemsResponse/sp:GetListItemsResult/sp:listitems/");
			names.AddNamespace("sp", SoapNs);
			XmlNode node = document.SelectSingleNode(xpath, names);
			return node == null ? "" : node.Value ?? node.InnerText;
		}

		/// <summary>The site URL.</summary>
		public void ox(object arg0)
		{
			siteUrl = Convert.ToString(arg0) ?? "";
		}

		public void SetLibrary(string arg0)
		{
			c(arg0);
		}

		/// <summary>The auth scheme.</summary>
		public int U()
		{
			return authScheme;
		}

		/// <summary>The client certificate: its type, store or file, password and subject.</summary>
		public void xE(int arg0, string arg1, string arg2, string arg3)
		{
			config["SSLClientCert"] = arg1;
		}

		public void YA(int arg0)
		{
			config["FirewallType"] = arg0.ToString();
		}

		public void YC(int arg0)
		{
			config["FirewallPort"] = arg0.ToString();
		}

		public void Yf(int arg0)
		{
			config["ProxySSL"] = arg0.ToString();
		}

		/// <summary>Resets the firewall settings.</summary>
		public void Yi()
		{
			config.Remove("FirewallServer");
			config.Remove("FirewallPort");
		}

		/// <summary>Whether the proxy is detected from the system.</summary>
		public void Yi(bool arg0)
		{
			config["ProxyAutoDetect"] = arg0.ToString();
		}

		public void Yj(string arg0)
		{
			config["FirewallPassword"] = arg0;
		}

		public void Ym(string arg0)
		{
			config["ProxyUser"] = arg0;
		}

		public void YN(string arg0)
		{
			config["ProxyPassword"] = arg0;
		}

		/// <summary>Sets "Name=Value", or reads "Name" ("TransferredData" is the last response).</summary>
		public string Yp(string arg0)
		{
			int mark = arg0.IndexOf('=');
			if (mark > 0)
			{
				config[arg0.Substring(0, mark).Trim()] = arg0.Substring(mark + 1);
				return "";
			}
			if (arg0.Equals("TransferredData", StringComparison.OrdinalIgnoreCase))
			{
				return response;
			}
			string value;
			return config.TryGetValue(arg0, out value) ? value : "";
		}

		public void YQ(string arg0)
		{
			config["FirewallUser"] = arg0;
		}

		public void YW(string arg0)
		{
			config["FirewallServer"] = arg0;
		}

		public void z(int arg0)
		{
			config["ProxyAuthScheme"] = arg0.ToString();
		}

		/// <summary>The URL of a path: a full URL as given, else under the library of the site.</summary>
		private string ItemUrl(string path)
		{
			if (path.Contains("://"))
			{
				return path;
			}
			string site = siteUrl.EndsWith("/") ? siteUrl : siteUrl + "/";
			if (path.StartsWith("/"))
			{
				return new Uri(new Uri(site), path).ToString();
			}
			return site + (library.Length == 0 ? "" : library.Trim('/') + "/") + path;
		}

		private void Upload(string path)
		{
			if (content == null)
			{
				throw new CryptoException(908, "The local filename you provided is invalid.");
			}
			string target = ItemUrl(path);
			Call("Copy", "CopyIntoItems", Param("SourceUrl", target) + "<DestinationUrls><string>" + SecurityElement.Escape(target) + "</string></DestinationUrls><Fields />" + Param("Stream", Convert.ToBase64String(content)));
			XmlElement result = SelectOne("//*[local-name()='CopyResult']") as XmlElement;
			if (result == null || result.GetAttribute("ErrorCode") != "Success")
			{
				throw new CryptoException(500, result == null ? "The document was not uploaded." : result.GetAttribute("ErrorMessage"));
			}
		}

		private static string Param(string name, string value)
		{
			return "<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">";
		}

		private XmlDocument Response()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(response);
			return document;
		}

		private XmlNodeList Select(string xpath)
		{
			return Response().SelectNodes(xpath);
		}

		private XmlNode SelectOne(string xpath)
		{
			return Response().SelectSingleNode(xpath);
		}

		/// <summary>Posts the method of the service with the parameters; the answer is kept as the response.</summary>
		private void Call(string service, string method, string parameters)
		{
			string site = siteUrl.EndsWith("/") ? siteUrl : siteUrl + "/";
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(site + "_vti_bin/" + service + ".asmx");
			request.Method = "POST";
			request.Timeout = timeout * 1000;
			request.ContentType = "text/xml; charset=utf-8";
			request.Headers["SOAPAction"] = SoapNs + method;
			if (authScheme == 1 && !string.IsNullOrEmpty(user))
			{
				request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			}
			else if (!string.IsNullOrEmpty(user))
			{
				request.Credentials = new NetworkCredential(user, password);
			}
			byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method + " xmlns=\"" + SoapNs + "\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>");
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}
			HttpWebResponse answer;
			try
			{
				answer = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				answer = ex.Response as HttpWebResponse;
				if (answer == null)
				{
					throw new CryptoException(301, ex.Message);
				}
			}
			using (answer)
			using (StreamReader reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
			{
				response = reader.ReadToEnd();
				if (answer.StatusCode != HttpStatusCode.OK)
				{
					XmlNode error = null;
					try
					{
						error = SelectOne("//*[local-name()='errorstring']") ?? SelectOne("//*[local-name()='faultstring']");
					}
					catch (XmlException)
					{
					}
					throw new CryptoException((int)answer.StatusCode, error == null ? answer.StatusDescription : error.InnerText);
				}
			}
		}
	}
}
