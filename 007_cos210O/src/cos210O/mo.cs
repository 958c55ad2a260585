using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>The column mapping of a batch task (compile-only: batches are not run here).</summary>
	internal class mo {
			internal mo(EvdeFen.Driver.Integration.Operations.mK p0, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> p1, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> p2, EvdeFen.Sql.SqlTable p3, cos210O.Kz p4) {
		}
		public ColumnInfo[] O;
		public int[] Q;
		public string[] u;
}
}
