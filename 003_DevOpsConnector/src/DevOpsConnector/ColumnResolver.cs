using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ColumnResolver {
		/// <summary>
		/// xD throws NotImplementedException for any arguments.
		/// </summary>
		internal dynamic xD(params object[] args) { throw new NotImplementedException("ColumnResolver.xD"); }
	}
}
