using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A query's result read page after page: when the rows of the current page run out, the
	/// watchers hear of the next page (OnNextPage) and the page reader's next page becomes the
	/// rows of the inner result set, up to the page limit (-1: none).
	/// </summary>
	internal class PageResultSet : WrapperResultSetBase {
		private readonly IPageReader reader;
		private readonly int pageLimit;
		private readonly ItemList<INextPageWatcher> watchers = new ItemList<INextPageWatcher>();
		private int pages = 1;

		public PageResultSet(DataConnection connection, IResultSet inner, IPageReader reader, int pageLimit) : base(connection, inner) {
			this.reader = reader;
			this.pageLimit = pageLimit;
		}

		public IPageReader GetPageReader() {
			return reader;
		}

		public override void AddNextPageWatcher(INextPageWatcher watcher) {
			watchers.Add(watcher);
		}

		public override bool Next() {
			while (!base.Next()) {
				ConstantResultSet rows = _innerRS as ConstantResultSet;
				if (rows == null || reader == null || !reader.HasNext() || (pageLimit > -1 && pages >= pageLimit)) {
					return false;
				}
				for (int i = 0; i < watchers.GetCount(); i++) {
					watchers.ItemAt(i).OnNextPage(this);
				}
				rows.ReplaceRows(reader.FetchPage());
				pages++;
			}
			return true;
		}
	}
}
