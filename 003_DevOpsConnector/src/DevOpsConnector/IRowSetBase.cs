using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IRowSetBase<T> {
		dynamic Ds(params object[] args);
		void Attach<U>(object source);
	}
}
