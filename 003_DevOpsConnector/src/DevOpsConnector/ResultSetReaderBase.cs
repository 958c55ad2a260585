using System.Collections.Generic;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ResultSetReaderBase<T> {
		protected virtual EvdeFen.Sql.ColumnInfo[] ReadMetadata(T resultSet, CommandContext command) {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}

		protected virtual void CloseResultSet(T resultSet) {
		}

		protected virtual void RewindToFirstRow(T resultSet) {
		}

		protected virtual ReaderRequest ReadRow(T resultSet, ReaderRequest row) {
			return default(ReaderRequest);
		}

		protected virtual T ExecutePushedQuery(CommandContext command, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, ReaderRequest request, int behavior) {
			return default(T);
		}

		protected virtual int GetPageRowCount(T resultSet) {
			return default(int);
		}

		protected virtual int AdvancePage(T resultSet) {
			return default(int);
		}

		protected virtual void RegisterNextPageWatcher(T resultSet, EvdeFen.Sql.INextPageWatcher watcher) {
		}

		protected virtual void RegisterTable(SqlTable table, CommandContext command, ColumnInfo[] columns) {
		}
	}
}
