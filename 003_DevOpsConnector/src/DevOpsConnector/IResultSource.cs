using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IResultSource {
		dynamic AddPageWatcher(params object[] args);
		dynamic CloseSource(params object[] args);
		dynamic FetchPage(params object[] args);
		dynamic GetColumnCount(params object[] args);
		dynamic GetColumns(params object[] args);
		dynamic GetPageSource(params object[] args);
		dynamic GetRows(params object[] args);
	}
}
