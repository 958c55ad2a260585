using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class IBoundary : ColumnBinding {
		internal virtual dynamic Evaluate(params object[] args) { throw new NotImplementedException("IBoundary.Evaluate"); }
		internal virtual dynamic GetExpression(params object[] args) { throw new NotImplementedException("IBoundary.GetExpression"); }
		internal virtual dynamic GetOrdinal(params object[] args) { throw new NotImplementedException("IBoundary.GetOrdinal"); }
		internal virtual dynamic Hm(params object[] args) { throw new NotImplementedException("IBoundary.Hm"); }
		internal virtual dynamic IsConstant(params object[] args) { throw new NotImplementedException("IBoundary.IsConstant"); }
		internal virtual dynamic KQ(params object[] args) { throw new NotImplementedException("IBoundary.KQ"); }
		internal virtual dynamic WB(params object[] args) { throw new NotImplementedException("IBoundary.WB"); }
		internal virtual dynamic WD(params object[] args) { throw new NotImplementedException("IBoundary.WD"); }
		internal virtual dynamic WH(params object[] args) { throw new NotImplementedException("IBoundary.WH"); }
		internal virtual dynamic WK(params object[] args) { throw new NotImplementedException("IBoundary.WK"); }
		internal virtual dynamic WU(params object[] args) { throw new NotImplementedException("IBoundary.WU"); }
		internal virtual dynamic WV(params object[] args) { throw new NotImplementedException("IBoundary.WV"); }
		internal virtual dynamic WW(params object[] args) { throw new NotImplementedException("IBoundary.WW"); }
		internal virtual dynamic WY(params object[] args) { throw new NotImplementedException("IBoundary.WY"); }
		internal virtual dynamic We(params object[] args) { throw new NotImplementedException("IBoundary.We"); }
		internal virtual dynamic Wg(params object[] args) { throw new NotImplementedException("IBoundary.Wg"); }
		internal virtual dynamic Wo(params object[] args) { throw new NotImplementedException("IBoundary.Wo"); }
		internal virtual dynamic Ws(params object[] args) { throw new NotImplementedException("IBoundary.Ws"); }
		internal virtual string oB() { throw new NotImplementedException("IBoundary.oB"); }
		internal virtual dynamic oQ(params object[] args) { throw new NotImplementedException("IBoundary.oQ"); }
		internal virtual dynamic oV(params object[] args) { throw new NotImplementedException("IBoundary.oV"); }
		internal virtual dynamic oi(params object[] args) { throw new NotImplementedException("IBoundary.oi"); }
		internal virtual dynamic om(params object[] args) { throw new NotImplementedException("IBoundary.om"); }
		internal virtual dynamic ox(params object[] args) { throw new NotImplementedException("IBoundary.ox"); }
	}
}
