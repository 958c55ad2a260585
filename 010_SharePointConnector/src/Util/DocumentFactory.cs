using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Loads the documents the readers split into rows (an HTTP(S) address, a store's document or a
	/// local file, XML or JSON; JSON is read as XML under a "json" element, so "$.a.b" and
	/// "/json/a/b" name the same node), and hands each repeat element to the callback as one row. Compile-level members for
	/// the XML handle calls follow.
	/// </summary>
	internal static class DocumentFactory
	{
		private const string Root = "doc";

		/// <summary>The response headers that each document's item asked to push (pushresponseheader).</summary>
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<XmlDocument, System.Collections.Generic.Dictionary<string, string>> pushedHeaders =
			new System.Runtime.CompilerServices.ConditionalWeakTable<XmlDocument, System.Collections.Generic.Dictionary<string, string>>();

		/// <summary>The document of the item's first URI; json selects the JSON reading.</summary>
		internal static XmlDocument Load(RSBContext context, RSBItem item, bool json)
		{
			string uri = item.GetAttr("uri", 0);
			if (StringUtil.IsNullOrEmpty(uri))
			{
				throw new RSBException("getData", "The URI must be set to the address or file of the document.");
			}
			System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
			string text = ReadText(context, item, uri, headers);
			XmlDocument document = Parse(item, text, json);
			pushedHeaders.Add(document, headers);
			// The files a folder or wildcard URI resolved to (several "uri" values) are read as one
			// table: each further document joins the first under the same root.
			for (int i = 1; i < item.GetAttrCount("uri"); i++)
			{
				XmlDocument next = Parse(item, ReadText(context, item, item.GetAttr("uri", i), new System.Collections.Generic.Dictionary<string, string>()), json);
				foreach (XmlNode node in next.DocumentElement.ChildNodes)
				{
					document.DocumentElement.AppendChild(document.ImportNode(node, true));
				}
			}
			return document;
		}

		private static XmlDocument Parse(RSBItem item, string text, bool json)
		{
			string format = StringUtil.IfEmpty(item.GetAttr("format"), "");
			if (text.Trim().Length == 0)
			{
				// An empty reply (a DELETE's 204 No Content) is a document without rows.
				text = json || format.Equals("JSON", StringComparison.OrdinalIgnoreCase) ? "null" : "<empty />";
			}
			if (json && StringUtil.EqualsIgnoreCase(item.GetAttr("jsonformat"), "LDJSON"))
			{
				// One document per line: read as the elements of one array at the root.
				List<string> lines = new List<string>();
				foreach (string line in text.Split('\n'))
				{
					if (line.Trim().Length > 0)
					{
						lines.Add(line.Trim());
					}
				}
				text = "[" + string.Join(",", lines.ToArray()) + "]";
			}
			if (json || format.Equals("JSON", StringComparison.OrdinalIgnoreCase) || (format.Length == 0 && text.TrimStart().StartsWith("{")) || (format.Length == 0 && text.TrimStart().StartsWith("[")))
			{
				return JsonConvert.DeserializeXmlNode("{\"json\":" + text + "}", Root);
			}
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement(Root);
			document.AppendChild(root);
			XmlDocument source = new XmlDocument();
			source.LoadXml(text);
			root.AppendChild(document.ImportNode(source.DocumentElement, true));
			return document;
		}

		private static string ReadText(RSBContext context, RSBItem item, string uri, System.Collections.Generic.Dictionary<string, string> headers)
		{
			if (uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				for (int i = 0; i < item.GetAttrCount("paramname"); i++)
				{
					uri += (uri.Contains("?") ? "&" : "?") + Uri.EscapeDataString(item.GetAttr("paramname", i)) + "=" + Uri.EscapeDataString(item.GetAttr("paramvalue", i) ?? "");
				}
				// The request is set up as the schema's sample is (HttpRequestConfig: headers,
				// authorization, proxy and firewall, certificates), with the item's method and data.
				HttpRequestConfig config = new HttpRequestConfig(item);
				config.SetUrl(uri);
				string token = item.GetAttr("oauthaccesstoken");
				if (!StringUtil.IsNullOrEmpty(token))
				{
					config.SetAuthentication("Bearer " + token);
				}
				HttpExecution execution = new HttpExecution(config);
				string method = StringUtil.IfEmpty(item.GetAttr("method"), "GET").ToUpper();
				string data = item.GetAttr("data");
				if (!StringUtil.IsNullOrEmpty(data) && method != "GET")
				{
					execution.v(data);
				}
				try
				{
					string text = execution.Send(method);
					for (int i = 0; i < item.GetAttrCount("pushresponseheader"); i++)
					{
						string header = item.GetAttr("pushresponseheader", i).ToLower();
						headers[header] = (string)execution.P()[header];
					}
					return text;
				}
				catch (WebException ex)
				{
					throw new RSBException("getData", "HTTP request to " + uri + " failed: " + ex.Message, ex);
				}
			}
			RSBItem storeItem = context.CreateItem();
			StringUtil.wK(item, storeItem, false);
			storeItem.SetAttr("URI", uri);
			ConnectionSettings settings = new ConnectionSettings(context, storeItem);
			if (ConnectionStringParser.IsRemoteStorage(settings.GetStorageType()))
			{
				// A store's document (ftp://, box://, ...) is read through its store into a temporary
				// file, as the text reader reads it.
				string temp = Path.GetTempFileName();
				settings.SetBuffer(new TempFileWriter(temp, false));
				IFileStore store = StorageFactory.GetInstance().Create(settings);
				store.Download(new RemoteFileInfo(settings.GetStorageType(), settings.GetRemotePath()));
				store.Close();
				string text = File.ReadAllText(temp);
				File.Delete(temp);
				return text;
			}
			string path = uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(uri).LocalPath : uri;
			if (!Path.IsPathRooted(path))
			{
				path = context.MapPath(path);
			}
			if (!File.Exists(path))
			{
				throw new RSBException("getData", "The file " + path + " does not exist.");
			}
			return File.ReadAllText(path);
		}

		/// <summary>A JSONPath ("$.a.b[*]") as the XPath of the loaded document ("/json/a/b").</summary>
		internal static string ToXPath(string path)
		{
			if (StringUtil.IsNullOrEmpty(path))
			{
				return path;
			}
			string p = path.Trim().Replace("[*]", "");
			if (p.StartsWith("$"))
			{
				p = "/json" + p.Substring(1).Replace('.', '/');
			}
			return p;
		}

		/// <summary>
		/// Hands each node at the innermost of the item's repeat elements (else of its xpath or
		/// jsonpath) to the callback
		/// as the context's output item, one column value per name: at the column's path (relative
		/// to the row, or absolute under it), else at the child of the column's name.
		/// </summary>
		internal static void PushRows(RSBContext context, RSBItem item, XmlDocument document, string[] names, string[] paths, RSBCallback callback)
		{
			int count = item.GetAttrCount("repeatelement");
			string[] repeats;
			if (count > 0)
			{
				repeats = new string[count];
				for (int i = 0; i < count; i++)
				{
					repeats[i] = item.GetAttr("repeatelement", i);
				}
			}
			else
			{
				repeats = StringUtil.wU(StringUtil.IfEmpty(item.GetAttr("xpath"), item.GetAttr("jsonpath")), true, ";");
			}
			bool json = document.DocumentElement.FirstChild != null && document.DocumentElement.FirstChild.Name == "json";
			// Values the paging maps out of the document (elementmappath# to elementmapname#, such
			// as the next page's token as rows@next) go on every row.
			int mapped = item.GetAttrCount("elementmappath");
			string[] mapNames = new string[mapped];
			string[] mapValues = new string[mapped];
			for (int i = 0; i < mapped; i++)
			{
				mapNames[i] = item.GetAttr("elementmapname", i);
				XmlNode node = document.SelectSingleNode("/" + Root + ToXPath(item.GetAttr("elementmappath", i)));
				mapValues[i] = node == null ? null : node.InnerText;
			}
			System.Collections.Generic.Dictionary<string, string> headers;
			pushedHeaders.TryGetValue(document, out headers);
			// Several repeat paths are one flattened document: a row per innermost element.
			string rowPath = ToXPath(Deepest(string.Join(";", repeats))).TrimEnd('/');
			foreach (XmlNode row in document.SelectNodes("/" + Root + rowPath))
			{
				for (int i = 0; i < names.Length; i++)
				{
					string value = ValueAt(row, rowPath, names[i], ToXPath(paths[i]), json);
					if (value != null)
					{
						context.SetOutput(names[i], value);
					}
				}
				if (headers != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<string, string> header in headers)
					{
						context.SetOutput("header:" + header.Key, header.Value);
					}
				}
				for (int i = 0; i < mapped; i++)
				{
					if (!StringUtil.IsNullOrEmpty(mapValues[i]))
					{
						context.SetOutput(mapNames[i], mapValues[i]);
					}
				}
				HttpAdoPager pager = context.GetObject("httpadopager") as HttpAdoPager;
				if (pager != null && pager.HasMorePages(context.GetOutputItem()))
				{
					pager.SetOutputOffset(context.GetOutputItem());
				}
				callback.FireItem(context.GetOutputItem());
			}
		}

		/// <summary>The deepest of ';'-joined repeat paths (flattened documents: a row per innermost element).</summary>
		private static string Deepest(string repeat)
		{
			string deepest = repeat;
			if (repeat.IndexOf(';') >= 0)
			{
				deepest = "";
				foreach (string part in repeat.Split(';'))
				{
					string path = ToXPath(part.Trim().StartsWith("$") || part.Trim().StartsWith("/") ? part.Trim() : "$." + part.Trim());
					if (path.Length > deepest.Length)
					{
						deepest = path;
					}
				}
			}
			return deepest;
		}

		private static string ValueAt(XmlNode row, string rowPath, string name, string path, bool json)
		{
			XmlNode node;
			if (StringUtil.IsNullOrEmpty(path))
			{
				node = row.SelectSingleNode(XmlConvert.EncodeLocalName(name));
			}
			else if (path.StartsWith(rowPath + "/", StringComparison.OrdinalIgnoreCase))
			{
				node = row.SelectSingleNode(path.Substring(rowPath.Length + 1));
			}
			else if (path.StartsWith("/"))
			{
				// A path above the row (a parent's field in flattened documents) is read from the
				// row's ancestor at the deepest step the two paths share.
				string[] rowSteps = rowPath.Split('/');
				string[] steps = path.Split('/');
				int shared = 0;
				while (shared < rowSteps.Length && shared < steps.Length - 1 && string.Equals(rowSteps[shared], steps[shared], StringComparison.OrdinalIgnoreCase))
				{
					shared++;
				}
				int target = shared - 1;
				if (target >= 1)
				{
					XmlNode ancestor = row;
					for (int k = rowSteps.Length - 1; k > target && ancestor != null; k--)
					{
						ancestor = ancestor.ParentNode;
					}
					node = ancestor == null ? null : ancestor.SelectSingleNode(string.Join("/", steps, shared, steps.Length - shared));
				}
				else
				{
					node = row.OwnerDocument.SelectSingleNode("/" + Root + path);
				}
			}
			else
			{
				node = row.SelectSingleNode(path);
			}
			if (node == null)
			{
				return null;
			}
			if (json && node.SelectSingleNode("*") != null)
			{
				return JsonConvert.SerializeXmlNode(node, Newtonsoft.Json.Formatting.None, true);
			}
			return node.InnerText;
		}
		public static void b(string arg0)
		{
			throw new System.NotImplementedException("DocumentFactory.b");
		}

		public static string F(SharePointConnector.DomDocument arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentFactory.F");
		}

		public static SharePointConnector.XmlHandle n(RSSBus.RSBContext arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentFactory.n");
		}

		public static SharePointConnector.DomDocument q(RSSBus.RSBContext arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentFactory.q");
		}

		public static void q(SharePointConnector.XmlHandle arg0, int arg1, SharePointConnector.ArnPairList<string> arg2, SharePointConnector.ArnPairList<string> arg3, SharePointConnector.ArnPairList<string> arg4)
		{
			throw new System.NotImplementedException("DocumentFactory.q");
		}

		public static string w(int arg0, string arg1, string arg2, RSSBus.RSBContext arg3)
		{
			throw new System.NotImplementedException("DocumentFactory.w");
		}
	}
}
