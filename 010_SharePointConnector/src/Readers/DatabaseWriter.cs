namespace SharePointConnector
{
	/// <summary>
	/// Writes the rows of an XML answer to the context: X(columns, rowPath, ...) names the
	/// repeating element (a path of local names) and the values to take, "path@attribute" (or a
	/// path) to an output name; c(xml) pushes one row per element, with the values under it and
	/// those outside it (the same for every row); L() ends. X(bool) is kept.
	/// </summary>
	internal class DatabaseWriter : IRowWriter
	{
		private readonly RSSBus.RSBContext context;
		private SharePointConnector.HeaderMap columns = new SharePointConnector.HeaderMap();
		private string rowPath = "";
		private bool option;

		public DatabaseWriter(RSSBus.RSBContext arg0)
		{
			context = arg0;
		}

		/// <summary>The nodes of a path of local names ("/a/b/c") from the document.</summary>
		private static System.Collections.Generic.List<System.Xml.XmlNode> Select(System.Xml.XmlNode root, string path)
		{
			System.Collections.Generic.List<System.Xml.XmlNode> nodes = new System.Collections.Generic.List<System.Xml.XmlNode> { root };
			foreach (string step in path.Split('/'))
			{
				if (step.Length == 0)
				{
					continue;
				}
				System.Collections.Generic.List<System.Xml.XmlNode> next = new System.Collections.Generic.List<System.Xml.XmlNode>();
				foreach (System.Xml.XmlNode node in nodes)
				{
					foreach (System.Xml.XmlNode child in node.ChildNodes)
					{
						if (child is System.Xml.XmlElement && child.LocalName == step.Substring(step.IndexOf(':') + 1))
						{
							next.Add(child);
						}
					}
				}
				nodes = next;
			}
			return nodes;
		}

		/// <summary>The value of "path@attribute" or "path" (its text) under the node; null when absent.</summary>
		private static string Value(System.Xml.XmlNode node, string path)
		{
			int at = path.IndexOf('@');
			System.Collections.Generic.List<System.Xml.XmlNode> found = Select(node, at < 0 ? path : path.Substring(0, at));
			if (found.Count == 0)
			{
				return null;
			}
			if (at < 0)
			{
				return found[0].InnerText;
			}
			System.Xml.XmlAttribute attribute = found[0].Attributes[path.Substring(at + 1)];
			return attribute == null ? null : attribute.Value;
		}

		public SharePointConnector.StringMap<string, SharePointConnector.ArnPairList<string>> c()
		{
			throw new System.NotImplementedException("DatabaseWriter.c");
		}

		public void c(string arg0)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(arg0);
			foreach (System.Xml.XmlNode row in Select(document, rowPath))
			{
				foreach (System.Collections.DictionaryEntry column in columns)
				{
					string path = (string)column.Key;
					string value = path.StartsWith(rowPath + "@") || path.StartsWith(rowPath + "/") ? Value(row, path.Substring(rowPath.Length)) : Value(document, path);
					if (value != null)
					{
						context.SetOutput((string)column.Value, value);
					}
				}
				context.PushItem();
			}
		}

		public void dc(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dc");
		}

		public void dd(object arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dd");
		}

		public void dK(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dK");
		}

		public void dQ(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dQ");
		}

		public void ds(object arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.ds");
		}

		public void dV(int arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dV");
		}

		public void dX(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dX");
		}

		public void dY(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dY");
		}

		public SharePointConnector.StringList<RSSBus.RSBItem> F()
		{
			throw new System.NotImplementedException("DatabaseWriter.F");
		}

		public void F(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.F");
		}

		public void J(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.J");
		}

		public int k()
		{
			throw new System.NotImplementedException("DatabaseWriter.k");
		}

		public void L()
		{
			columns = new SharePointConnector.HeaderMap();
		}

		public static string M;

		public void n(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.n");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.O");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.s");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.w");
		}

		public void X(bool arg0)
		{
			option = arg0;
		}

		public void X(SharePointConnector.HeaderMap arg0, string arg1, bool arg2)
		{
			columns = arg0;
			rowPath = arg1;
		}

		public void y(SharePointConnector.HeaderMap arg0, SharePointConnector.StringList<string> arg1, bool arg2)
		{
			throw new System.NotImplementedException("DatabaseWriter.y");
		}

		public void z(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.z");
		}
		public void K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("DatabaseWriter.K");
		}

		public void N()
		{
			throw new System.NotImplementedException("DatabaseWriter.N");
		}
	}
}
