using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// All eleven methods throw NotImplementedException, whatever their arguments. With no
	/// constructor declared, the parameterless default applies.
	/// </summary>
	internal class CommandContext {
		internal dynamic RegisterColumns(params object[] args) { throw new NotImplementedException("CommandContext.RegisterColumns"); }
		internal dynamic WA(params object[] args) { throw new NotImplementedException("CommandContext.WA"); }
		internal dynamic WB(params object[] args) { throw new NotImplementedException("CommandContext.WB"); }
		internal dynamic WQ(params object[] args) { throw new NotImplementedException("CommandContext.WQ"); }
		internal dynamic We(params object[] args) { throw new NotImplementedException("CommandContext.We"); }
		internal dynamic Wi(params object[] args) { throw new NotImplementedException("CommandContext.Wi"); }
		internal dynamic Wj(params object[] args) { throw new NotImplementedException("CommandContext.Wj"); }
		internal dynamic Wl(params object[] args) { throw new NotImplementedException("CommandContext.Wl"); }
		internal dynamic oD(params object[] args) { throw new NotImplementedException("CommandContext.oD"); }
		internal dynamic xj(params object[] args) { throw new NotImplementedException("CommandContext.xj"); }
		internal dynamic xl(params object[] args) { throw new NotImplementedException("CommandContext.xl"); }
	}
}
