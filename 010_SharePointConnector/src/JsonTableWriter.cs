/*
 * Flattens a JSON token stream into table rows and columns, adding generated id columns and
 * resolving column-name clashes. Setters choose the output mode (0 default, 1 flattened documents,
 * 2 relational), the table mode (1 for parent tables), the id column name, separator, prefix and
 * root name; Begin with an empty list clears ajw and enables row detection. ProcessToken escapes
 * backslashes and slashes in multi-character tokens, passes a new row path to akf when an object
 * opens inside an array, and after base processing adds parent-table columns and id columns. In
 * parent-table mode Buffer holds the current column prefix, grown by PushColumn and cut back by
 * RestoreBuffer at the row's closing brace. Exceptions are saved in field i and end further
 * handling.
 */
using System;
namespace SharePointConnector
{
	internal class JsonTableWriter : JsonTableWriterBase
	{
		private bool includeRoot = true;
		private string idColumn = "_id";
		private int tableMode = 0;
		private string separator = ":";
		/// <summary>
		/// Prepended to the id column in relational mode; SetFileName fills it from the file name
		/// only while it is still null or empty.
		/// </summary>
		private string prefix = null;
		private int outputMode = 0;
		private bool includeObjects = false;
		private bool includeObjectsWithValues = false;
		private bool includeArrays = false;
		private string rootName = "json";
		private bool started = false;
		private StringMap<string, string> keyMap = new StringMap<string, string>();
		private StringMap<string, string> columnMap = new StringMap<string, string>();
		private StringList<string> keys = new StringList<string>();
		private StringList<string> seenKeys = new StringList<string>();
		protected internal PathBuilder Buffer = new PathBuilder(1024);
		/// <summary>
		/// Holds Buffer lengths saved by PushColumn, so RestoreBuffer can cut Buffer back to its
		/// length before the last column.
		/// </summary>
		private IntStack lengthStack = new IntStack(64);
		private StringMap<string, string> pathMap = new StringMap<string, string>();
		private StringMap<string, string> arrayMap = new StringMap<string, string>();
		private bool hasEscapedText = false;
		public JsonTableWriter(RSSBus.RSBContext context) : base(context)
		{
		}
		public override void Begin(StringList<string> list)
		{
			base.Begin(list);
			if (list.QG() == 0)
			{
				ajw.Clear();
				started = true;
			}
			keyMap.Clear();
			// Parent-table mode survives Begin only in flattened-documents mode; any other output
			// mode resets it to 0 here.
			if (outputMode != 1)
			{
				tableMode = 0;
			}
		}
		public StringList<string> GetKeys()
		{
			if (keys == null)
			{
				keys = new StringList<string>();
			}
			// The key list is filled from keyMap only while it is empty, so keys added to keyMap
			// after the first fill are not picked up.
			if (keys.QG() == 0)
			{
				KeyEnumerator enumerator = keyMap.M();
				while (enumerator.mi())
				{
					keys.Add((string)enumerator.mB());
				}
			}
			return keys;
		}
		public StringMap<string, string> GetColumnMap()
		{
			return columnMap;
		}
		public StringList<string> GetSeenKeys()
		{
			return seenKeys;
		}
		public StringMap<string, string> GetArrayMap()
		{
			return arrayMap;
		}
		public bool HasEscapedText()
		{
			return hasEscapedText;
		}
		public void SetIncludeRoot(bool value)
		{
			includeRoot = value;
		}
		public void SetIdColumn(string value)
		{
			if (!StringUtil.IsNullOrEmpty(value))
			{
				idColumn = value;
			}
		}
		public void SetTableMode(string mode)
		{
			mode = mode.ToUpper();
			if (mode.Equals("PARENTTABLES"))
			{
				tableMode = 1;
			}
			else
			{
				tableMode = 0;
			}
		}
		public void SetSeparator(string value)
		{
			separator = value;
		}
		public void SetPrefix(string value)
		{
			prefix = value;
		}
		public void SetFileName(string fileName)
		{
			if (!StringUtil.IsNullOrEmpty(fileName) && StringUtil.IsNullOrEmpty(prefix))
			{
				string name = ConverterCore.e(fileName);
				// Keeps the part after the last slash; with no slash LastIndexOf gives -1, so
				// slicing starts at 0 and keeps the whole name.
				prefix = StringSlicer.P(name, name.LastIndexOf('/') + 1);
			}
		}
		public void SetOutputMode(string mode)
		{
			mode = mode.ToUpper();
			if (mode.Equals("RELATIONAL"))
			{
				outputMode = 2;
			}
			else if (mode.Equals("FLATTENEDDOCUMENTS"))
			{
				outputMode = 1;
			}
			else
			{
				outputMode = 0;
			}
		}
		public void SetArrayFlags(string flags)
		{
			includeObjects = false;
			includeObjectsWithValues = false;
			includeArrays = false;
			if (flags != null)
			{
				foreach (string flag in StringUtil.Split(flags.ToUpper(), ","))
				{
					if (flag.Equals("OBJECTS"))
					{
						includeObjects = true;
						includeObjectsWithValues = false;
					}
					else if (flag.Equals("OBJECTSWITHVALUES"))
					{
						includeObjectsWithValues = true;
						includeObjects = false;
					}
					else if (flag.Equals("ARRAYS"))
					{
						includeArrays = true;
					}
				}
			}
		}
		public void SetRootName(string name)
		{
			if (StringUtil.IsNullOrEmpty(name))
			{
				rootName = "json";
			}
			else
			{
				rootName = name;
			}
		}
		public override void HandleCommand(string text)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			try
			{
				// When x.m() returns 5 the current value is set to null instead of the text.
				if (((JsonItemParser)this).x.m() == 5)
				{
					akg = null;
				}
				else
				{
					akg = text;
				}
				if (!K.P())
				{
					Q.mA(text);
				}
			}
			catch (Exception ex)
			{
				((ConverterCore)this).i = ex;
			}
		}
		public override void ProcessToken(string token)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			try
			{
				// Single-character tokens such as "/" stay as they are; a longer token like a/b
				// becomes a~fs~b, and HasEscapedText then reports true.
				if (token.Length > 1)
				{
					if (token.IndexOf('\\') >= 0)
					{
						token = StringUtil.wI(token, "\\", "~bs~");
						hasEscapedText = true;
					}
					if (token.IndexOf('/') >= 0)
					{
						token = StringUtil.wI(token, "/", "~fs~");
						hasEscapedText = true;
					}
				}
				if (started && ajz == ConverterCore.p && token.Equals("json"))
				{
					akf.I("/json");
				}
				else if (started && token.Equals("{"))
				{
					int index = ((JsonItemParser)this).x.G() - 2;
					if (((JsonItemParser)this).x.k(index).Equals("["))
					{
						// In output mode 0 nothing happens here while akf.F() is true; otherwise
						// m() runs only while akf.F() is false, and then the current path is
						// passed to akf.I.
						if (!(outputMode == 0 && akf.F()))
						{
							if (!akf.F())
							{
								m();
							}
							string path = akj.ToString();
							akf.I(path);
							// ald.c and K.a run only while K.P() is false.
							if (!K.P())
							{
								ald.c(path);
								K.a();
							}
						}
					}
					else if (includeObjects || includeObjectsWithValues)
					{
						if (!(outputMode == 0 && akf.F()))
						{
							if (!akf.F())
							{
								m();
							}
							akf.I(akj.ToString());
						}
					}
				}
				base.ProcessToken(token);
				if (!akf.F())
				{
					return;
				}
				if (tableMode == 1)
				{
					// Parent-table columns are added only when the current path length equals the
					// length of akf.w().
					if (aku && K.P() && akj.b() == akf.w().Length)
					{
						string parent;
						if (((JsonItemParser)this).x.G() == 2)
						{
							// When x.G() returns 2 the parent name is rootName; otherwise it comes
							// from the current path through JsonHelper.F.
							parent = rootName;
						}
						else
						{
							parent = JsonHelper.F(akj.ToString(), separator, akk);
						}
						// The column is made unique against pathMap, with renames recorded in
						// arrayMap, then appended to Buffer, and the new Buffer text is mapped to
						// akf.w().
						string column = MakeUniqueKey(pathMap, arrayMap, parent + separator, separator);
						PushColumn(column);
						pathMap.Wu(Buffer.ToString(), akf.w());
					}
				}
				if (includeRoot && aku && akj.b() == akf.w().Length)
				{
					AddIdColumns();
				}
			}
			catch (Exception ex)
			{
				((ConverterCore)this).i = ex;
			}
		}
		public override void OnEndToken(string token)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			if (tableMode == 1)
			{
				if (akf.F() && K.P() && token.Equals("}") && akj.ToString().Equals(akf.w()))
				{
					RestoreBuffer();
				}
			}
			// deferred marks an empty end token that arrived while akf.F() was false; if akf.F()
			// is true after base.OnEndToken, the id columns are added then.
			bool deferred = false;
			if (includeRoot && StringUtil.IsNullOrEmpty(token))
			{
				try
				{
					if (akf.F())
					{
						if (akj.b() == akf.w().Length)
						{
							AddIdColumns();
						}
					}
					else
					{
						deferred = true;
					}
				}
				catch (Exception ex)
				{
					((ConverterCore)this).i = ex;
				}
			}
			base.OnEndToken(token);
			if (includeRoot && deferred && akf.F() && StringUtil.IsNullOrEmpty(token))
			{
				if (akj.b() == akf.w().Length)
				{
					try
					{
						AddIdColumns();
					}
					catch (Exception ex)
					{
						((ConverterCore)this).i = ex;
					}
				}
			}
		}
		protected internal override void EmitLeaf(string value)
		{
			// In parent-table mode leaves and pairs go to akf.i with the Buffer text as column
			// prefix instead of the base handling; leaves are dropped unless akf.F() and K.P() are
			// both true.
			if (tableMode == 1)
			{
				if (akf.F() && K.P())
				{
					akf.i(akj.ToString(), Buffer.ToString(), null, akg);
				}
			}
			else
			{
				base.EmitLeaf(value);
			}
		}
		protected internal override void EmitPair(string name, string value)
		{
			if (tableMode == 1)
			{
				akf.i(name, Buffer.ToString(), null, value);
			}
			else
			{
				base.EmitPair(name, value);
			}
		}
		private void AddIdColumns()
		{
			if (includeRoot)
			{
				AddIdColumn(akj.ToString());
			}
		}
		private void AddIdColumn(string path)
		{
			if (!includeRoot)
			{
				return;
			}
			if (outputMode == 2)
			{
				if (!StringUtil.IsNullOrEmpty(prefix))
				{
					// With prefix "orders" and idColumn "_id", relational mode writes both
					// orders_id and _id under the path and adds orders_id to seenKeys only once.
					string prefixedId = prefix + idColumn;
					if (!seenKeys.Contains(prefixedId))
					{
						seenKeys.Add(prefixedId);
					}
					akf.R(path + "/" + prefixedId, prefixedId, null);
				}
				akf.R(path + "/" + idColumn, idColumn, null);
				if (!keyMap.ContainsKey(idColumn))
				{
					// keyMap keeps the first path seen for each id column name.
					keyMap.Wu(idColumn, path);
				}
			}
			else if (outputMode == 1)
			{
				string key;
				if (tableMode == 1)
				{
					key = Buffer.ToString() + idColumn;
				}
				else
				{
					// Without parent tables the key is JsonHelper.F of the path, then the
					// separator, then idColumn, giving a suffix ":_id" with the defaults.
					key = JsonHelper.F(path, separator, akk) + separator + idColumn;
				}
				if (!keyMap.ContainsKey(key))
				{
					keyMap.Wu(key, path);
				}
				else if (akk && path.EndsWith(ConverterCore.W))
				{
					if (tableMode == 1)
					{
						key = Buffer.ToString() + idColumn;
					}
					else
					{
						key = JsonHelper.L(path, separator, akk, true) + separator + idColumn;
					}
					keyMap.Wu(key, path);
				}
				else
				{
					key = MakeUniqueKey(keyMap, columnMap, key, "_");
					keyMap.Wu(key, path);
				}
				akf.R(path + "/" + idColumn, key, null);
			}
		}
		protected internal string MakeUniqueKey(StringMap<string, string> map, StringMap<string, string> renamed, string key, string separatorText)
		{
			string candidate = key;
			// Loops while the candidate belongs to a path other than akf.w(). Each pass counts
			// separator hits after position 0 as depth ("a:_id" gives 1, ":_id" gives 0), moves
			// the existing entry to a longer name built from its own path cut by JsonHelper.q,
			// records the old and new names in renamed, and lengthens the candidate the same way
			// from the current path.
			while (map.ContainsKey(candidate) && !map.X(candidate).Equals(akf.w()))
			{
				int depth = 0;
				int position = candidate.IndexOf(separatorText);
				while (position > 0)
				{
					depth++;
					position = candidate.IndexOf(separatorText, position + 1);
				}
				string existing = map.X(candidate);
				string moved = JsonHelper.F(JsonHelper.q(existing, depth), separatorText, akk) + separatorText + candidate;
				map.c(candidate);
				map.Wu(moved, existing);
				renamed.Wu(candidate, moved);
				candidate = JsonHelper.F(JsonHelper.q(akj.ToString(), depth), separatorText, akk) + separatorText + candidate;
			}
			return candidate;
		}
		protected internal void PushColumn(string column)
		{
			// Saves Buffer's length before appending, so RestoreBuffer removes exactly this
			// column.
			lengthStack.n(Buffer.b());
			Buffer.mA(column);
		}
		protected internal void RestoreBuffer()
		{
			if (lengthStack.v() != 0)
			{
				Buffer.D(lengthStack.a());
			}
		}
	}
}
