using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IRowSetSource {
		dynamic GetRowList(params object[] args);
	}
}
