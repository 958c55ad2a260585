using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace SharePointConnector
{
	/// <summary>
	/// The streaming JSON reader. Text handed in (IRowWriter.K, D) is tokenised with Newtonsoft's
	/// JsonTextReader into the reader's own events: ProcessToken for the root name "json", member
	/// names, "{" and "["; HandleCommand for a scalar's text (strings keep their quotes; the row values too after g(false));
	/// OnEndToken for "}", "]" and "" (the end of an element). The open tokens are on x, the
	/// element path ("/json/a/b") in akj. Rows open at the repeat element paths given to Begin
	/// (ajw) and are pushed as vector items when their element ends: to the sink (y) when one is
	/// bound, else to the context.
	/// </summary>
	internal class JsonItemParser : ConverterCore, IRowWriter
	{
		public static int DelimitedCollection;

		public ParserLatch K = new ParserLatch();

		public static int PushEachEntry = 1;

		public PathBuilder Q = new PathBuilder();

		public int T;

		public bool V;

		public HeaderMap X = new HeaderMap();

		public bool ajv;

		public StringList<string> ajw = new StringList<string>();

		public object ajz;

		public JsonRowCollector akf = new JsonRowCollector();

		public string akg;

		public PathBuilder akj = new PathBuilder();

		public bool akk;

		public RSSBus.RSBContext akt;

		public bool aku;

		public bool akv;

		public StringList<string> ald = new StringList<string>();

		public JsonTokenStack x = new JsonTokenStack();

		public IJsonOperation y;

		private readonly StringBuilder input = new StringBuilder();
		private readonly IntStack pathLengths = new IntStack(64);
		private bool lineDelimited;
		private bool stopped;
		private object resultVisitor;
		private string contentType;
		private bool useContentType = true;
		private string acceptContentType;
		private bool flagG = true;
		private bool flagN;
		private bool flagP;
		private bool flattenObjects = true;
		private bool pushRowsForNullRepeat = true;
		private int flattenArrays;
		private int flattenRowLimit;
		private int dropPrefixCount;
		private string qualifyColumns = "none";
		private string valuePath;
		private string pathValue;

		public virtual void Begin(StringList<string> list)
		{
			ajw = new StringList<string>();
			foreach (string path in list)
			{
				ajw.Add(NameUtilities.e(path));
			}
			x.Clear();
			akj.D(0);
			akf = new JsonRowCollector { Delimiter = akf.Delimiter };
			K.Reset();
			Q.D(0);
			ald.Clear();
			akg = null;
			stopped = false;
			input.Length = 0;
		}

		public virtual void OnText(string text) { }

		/// <summary>Opens a row at "{" (or a scalar array element) whose path is a repeat element.</summary>
		public virtual void ProcessToken(string token)
		{
			aku = token == "{";
			akv = token == "[";
			if (aku && !akf.F() && ajw.Contains(akj.ToString()))
			{
				akf.I(akj.ToString());
				if (!K.P())
				{
					ald.c(akj.ToString());
					K.a();
				}
			}
		}

		/// <summary>At the end of an element: its value goes into the open row, and a row whose element ends is pushed.</summary>
		public virtual void OnEndToken(string token)
		{
			if (token.Length != 0)
			{
				return;
			}
			if (x.m() > 1)
			{
				EmitValue(akg);
			}
			if (akf.F() && akj.ToString().Equals(akf.w()))
			{
				PushRow();
			}
			akg = null;
		}

		protected internal virtual void EmitLeaf(string value)
		{
			if (akf.F() && akg != null)
			{
				akf.D(akj.ToString(), akg);
			}
		}

		protected internal virtual void EmitValue(string value)
		{
			string path = akj.ToString();
			if (V && X.ContainsKey(path))
			{
				EmitPair((string)X.w(path), value);
			}
			else
			{
				EmitLeaf(value);
			}
		}

		protected internal virtual void EmitPair(string name, string value)
		{
			if (akf.F())
			{
				akf.R(akj.ToString(), name, value);
			}
		}

		/// <summary>A string's value is kept bare unless g(false) keeps its quotes (the readers that type columns by them).</summary>
		public virtual void HandleCommand(string text)
		{
			akg = x.m() == 5 ? null : flagG && x.m() == 2 ? JsonConvert.DeserializeObject<string>(text) : text;
			if (!K.P())
			{
				Q.mA(text);
			}
		}

		public JsonItemParser(RSSBus.RSBContext arg0)
		{
			akt = arg0;
		}

		/// <summary>Pushes the open row as a vector item (to the sink y when one is bound) and closes it.</summary>
		protected internal void PushRow()
		{
			RSSBus.RSBItem item = akt.GetOutputItem();
			item.UseVectorItem(true);
			item.SetKeyIndex(akf.a());
			item.SetValues(akf.l());
			akf.Close();
			if (y == null)
			{
				akt.PushItem();
			}
			else
			{
				// Emptied after, as a pushed row leaves it, so no value stays for the next row.
				y.xH(akt);
				item.ClearAttrs(null);
			}
		}

		/// <summary>Reads the text as JSON (one document, or one per line for LDJSON) and raises the events.</summary>
		private void Tokenize(string text)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				reader.SupportMultipleContent = lineDelimited;
				while (!stopped && i == null && reader.Read())
				{
					if (x.G() == 0)
					{
						Open("json", "/json");
					}
					switch (reader.TokenType)
					{
						case JsonToken.StartObject:
							Open("{", null);
							break;
						case JsonToken.StartArray:
							Open("[", null);
							break;
						case JsonToken.PropertyName:
							Open((string)reader.Value, "/" + (string)reader.Value);
							break;
						case JsonToken.EndObject:
						case JsonToken.EndArray:
							OnEndToken(x.Top());
							x.Pop();
							x.SetKind(1);
							EndElement();
							break;
						case JsonToken.Comment:
							break;
						default:
							Scalar(reader);
							EndElement();
							break;
					}
				}
			}
		}

		private void Open(string token, string segment)
		{
			x.Push(token);
			if (segment != null)
			{
				pathLengths.n(akj.b());
				akj.mA(segment);
			}
			ProcessToken(token);
		}

		private void Scalar(JsonTextReader reader)
		{
			string text;
			switch (reader.TokenType)
			{
				case JsonToken.String:
					x.SetKind(2);
					text = JsonConvert.ToString((string)reader.Value);
					break;
				case JsonToken.Integer:
				case JsonToken.Float:
					x.SetKind(3);
					text = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case JsonToken.Boolean:
					x.SetKind(4);
					text = (bool)reader.Value ? "true" : "false";
					break;
				default:
					x.SetKind(5);
					text = "null";
					break;
			}
			if (akj.ToString() == valuePath)
			{
				pathValue = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			HandleCommand(text);
			OnText(text);
			ResultChecker checker = resultVisitor as ResultChecker;
			if (checker != null)
			{
				checker.Offer(akj.ToString(), reader.Value == null ? null : Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// After a value: an element of an array ends with it; when it was a member's (or the
		/// root's), the named element ends too.
		/// </summary>
		private void EndElement()
		{
			string top = x.Top();
			if (top == "[")
			{
				OnEndToken("");
				x.SetKind(1);
				return;
			}
			if (x.G() == 0 || top == "{")
			{
				return;
			}
			OnEndToken("");
			x.Pop();
			akj.D(pathLengths.a());
			x.SetKind(1);
		}

		public void a(object arg0)
		{
			acceptContentType = arg0 as string;
		}

		/// <summary>Whether the parent columns are qualified (JsonTableWriter's setting).</summary>
		public void b(bool arg0)
		{
			akk = arg0;
		}

		public void b(object arg0)
		{
			y = arg0 as IJsonOperation;
		}

		public void D(string arg0)
		{
			Tokenize(arg0 ?? "");
		}

		void IRowWriter.K(char[] arg0, int arg1, int arg2)
		{
			input.Append(arg0, arg1, arg2);
		}

		public StringMap<string, string> f()
		{
			return akf.Paths();
		}

		public void F()
		{
			throw new System.NotImplementedException("JsonItemParser.F");
		}

		/// <summary>The path of the value v gives after parsing (a next page's marker).</summary>
		public void F(string arg0)
		{
			valuePath = arg0;
		}

		/// <summary>Whether string values are handed bare (true, the default) or with their quotes.</summary>
		public void g(bool arg0)
		{
			flagG = arg0;
		}

		public void h(string arg0)
		{
			lineDelimited = StringUtil.EqualsIgnoreCase(arg0, "LDJSON");
			ajz = lineDelimited ? ConverterCore.p : null;
		}

		public void J(int arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.J");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.k");
		}

		/// <summary>Starts a read whose rows are the elements at the path (none for "": every element is an event only).</summary>
		public void M(string arg0)
		{
			StringList<string> paths = new StringList<string>();
			if (!StringUtil.IsNullOrEmpty(arg0))
			{
				paths.Add(arg0);
			}
			Begin(paths);
		}

		public void n(bool arg0)
		{
			flagN = arg0;
		}

		public void O(int arg0)
		{
			dropPrefixCount = arg0;
		}

		public void P(SharePointConnector.HeaderMap arg0)
		{
			X = arg0;
			V = true;
		}

		/// <summary>Whether the reader keeps to the response's content type (BoxFileProvider turns it off).</summary>
		public void q(bool arg0)
		{
			useContentType = arg0;
		}

		public override void q(string arg0)
		{
			contentType = arg0;
		}

		public void s()
		{
			stopped = true;
		}

		public void s(int arg0)
		{
			flattenRowLimit = arg0;
		}

		public void t(char arg0)
		{
			akf.Delimiter = arg0;
		}

		public void U(string arg0)
		{
			qualifyColumns = arg0;
		}

		public string v()
		{
			return pathValue;
		}

		public void w(string arg0, string arg1)
		{
			throw new System.NotImplementedException("JsonItemParser.w");
		}

		public void WM(bool arg0)
		{
			pushRowsForNullRepeat = arg0;
		}

		public void WW(object arg0)
		{
			resultVisitor = arg0;
		}

		public void xC(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.xC");
		}

		public void xQ(SharePointConnector.HeaderMap arg0)
		{
			X = arg0;
			V = true;
		}

		public void N()
		{
			string text = input.ToString();
			input.Length = 0;
			Tokenize(text);
		}
		public void e(char[] arg0, int arg1, int arg2)
		{
			input.Append(arg0, arg1, arg2);
		}
		public void M(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.M");
		}
		public void D(bool arg0)
		{
			flattenObjects = arg0;
		}

		public void M(int arg0)
		{
			flattenArrays = arg0;
		}

		public void P(bool arg0)
		{
			flagP = arg0;
		}
	}
}
