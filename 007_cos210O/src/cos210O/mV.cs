using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>The batch operation engine of a connection (compile-only: batches are not run here).</summary>
	internal class mV {
			public EvdeFen.Driver.Integration.Operations.mK H(EvdeFen.Sql.SqlTable p0) {
			return default(EvdeFen.Driver.Integration.Operations.mK);
		}
		public void a(string p0) {
		}
		public void p(string p0, cos210O.jxh p1) {
		}
}
}
