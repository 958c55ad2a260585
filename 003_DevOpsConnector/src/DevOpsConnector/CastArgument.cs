using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Both IFunctionArg bindings throw NotImplementedException, and construction ignores its
	/// arguments.
	/// </summary>
	internal class CastArgument : EvdeFen.Sql.IFunctionArg {
		public ColumnInfo GetDynamicBinding() { throw new NotImplementedException("CastArgument.GetDynamicBinding"); }
		public SqlValue GetStaticBinding() { throw new NotImplementedException("CastArgument.GetStaticBinding"); }
		internal CastArgument(params object[] args) { }
	}
}
