using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>
	/// The column mapping of a batch task: for each column the write names, O its column of the
	/// target table, Q the index of the matching SELECT column in the source rows and u its name.
	/// </summary>
	internal class mo {
		internal mo(EvdeFen.Driver.Integration.Operations.mK p0, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> p1, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> p2, EvdeFen.Sql.SqlTable p3, cos210O.ProjectDataConnectionBase p4) {
			List<SqlColumn> selected = new List<SqlColumn>(p1);
			// A DELETE names no columns: it takes those of its SELECT.
			List<SqlColumn> written = p2 == null || p2.Count == 0 ? selected : new List<SqlColumn>(p2);
			if (selected.Count != written.Count) {
				throw new Uz("500", "The SELECT of the batch must give one column for each column written.");
			}
			ColumnInfo[] columns = p4.Bq().GetColumns(null, null, p3.GetName());
			O = new ColumnInfo[written.Count];
			Q = new int[written.Count];
			u = new string[written.Count];
			for (int i = 0; i < written.Count; i++) {
				string name = written[i].GetColumnName();
				O[i] = Array.Find(columns, c => Bc.DY(c.GetColumnName(), name)) ?? new ColumnInfo(name, (int)DbType.String, 2000);
				Q[i] = p0.IndexOf(selected[i].GetColumnName());
				u[i] = name;
			}
		}
		public ColumnInfo[] O;
		public int[] Q;
		public string[] u;
	}
}
