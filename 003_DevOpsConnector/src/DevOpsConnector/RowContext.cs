using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RowContext {
		internal dynamic AllSlotsValid(params object[] args) { throw new NotImplementedException("RowContext.AllSlotsValid"); }
		internal dynamic GetRowNumber(params object[] args) { throw new NotImplementedException("RowContext.GetRowNumber"); }
		internal dynamic HY(params object[] args) { throw new NotImplementedException("RowContext.HY"); }
		internal dynamic Ho(params object[] args) { throw new NotImplementedException("RowContext.Ho"); }
		internal dynamic WH(params object[] args) { throw new NotImplementedException("RowContext.WH"); }
		internal dynamic WK(params object[] args) { throw new NotImplementedException("RowContext.WK"); }
		internal dynamic WN(params object[] args) { throw new NotImplementedException("RowContext.WN"); }
		internal dynamic WU(params object[] args) { throw new NotImplementedException("RowContext.WU"); }
		internal dynamic WV(params object[] args) { throw new NotImplementedException("RowContext.WV"); }
		internal dynamic WY(params object[] args) { throw new NotImplementedException("RowContext.WY"); }
		internal dynamic Wg(params object[] args) { throw new NotImplementedException("RowContext.Wg"); }
		internal dynamic Wi(params object[] args) { throw new NotImplementedException("RowContext.Wi"); }
		internal dynamic Wl(params object[] args) { throw new NotImplementedException("RowContext.Wl"); }
		internal dynamic Wo(params object[] args) { throw new NotImplementedException("RowContext.Wo"); }
		internal dynamic Wp(params object[] args) { throw new NotImplementedException("RowContext.Wp"); }
		internal dynamic Ws(params object[] args) { throw new NotImplementedException("RowContext.Ws"); }
		internal dynamic Wx(params object[] args) { throw new NotImplementedException("RowContext.Wx"); }
		internal dynamic Kf(params object[] args) { throw new NotImplementedException("RowContext.Kf"); }
		internal dynamic ReadCellValue(params object[] args) { throw new NotImplementedException("RowContext.ReadCellValue"); }
	}
}
