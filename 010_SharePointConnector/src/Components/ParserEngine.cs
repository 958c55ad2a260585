namespace SharePointConnector
{
	/// <summary>
	/// The document under XmlReaderWrapper: kA parses a text, kh moves to a path ("/a/b/", prefixes
	/// ignored, "[n]" the n-th child element), py gives the text there. ke, kq and ky keep options.
	/// </summary>
	internal class ParserEngine
	{
		/// <summary>
		/// Null until kA loads a text and again after Dispose, and kh and py both check for that
		/// null.
		/// </summary>
		private System.Xml.XmlDocument document;
		/// <summary>
		/// kA puts this on the root element and kh moves it. It is only ever replaced whole, never
		/// changed in place.
		/// </summary>
		private System.Xml.XmlNode cursor;
		/// <summary>
		/// Each setter stores its flag under its own method name, so a later call overrides an
		/// earlier one.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, bool> options = new System.Collections.Generic.Dictionary<string, bool>();

		/// <summary>
		/// Neither argument is kept, and the engine starts with no document, so py returns "" and
		/// kh does nothing until kA is called.
		/// </summary>
		public ParserEngine(SharePointConnector.XmlReaderWrapper arg0, object arg1)
		{
		}

		/// <summary>
		/// After this call py returns "" and kh does nothing, until kA loads another text.
		/// </summary>
		public void Dispose()
		{
			document = null;
			cursor = null;
		}

		public System.Collections.ArrayList ja()
		{
			throw new System.NotImplementedException("ParserEngine.ja");
		}

		public System.Collections.ArrayList jb()
		{
			throw new System.NotImplementedException("ParserEngine.jb");
		}

		public System.Collections.ArrayList jg()
		{
			throw new System.NotImplementedException("ParserEngine.jg");
		}

		public void jh()
		{
			throw new System.NotImplementedException("ParserEngine.jh");
		}

		public void jX()
		{
			throw new System.NotImplementedException("ParserEngine.jX");
		}

		public void kA(string arg0)
		{
			// The new document is assigned before LoadXml runs. If the text is malformed or empty,
			// LoadXml throws XmlException, leaving this empty document in place while cursor still
			// points into the previous one.
			document = new System.Xml.XmlDocument();
			document.LoadXml(arg0);
			// Starting at the root means py, called right after kA, returns the text of the whole
			// document.
			cursor = document.DocumentElement;
		}

		public void kD(bool arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kD");
		}

		public void ke(bool arg0)
		{
			options["ke"] = arg0;
		}

		public bool kf(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kf");
		}

		/// <summary>
		/// The walk always starts at the document node, not at cursor, so every path is absolute.
		/// In "/a/b/" the empty first and last steps are skipped, leaving "a" and then "b". An
		/// empty path or "/" puts cursor on the document node itself.
		/// </summary>
		public void kh(string arg0)
		{
			// Calling kh before kA is a silent no-op rather than an error.
			if (document == null)
			{
				return;
			}
			System.Xml.XmlNode node = document;
			foreach (string step in arg0.Split('/'))
			{
				if (step.Length == 0)
				{
					continue;
				}
				int wanted = 0;
				// "[2]" selects the second element child, counting from 1 across elements of any
				// name. "[0]" or a negative index never matches, so the path throws.
				bool byIndex = step.StartsWith("[") && int.TryParse(step.Trim('[', ']'), out wanted);
				// The part before the first ':' is dropped and the match is on LocalName, so
				// "soap:Body" matches any Body element whatever its namespace. A step without ':'
				// is kept whole, because IndexOf returns -1.
				string name = step.Substring(step.IndexOf(':') + 1);
				System.Xml.XmlNode next = null;
				int count = 0;
				// Only element children are counted or matched, and text and comment nodes are
				// skipped. The first match in document order wins, so a later sibling with the
				// same name can only be reached by index.
				foreach (System.Xml.XmlNode child in node.ChildNodes)
				{
					if (child is System.Xml.XmlElement && (byIndex ? ++count == wanted : child.LocalName == name))
					{
						next = child;
						break;
					}
				}
				// A missing step throws with the full path and code 201. Cursor is assigned only
				// after every step succeeds, so it keeps its old position when this throws.
				if (next == null)
				{
					throw new CryptoException(201, "XPath not found: " + arg0 + ".");
				}
				node = next;
			}
			cursor = node;
		}

		public string kl(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kl");
		}

		public void kN(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kN");
		}

		public void kq(bool arg0)
		{
			options["kq"] = arg0;
		}

		public void ky(bool arg0)
		{
			options["ky"] = arg0;
		}

		public string pa()
		{
			throw new System.NotImplementedException("ParserEngine.pa");
		}

		public string pg()
		{
			throw new System.NotImplementedException("ParserEngine.pg");
		}

		public string ph()
		{
			throw new System.NotImplementedException("ParserEngine.ph");
		}

		public string pl()
		{
			throw new System.NotImplementedException("ParserEngine.pl");
		}

		public string pn()
		{
			throw new System.NotImplementedException("ParserEngine.pn");
		}

		public string pU()
		{
			throw new System.NotImplementedException("ParserEngine.pU");
		}

		public string py()
		{
			// InnerText joins the text of all descendants. For example, <a><b>1</b><c>2</c></a>
			// gives "12".
			return cursor == null ? "" : cursor.InnerText;
		}

		public void U(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("ParserEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.w");
		}
	}
}
