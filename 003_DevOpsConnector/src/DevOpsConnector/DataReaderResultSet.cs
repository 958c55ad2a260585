using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The rows of a query on a cache database, read from its provider's data reader. The columns
	/// are described by the data access (ReadMetaInfos) and each value is read by it (ReadValue)
	/// for the column's type code. Closing closes the reader and the command.
	/// </summary>
	internal class DataReaderResultSet : IResultSet {
		private readonly DbCommand command;
		private readonly DbDataReader reader;
		private readonly RealDbDataAccess owner;
		private readonly ColumnInfo[] columns;
		private readonly int rowsAffected;

		public DataReaderResultSet(DbCommand command, DbDataReader reader, SqlStatement statement, int rowsAffected, RealDbDataAccess owner) {
			this.command = command;
			this.reader = reader;
			this.owner = owner;
			this.rowsAffected = rowsAffected;
			ItemList<MetaInfo> metaInfos = owner.ReadMetaInfos(reader, statement);
			columns = new ColumnInfo[metaInfos.GetCount()];
			for (int i = 0; i < columns.Length; i++) {
				columns[i] = metaInfos.ItemAt(i);
			}
		}

		public bool Previous() {
			return false;
		}

		public bool Next() {
			return reader.Read();
		}

		public bool Absolute(int row) {
			return false;
		}

		public void Close() {
			reader.Close();
			command.Dispose();
		}

		public ColumnInfo[] GetMetadata() {
			return columns;
		}

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			if (reader.IsDBNull(colIndex)) {
				return null;
			}
			return owner.ReadValue(reader, colIndex, dataType);
		}

		public int GetColumnCount() {
			return columns.Length;
		}

		public int GetRowsAffected() {
			return rowsAffected < 0 ? reader.RecordsAffected : rowsAffected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
