using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class AliasContext {
		internal dynamic E { get; set; }
		internal dynamic F { get; set; }
		internal bool I { get; set; }
		internal dynamic V { get; set; }
		internal bool Z { get; set; }
		internal int bxc { get; set; }
		internal dynamic bxe { get; set; }
		internal dynamic bxh { get; set; }
		internal dynamic bxi { get; set; }
		internal static dynamic h(params object[] args) { throw new NotImplementedException("AliasContext.h"); }
		internal bool bwz { get; set; }
	}
}
