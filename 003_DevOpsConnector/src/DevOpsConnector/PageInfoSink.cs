using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A result set the data access fills in after it is made: how its columns are resolved
	/// (SetColumnResolver), the tables' columns (SetViews), the affected-row count, and the paging
	/// state of the next page (SetPageInfo).
	/// </summary>
	internal class PageInfoSink : WrapperResultSetBase {
		protected internal ColumnResolver2 resolver;
		protected internal CacheDictionary<string, ColumnGroup> views;
		protected internal int affectedRows = -1;
		protected internal DataRow2 pageInfo;

		public PageInfoSink(DataConnection connection, IResultSet innerRS) : base(connection, innerRS) {
		}

		public void SetColumnResolver(ColumnResolver2 resolver) {
			this.resolver = resolver;
		}

		public void SetViews(CacheDictionary<string, ColumnGroup> views) {
			this.views = views;
		}

		public void SetAffectedRows(int affected) {
			affectedRows = affected;
		}

		public void SetPageInfo(DataRow2 info) {
			pageInfo = info;
		}

		public override int GetRowsAffected() {
			return affectedRows;
		}
	}
}
