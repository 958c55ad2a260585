/*
 * Reads row changes from a change log and serves them as a forward-only result set, and also
 * parses parenthesized KEY=value parameter text and rewrites SQL trees. ChangeResultSet takes each
 * parent row's xid and data columns. It hands the data text to a ChangeDecoder through LoadData,
 * NextOperation and FillValues, in that order. It then serves the filled column map with the xid
 * and an optional deleted flag appended. TestDecodingDecoder splits a text change line into column
 * and value pairs, OracleParameterParser builds NamedValue trees with its Tokenizer, and
 * InstrRewriteVisitor shortens table names and turns INDEXOF into INSTR minus one.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using System.Net.NetworkInformation;
using System.Data.Common;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Net.Security;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;
using System.Transactions;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Security;
using DevOpsConnector;

namespace DevOpsConnector
{
	sealed class ConnectionSettings
	{
#region Fields (3)

		internal String FirstText;
		internal String SecondText;
		internal String ThirdText;
		
#endregion Fields
	};

	/// <summary>
	/// Parses text such as A=(X=1)(Y=2) into NamedValue items, upper-casing every key, so A holds a
	/// ChangeList with X and Y. Parse must run before GetParameter, since Parse creates the
	/// collections.
	/// </summary>
	sealed class OracleParameterParser
	{
#region Fields (3)

		/// <summary>
		/// Kept so quoted values and error messages can be cut from the unmodified input.
		/// </summary>
		String source;
		/// <summary>
		/// Keys in parse order; values is keyed by the same upper-cased keys and is what
		/// GetParameter searches.
		/// </summary>
		ItemList<string> keys;
		CacheDictionary<string, NamedValue> values;
		
#endregion Fields

#region Methods (6)

		// Public Methods (2) 

		public void Parse(String value)
		{
			// Each call resets all state, so one parser can be reused for another string.
			source = value;
			keys = new ItemList<string>();
			values = new CacheDictionary<string, NamedValue>();
			OracleParameterParser.Tokenizer tokenizer = new OracleParameterParser.Tokenizer(value);
			String key;
			// Stops at end of input, where ReadToken gives null, or on an empty token, which
			// ReadToken returns when only whitespace is left.
			while ((key = tokenizer.ReadToken()) != null && key.Length > 0)
			{
				// A key not followed by = throws through Fail.
				Expect(tokenizer, "=");
				object parsed = ParseValue(tokenizer);
				// A null value from ParseValue ends the loop without storing the key.
				if (key != null && key.Length > 0 && parsed != null)
				{
					// Keys are stored upper-cased, so lookups must use the upper-case name.
					NamedValue item = new NamedValue(key.ToUpper(), parsed);
				    keys.Add(item.GetKey());
				    values.c(item.GetKey(), item);
				}
				else
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Callers must pass the upper-cased key, because that is the form Parse stored.
		/// </summary>
		public NamedValue GetParameter(String value)
		{
			NamedValue found = values.P(value);
			return found;
		}
		
		// Private Methods (4) 

		private ChangeList ParseList(OracleParameterParser.Tokenizer tokenizer)
		{
			// Reads one or more (NAME=value) groups back to back. Values may be nested lists,
			// because ParseValue comes back here on (. The token after each group is only peeked,
			// so a following key is left for the caller.
			ChangeList list = new ChangeList();
			while (true)
			{
				Expect(tokenizer, "(");
				String name = tokenizer.ReadToken();
				Expect(tokenizer, "=");
				Object item = ParseValue(tokenizer);
				Expect(tokenizer, ")");
				NamedValue entry = new NamedValue(name.ToUpper(), item);
				list.Add(entry);
				String next = tokenizer.PeekToken();
				// Anything other than another ( ends the list; for (X=1)(Y=2) the loop runs twice.
				if (next == null || !next.Equals("(")) break;
			}
			return list;
		}
		
		/// <summary>
		/// Chooses by the next token without consuming it. A quote starts a quoted string, ( starts
		/// a list, and anything else is read as one token.
		/// </summary>
		private Object ParseValue(OracleParameterParser.Tokenizer tokenizer)
		{
			String token = tokenizer.PeekToken();
			if (StringUtil.QL(token))
			{
				return null;
			}
			if (token.Equals("\""))
			{
				SqlTextBuilder builder = new SqlTextBuilder();
				tokenizer.ReadToken();
				// start is the index just past the opening quote, because reading the quote token
				// advanced position by one.
				int start = tokenizer.GetPosition();
				while (true)
				{
					token = tokenizer.PeekToken();
					if (StringUtil.QL(token))
					{
						Expect(tokenizer, "\"");
					}
					if (token.Equals("\""))
					{
						tokenizer.ReadToken();
						// After the closing quote is read, position - 1 is its index, so this cuts
						// everything between the quotes with spaces kept. For A="x y", start is 3
						// and the closing quote is at 6, giving x y.
						String quoted = source.Substring(start, tokenizer.GetPosition() - 1 - start);
						return quoted;
					}
					else
					{
						tokenizer.ReadToken();
						// The tokenizer drops whitespace, so the returned text is taken from the
						// source between the quotes.
						builder.Uj(token);
					}
				}
			}
			else if (token.Equals("("))
			{
				ChangeList list = ParseList(tokenizer);
				return list;
			}
			else
			{
				return tokenizer.ReadToken();
			}
		}
		
		/// <summary>
		/// Consumes one token and fails unless it equals text; the reported position is the one
		/// after that read.
		/// </summary>
		private void Expect(OracleParameterParser.Tokenizer tokenizer, String text)
		{
			String token = tokenizer.ReadToken();
			if (token != null && token.Equals(text))
			{
			}
			else
			{
				Fail(StringUtil.GI("Expected {0} but found {1} instead at position {2}.", new String[] { text, token, "" + tokenizer.GetPosition() }));
			}
		}
		
		private void Fail(String message)
		{
			// Every parse error surfaces as a plain Exception that carries the whole source text.
			throw new System.Exception("Malformed Oracle Parameters: " + source + "\r\n " + message);
		}
		
#endregion Methods

		/// <summary>
		/// Splits text into tokens where =, (, ) and " each stand alone and any other run of
		/// characters is one token. Whitespace is skipped everywhere, even between letters, so ab c
		/// reads as abc.
		/// </summary>
		sealed class Tokenizer
		{
			String text;
			int position;
			SqlTextBuilder buffer;
			
			public Tokenizer(string value)
			{
				text = value;
				position = 0;
				buffer = new SqlTextBuilder();
			}
			
			public string PeekToken()
			{
				// Saves and restores position, so the next ReadToken returns this same token.
				int saved = this.position;
				string token = this.ReadToken();
				position = saved;
				return token;
			}
			
			public String ReadToken()
			{
				// Returns null only when position is already at or past the end; trailing
				// whitespace yields an empty token instead.
				if (position >= text.Length)
				{
					return null;
				}
				while (position < text.Length)
				{
					char current = text[position];
					if (current == ' ' || current == '\r' || current == '\n' || current == '\t')
					{
						position++;
					}
					else if (current == '=' || current == '(' || current == ')' || current == '"')
					{
						// A delimiter is either consumed here as its own token or left in place to
						// end the current word; in both cases the loop stops at it.
						if (buffer.L() == 0)
						{
							buffer.Uj(current);
							position++;
						}
						break;
					}
					else
					{
						buffer.Uj(current);
						position++;
					}
				}
				String token = buffer.ToString();
				buffer.a(0);
				return token;
			}
			
			public int GetPosition()
			{
				int current = this.position;
				return current;
			}
		};
	};

	/// <summary>
	/// Pairs a key with content that is either a string or a ChangeList of child NamedValues;
	/// callers check HasStringValue or GetChildCount before reading.
	/// </summary>
	sealed class NamedValue
	{
#region Fields (2)

		String name;
		Object content;
		
#endregion Fields
		
		public NamedValue(String key, Object value)
		{
			name = key;
			content = value;
		}
		
		public String GetKey()
		{
			String result = name;
			return result;
		}
		
		public bool HasStringValue()
		{
			bool isString = content is string;
			return isString;
		}
		
		public int GetChildCount()
		{
			// Anything but a list, a string included, counts as zero children.
			if (content is ChangeList)
			{
				return ((ChangeList)content).n();
			}
			return 0;
		}
		
		public NamedValue GetChild(int index)
		{
			// Assumes the content is a ChangeList; for a string content the cast throws
			// InvalidCastException.
			NamedValue child = (NamedValue)((ChangeList)content).q(index);
			return child;
		}
		
		public String GetStringValue()
		{
			if (content is string)
			{
				return (string)content;
			}
			return null;
		}
	};
	
	/// <summary>
	/// Visitor over SQL trees that shortens table names through RealDbDataAccess.TruncateTableName
	/// using the stored columnIndex. It also rewrites INDEXOF(...) as INSTR(...) - 1, so with a
	/// one-based INSTR a match at the first character gives 0.
	/// </summary>
	class InstrRewriteVisitor : MetadataOptions
	{
#region Fields (1)

		int columnIndex = -1;
		
#endregion Fields
		
		public InstrRewriteVisitor(RealDbDataAccess sourceMetaInfo, int columnIndex, bool allowWildcard, bool allowSourceColumn) : base(sourceMetaInfo, allowWildcard, allowSourceColumn)
		{
			this.columnIndex = columnIndex;
		}
		
		protected override SqlColumn Visit(SqlColumn column)
		{
			// Only columns tied to a table are rebuilt, and only when TruncateTableName returned a
			// different table instance.
			if (column is SqlGeneralColumn && column.GetTable() != null)
			{
				SqlTable truncated = RealDbDataAccess.TruncateTableName(column.GetTable(), columnIndex);
				if (truncated != column.GetTable())
				{
					if (column is SqlWildcardColumn)
					{
						column = new SqlWildcardColumn(truncated);
					}
					else if (column.HasAlias())
					{
						// Name, alias and value expression are carried over, so only the table
						// reference changes.
						column = new SqlGeneralColumn(truncated, column.GetColumnName(), column.GetAlias(), column.GetValueExpr());
					}
					else
					{
						column = new SqlGeneralColumn(truncated, column.GetColumnName(), column.GetValueExpr());
					}
				}
			}
			else if (column is SqlFormulaColumn)
			{
				SqlFormulaColumn formula = (SqlFormulaColumn)column;
				// The INDEXOF column's alias, parameters and OVER clause move onto an INSTR call,
				// and the subtraction is wrapped in an operation column. This result returns
				// without passing through base.Visit.
				if (StringUtil.yr(formula.GetColumnName(), "INDEXOF"))
				{
					SqlFormulaColumn instr = new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause());
					SqlColumn result = new SqlOperationColumn(new SqlOperationExpression(SqlOperationType.MINUS, instr, new SqlValueExpression(SqlValueType.NUMBER, "1")));
					return result;
				}
			}
			SqlColumn visited = base.Visit(column);
			return visited;
		}
		
		protected override SqlTable Visit(SqlTable table)
		{
			// A shortened table still goes through base.Visit, so the base class sees the
			// replacement rather than the original.
			SqlTable truncated = RealDbDataAccess.TruncateTableName(table, columnIndex);
			if (truncated != table)
			{
				SqlTable visitedTruncated = base.Visit(truncated);
				return visitedTruncated;
			}
			SqlTable visited = base.Visit(table);
			return visited;
		}
		
		protected override SqlExpression Visit(SqlExpression expr)
		{
			// Applies the same INDEXOF rewrite to formulas met as expressions; a bare operation
			// expression is returned here instead of a column.
			if (expr is SqlFormulaColumn)
			{
				SqlFormulaColumn formula = (SqlFormulaColumn)expr;
				if (StringUtil.yr(formula.GetColumnName(), "INDEXOF"))
				{
					SqlFormulaColumn instr = new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause());
					SqlOperationExpression result = new SqlOperationExpression(SqlOperationType.MINUS, instr, new SqlValueExpression(SqlValueType.NUMBER, "1"));
					return result;
				}
			}
			SqlExpression visited = base.Visit(expr);
			return visited;
		}
	};
	
	/// <summary>
	/// Forward-only result set over a parent result set of change rows. Each parent row's data text
	/// is decoded into a name-to-text map, and values are converted on request by the column's type
	/// code.
	/// </summary>
	class ChangeResultSet : IResultSet
	{
#region Fields (12)

		int rowCount;
		MetaInfo[] metadata;
		IDataStatement parentStatement;
		IResultSet parentResultSet;
		ChangeDecoder decoder;
		string currentXid;
		bool isDeleted;
		CacheDictionary<string, string> values;
		/// <summary>
		/// Set when any key column reports GetIsKey; it adds the deleted-flag column and lets
		/// delete operations through Next.
		/// </summary>
		bool hasKeys = false;
		/// <summary>
		/// Positions of the parent's xid and data columns, resolved on the first Next and reused
		/// after that.
		/// </summary>
		int xidIndex = -1;
		int dataIndex = -1;
		ValueConverter2 converter = new ValueConverter2();
		
#endregion Fields
		
		public ChangeResultSet(ColumnInfo[] columns, ColumnInfo[] keyColumns, IDataStatement parentDataStatement, IResultSet parentResultSet, ChangeDecoder parser)
		{
			foreach (ColumnInfo keyColumn in keyColumns)
			{
			    if (keyColumn.GetIsKey())
			    {
					this.hasKeys = true;
			        break;
			    }
			}
			
			// Layout is the source columns, then xid, then _cdatasync_deleted when hasKeys; three
			// source columns give five entries with keys and four without.
			int count = this.hasKeys ? (columns.Length + 2) : (columns.Length + 1);
			MetaInfo[] meta = new MetaInfo[count];
			// columns must not be empty, because columns[0] seeds the largest ordinal.
			int idx = columns[0].GetOrdinal();
			for (int pos = 0; pos < columns.Length; pos++)
			{
			    meta[pos] = new MetaInfo(columns[pos].GetOrdinal(), columns[pos].GetCatalogName(), columns[pos].GetSchemaName(), columns[pos].GetTableName(), columns[pos].GetTableName(), columns[pos].GetColumnName(), columns[pos].GetColumnName(), columns[pos].GetDataType(), columns[pos].GetBinaryDataType(), columns[pos].GetColumnSize(), columns[pos].GetPrecision(), columns[pos].GetScale(), false, false, false, true, false, false, false, columns[pos].GetDescription(), columns[pos].GetReference(), InfoUtilities.GetExtraInfo(columns[pos]));
			    idx = (columns[pos].GetOrdinal() > idx) ? columns[pos].GetOrdinal() : idx;
			}
			// The extra columns take ordinals after the largest source ordinal; with ordinals 1, 2
			// and 3, xid gets 4 and the deleted flag gets 5.
			meta[columns.Length] = new MetaInfo(idx + 1, columns[0].GetCatalogName(), columns[0].GetSchemaName(), columns[0].GetTableName(), columns[0].GetTableName(), "xid", "xid", 16, 0, 10, 0, 0, false, false, false, true, false, false, false, "", null, null);
			if (this.hasKeys)
			{
			    meta[columns.Length + 1] = new MetaInfo(idx + 2, columns[0].GetCatalogName(), columns[0].GetSchemaName(), columns[0].GetTableName(), columns[0].GetTableName(), "_cdatasync_deleted", "_cdatasync_deleted", 3, 0, 5, 0, 0, false, false, false, true, false, false, false, "", null, null);
			}
			metadata = meta;
			parentStatement = parentDataStatement;
			this.parentResultSet = parentResultSet;
			decoder = parser;
		}
		
		/// <summary>
		/// Always false, because only forward reading through Next is supported.
		/// </summary>
		public bool Previous()
		{
			bool result = false;
			return result;
		}
		
		public bool Next()
		{
			if (parentResultSet == null)
			{
			    return false;
			}
			
			// Skipped rows jump back here, so one Next call may read several parent rows.
			readNext:
			if (!parentResultSet.Next())
			{
				return false;
			}
			// Looked up once; later rows reuse the cached indexes.
			if (xidIndex < 0 || dataIndex < 0)
			{
				ColumnGroup group = new ColumnGroup(parentResultSet.GetMetadata());
				xidIndex = group.a("xid", null);
				dataIndex = group.a("data", null);
			}
			
			currentXid = (string)parentResultSet.GetValue(xidIndex);
			var rawValue = (string)parentResultSet.GetValue(dataIndex);
			// The call order LoadData, NextOperation, FillValues is required, because
			// NextOperation sets the state that FillValues reads.
			this.decoder.LoadData(rawValue);
			int operation = this.decoder.NextOperation();
			// Without key columns there is no deleted column to flag a row, so only inserts (0)
			// and updates (1) pass.
			if (!this.hasKeys && !(operation == 0 || operation == 1))
			{
			    // Skipping jumps back to read the next source row.
			    goto readNext;
			}
			// 3, which Wal2JsonDecoder returns when no item has a change kind, is always skipped.
			if (operation == 3)
			{
			    goto readNext;
			}
			
			this.isDeleted = (operation == 2);
			// The map is created once and cleared for each row, so values never carry over from a
			// previous row.
			if (this.values == null)
			{
			    this.values = new CacheDictionary<string, string>();
			}
			else
			{
			    this.values.Clear();
			}
			this.decoder.FillValues(this.values);
			if (this.values.k() == 0)
			{
			    goto readNext;
			}
			
			// Counts only rows returned to the caller; GetRowsAffected reports this count.
			this.rowCount++;
			return true;
		}
		
		public bool Absolute(int row)
		{
			bool result = false;
			return result;
		}
		
		public void Close()
		{
			// Close errors are swallowed, so the statement is still closed when the parent result
			// set fails to close.
			if (parentResultSet != null)
			{
				try
				{
					parentResultSet.Close();
				}
				catch (System.Exception)
				{
				}
			}
			
			if (parentStatement != null)
			{
				try
				{
					parentStatement.Close();
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		public ColumnInfo[] GetMetadata()
		{
			ColumnInfo[] result = metadata;
			return result;
		}
		
		public object GetValue(int ordinal)
		{
			// Converts using the column's own type code from the metadata.
			object r = GetValue(ordinal, metadata[ordinal].GetDataType());
			return r;
		}

        public object GetValue(int ordinal, int csType)
        {
            // The trailing synthetic columns are answered from fields, never from the decoded map.
            // With keys, the last ordinal is the deleted flag and the one before it is the xid.
            if (this.hasKeys)
            {
                if (ordinal == (this.metadata.Length - 1))
                {
                    return this.isDeleted;
                }
                if (ordinal == (this.metadata.Length - 2))
                {
                    return this.currentXid;
                }
            }
            else if (ordinal == (this.metadata.Length - 1))
            {
                return this.currentXid;
            }
            string text = (string)this.values.P(this.metadata[ordinal].GetColumnName());
            // A null text is returned as null without any conversion.
            if (text == null)
            {
                return null;
            }
            // Each listed type code picks a converter with a zero, false or null fallback;
            // unlisted codes return the raw text.
            switch (csType)
            {
                case 0x0a:
                    return (short)this.converter.GetValueAsInt(text, 0);

                case 11:
                    return this.converter.GetValueAsInt(text, 0);

                case 12:
                    return this.converter.GetValueAsLong(text, (long)0L);

                case 7:
                // Decimal text is first stripped by TrimToNumber of leading and trailing
                // characters that cannot belong to a number.
                case 0x15:
                    if (text is string)
                    {
                        text = this.TrimToNumber((string)text);
                    }
                    return this.converter.GetValueAsDecimal(text, (decimal)0M);

                case 15:
                    return this.converter.GetValueAsFloat(text, 0f);

                case 8:
                    return this.converter.GetValueAsDouble(text, 0d);

                case 0x10:
                    return this.converter.GetValueAsString(text, null);

                case 0x11:
                    return this.converter.E(text, (IntervalValue)null);

                case 5:
                case 6:
                    return this.converter.GetValueAsRSBDateTime(text, null);

                case 3:
                    return this.converter.GetValueAsBoolean(text, false);
            }
            return text;
        }
		
		public int GetColumnCount()
		{
			int r;
			if (metadata != null)
			{
				r = metadata.Length;
			}
			else
			{
				r = 0;
			}
			return r;
		}
		
		public int GetRowsAffected()
		{
			int count = this.rowCount;
			return count;
		}
		
		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
		}
		
		/// <summary>
		/// Finds the first and last characters that are a digit, sign, comma or dot and passes
		/// those bounds to StringHelper.u. For "USD 12.50 ", start is 4 and end is 9.
		/// </summary>
		private String TrimToNumber(String text)
		{
			int pos = 0;
			for (bool searching = true; searching && pos < text.Length; )
			{
				switch (text[pos])
				{
					case '+':
					case ',':
					case '-':
					case '.':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						searching = false;
						break;
					default:
						pos++;
						break;
				}
			}
			int start = pos;
			pos = text.Length - 1;
			for (bool searching = true; searching && pos > 0; )
			{
				switch (text[pos])
				{
					case '+':
					case ',':
					case '-':
					case '.':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						searching = false;
						break;
					default:
						pos--;
						break;
				}
			}
			int end = pos + 1;
			String trimmed = StringHelper.u(text, start, end);
			return trimmed;
		}
	};
	
	/// <summary>
	/// Base for decoders that handle one change record at a time. rawData holds the loaded text
	/// that NextOperation and FillValues read, so LoadData must come first. Operation codes are 0
	/// insert, 1 update, 2 delete and 3 no change.
	/// </summary>
	abstract class ChangeDecoder
	{
#region Fields (1)

		protected internal string rawData;
		
#endregion Fields
		
		
		
		public abstract void LoadData(string value);
		
		public abstract int NextOperation();

        public abstract void FillValues(CacheDictionary<string, string> data);
	};

    /// <summary>
    /// Parses text change lines of the form INSERT: name[type]:value ...; values may be
    /// single-quoted with doubled quotes for a literal quote, and an unquoted null means no value.
    /// </summary>
    class TestDecodingDecoder : ChangeDecoder
    {
#region Fields (3)

		int lsn;
		int offset;
		int operation;

#endregion Fields
		
		public TestDecodingDecoder(int lsn)
		{
			this.lsn = lsn;
		}
		
		public override void LoadData(string value)
		{
		    // offset is reset so that NextOperation can move it past the prefix before FillValues
		    // runs.
		    rawData = StringHelper.w(value, lsn);
			offset = 0;
		}
		
		public override int NextOperation()
		{
			string insertPrefix = "INSERT: ";
			string updatePrefix = "UPDATE: ";
			string deletePrefix = "DELETE: ";
			int result;
			// The prefix decides the code, and offset skips past it so FillValues starts at the
			// first column; any other text throws.
			if (rawData.StartsWith(insertPrefix))
			{
				offset = insertPrefix.Length;
				operation = 0;
			}
			else if (rawData.StartsWith(updatePrefix))
			{
			    offset = updatePrefix.Length;
			    operation = 1;
			}
			else if (rawData.StartsWith(deletePrefix))
			{
			    offset = updatePrefix.Length;
			    operation = 2;
			}
			else
			{
				throw new System.Exception("Unknown operation type, data: " + this.rawData);
			}
			result = operation;
			return result;
		}

		/// <summary>
		/// Scans characters while tracking quote and bracket state. Bracketed type names are
		/// dropped from the column name, a colon outside quotes ends the name, and a space outside
		/// quotes ends the pair. For id[integer]:5 name[text]:'O''Brien' the pairs passed to data
		/// are id 5 and name O'Brien.
		/// </summary>
		public override void FillValues(CacheDictionary<string, string> data)
		{
    		bool inDoubleQuote = false;
    		bool inSingleQuote = false;
    		bool inBracket = false;
    		SqlTextBuilder column = new SqlTextBuilder();
    		SqlTextBuilder value = new SqlTextBuilder();
    		bool needColumn = true;
    		// True between an old-key: marker and new-tuple:, where pairs are parsed but not
    		// stored.
    		bool inOldKey = false;
    		// Marks a value that opened with a quote, so a quoted 'null' stays the text null.
    		bool quotedValue = false;
    		// Set after a [type] suffix, so a typed column named old-key or new-tuple is not taken
    		// as a marker.
    		bool typedColumn = false;
    		try
    		{
    			int i = this.offset;
    			// Runs one step past the end and treats that step as a space, so the last pair is
    			// flushed without a trailing separator.
    			while (i < this.rawData.Length + 1)
    			{
    				char c = (i < this.rawData.Length) ? this.rawData[i] : ' ';
    				char ch = c;
    				if (ch != '\'')
    				{
    					if (ch != '"')
    					{
    						if (ch != '[')
    						{
    							if (ch != ']')
    							{
    								if (ch != ' ')
    								{
    									if (ch != ':')
    									{
    										if (needColumn)
    										{
    											if (!inBracket)
    											{
    												column.Uj(c);
    											}
    										}
    										else
    										{
    											value.Uj(c);
    										}
    									}
    									else if (!inSingleQuote && !inDoubleQuote && !inBracket)
    									{
    										if (!typedColumn && column.ToString().Equals("old-key"))
    										{
    											inOldKey = true;
    											column.a(0);
										    // Also skips the character after the marker's colon,
										    // normally the space before the first pair.
										    i++;
    										}
    										else if (inOldKey && !typedColumn && column.ToString().Equals("new-tuple"))
    										{
    											inOldKey = false;
    											column.a(0);
										    i++;
    										}
    										else
    										{
    											needColumn = false;
    										}
    									}
    									else if (!inBracket)
    									{
    										this.Append(needColumn, ':', column, value);
    									}
    								}
    								else
    								{
    									if (!inSingleQuote && !inDoubleQuote && !inBracket)
    									{
    										string columnName = column.ToString();
    										if (!typedColumn && columnName.Equals("(no-tuple-data)"))
    										{
    											// (no-tuple-data) ends parsing, and nothing is
    											// stored for it.
    											break;
    										}
    										string columnValue = value.ToString();
    										if (!quotedValue && columnValue.Equals("null"))
    										{
    											columnValue = null;
    										}
    										if (columnValue != null && !inOldKey)
    										{
    											data.c(columnName, columnValue);
    										}
    										column.a(0);
    										value.a(0);
    										needColumn = true;
    										typedColumn = false;
    										quotedValue = false;
    									}
    									else if (!inBracket)
    									{
    										this.Append(needColumn, ' ', column, value);
    									}
    								}
    							}
    							else if (inSingleQuote || inDoubleQuote)
    							{
    								this.Append(needColumn, ']', column, value);
    							}
    							else
    							{
    								inBracket = false;
    								if (needColumn)
    								{
    									typedColumn = true;
    								}
    							}
    						}
    						else if (inSingleQuote || inDoubleQuote)
    						{
    							this.Append(needColumn, '[', column, value);
    						}
    						else
    						{
    							inBracket = true;
    						}
    					}
    					else if (inSingleQuote)
    					{
    						if (!inBracket)
    						{
    							this.Append(needColumn, '"', column, value);
    						}
    					}
    					else
    					{
    						inDoubleQuote = !inDoubleQuote;
    					}
    				}
    				else
    				{
    					if (inDoubleQuote)
    					{
    						if (!inBracket)
    						{
    							this.Append(needColumn, '\'', column, value);
    						}
    					}
    					else if (inSingleQuote && i + 1 < this.rawData.Length && this.rawData[i + 1] == '\'')
    					{
    						// Inside single quotes a doubled quote stands for one literal quote,
    						// and i++ skips its partner.
    						this.Append(needColumn, '\'', column, value);
    						i++;
    					}
    					else
    					{
    						inSingleQuote = !inSingleQuote;
    						if (!needColumn && inSingleQuote)
    						{
    							quotedValue = true;
    						}
    					}
    				}
    				i++;
    			}
    		}
    		catch (System.Exception ex)
    		{
    			// Any parse error is rethrown with the raw line attached.
    			throw new DataAccessException("[TestDecoding]", "Failed to parse log data, raw value: " + this.rawData, ex);
    		}
		}

		/// <summary>
		/// Sends a character to the column name while a name is expected, otherwise to the value.
		/// </summary>
		private void Append(bool needColumn, char buf, SqlTextBuilder column, SqlTextBuilder value)
		{
			if (needColumn)
			{
				column.Uj(buf);
			}
			else
			{
				value.Uj(buf);
			}
		}
    };
}
