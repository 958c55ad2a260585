using System.Collections.Generic;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every protected hook below either does nothing or returns its type's default: null, 0, or
	/// default(T). default(T) is null only when T is a reference type.
	/// </summary>
	internal class ResultSetReaderBase<T> : IResultSource {
		/// <summary>
		/// None of the constructor arguments are stored.
		/// </summary>
		internal ResultSetReaderBase(SqlTable table, JoinType joinType, ExecutionContext2 executionContext) { }
		public virtual dynamic AddPageWatcher(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.AddPageWatcher"); }
		public virtual dynamic CloseSource(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.CloseSource"); }
		public virtual dynamic FetchPage(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.FetchPage"); }
		public virtual dynamic GetColumnCount(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.GetColumnCount"); }
		public virtual dynamic GetColumns(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.GetColumns"); }
		public virtual dynamic GetPageSource(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.GetPageSource"); }
		public virtual dynamic GetRows(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.GetRows"); }
		protected virtual EvdeFen.Sql.ColumnInfo[] ReadMetadata(T resultSet, CommandContext command) {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}

		protected virtual void CloseResultSet(T resultSet) {
		}

		protected virtual void RewindToFirstRow(T resultSet) {
		}

		/// <summary>
		/// The base returns null rather than the row that was passed in.
		/// </summary>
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
		protected internal dynamic b(params object[] args) { throw new NotImplementedException("ResultSetReaderBase.b"); }
	}
}
