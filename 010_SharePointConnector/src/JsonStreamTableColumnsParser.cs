/*
 * Works out a table schema from a JSON response and collects the repeat-element paths that can
 * serve as tables. JsonStreamTableColumnsParser reads its options from the context, sets up either
 * a StreamColumnsParser (JSONROWS) or a JsonTableWriter, and runs the request. The parser then
 * calls back into the class once per row, and ScanRow builds the column list and feeds each first
 * value to a ColumnTypeDetector. After the request, PushSchema emits one schema item per column
 * with its key, reference, xPath and size attributes. JsonStreamTablesParser runs its request
 * through a JsonItemWriter, gathers each distinct repeatelement seen in row callbacks, and pushes
 * one item per path.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
	class JsonStreamTableColumnsParser : DataRequestBase, RSSBus.RSBOperation, IJsonOperation, IJsonEventSink
	{
		internal ColumnTypeDetector ColumnTypes;
		internal bool UseRowScan = true;
		internal char PathDelimiter = '.';
		internal int RowScanDepth = 0;
		internal StringList<string> ExcludedPaths = new StringList<string>();
		internal int DataModelKind = 0;
		internal int JsonFormatKind = 0;
		internal string ParentTableName = "";
		internal string KeyColumnName = "";
		internal string ColumnPrefixDelimiter = ":";
		internal HeaderMap ElementNameIndex = new HeaderMap();
		internal string[] ColumnNames = null;
		/// <summary>
		/// Runs parallel to ColumnNames: entry i is the item's key position where the value for
		/// ColumnNames[i] is read.
		/// </summary>
		internal int[] KeyIndexes = null;
		/// <summary>
		/// Holds the columns that had more than one value in some row, mapped to their position in
		/// ColumnNames; each is added only once.
		/// </summary>
		internal StringMap<string,int> ColumnIndexByName = new StringMap<string,int>();
		internal int RowCounter = 0;
		/// <summary>
		/// Keyed by the lower-cased alias, with the alias as first recorded as the value; a later
		/// alias with the same lower-case form overwrites it.
		/// </summary>
		internal StringMap<string,string> ColumnAliases = new StringMap<string,string>();
		/// <summary>
		/// Key count of the row the current ColumnNames was built from; ScanRow compares it with
		/// each new row.
		/// </summary>
		private int ScannedKeyCount = 0;

		public JsonStreamTableColumnsParser()
		{
			ParserConfig config = ParserConfig.U();
			config.E = true;
			ColumnTypes = new ColumnTypeDetector(config);
		}

		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			// An empty TypeDetectionScheme counts as "rowscan"; any other value, such as "none",
			// turns UseRowScan off, so ScanRow forces every column to string.
			String attr = StringUtil.IfEmpty(context.GetInput("TypeDetectionScheme"), "rowscan");
			this.UseRowScan = StringUtil.EqualsIgnoreCase(attr, "rowscan");
			// Compared after ToUpperInvariant, so "relational" maps to 2; any value other than the
			// three names throws before any request is made.
			String input = StringUtil.IfEmpty(context.GetInput("DataModel"), "DOCUMENT").ToUpperInvariant();
			if(input.Equals("DOCUMENT"))
			{
				this.DataModelKind = 0;
			}
			else
			{
				if(input.Equals("FLATTENEDDOCUMENTS"))
				{
					this.DataModelKind = 1;
				}
				else
				{
					if(input.Equals("RELATIONAL"))
					{
						this.DataModelKind = 2;
					}
					else
					{
						throw new RSBException("JSONStreamTableColumnsParser", "Invalid DataModel specified: " + input);
					}
				}
			}
			String input1 = StringUtil.IfEmpty(context.GetInput("JSONFormat"), "JSON").ToUpper();
			if(input1.Equals("JSON"))
			{
				this.JsonFormatKind = 0;
			}
			else
			{
				if(input1.Equals("JSONROWS"))
				{
					this.JsonFormatKind = 1;
				}
				else
				{
					if(input1.Equals("LDJSON"))
					{
						this.JsonFormatKind = 2;
					}
					else
					{
						throw new RSBException("JSONStreamTableColumnsParser", "Invalid JSONFormat specified: " + input1);
					}
				}
			}
			// Maps each result-code or error-message path to its own input name; only non-empty
			// inputs are added, and the map is used only on the JSONROWS branch.
			HeaderMap resultPaths = new HeaderMap();
			if(!(StringUtil.IsNullOrEmpty(context.GetInput("resultcodexpath"))))
			{
				resultPaths.D((Object)context.GetInput("resultcodexpath"), (Object)"resultcodexpath");
			}
			if(!(StringUtil.IsNullOrEmpty(context.GetInput("resultsuccesscode"))))
			{
				resultPaths.D((Object)context.GetInput("resultsuccesscode"), (Object)"resultsuccesscode");
			}
			if(!(StringUtil.IsNullOrEmpty(context.GetInput("errormsgxpath"))))
			{
				resultPaths.D((Object)context.GetInput("errormsgxpath"), (Object)"errormsgxpath");
			}
			// Defaults to 100 rows. A value of 0 or less removes the limit, because ScanRow checks
			// RowScanDepth > 0 before cancelling.
			this.RowScanDepth = StringUtil.ParseInt(context.GetInput("RowScanDepth"), 100);
			// Only the first character is used, so "::" yields ':'.
			this.PathDelimiter = StringUtil.IfEmpty(context.GetInput("pathdelimiter"), ".")[0];
			this.ParentTableName = context.GetInput("parenttablename");
			this.KeyColumnName = StringUtil.IfEmpty(context.GetInput("keycolumnname"), "_id");
			this.ColumnPrefixDelimiter = StringUtil.IfEmpty(context.GetInput("columnprefixdelimiter"), ":");
			// Set only when at least one repeatelement input exists; in the relational model it
			// decides whether the KeyColumnName column is emitted when no columns were found.
			bool flag = false;
			if(this.JsonFormatKind == 1)
			{
				// For JSONROWS the stream parser gets this instance as its event sink, and
				// excludecolumnpaths and repeat elements are not read. ExcludedPaths therefore
				// stays empty and ScanRow keeps every column.
				this.StreamParser = new StreamColumnsParser(context);
				((StreamColumnsParser)this.StreamParser).g((IJsonEventSink)(this));
				((StreamColumnsParser)this.StreamParser).q(resultPaths);
				((StreamColumnsParser)this.StreamParser).M(context.GetInput("columnspath"));
				((StreamColumnsParser)this.StreamParser).r(context.GetInput("columnnamepath"));
				((StreamColumnsParser)this.StreamParser).O(context.GetInput("rowvaluepath"));
				((StreamColumnsParser)this.StreamParser).h(context.GetInput("rowspath"));
				((StreamColumnsParser)this.StreamParser).t(StringUtil.IfEmpty(context.GetInput("qualifycolumns"), "none"));
				((StreamColumnsParser)this.StreamParser).z(StringUtil.ParseInt(context.GetInput("dropprefixcount"), 0));
				((StreamColumnsParser)this.StreamParser).SP(StringUtil.ParseInt(context.GetInput("flattenrowlimit"), 0));
				((StreamColumnsParser)this.StreamParser).P();
			}
			else
			{
				// The table writer receives the upper-cased DataModel string itself, not
				// DataModelKind, and reports rows back through IJsonOperation.
				this.Parser = new JsonTableWriter(context);
				this.Parser.b((IJsonOperation)(this));
				this.Parser.g(false);
				this.Parser.t(this.PathDelimiter);
				this.Parser.U(StringUtil.IfEmpty(context.GetInput("qualifycolumns"), "none"));
				this.Parser.O(StringUtil.ParseInt(context.GetInput("dropprefixcount"), 0));
				this.Parser.s(StringUtil.ParseInt(context.GetInput("flattenrowlimit"), 0));
				this.Parser.WM(StringUtil.ToBool(context.GetInput("pushrowsfornullrepeat"), (Boolean)true));
				((JsonTableWriter)this.Parser).b(false);
				((JsonTableWriter)this.Parser).SetOutputMode(input);
				((JsonTableWriter)this.Parser).SetIncludeRoot(StringUtil.ToBool(context.GetInput("pushkeycolumn"), (Boolean)true));
				((JsonTableWriter)this.Parser).SetIdColumn(this.KeyColumnName);
				((JsonTableWriter)this.Parser).SetTableMode(StringUtil.IfEmpty(context.GetInput("prefixcolumns"), "NONE"));
				((JsonTableWriter)this.Parser).SetSeparator(this.ColumnPrefixDelimiter);
				((JsonTableWriter)this.Parser).SetPrefix(this.ParentTableName);
				((JsonTableWriter)this.Parser).SetFileName(StringUtil.IfEmpty(context.GetInput("parenttablepath"), ""));
				((JsonTableWriter)this.Parser).M(StringUtil.ParseInt(context.GetInput("FlattenArrays"), 0));
				((JsonTableWriter)this.Parser).D(StringUtil.ToBool(context.GetInput("FlattenObjects"), true));
				((JsonTableWriter)this.Parser).SetArrayFlags(StringUtil.IfEmpty(context.GetInput("tableidentificationoptions"), ""));
				((JsonTableWriter)this.Parser).SetRootName(StringUtil.IfEmpty(context.GetInput("roottablename"), "json"));
				((JsonTableWriter)this.Parser).a(StringUtil.IfEmpty(context.GetInput("acceptcontenttype"), ""));
				if(this.JsonFormatKind == 2)
				{
					this.Parser.h("LDJSON");
				}
				StringList<string> elements = new StringList<string>();
				for(int i = 0 ; i < context.GetInputItem().GetAttrCount("repeatelement") ; i++)
				{
					flag = true;
					elements.Add(context.GetInput("repeatelement", i));
					// Only when pushrepeatelementname is on does a repeat element ending in
					// NameUtilities.W get an ElementNameIndex entry, keyed by its path, whose
					// value is the segment before the last one.
					if((StringUtil.ToBool(context.GetInput("pushrepeatelementname"), false)) && (StringUtil.IfEmpty(context.GetInput("repeatelement", i), "").EndsWith(NameUtilities.W)))
					{
						String elementPath = NameUtilities.e(context.GetInput("repeatelement", i));
						String[] segments = StringUtil.JA(elementPath, '/');
						this.ElementNameIndex.D((Object)elementPath, (Object)segments[segments.Length - 2]);
					}
				}
				for(int i = 0 ; i < context.GetInputItem().GetAttrCount("subrepeatelement") ; i++)
				{
					elements.Add(context.GetInput("subrepeatelement", i));
				}
				if(this.ElementNameIndex.D() > 0)
				{
					this.Parser.P(this.ElementNameIndex);
				}
				// Roots are gathered lazily, once, on the first exclude path. The order is the
				// repeat elements, or "/" when there are none, followed by the sub-repeat
				// elements, and the first root that prefixes an exclude path wins.
				StringList<string> rootElements = new StringList<string>();
				this.ExcludedPaths = new StringList<string>();
				for(int i = 0 ; i < context.GetInputItem().GetAttrCount("excludecolumnpaths") ; i++)
				{
					String excludePath = NameUtilities.e(context.GetInput("excludecolumnpaths", i));
					String relativePath = excludePath;
					// The count is 0 only before the first fill, because at least "/" or one
					// repeat element is always added.
					if(rootElements.QG() == 0)
					{
						for(int j = 0 ; j < context.GetInputItem().GetAttrCount("repeatelement") ; j++)
						{
							rootElements.Add(NameUtilities.e(context.GetInput("repeatelement", j)));
						}
						if(rootElements.QG() == 0)
						{
							rootElements.Add(NameUtilities.e("/"));
						}
						for(int j = 0 ; j < context.GetInputItem().GetAttrCount("subrepeatelement") ; j++)
						{
							rootElements.Add(NameUtilities.e(context.GetInput("subrepeatelement", j)));
						}
					}
					using (ItemEnumerator<string> items = rootElements.c())
					{
						while (items.MoveNext())
						{
							string element = items.Current;
							if(excludePath.StartsWith(element))
							{
								// An exclude path equal to its root would exclude the whole table,
								// so it becomes null and adds no pattern. A longer path is cut at
								// element.Length + 1, past the character that follows the root.
								if(excludePath.Length == element.Length)
								{
									relativePath = null;
								}
								else
								{
									relativePath = StringSlicer.P(excludePath, element.Length + 1);
								}
								break;
							}
						}
					}
					// A path under no root keeps its full form as relativePath.
					if(!(StringUtil.IsNullOrEmpty(relativePath)))
					{
						String pattern = DelimiterUtil.t(relativePath, this.PathDelimiter);
						if(pattern.EndsWith(NameUtilities.W))
						{
							pattern = pattern + ".";
						}
						pattern = StringUtil.wI(pattern, "*", "%");
						this.ExcludedPaths.Add(pattern);
					}
				}
				// Begin is called only after every option, the element-name index and the
				// exclusions are in place, and before the request runs.
				this.Parser.Begin(elements);
			}
			this.ExecuteRequest(context, context.GetInput("uri", 0));
			// Errors recorded during row callbacks reach the caller only here, after the request
			// has returned.
			if(this.PendingError != null)
			{
				throw this.PendingError;
			}
			// When JSONROWS delivered aliases but no row ever built ColumnNames, the alias values
			// become the columns in the map's enumeration order. Each one is registered with the
			// detector as "string".
			if(this.JsonFormatKind == 1 && this.ColumnNames == null && this.ColumnAliases.P() > 0)
			{
				this.ColumnNames = new string[ this.ColumnAliases.P() ];
				int ind = 0;
				KeyEnumerator tmp = this.ColumnAliases.M();
				while (tmp.mi())
				{
					String val = this.ColumnAliases.X((string)tmp.mB());
					this.ColumnNames[ind] = val;
					this.ColumnTypes.M(val, "string");
					ind ++;
				}
			}
			bool flag2 = StringUtil.ToBool(context.GetInput("pushkeycolumn"), (Boolean)true);
			// In the relational model, when no columns were found, the generated key columns are
			// emitted directly; PushSchema then emits nothing because ColumnNames is still null.
			if(this.JsonFormatKind != 1 && this.DataModelKind == 2 && this.ColumnNames == null && flag2)
			{
				if(flag)
				{
					context.SetOutput("@isschema", "true");
					context.SetOutput("TableName", context.GetInput("TableName"));
					context.SetOutput("Required", "false");
					context.SetOutput("IsReadOnly", "false");
					context.SetOutput("Description", "This is a generated column, no description is available.");
					context.SetOutput("IsKey", "true");
					context.SetOutput("ColumnName", this.KeyColumnName);
					context.SetOutput("DataTypeName", "string");
					context.PushItem();
				}
				// The parent key column name joins ParentTableName and KeyColumnName with no
				// separator, so "orders" and "_id" give "orders_id".
				if(!(StringUtil.IsNullOrEmpty(this.ParentTableName)))
				{
					context.SetOutput("@isschema", "true");
					context.SetOutput("TableName", context.GetInput("TableName"));
					context.SetOutput("Required", "false");
					context.SetOutput("IsReadOnly", "false");
					context.SetOutput("Description", "This is a generated column, no description is available.");
					context.SetOutput("IsKey", "true");
					context.SetOutput("ColumnName", this.ParentTableName + this.KeyColumnName);
					context.SetOutput("DataTypeName", "string");
					context.PushItem();
				}
			}
			this.PushSchema(context);
		}

		/// <summary>
		/// The explicit interface member only forwards, so the parser's row callback reaches
		/// ScanRow.
		/// </summary>
		void IJsonOperation.xH(RSBContext context) { OnRowStart(context); }

		public void OnRowStart(RSBContext context)
		{
			this.ScanRow(context);
		}

		/// <summary>
		/// Records the alias stored under StreamColumnsParser.w on the current output item; empty
		/// aliases are ignored.
		/// </summary>
		public void RecordColumnAlias(RSBContext context)
		{
			RSBItem rSBItem = context.GetOutputItem();
			string alias = rSBItem.GetAttr(StreamColumnsParser.w);
			if (!(StringUtil.IsNullOrEmpty(alias)))
			{
				this.ColumnAliases.Wu(alias.ToLower(), alias);
			}
		}
		/// <summary>
		/// Also scans the current output item; each call counts toward RowScanDepth.
		/// </summary>
		public void OnRowEnd(RSBContext context)
		{
			this.ScanRow(context);
		}

		private void ScanRow (RSBContext context)
		{
			this.RowCounter++;
			// With a depth of 100, the 101st call cancels, and that row and any later ones add
			// nothing.
			if(this.RowScanDepth > 0 && this.RowCounter > this.RowScanDepth)
			{
				this.Cancel();
			}
			else
			{
				RSBItem rSBItem = context.GetOutputItem();
				// Column names are rebuilt only when no list exists yet or the current row has
				// more keys than the row the list was built from, so a later wider row widens the
				// schema but a narrower row never shrinks it.
				if(this.ColumnNames == null || this.ScannedKeyCount < ((HeaderMap)rSBItem.GetKeyIndex()).D())
				{
					this.ScannedKeyCount = ((HeaderMap)rSBItem.GetKeyIndex()).D();
					// With exclusions, KeyIndexes holds each kept column's key position, because
					// dropped columns leave gaps. Without them, ColumnNames and KeyIndexes use the
					// key positions directly.
					if(this.ExcludedPaths.QG() > 0)
					{
						StringList<string> keptColumns = new StringList<string>();
						KeyEnumerator keys = StringUtil.TQ((HeaderMap)rSBItem.GetKeyIndex());
						while (keys.mi())
						{
							string column = (string)keys.mB();
							// The generated key column (ParentTableName + KeyColumnName) is tested
							// first and is never excluded by any pattern.
							bool isKeyColumn = StringSlicer.b(column, this.ParentTableName + this.KeyColumnName);
							using (ItemEnumerator<string> excludedItems = this.ExcludedPaths.c())
							{
								while (excludedItems.MoveNext())
								{
									string excluded = excludedItems.Current;
									if(isKeyColumn)
									{
										break;
									}
									// An exact match ignores case; otherwise the pattern is tested
									// again in dotted form.
									if(StringUtil.EqualsIgnoreCase(excluded, column))
									{
										column = null;
										break;
									}
									else
									{
										String prefix = excluded;
										if(!(prefix.EndsWith(".")))
										{
											prefix = prefix + ".";
										}
										if (StringUtil.Se(prefix, column))
										{
											column = null;
											break;
										}
									}
								}
							}
							if(column != null)
							{
								keptColumns.Add(column);
							}
						}
						this.ColumnNames = new string[ keptColumns.QG() ];
						this.KeyIndexes = new int[ keptColumns.QG() ];
						for(int i = 0 ; i < keptColumns.QG() ; i++)
						{
							// Aliases are looked up with the column name exactly as it stands in
							// the row.
							this.ColumnNames[i] = this.ColumnAliases.ContainsKey((object)(keptColumns.Cf(i))) ? (string)this.ColumnAliases.X(keptColumns.Cf(i)) : keptColumns.Cf(i);
							this.KeyIndexes[i] = (int)((HeaderMap)rSBItem.GetKeyIndex()).w(keptColumns.Cf(i));
						}
					}
					else
					{
						this.ColumnNames = new string[ ((HeaderMap)rSBItem.GetKeyIndex()).D() ];
						this.KeyIndexes = new int[ ((HeaderMap)rSBItem.GetKeyIndex()).D() ];
						KeyEnumerator keys = StringUtil.TQ((HeaderMap)rSBItem.GetKeyIndex());
						while (keys.mi())
						{
							String column = (String)keys.mB();
							int index = (int)((HeaderMap)rSBItem.GetKeyIndex()).w(column);
							this.ColumnNames[index] = this.ColumnAliases.ContainsKey((object)column) ? (string)this.ColumnAliases.X(column) : column;
							this.KeyIndexes[index] = index;
						}
					}
				}
				for(int i = 0 ; i < this.ColumnNames.Length ; i++)
				{
					// A column holding several values in one row is treated as string from then
					// on.
					if(rSBItem.GetAttrCount( this.KeyIndexes[i]) > 1)
					{
						if(!this.ColumnIndexByName.ContainsKey((object)(this.ColumnNames[i])))
						{
							this.ColumnIndexByName.Wu(this.ColumnNames[i], i);
						}
						this.ColumnTypes.O(this.ColumnNames[i], "string");
					}
					// Only the first value of each column is typed.
					String value = rSBItem.GetAttr(this.KeyIndexes[i], 0);
					bool quoted = false;
					// Surrounding double quotes are stripped only while the column is not yet
					// string, so a quoted value can be recognised as numeric. For example,
					// "\"42\"" becomes 42 with quoted set.
					if(!(StringUtil.IsNullOrEmpty(value)) && !(this.ColumnTypes.M(this.ColumnNames[i]).Equals("string")))
					{
						int length = value.Length;
						if(length > 0 && value[0] == '"' && value[length - 1] == '"')
						{
							value = StringSlicer.F(value, 1, length - 1);
							quoted = true;
						}
					}
					String type = this.ColumnTypes.M(this.ColumnNames[i], value);
					bool isNumeric = (type.Equals("integer") || type.Equals("long") || type.Equals("double") || type.Equals("boolean") || type.Equals("decimal"));
					// The column is forced back to string when row scanning is off, or when a
					// quoted value typed as integer, long, double, boolean or decimal. Tracing it:
					// an unquoted 42 typed integer is kept, "\"42\"" is forced to string, and
					// "\"abc\"" is left to the detector.
					if(!(this.UseRowScan && (!quoted || !isNumeric)))
					{
						this.ColumnTypes.O(this.ColumnNames[i], "string");
					}
				}
			}
		}
		/// <summary>
		/// Does nothing unless ScanRow or the alias fallback produced ColumnNames.
		/// </summary>
		private void PushSchema(RSBContext context)
		{
			if(this.ColumnNames != null)
			{
				// Sorting is on by default; sorttablecolumnsordinal is passed to the sort as its
				// second argument.
				if(StringUtil.ToBool(context.GetInput("sorttablecolumns"), (Boolean)true))
				{
					Boolean byOrdinal = StringUtil.ToBool(context.GetInput("sorttablecolumnsordinal"), (Boolean)false);
					this.ColumnNames = StringUtil.JI(this.ColumnNames, byOrdinal);
				}
				bool hasArrayMap = this.Parser != null && ((JsonTableWriter)this.Parser).GetArrayMap().P() > 0;
				bool hasColumnMap = this.Parser != null && ((JsonTableWriter)this.Parser).GetColumnMap().P() > 0;
				// The output item is cleared so that attributes left from row scanning do not leak
				// into the schema items.
				context.GetOutputItem().GetKeyIndex().Clear();
				context.GetOutputItem().GetValues().Clear();
				for(int i = 0 ; i < this.ColumnNames.Length ; i++)
				{
					context.GetOutputItem().UseVectorItem(true);
					String columnName = StringUtil.wI(this.ColumnNames[i], " ", "_");
					columnName = StringUtil.wI(columnName, "*", "" + (char)(this.PathDelimiter));
					context.SetOutput("@isschema", "true");
					context.SetOutput("TableName", context.GetInput("TableName"));
					context.SetOutput("Required", "false");
					context.SetOutput("IsReadOnly", "false");
					context.SetOutput("Description", "This is a generated column, no description is available.");
					bool isKey = false;
					string xPath = null;
					if(this.Parser != null)
					{
						if(hasArrayMap)
						{
							// With no ColumnPrefixDelimiter in the name, LastIndexOf returns -1,
							// so prefixEnd is 0 and an empty prefix is looked up.
							int prefixEnd = columnName.LastIndexOf(this.ColumnPrefixDelimiter) + 1;
							String prefix = StringSlicer.F(columnName, 0, prefixEnd);
							if(((JsonTableWriter)this.Parser).GetArrayMap().ContainsKey((object)(prefix)))
							{
								prefix = ((JsonTableWriter)this.Parser).GetArrayMap().X(prefix);
								columnName = prefix + StringSlicer.P(columnName, prefixEnd);
							}
						}
						// "[nameElement]" is 13 characters long, which is why 13 is removed from
						// the path before it is formatted.
						if(this.ElementNameIndex.D() > 0 && StringUtil.IfEmpty(this.Parser.f().X(this.ColumnNames[i]), "").EndsWith("[nameElement]"))
						{
							String path = this.Parser.f().X(this.ColumnNames[i]);
							xPath = this.FormatPath(StringSlicer.F(path, 0, path.Length - 13));
							context.SetOutput("other:pushElementName", "true");
						}
						else
						{
							xPath = this.FormatPath(this.Parser.f().X(this.ColumnNames[i]));
						}
						// Known keys come first. Otherwise the column map can rename the column
						// and mark it as a key; every other column gets IsKey false.
						if(((JsonTableWriter)this.Parser).GetKeys().Contains(this.ColumnNames[i]))
						{
							context.SetOutput("IsKey", "true");
							isKey = true;
						}
						else
						{
							if(hasColumnMap && ((JsonTableWriter)this.Parser).GetColumnMap().ContainsKey((object)(this.ColumnNames[i])))
							{
								columnName = (string)((JsonTableWriter)this.Parser).GetColumnMap().X(this.ColumnNames[i]);
								context.SetOutput("IsKey", "true");
								isKey = true;
							}
							else
							{
								context.SetOutput("IsKey", "false");
							}
						}
						// Without a parent table, the referenced table is the column name minus
						// KeyColumnName's length: "orders_id" with "_id" gives "[orders].[_id]".
						// Columns found here become keys and are typed string, even though IsKey
						// is not set.
						if(((JsonTableWriter)this.Parser).GetSeenKeys().Contains(this.ColumnNames[i]))
						{
							if(!(StringUtil.IsNullOrEmpty(this.ParentTableName)))
							{
								context.SetOutput("References", this.FormatReference(this.ParentTableName, this.KeyColumnName));
							}
							else
							{
								context.SetOutput("References", this.FormatReference(this.ColumnNames[i].Substring(0, this.ColumnNames[i].Length - this.KeyColumnName.Length), this.KeyColumnName));
							}
							isKey = true;
						}
					}
					else
					{
						// On the stream path the column name serves as the xPath; with neither
						// parser set, xPath stays null.
						if(this.StreamParser != null)
						{
							xPath = this.ColumnNames[i];
						}
					}
					context.SetOutput("other:xPath", xPath);
					// In the column name, both the ~bs~ and the ~fs~ marker are handled with the
					// path delimiter, while FormatPath pairs them with a backslash and a slash.
					if(this.Parser != null && ((JsonTableWriter)this.Parser).HasEscapedText())
					{
						if(columnName.IndexOf("~bs~") >= 0)
						{
							columnName = (string)(StringUtil.wI(columnName, "~bs~", "" + (char)(this.PathDelimiter)));
						}
						if(columnName.IndexOf("~fs~") >= 0)
						{
							columnName = (string)(StringUtil.wI(columnName, "~fs~", "" + (char)(this.PathDelimiter)));
						}
					}
					context.SetOutput("ColumnName", columnName);
					// Keys are always typed string, regardless of what the detector saw.
					String dataType = isKey ? "string" : this.ColumnTypes.M(this.ColumnNames[i]);
					String sizeAttr = "NumericPrecision";
					// Size attribute per type: currency is reported as decimal and gets no size,
					// as does decimal. Strings get ColumnSize; boolean, date and datetime get
					// none; other types, such as integer, get NumericPrecision.
					if(dataType.Equals("currency"))
					{
						dataType = "decimal";
					}
					if(dataType.Equals("decimal"))
					{
						sizeAttr = null;
					}
					context.SetOutput("DataTypeName", dataType);
					if(dataType.Equals("string"))
					{
						sizeAttr = "ColumnSize";
					}
					else
					{
						if(dataType.Equals("boolean") || dataType.Equals("date") || dataType.Equals("datetime"))
						{
							sizeAttr = null;
						}
					}
					if(sizeAttr != null)
					{
						context.SetOutput(sizeAttr, "" + this.ColumnTypes.U(this.ColumnNames[i]));
					}
					context.PushItem();
				}
				// The extra read-only resource URI column is added only after all detected
				// columns, and only when ColumnNames exists.
				if(StringUtil.ToBool(context.GetInput("includeresourcecolumns"), false))
				{
					context.GetOutputItem().UseVectorItem(true);
					context.GetOutputItem().ClearAttrs("*");
					context.SetOutput("@isschema", "true");
					context.SetOutput("ColumnName", ResourceUriColumn);
					context.SetOutput("TableName", context.GetInput("TableName"));
					context.SetOutput("Required", "false");
					context.SetOutput("IsReadOnly", "true");
					context.SetOutput("Description", "The URI of the XML Resource.");
					context.PushItem();
				}
			}
		}
		public static string ResourceUriColumn = "_ResourceURI";
		/// <summary>
		/// Wraps both parts in brackets, giving "[table].[column]".
		/// </summary>
		private string FormatReference(String table, String column) {
			return "[" + (string)(table) + "].[" + (string)(column) + "]";
		}
		private string FormatPath(String path) {
			// The path goes out unchanged only when it has no '.', a table writer is present, and
			// that writer has no escaped text.
			bool needsBrackets = path.IndexOf('.') >= 0 || this.Parser == null || ((JsonTableWriter)this.Parser).HasEscapedText();
			if(!(needsBrackets))
			{
				return (string)(path);
			}
			else
			{
				PathBuilder builder = new PathBuilder();
				string[] segments = StringUtil.wU(path, true, "/");
				for(int i = 0 ; i < segments.Length ; i++)
				{
					// Every segment is preceded by "/"; a segment containing '.' or an escape
					// marker is wrapped in square brackets.
					builder.mA("/");
					bool bracket = false;
					if(this.Parser != null && ((JsonTableWriter)this.Parser).HasEscapedText())
					{
						if(segments[i].IndexOf("~bs~") >= 0)
						{
							segments[i] = (string)(StringUtil.wI(segments[i], "~bs~", "\\"));
							bracket = true;
						}
						if(segments[i].IndexOf("~fs~") >= 0)
						{
							segments[i] = (string)(StringUtil.wI(segments[i], "~fs~", "/"));
							bracket = true;
						}
					}
					if(segments[i].IndexOf('.') >= 0)
					{
						bracket = true;
					}
					if(bracket)
					{
						builder.mA("[").mA(segments[i]).mA("]");
					}
					else
					{
						builder.mA(segments[i]);
					}
				}
				return builder.ToString();
			}
		}
	}

	/// <summary>
	/// Finds candidate table paths: each row reports its repeatelement, and the distinct paths are
	/// pushed as items once the request finishes.
	/// </summary>
	class JsonStreamTablesParser : DataRequestBase, RSSBus.RSBOperation, IJsonOperation
	{
		internal int RowScanDepth = 0;
		internal int DataModelKind = 0;

		/// <summary>
		/// Filled only from row callbacks during ExecuteRequest and read after it; order of
		/// discovery is kept.
		/// </summary>
		internal StringList<string> RepeatElements = new StringList<string>();

		internal int RowCounter = 0;

		public string Info ()
		{
			return "";
		}

		public void Exec (RSBContext context)
		{
			// Defaults to 100 rows; 0 or less means no limit, as in ProcessRowStart.
			this.RowScanDepth = StringUtil.ParseInt (context.GetInput ("RowScanDepth"), 100);
			String input = StringUtil.IfEmpty (context.GetInput ("DataModel"), "DOCUMENT").ToUpperInvariant ();
			if (input.Equals ("DOCUMENT")) {
				this.DataModelKind = 0;
			} else {
				if (input.Equals ("FLATTENEDDOCUMENTS")) {
					this.DataModelKind = 1;
				} else {
					if (input.Equals ("RELATIONAL")) {
						this.DataModelKind = 2;
					} else {
						throw new RSBException ("JSONStreamTablesParser", "Invalid DataModel specified: " + input);
					}
				}
			}
			this.Parser = new JsonItemWriter (context);
			this.Parser.b ((IJsonOperation)this);
			((JsonItemWriter)this.Parser).SetOutputModes (StringUtil.IfEmpty (context.GetInput ("tableidentificationoptions"), ""));
			this.Parser.h (StringUtil.IfEmpty (context.GetInput ("jsonformat"), "JSON"));
			this.Parser.M ("");
			this.ExecuteRequest (context, context.GetInput ("uri", 0));
			if (this.PendingError != null) {
				throw this.PendingError;
			}
			// When no rows reported a repeat element, "/json" is pushed as the only table.
			if ((RepeatElements.QG () == 0)) {
				RepeatElements.Add ("/json");
			}
			for (int i = 0; i < RepeatElements.QG (); i++) {
				RSBItem rSBItem = context.GetOutputItem ();
				// Attributes are cleared before each push so that each item carries only its
				// repeatelement.
				rSBItem.ClearAttrs ("*");
				rSBItem.SetAttr ("repeatelement", RepeatElements.Cf (i));
				context.PushItem ();
			}
		}

		void IJsonOperation.xH(RSBContext context) { ProcessRowStart(context); }

		public void ProcessRowStart (RSBContext context)
		{
			this.RowCounter = this.RowCounter + 1;
			// The row after the RowScanDepth-th cancels, and no table is recorded from it.
			if (this.RowScanDepth > 0 && this.RowCounter > this.RowScanDepth) {
				this.Cancel ();
			} else {
				if (!RepeatElements.Contains (context.GetOutputItem ().GetAttr ("repeatelement"))) {
					// In DOCUMENT mode a path is added only if it does not start with a known
					// path, so "/json/items/tags" is skipped once "/json/items" is known. The
					// other models add every new path.
					if (this.DataModelKind == 0) {
						if (RepeatElements.QG () == 0) {
							RepeatElements.Add (context.GetOutputItem ().GetAttr ("repeatelement"));
						} else {
							string[] known = (string[])RepeatElements.a (typeof(System.String));
							bool isNew = true;
							foreach (string prefix in known) {
								if (context.GetOutputItem ().GetAttr ("repeatelement").StartsWith (prefix)) {
									isNew = false;
									break;
								}
							}
							if (isNew) {
								RepeatElements.Add (context.GetOutputItem ().GetAttr ("repeatelement"));
							}
						}
					} else {
						RepeatElements.Add (context.GetOutputItem ().GetAttr ("repeatelement"));
					}
					// More than 100000 distinct paths cancels the request and throws, since this
					// usually means the path or DataModel does not fit the document.
					if (RepeatElements.QG () > 100000) {
						this.Cancel ();
						throw new RSBException ("JsonTables", "Too many tables have been identified.  Please ensure your path and DataModel are set correctly based on the file structure.");
					}
				}
			}
		}
	}
}
