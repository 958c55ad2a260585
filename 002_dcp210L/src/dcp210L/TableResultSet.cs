/*
 * Reads the rows of one DatabaseTable through a TableCursor as a forward-only result set over
 * chosen columns. The constructor resolves the requested names into stored column names, then
 * opens a cursor. Resolution expands *, keeps the special _!row!_ name, and leaves out
 * complex-type columns. Next resumes the cursor from a saved bookmark. GetMetadata derives type
 * codes, sizes and key flags from the column types and table indexes, and caches the result.
 * GetValue returns a stored value unchanged when its runtime type fits the code, and otherwise
 * converts it through the CX converter via text. Close clears table, after which most members
 * report nothing.
 */
using System;
using EvdeFen.Sql;

namespace dcp210L
{
	internal sealed class TableResultSet : IResultSet
	{
		public TableResultSet(DatabaseTable table, RtR<string[]> columns, CX converter)
		{
			this.converter = converter;
			// ResolveColumns sets both table and columnNames, and the cursor is opened only after
			// that.
			this.ResolveColumns(table, columns);
			this.reader = table.GetCursor().NewCursor();
		}

		private void ResolveColumns(DatabaseTable source, RtR<string[]> columns)
		{
			RtR<string> names = new RtR<string>();
			SQA<string[]> enumerator = columns.s();
			try
			{
				while (enumerator.MoveNext())
				{
					string[] current = enumerator.get_Current();
					string name = current[0];
					// Star expands in the table's column order and may be combined with named
					// columns, which can repeat a name.
					bool isStar = name.Equals("*");
					if (isStar)
					{
						SQA<DatabaseColumn> columnEnumerator = source.GetColumns().s();
						try
						{
							while (columnEnumerator.MoveNext())
							{
								DatabaseColumn column = columnEnumerator.get_Current();
								// Columns whose type is AccessDataType.ComplexType are left out of the expansion. G
								// maps that type to 13, so the first test always holds when the
								// second does.
								bool skip = TableResultSet.GetTypeCode(column.GetDataType()) == 13 && column.GetDataType().Equals(AccessDataType.ComplexType);
								if (!skip)
								{
									names.Add(column.GetName());
								}
							}
						}
						finally
						{
							if (columnEnumerator != null)
							{
								((IDisposable)columnEnumerator).Dispose();
							}
						}
					}
					else
					{
						// _!row!_ is kept without checking the table. GetValue returns the whole
						// current row for it, and GetMetadata gives it type -99.
						bool isRowColumn = StringUtilities.EqualsIgnoreCase(name, "_!row!_");
						if (isRowColumn)
						{
							names.Add(name);
						}
						else
						{
							// The names stored are those returned by GetName(), not the requested
							// spelling, because later lookups use these stored names.
							DatabaseColumn column = source.FindColumn(name, false);
							bool missing = column == null;
							if (missing)
							{
								throw new Exception(string.Concat(new string[]
								{
									"Column '",
									name,
									"' does not exist in the table '",
									source.GetName(),
									"'"
								}));
							}
							// An explicitly named column of type AccessDataType.ComplexType is skipped without an
							// error, so it leaves no slot in the result.
							bool skip = TableResultSet.GetTypeCode(column.GetDataType()) == 13 && column.GetDataType().Equals(AccessDataType.ComplexType);
							if (!skip)
							{
								names.Add(column.GetName());
							}
						}
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			this.table = source;
			this.columnNames = names.h();
		}

		public bool Previous()
		{
			// Both branches return false, so stepping backwards never succeeds.
			bool result;
			bool closed = this.table == null;
			if (closed)
			{
				result = false;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public bool Next()
		{
			bool result;
			bool closed = this.table == null;
			if (closed)
			{
				result = false;
			}
			else
			{
				// Restoring the bookmark before each read and saving it afterwards makes each read
				// continue from where the last Next or Absolute(-1) left the cursor. At the end,
				// currentRow becomes null and the result is false.
				this.reader.RestorePosition(this.bookmark);
				this.currentRow = this.reader.NextRow();
				this.bookmark = this.reader.SavePosition();
				result = (this.currentRow != null);
			}
			return result;
		}

		public bool Absolute(int row)
		{
			bool result;
			// Only -1 has an effect: it rewinds to before the first row and saves that position.
			// Every call returns false.
			bool reset = row == -1;
			if (reset)
			{
				this.reader.BeforeFirst();
				this.bookmark = this.reader.SavePosition();
			}
			result = false;
			return result;
		}

		public void Close()
		{
			// Only table is cleared. Metadata that is already cached is still returned afterwards.
			this.table = null;
		}

		/// <summary>
		/// Maps a column type to the integer type code used in the metadata. AccessDataType.Numeric and AccessDataType.Money both
		/// map to 7, and unmatched types map to -99.
		/// </summary>
		internal static int GetTypeCode(AccessDataType columnType)
		{
			bool matches = columnType.Equals(AccessDataType.Binary);
			int result;
			if (matches)
			{
				result = 1;
			}
			else
			{
				matches = columnType.Equals(AccessDataType.Byte);
				if (matches)
				{
					result = 2;
				}
				else
				{
					matches = columnType.Equals(AccessDataType.Boolean);
					if (matches)
					{
						result = 3;
					}
					else
					{
						matches = columnType.Equals(AccessDataType.ShortDateTime);
						if (matches)
						{
							result = 6;
						}
						else
						{
							matches = columnType.Equals(AccessDataType.Double);
							if (matches)
							{
								result = 8;
							}
							else
							{
								matches = columnType.Equals(AccessDataType.Float);
								if (matches)
								{
									result = 15;
								}
								else
								{
									matches = columnType.Equals(AccessDataType.Int);
									if (matches)
									{
										result = 10;
									}
									else
									{
										matches = columnType.Equals(AccessDataType.Long);
										if (matches)
										{
											result = 11;
										}
										else
										{
											matches = columnType.Equals(AccessDataType.Numeric);
											if (matches)
											{
												result = 7;
											}
											else
											{
												matches = columnType.Equals(AccessDataType.Money);
												if (matches)
												{
													result = 7;
												}
												else
												{
													matches = (columnType.Equals(AccessDataType.Text) || columnType.Equals(AccessDataType.Memo));
													if (matches)
													{
														result = 16;
													}
													else
													{
														// Ole and ComplexType share code 13. ResolveColumns
														// therefore also checks the exact type to leave out
														// only complex columns.
														matches = (columnType.Equals(AccessDataType.Ole) || columnType.Equals(AccessDataType.ComplexType));
														if (matches)
														{
															result = 13;
														}
														else
														{
															result = -99;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public ColumnInfo[] GetMetadata()
		{
			bool cached = this.metadata != null;
			ColumnInfo[] result;
			if (cached)
			{
				result = this.metadata;
			}
			else
			{
				bool closed = this.table == null;
				if (closed)
				{
					result = null;
				}
				else
				{
					// The key comes from the first index whose IsPrimaryKey() is true. If no index has it,
					// the last index seen with IsUnique() true is used instead.
					RtR<AccessIndex> indexes = this.table.GetIndexes();
					AccessIndex primaryIndex = null;
					AccessIndex fallbackIndex = null;
					SQA<AccessIndex> indexEnumerator = indexes.s();
					try
					{
						while (indexEnumerator.MoveNext())
						{
							AccessIndex current = indexEnumerator.get_Current();
							if (current.IsPrimaryKey())
							{
								primaryIndex = current;
								// Once a primary key is found the scan stops, so the fallback is
								// used only when no index is a primary key.
								break;
							}
							if (current.IsUnique())
							{
								fallbackIndex = current;
							}
						}
					}
					finally
					{
						if (indexEnumerator != null)
						{
							((IDisposable)indexEnumerator).Dispose();
						}
					}
					if (primaryIndex == null)
					{
						primaryIndex = fallbackIndex;
					}
					Rki<string, IndexColumn> keyColumns = new Rki<string, IndexColumn>();
					if (primaryIndex != null)
					{
						SQA<IndexColumn> keyEnumerator = primaryIndex.GetColumns().s();
						try
						{
							while (keyEnumerator.MoveNext())
							{
								IndexColumn current = keyEnumerator.get_Current();
								// Names are lower-cased here and at the lookup below, so key
								// detection ignores letter case.
								keyColumns.d(current.GetName().ToLower(), current);
							}
						}
						finally
						{
							if (keyEnumerator != null)
							{
								((IDisposable)keyEnumerator).Dispose();
							}
						}
					}
					MetaInfo[] array = new MetaInfo[this.columnNames.Length];
					int ordinal = 0;
					string[] names = this.columnNames;
					for (int i = 0; i < names.Length; i++)
					{
						string name = names[i];
						// _!row!_ gets no column and takes the else branch below: type -99, size
						// 0, read-only and database-generated.
						DatabaseColumn column = StringUtilities.EqualsIgnoreCase(name, "_!row!_") ? null : this.table.GetColumn(name);
						string catalogName = "EvdeFen";
						string schemaName = "Access";
						string tableName = this.table.GetName();
						string tableAlias = tableName;
						string columnAlias = name;
						bool ownedByDB = true;
						bool hidden = false;
						bool nullable = true;
						bool key = false;
						string description = null;
						string reference = null;
						int dataType;
						int columnSize;
						int precision;
						int scale;
						bool dbGenerated;
						bool readOnly;
						bool autoIncrement;
						if (column != null)
						{
							dataType = TableResultSet.GetTypeCode(column.GetDataType());
							bool isText = dataType == 16 || dataType == 13;
							if (isText)
							{
								// When IsLongValue() is true the size is GetMaxSize() divided by GetUnitSize(), with GetUnitSize() of
								// 0 treated as 1; for example 510 / 2 = 255. Otherwise GetLength() is
								// used.
								columnSize = (column.IsLongValue() ? (column.GetDataType().GetMaxSize() / ((column.GetDataType().GetUnitSize() == 0) ? 1 : column.GetDataType().GetUnitSize())) : column.GetLength());
							}
							else if (dataType == 1)
							{
								// A Binary column (code 1) reports its declared length.
								columnSize = column.GetLength();
							}
							else
							{
								columnSize = Hi.M(dataType);
							}
							if (dataType == 13)
							{
								// After sizing, code 13 is reported as 1, so Ole columns appear as
								// type 1 and GetValue reads them through the type-1 path.
								dataType = 1;
							}
							// Precision and scale come from the column only when its type has
							// precision. Otherwise they are derived from the type code and size.
							precision = (column.GetDataType().HasPrecision() ? column.GetPrecision() : Hi.Br(dataType, columnSize));
							scale = (column.GetDataType().HasPrecision() ? column.GetScale() : Hi.c(dataType));
							// This test uses the remapped code, so an auto-number column of type
							// 1, including Ole, is not flagged as generated or auto-increment.
							bool generated = column.IsAutoNumber() && dataType != 1;
							dbGenerated = generated;
							readOnly = column.IsCalculated();
							autoIncrement = generated;
							key = keyColumns.ContainsKey(name.ToLower());
						}
						else
						{
							dataType = -99;
							columnSize = 0;
							precision = 0;
							scale = 0;
							dbGenerated = true;
							readOnly = true;
							autoIncrement = false;
						}
						// Ordinals match positions in columnNames, which GetValue indexes by.
						array[ordinal] = new MetaInfo(ordinal, catalogName, schemaName, tableName, tableAlias, name, columnAlias, dataType, 0, columnSize, precision, scale, dbGenerated, ownedByDB, hidden, nullable, readOnly, key, autoIncrement, description, reference, null);
						ordinal++;
					}
					this.metadata = array;
					result = this.metadata;
				}
			}
			return result;
		}

		public object GetValue(int index)
		{
			bool closed = this.table == null;
			object result;
			if (closed)
			{
				result = null;
			}
			else
			{
				// The index is not range-checked, so a bad index throws from the metadata array
				// access.
				result = this.GetValue(index, this.GetMetadata()[index].GetDataType());
			}
			return result;
		}

		public object GetValue(int index, int dataType)
		{
			// This method does not check for Close. For real columns it needs currentRow from a
			// successful Next.
			string columnName = this.columnNames[index];
			if (StringUtilities.EqualsIgnoreCase(columnName, "_!row!_"))
			{
				return this.currentRow;
			}
			// A name the current row does not contain reads as null.
			if (!this.currentRow.ContainsKey(columnName))
			{
				return null;
			}
			// Type 1 is read through GetValue(). A column of type AccessDataType.ComplexType always reads as null here.
			if (dataType == 1)
			{
				DatabaseColumn column = this.table.GetColumn(columnName);
				if (column.GetDataType().Equals(AccessDataType.ComplexType))
				{
					return null;
				}
				return this.currentRow.GetValue(columnName);
			}
			object value = this.currentRow[columnName];
			if (value == null)
			{
				return null;
			}
			ColumnInfo columnInfo = this.GetMetadata()[index];
			// This path is taken only when the requested code equals the metadata code. For
			// example, code 10 with a stored int 300 returns (short)300, code 11 widens a stored
			// short, and code 7 turns a StoredDecimal into its l() value. Values of other runtime
			// types fall through to conversion.
			if (columnInfo.GetDataType() == dataType)
			{
				switch (dataType)
				{
				case 2:
					if (value is byte)
					{
						return value;
					}
					break;
				case 7:
					if (value is StoredDecimal)
					{
						return ((StoredDecimal)value).l();
					}
					break;
				case 8:
					if (value is double)
					{
						return value;
					}
					break;
				case 10:
					if (value is short)
					{
						return value;
					}
					if (value is int)
					{
						return (short)((int)value);
					}
					break;
				case 11:
					if (value is int)
					{
						return value;
					}
					if (value is short)
					{
						return (int)((short)value);
					}
					break;
				case 12:
					if (value is long)
					{
						return value;
					}
					if (value is int)
					{
						return (long)((int)value);
					}
					break;
				case 15:
					if (value is float)
					{
						return value;
					}
					break;
				}
			}
			// Code -99, used for unmapped types and _!row!_, returns the value unconverted.
			if (dataType == -99)
			{
				return value;
			}
			// A date value with no date reads as null. Otherwise the date is turned into a StatementDateTime
			// built from its ticks before text conversion.
			if (value is DateValues.jc)
			{
				DateTime? dateTime = ((DateValues.jc)value).h();
				if (!dateTime.HasValue)
				{
					return null;
				}
				value = new StatementDateTime(dateTime.Value.Ticks);
			}
			// Everything else becomes text through the converter's vQ. Q then parses that text
			// into the requested code, using the column's scale.
			string text = this.converter.vQ(value);
			return this.converter.Q(text, dataType, columnInfo.GetScale());
		}

		public int GetColumnCount()
		{
			// After Close this reports 0 columns.
			return (this.table == null) ? 0 : this.columnNames.Length;
		}

		public int GetRowsAffected()
		{
			bool closed = this.table == null;
			int result;
			if (closed)
			{
				result = 0;
			}
			else
			{
				// This is the table's total row count, not the number of rows read.
				result = this.table.GetRowCount();
			}
			return result;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
		}

		private DatabaseTable table;

		private TableCursor reader;

		private MetaInfo[] metadata;

		/// <summary>
		/// This is null before the first Next and after the last row.
		/// </summary>
		private TableRow currentRow;

		private string[] columnNames;

		/// <summary>
		/// This is the cursor position saved by the last Next or Absolute(-1).
		/// </summary>
		private CursorPosition bookmark;

		private CX converter;
	}
}
