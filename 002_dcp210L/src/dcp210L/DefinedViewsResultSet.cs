/*
 * Presents the saved queries of an AccessFile as a read-only in-memory table, mdbDefinedViews,
 * with the columns Id, Name and Query. The constructor first resolves the requested column names
 * to positions in the static definitions, then builds and caches metadata from those positions,
 * then loads every qualifying saved query as a row up front. Navigation moves a single position
 * that starts at -1, before the first row. GetValue goes from a result column through
 * columnIndexes to the matching slot of the stored row.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L
{
	internal class DefinedViewsResultSet : IResultSet
	{
		public DefinedViewsResultSet(AccessFile source, RtR<string[]> columns)
		{
			// This must run before GetMetadata, because GetMetadata sizes and fills its array from
			// columnIndexes.
			this.columnIndexes = this.ResolveColumns(columns);
			this.metadata = this.GetMetadata();
			this.LoadRows(source);
		}

		private int[] ResolveColumns(RtR<string[]> columns)
		{
			RtR<int> indexes = new RtR<int>();
			SQA<string[]> enumerator = columns.s();
			try
			{
				while (enumerator.MoveNext())
				{
					string[] current = enumerator.get_Current();
					string name = current[0];
					// A star expands to all three definitions in order, and it may be mixed with
					// named columns. For example, requesting * and then Name gives the indexes 0,
					// 1, 2, 1.
					bool isStar = name.Equals("*");
					if (isStar)
					{
						for (int i = 0; i < DefinedViewsResultSet.columnDefinitions.Length; i++)
						{
							indexes.Add(i);
						}
					}
					else
					{
						// Names are matched case-insensitively, and a name that matches nothing
						// throws.
						int index = this.FindColumn(name);
						bool notFound = index < 0 || index >= DefinedViewsResultSet.columnDefinitions.Length;
						if (notFound)
						{
							throw new Exception("Column '" + name + "' not found in table 'mdbDefinedViews'");
						}
						indexes.Add(index);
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
			return indexes.h();
		}

		/// <summary>
		/// Returns the position of the first definition whose name matches under StringUtilities.EqualsIgnoreCase, or -1 if
		/// none matches.
		/// </summary>
		private int FindColumn(string name)
		{
			int index = 0;
			ColumnInfo[] array = DefinedViewsResultSet.columnDefinitions;
			for (int i = 0; i < array.Length; i++)
			{
				ColumnInfo columnInfo = array[i];
				bool matches = StringUtilities.EqualsIgnoreCase(name, columnInfo.GetColumnName());
				if (matches)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		private void LoadRows(AccessFile source)
		{
			this.rows = new SQM<SQM<object>>();
			RtR<SavedQueryDefinition> views = source.GetSavedQueries();
			SQA<SavedQueryDefinition> enumerator = views.s();
			try
			{
				while (enumerator.MoveNext())
				{
					SavedQueryDefinition current = enumerator.get_Current();
					// Only entries whose GetQueryType() equals SavedQueryTypes.Select and whose IsHidden() is false become rows.
					bool include = current.GetQueryType().Equals(SavedQueryTypes.Select) && !current.IsHidden();
					if (include)
					{
						// Values are added as Id, Name, Sql, so slots 0, 1 and 2 line up with the
						// positions in columnDefinitions.
						SQM<object> row = new SQM<object>();
						row.Add(current.GetId());
						row.Add(current.GetName());
						row.Add(current.GetSql());
						this.rows.Add(row);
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
		}

		private bool IsOnRow()
		{
			return this.position >= 0 && this.position < this.rows.M();
		}

		/// <summary>
		/// At -1 this returns false without moving, so the position never drops below -1. From one
		/// past the last row it steps back onto the last row.
		/// </summary>
		public bool Previous()
		{
			bool result;
			bool beforeFirst = this.position < 0;
			if (beforeFirst)
			{
				result = false;
			}
			else
			{
				this.position--;
				result = this.IsOnRow();
			}
			return result;
		}

		/// <summary>
		/// The position stops at the row count, one past the last row. With 2 rows, successive
		/// calls move -1 to 0 to 1 to 2 and return true, true, false; later calls return false
		/// without moving.
		/// </summary>
		public bool Next()
		{
			bool result;
			bool afterLast = this.position >= this.rows.M();
			if (afterLast)
			{
				result = false;
			}
			else
			{
				this.position++;
				result = this.IsOnRow();
			}
			return result;
		}

		/// <summary>
		/// Only -1 repositions, to before the first row, and returns false. Any other value leaves
		/// the position alone and only reports whether it is on a row.
		/// </summary>
		public bool Absolute(int row)
		{
			bool result;
			bool reset = row == -1;
			if (reset)
			{
				this.position = -1;
				result = false;
			}
			else
			{
				result = this.IsOnRow();
			}
			return result;
		}

		public void Close()
		{
		}

		/// <summary>
		/// The result is cached on first use, which is the constructor's call. Each MetaInfo takes
		/// its ordinal from its result position i, not from the definition index, and every column
		/// is marked read-only and not nullable.
		/// </summary>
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
				string catalogName = "EvdeFen";
				string schemaName = "Access";
				string tableName = "mdbDefinedViews";
				int columnSize = -1;
				int precision = -1;
				int scale = 0;
				bool dbGenerated = false;
				bool ownedByDB = false;
				bool hidden = false;
				bool nullable = false;
				bool readOnly = true;
				bool key = false;
				bool autoIncrement = false;
				string reference = null;
				MetaInfo[] array = new MetaInfo[this.columnIndexes.Length];
				for (int i = 0; i < this.columnIndexes.Length; i++)
				{
					int columnIndex = this.columnIndexes[i];
					ColumnInfo columnInfo = DefinedViewsResultSet.columnDefinitions[columnIndex];
					string columnName = columnInfo.GetColumnName();
					int dataType = columnInfo.GetDataType();
					// Descriptions are a parallel array indexed by definition position, like
					// columnDefinitions.
					string description = DefinedViewsResultSet.columnDescriptions[columnIndex];
					array[i] = new MetaInfo(i, catalogName, schemaName, tableName, tableName, columnName, columnName, dataType, 0, columnSize, precision, scale, dbGenerated, ownedByDB, hidden, nullable, readOnly, key, autoIncrement, description, reference, null);
				}
				this.metadata = array;
				result = this.metadata;
			}
			return result;
		}

		/// <summary>
		/// Out-of-range indexes return null here. Otherwise the type is taken from the metadata.
		/// </summary>
		public object GetValue(int index)
		{
			bool outOfRange = index < 0 || index >= this.columnIndexes.Length;
			object result;
			if (outOfRange)
			{
				result = null;
			}
			else
			{
				result = this.GetValue(index, this.GetMetadata()[index].GetDataType());
			}
			return result;
		}

		/// <summary>
		/// The dataType argument does not affect the result. Off a row, or with a bad index, the
		/// return value is the boolean false rather than null.
		/// </summary>
		public object GetValue(int index, int dataType)
		{
			bool notOnRow = this.position < 0 || this.position >= this.rows.M();
			object result;
			if (notOnRow)
			{
				result = false;
			}
			else
			{
				bool outOfRange = index < 0 || index >= this.columnIndexes.Length;
				if (outOfRange)
				{
					result = false;
				}
				else
				{
					SQM<object> row = this.rows.w(this.position);
					// For example, requesting Query and Id gives columnIndexes [2, 0], so
					// GetValue(0) reads slot 2, the SQL text.
					result = row.w(this.columnIndexes[index]);
				}
			}
			return result;
		}

		public int GetColumnCount()
		{
			return this.columnIndexes.Length;
		}

		public int GetRowsAffected()
		{
			// This is the number of rows loaded, not a count of rows changed.
			return this.rows.M();
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
		}

		private static ColumnInfo CreateColumn(int ordinal, string name, int dataType)
		{
			return new ColumnInfo(ordinal, "EvdeFen", "Access", "mdbDefinedViews", name, dataType, 0, -1, 0, 0, true, true, false, true, true, false, false, "", "", (IList<string>)null);
		}

		private SQM<SQM<object>> rows;

		private ColumnInfo[] metadata;

		private int[] columnIndexes;

		private int position = -1;

		/// <summary>
		/// Type codes 11 and 16 are the codes TableResultSet.GetTypeCode gives to Long and to Text
		/// or Memo.
		/// </summary>
		private static ColumnInfo[] columnDefinitions = new ColumnInfo[]
		{
			DefinedViewsResultSet.CreateColumn(0, "Id", 11),
			DefinedViewsResultSet.CreateColumn(1, "Name", 16),
			DefinedViewsResultSet.CreateColumn(2, "Query", 16)
		};

		private static string[] columnDescriptions = new string[]
		{
			"Uid",
			"Name of query",
			"Query sentence"
		};
	}
}
