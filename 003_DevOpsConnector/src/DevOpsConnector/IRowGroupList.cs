using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IRowGroupList {
		dynamic GetIterator(params object[] args);
		dynamic gj(params object[] args);
	}
}
