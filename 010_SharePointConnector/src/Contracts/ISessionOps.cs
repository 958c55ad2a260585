using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace SharePointConnector
{
	/// <summary>
	/// The SOAP client under the SharePoint services (ListsService, PermissionsService): the site
	/// (a), user (D), password (b), auth level (g: 0 basic, 1 digest, 2 proprietary, 3 none, 4 NTLM,
	/// 5 negotiate, 7 online) and timeout (GZ). A call: P() starts, b(method, response) names the
	/// method (r(method, ns, response) in a sub-namespace) and gives the path of its result,
	/// P(name, value), F(name, xml) and g(name, bytes, length) add parameters, h(url) or q(url, ...)
	/// posts to E (the service URL); f tells it succeeded. The answer is read by a cursor: r(path)
	/// moves it ("/a/b/" or "/a/[n]" for the n-th child element, prefixes ignored), I(path) tests a
	/// path, r() counts the children, F() the attributes, F(i)/X(i) an attribute's name and value,
	/// F(name) one by name (n, q as number and boolean), c() the text, q() the XML, O() ends. w()
	/// reads ("Name") or sets ("Name=Value") a setting (ReadOption); "SOAPResponse" is the last
	/// answer, "IncludedFields" the fields a GetListItems asks for.
	/// </summary>
	internal abstract class ISessionOps : ResponseCursor, ICryptoEngine
	{
		/// <summary>
		/// The SOAPAction header and the body's xmlns are this plus the method name. r(method, ns,
		/// response) inserts a sub-namespace.
		/// </summary>
		private const string SoapNs = "http://schemas.microsoft.com/sharepoint/soap/";

		/// <summary>The service posted to (Lists, Permissions...); else the class's name without "Service".</summary>
		protected string service;
		private string siteUrl = "";
		private string user;
		private string password;
		private int level;
		/// <summary>
		/// Seconds. Post multiplies by 1000, so 60 gives a 60000 ms request timeout.
		/// </summary>
		private int timeout = 60;
		private string method;
		private string namespaceUri = SoapNs;
		private readonly StringBuilder parameters = new StringBuilder();
		/// <summary>
		/// Setting names match in any case, so "includedfields" reads the same entry as
		/// "IncludedFields".
		/// </summary>
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Stays "" until the first post. It keeps the raw body even when the call failed.
		/// </summary>
		private string response = "";
		private XmlDocument document;
		private XmlNode cursor;

		public virtual void OnError(int code, string message) { }

		/// <summary>The settings the service does not hold itself: kept by name, "SOAPResponse" the last answer.</summary>
		protected internal virtual string ReadOption(ClientOption option)
		{
			if (option.g("SOAPResponse"))
			{
				return response;
			}
			if (option.g())
			{
				string value;
				// A setting never written reads as "".
				return settings.TryGetValue(option.name, out value) ? value : "";
			}
			settings[option.name] = option.t();
			return "";
		}

		public override int F()
		{
			XmlElement element = cursor as XmlElement;
			// Returns 0 rather than throwing when the cursor is not on an element, for example
			// right after a post when it sits on the document.
			return element == null ? 0 : element.Attributes.Count;
		}

		/// <summary>
		/// The list is parsed again on every call: " Title, ,ID " gives [Title, ID], with blanks
		/// and empty entries dropped.
		/// </summary>
		private List<string> IncludedFields()
		{
			string value;
			List<string> fields = new List<string>();
			if (settings.TryGetValue("IncludedFields", out value) && value != null)
			{
				foreach (string field in value.Split(','))
				{
					if (field.Trim().Length > 0)
					{
						fields.Add(field.Trim());
					}
				}
			}
			return fields;
		}

		private XmlElement Current()
		{
			XmlElement element = cursor as XmlElement;
			if (element == null)
			{
				// Every attribute, text and child read goes through here. Reading with no element
				// selected throws code 201.
				throw new CryptoException(201, "No element is selected in the response.");
			}
			return element;
		}

		/// <summary>The node of a path from the document root; null when a step is missing.</summary>
		private XmlNode Find(string path)
		{
			// Without a parsed answer (no post yet, or a body that was not XML), every path is
			// missing.
			XmlNode node = document;
			if (node == null)
			{
				return null;
			}
			foreach (string step in path.Split('/'))
			{
				// Empty steps are skipped, so "/a//b/" finds the same node as "a/b".
				if (step.Length == 0)
				{
					continue;
				}
				XmlNode next = null;
				int wanted = 0;
				int count = 0;
				// "[n]" counts element children from 1: "[1]" is the first and "[0]" matches
				// nothing. A bracket step that is not numeric is taken as a name.
				bool byIndex = step.StartsWith("[") && step.EndsWith("]") && int.TryParse(step.Substring(1, step.Length - 2), out wanted);
				// Only the local name is compared and the prefix is dropped: "soap:Body" matches
				// Body in any namespace. With no colon, IndexOf gives -1 and the whole step is
				// kept.
				string name = step.Substring(step.IndexOf(':') + 1);
				foreach (XmlNode child in node.ChildNodes)
				{
					if (!(child is XmlElement))
					{
						continue;
					}
					// The first matching sibling wins. Later siblings of the same name are
					// reachable only by index.
					if (byIndex ? ++count == wanted : child.LocalName == name)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				node = next;
			}
			return node;
		}

		/// <summary>Posts the call built so far to the URL; a fault throws with the server's message.</summary>
		private void Post(string url)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.Timeout = timeout * 1000;
			request.ContentType = "text/xml; charset=utf-8";
			// Unquoted, for example ".../soap/GetListItems". b or r must have set method and
			// namespaceUri before the post.
			request.Headers["SOAPAction"] = namespaceUri + method;
			string value;
			if (settings.TryGetValue("UserAgent", out value) && !string.IsNullOrEmpty(value))
			{
				request.UserAgent = value;
			}
			// An explicit Authorization setting overrides every credential derived from the auth
			// level.
			if (settings.TryGetValue("Authorization", out value) && !string.IsNullOrEmpty(value))
			{
				request.Headers["Authorization"] = value;
			}
			else if (level == 0 && !string.IsNullOrEmpty(user))
			{
				// Level 0 sends Basic on the first request: user "u" and password "p" give "Basic
				// dTpw". A null password sends "u:".
				request.Headers["Authorization"] = "Basic " + System.Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			}
			else if (level != 3 && !string.IsNullOrEmpty(user))
			{
				// Level 3 sends no credentials. The other levels hand the user and password to the
				// framework's challenge handling.
				request.Credentials = new NetworkCredential(user, password);
			}
			// An HttpCookies entry, even an empty one, is found first, so SPOnlineSecurityCookies
			// is not consulted and no cookie is sent.
			if ((settings.TryGetValue("HttpCookies", out value) || settings.TryGetValue("SPOnlineSecurityCookies", out value)) && !string.IsNullOrEmpty(value))
			{
				request.Headers["Cookie"] = value;
			}
			// The method name and the parameters go in unescaped. Only P escapes its value, while
			// F and g insert theirs as given, in the order they were added.
			byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method + " xmlns=\"" + namespaceUri + "\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>");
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
				// An error status such as a 500 fault still carries a body, which is read below
				// for its message. Failures with no response (DNS, connection, timeout) throw code
				// 301.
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
				document = new XmlDocument();
				try
				{
					// A body that is not XML leaves document null. That counts as an error below
					// even with status 200.
					document.LoadXml(response);
				}
				catch (XmlException)
				{
					document = null;
				}
				// Every post moves the cursor back to the document root.
				cursor = document;
				if (answer.StatusCode != HttpStatusCode.OK || document == null)
				{
					// SharePoint's errorstring is preferred over the SOAP faultstring. Without
					// either, the HTTP status description is used.
					XmlNode error = document == null ? null : document.SelectSingleNode("//*[local-name()='errorstring']") ?? document.SelectSingleNode("//*[local-name()='faultstring']");
					string message = error == null ? answer.StatusDescription : error.InnerText;
					// OnError runs before the throw, with the HTTP status as the code.
					OnError((int)answer.StatusCode, message);
					throw new CryptoException((int)answer.StatusCode, message);
				}
			}
			// Set only once a 200 answer has parsed. P() clears it for the next call.
			f = true;
		}

		public ISessionOps()
		{
			B = E;
		}

		public ISessionOps(object arg0, object arg1)
		{
			B = E;
		}

		public void b(string arg0)
		{
			password = arg0;
		}

		public int e()
		{
			return level;
		}

		public void oo()
		{
			throw new System.NotImplementedException("ISessionOps.oo");
		}

		public void oW()
		{
			throw new System.NotImplementedException("ISessionOps.oW");
		}

		public void w(SharePointConnector.TextBuffer arg0, SharePointConnector.TextBuffer arg1)
		{
			string name = arg0.M();
			// "ows_My_x0020_Field" becomes "My Field": the prefix is stripped, then the encoded
			// characters are decoded.
			arg1.D(XmlConvert.DecodeName(name.StartsWith("ows_") ? name.Substring(4) : name));
		}

		public string X(int arg0)
		{
			return Current().Attributes[arg0].Value;
		}
		public void a(string arg0)
		{
			siteUrl = arg0 ?? "";
			E.text = siteUrl.TrimEnd('/') + "/_vti_bin/" + (service ?? GetType().Name.Replace("Service", "")) + ".asmx";
		}

		public void a(SharePointConnector.TextBuffer arg0, SharePointConnector.TextBuffer arg1)
		{
			// Only spaces are encoded: "My Field" becomes "My_x0020_Field", and other characters
			// pass unchanged.
			arg1.D(arg0.M().Replace(" ", "_x0020_"));
		}

		public dynamic B;

		public void D(string arg0)
		{
			user = arg0;
		}

		public void db(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.db");
		}

		public void Dispose()
		{
			// Only the parsed answer is dropped. Settings, credentials and the raw response string
			// stay.
			document = null;
			cursor = null;
		}

		public object dlv;

		public ResponseCursor E = new ResponseCursor();

		public void EL(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.EL");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("ISessionOps.EQ");
		}

		public string F(object arg0)
		{
			XmlElement element = Current();
			// An int reads the name at that index and throws if out of range. Anything else is an
			// attribute name, and an absent attribute gives "".
			return arg0 is int ? element.Attributes[(int)arg0].Name : element.GetAttribute(System.Convert.ToString(arg0));
		}

		public void F(string arg0, string arg1)
		{
			// The value is inserted unescaped, so it must already be a well-formed XML fragment.
			parameters.Append("<" + arg0 + ">" + arg1 + "</" + arg0 + ">");
		}

		public void g(int arg0)
		{
			level = arg0;
		}

		public void g(string arg0, object arg1, object arg2)
		{
			// Encodes only the first length bytes. A length beyond the array throws.
			parameters.Append("<" + arg0 + ">" + System.Convert.ToBase64String((byte[])arg1, 0, System.Convert.ToInt32(arg2)) + "</" + arg0 + ">");
		}

		public void GE()
		{
			// Clears the parameters but leaves the success flag as it was.
			parameters.Length = 0;
		}

		public void GZ()
		{
			throw new System.NotImplementedException("ISessionOps.GZ");
		}

		public void GZ(int arg0)
		{
			timeout = arg0;
		}

		public void h(object arg0)
		{
			Post(System.Convert.ToString(arg0));
		}

		public bool I(string arg0)
		{
			return Find(arg0) != null;
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("ISessionOps.iy");
		}

		public int M(string arg0, string arg1)
		{
			return string.Compare(arg0, arg1, System.StringComparison.OrdinalIgnoreCase);
		}

		public int n(string arg0)
		{
			int value;
			// A missing or non-numeric attribute reads as 0.
			return int.TryParse(Current().GetAttribute(arg0), out value) ? value : 0;
		}

		public void O(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.O");
		}

		public void OM(SharePointConnector.TextBuffer arg0, bool arg1)
		{
			arg0.t();
			// With no IncludedFields setting, nothing is appended after t().
			if (IncludedFields().Count > 0)
			{
				arg0.V("<ViewFields>");
				foreach (string field in IncludedFields())
				{
					arg0.V("<FieldRef Name=\"");
					arg0.VO(field);
					arg0.V("\" />");
				}
				arg0.V("</ViewFields>");
			}
		}

		public void P()
		{
			// The method and namespace stay until the next b or r names a new call.
			f = false;
			parameters.Length = 0;
		}

		public void P(string arg0, string arg1)
		{
			// Null is sent as an empty element. "a<b" is sent as "a&lt;b".
			parameters.Append("<" + arg0 + ">" + System.Security.SecurityElement.Escape(arg1 ?? "") + "</" + arg0 + ">");
		}

		public bool q(string arg0)
		{
			string value = Current().GetAttribute(arg0);
			// Only "1" or "true" in any case is true. A missing attribute is false.
			return value == "1" || value.Equals("true", System.StringComparison.OrdinalIgnoreCase);
		}

		public void q(object arg0, bool arg1)
		{
			Post(System.Convert.ToString(arg0));
		}

		public int r()
		{
			int count = 0;
			// Only element children are counted, so whitespace and text nodes do not shift the
			// count used with "[n]".
			foreach (XmlNode child in Current().ChildNodes)
			{
				if (child is XmlElement)
				{
					count++;
				}
			}
			return count;
		}

		public void r(string arg0)
		{
			XmlNode node = Find(arg0);
			if (node == null)
			{
				// A missing path throws code 201 and leaves the cursor where it was.
				throw new CryptoException(201, "XPath not found: " + arg0 + ".");
			}
			cursor = node;
		}

		public void r(string arg0, SharePointConnector.SoapFileContent arg1)
		{
			arg1.data = System.IO.File.ReadAllBytes(arg0);
		}

		public void r(string arg0, string arg1, SharePointConnector.TextBuffer arg2)
		{
			// b must come first because it resets the namespace to SoapNs. In the other order the
			// sub-namespace would be lost.
			b(arg0, arg2);
			namespaceUri = SoapNs + arg1;
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.s");
		}

		public void s(SharePointConnector.NativeStream arg0, SharePointConnector.SoapFileContent arg1)
		{
			throw new System.NotImplementedException("ISessionOps.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("ISessionOps.tV");
		}

		public object U()
		{
			throw new System.NotImplementedException("ISessionOps.U");
		}

		public void U(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.U");
		}

		public void Vd(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.Vd");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("ISessionOps.VG");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("ISessionOps.wB");
		}

		public string w(string arg0)
		{
			return ReadOption(new ClientOption(arg0 ?? ""));
		}
		public string WU(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.WU");
		}
		public object J()
		{
			throw new System.NotImplementedException("ISessionOps.J");
		}

		public void O()
		{
			cursor = document;
		}
		public void b(string arg0, SharePointConnector.TextBuffer arg1)
		{
			method = arg0;
			namespaceUri = SoapNs;
			// "GetListItems" gives
			// "/soap:Envelope/soap:Body/GetListItemsResponse/GetListItemsResult".
			arg1.D("/soap:Envelope/soap:Body/" + arg0 + "Response/" + arg0 + "Result");
		}

		public void e(string arg0, string arg1)
		{
			// Needs a parsed answer. Every batch Result under <method>Result is checked, and the
			// first ErrorCode other than "0x00000000" throws code 909 with its ErrorText, or with
			// the code when there is no text.
			foreach (XmlNode result in document.SelectNodes("//*[local-name()='" + arg0 + "Result']//*[local-name()='Result']"))
			{
				XmlNode code = result.SelectSingleNode("*[local-name()='ErrorCode']");
				if (code != null && code.InnerText != "0x00000000")
				{
					XmlNode message = result.SelectSingleNode("*[local-name()='ErrorText']");
					OnError(909, message == null ? code.InnerText : message.InnerText);
					throw new CryptoException(909, message == null ? code.InnerText : message.InnerText);
				}
			}
		}

		public string q()
		{
			return Current().OuterXml;
		}

		public bool X(string arg0, bool arg1)
		{
			// "ows_Title" matches an included "Title". A true flag makes the answer true
			// regardless of the list.
			string name = arg0.StartsWith("ows_") ? arg0.Substring(4) : arg0;
			return IncludedFields().Exists(field => field.Equals(name, System.StringComparison.OrdinalIgnoreCase)) || arg1;
		}
		public string c()
		{
			return Current().InnerText;
		}

		public object y()
		{
			throw new System.NotImplementedException("ISessionOps.y");
		}

		public int y(string arg0)
		{
			// Null counts as length 0.
			return arg0 == null ? 0 : arg0.Length;
		}
	}
}
