/*
 * Wraps another IResultSet so its rows appear under a given table name. When distinct is
 * requested, it skips any row equal to one already returned. Navigation, values and counts are
 * forwarded to the inner result set. Next filters duplicates by hashing each row's values and
 * keeping, per hash, the rows already accepted. GetMetadata copies the inner metadata,
 * substituting the table name and making repeated column aliases unique.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L
{
	internal sealed class SavedQueryResultSet : IResultSet
	{
		public SavedQueryResultSet(string tableName, IResultSet inner, bool distinct)
		{
			this.tableName = tableName;
			this.inner = inner;
			// Distinct mode is signalled only by these collections being non-null, and Next tests
			// exactly that.
			if (distinct)
			{
				this.seenRows = new Rki<int, object>();
				this.rowsByHash = new Dictionary<int, List<object[]>>();
			}
		}

		public bool Previous()
		{
			// Only Next filters duplicates, so rows reached by stepping back are not checked.
			return this.inner.Previous();
		}

		public bool Next()
		{
			bool hasRow = this.inner.Next();
			bool isDistinct = this.seenRows != null;
			if (isDistinct)
			{
				while (hasRow)
				{
					// Rows are compared by a combined hash, starting at 1 and multiplying by 31
					// for each column. For values with hashes 5 and 7: 31*(31*1+5)+7 = 1123. Rows
					// with equal combined hashes are then compared value by value.
					int hash = 1;
					ColumnInfo[] metadata = this.GetMetadata();
					object[] values = new object[metadata.Length];
					for (int i = 0; i < metadata.Length; i++)
					{
						ColumnInfo columnInfo = metadata[i];
						object value = this.inner.GetValue(columnInfo.GetOrdinal());
						values[i] = value;
						hash = 31 * hash + ((value == null) ? 0 : value.GetHashCode());
					}
					// The first row with a given hash gets a marker entry and an empty list. A row
					// is accepted if its hash is new or if no stored row with that hash matches it
					// column by column; otherwise the loop reads the next inner row.
					bool isNew = !this.seenRows.ContainsKey(hash);
					if (isNew)
					{
						this.seenRows.d(hash, SavedQueryResultSet.marker);
						this.rowsByHash[hash] = new List<object[]>();
					}
					if (isNew || !SavedQueryResultSet.ContainsRow(this.rowsByHash[hash], values))
					{
						// Storing the accepted values is what makes later equal rows get skipped.
						this.rowsByHash[hash].Add(values);
						return hasRow;
					}
					hasRow = this.inner.Next();
				}
			}
			return hasRow;
		}

		public bool Absolute(int row)
		{
			return this.inner.Absolute(row);
		}

		public void Close()
		{
			this.inner.Close();
		}

		public ColumnInfo[] GetMetadata()
		{
			bool notLoaded = this.metadata == null;
			if (notLoaded)
			{
				this.metadata = this.inner.GetMetadata();
				Rki<string, string> seenNames = new Rki<string, string>();
				int suffix = 1;
				for (int i = 0; i < this.metadata.Length; i++)
				{
					ColumnInfo columnInfo = this.metadata[i];
					string catalogName = columnInfo.GetCatalogName();
					string schemaName = columnInfo.GetSchemaName();
					string table = this.tableName;
					string tableAlias = table;
					string columnName = columnInfo.GetColumnAlias();
					// The key is the inner table alias plus the column alias, lower-cased. Repeats
					// take a suffix from one counter shared by all duplicates. For example, a
					// second id becomes id1, then a second name becomes name2, while the first
					// occurrences keep their names.
					string key = columnInfo.GetTableAlias() + "." + columnName;
					key = key.ToLower();
					bool duplicate = seenNames.ContainsKey(key);
					if (duplicate)
					{
						columnName += suffix++;
					}
					seenNames.d(key, columnInfo.GetColumnName());
					bool ownedByDB = columnInfo.GetIsOwnedByDB();
					bool hidden = columnInfo.GetIsHidden();
					bool nullable = columnInfo.GetIsNullable();
					bool isKey = columnInfo.GetIsKey();
					string description = columnInfo.GetDescription();
					string reference = columnInfo.GetReference();
					int dataType = columnInfo.GetDataType();
					int columnSize = columnInfo.GetColumnSize();
					int precision = columnInfo.GetPrecision();
					int scale = columnInfo.GetScale();
					bool dbGenerated = columnInfo.GetIsDbGenerated();
					bool readOnly = columnInfo.GetIsReadonly();
					bool autoIncrement = columnInfo.GetIsAutoIncrement();
					// The table name and alias are replaced by tableName, the ordinal becomes the
					// position i, and the extra info is cloned from the inner column.
					this.metadata[i] = new MetaInfo(i, catalogName, schemaName, table, tableAlias, columnName, columnName, dataType, 0, columnSize, precision, scale, dbGenerated, ownedByDB, hidden, nullable, readOnly, isKey, autoIncrement, description, reference, InfoUtilities.CloneExtraInfo(columnInfo));
				}
			}
			return this.metadata;
		}

		public object GetValue(int index)
		{
			return this.inner.GetValue(index);
		}

		public object GetValue(int index, int dataType)
		{
			return this.inner.GetValue(index, dataType);
		}

		public int GetColumnCount()
		{
			return this.inner.GetColumnCount();
		}

		public int GetRowsAffected()
		{
			return this.inner.GetRowsAffected();
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			this.inner.AddNextPageWatcher(watcher);
		}

		private IResultSet inner;

		private string tableName;

		private ColumnInfo[] metadata;

		private Rki<int, object> seenRows;

		private Dictionary<int, List<object[]>> rowsByHash;

		/// <summary>
		/// Rows are compared with object.Equals, one column at a time, stopping at the first
		/// mismatch.
		/// </summary>
		private static bool ContainsRow(List<object[]> rows, object[] values)
		{
			foreach (object[] row in rows)
			{
				bool same = true;
				for (int i = 0; i < values.Length && same; i++)
				{
					same = object.Equals(row[i], values[i]);
				}
				if (same)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This one shared object fills every seenRows value; only the keys are ever checked.
		/// </summary>
		private static object marker = new object();
	}
}
