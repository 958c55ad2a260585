using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Tabular {
	/// <summary>Base of the provider option sets (RRP); compile-only: the data connection takes its options from RRz.f.</summary>
	internal class gRh {
			protected internal virtual string PS() {
			return default(string);
		}
		public virtual void Initialize() {
		}
		public IDataConnection GetDataConnection() {
			return null;
		}
		public void H(string p0, EvdeFen.Sql.DbOptionBuilder p1) {
		}
}
}
