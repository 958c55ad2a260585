using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// This adds eight methods over RowContext, and each throws NotImplementedException. Members
	/// inherited from RowContext are unaffected.
	/// </summary>
	internal class ColumnBinding : RowContext {
		internal dynamic BindContext(params object[] args) { throw new NotImplementedException("ColumnBinding.BindContext"); }
		internal dynamic Evaluate(params object[] args) { throw new NotImplementedException("ColumnBinding.Evaluate"); }
		internal dynamic HY(params object[] args) { throw new NotImplementedException("ColumnBinding.HY"); }
		internal dynamic KC(params object[] args) { throw new NotImplementedException("ColumnBinding.KC"); }
		internal dynamic KQ(params object[] args) { throw new NotImplementedException("ColumnBinding.KQ"); }
		internal dynamic WH(params object[] args) { throw new NotImplementedException("ColumnBinding.WH"); }
		internal dynamic WU(params object[] args) { throw new NotImplementedException("ColumnBinding.WU"); }
		internal dynamic WV(params object[] args) { throw new NotImplementedException("ColumnBinding.WV"); }
	}
}
