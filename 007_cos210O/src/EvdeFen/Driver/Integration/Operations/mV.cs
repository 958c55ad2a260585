using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>
	/// The batch operations of a connection: the rows kept in its temporary tables (INSERT INTO
	/// Tasks#TEMP ...), which H reads back for an INSERT ... SELECT from them, and the write
	/// requests built from those rows, which a opens and p adds to, by source table, until the
	/// write operation takes them.
	/// </summary>
	internal class mV {
		private readonly gcY<string, mK> temporary = new gcY<string, mK>();
		private readonly gcY<string, List<OperationItem>> requests = new gcY<string, List<OperationItem>>();

		/// <summary>The rows of the temporary table.</summary>
		public EvdeFen.Driver.Integration.Operations.mK H(EvdeFen.Sql.SqlTable p0) {
			mK rows = temporary.n(Bc.hg(p0.GetName()));
			if (rows == null) {
				throw new Uz("500", Bc.QL("The table '{0}' holds no rows for the batch.", p0.GetName()));
			}
			return rows.Reset();
		}

		/// <summary>Opens the batch of requests of the source table.</summary>
		public void a(string p0) {
			requests.T(Bc.hg(p0), new List<OperationItem>());
		}

		/// <summary>Adds a request to the batch of the source table.</summary>
		public void p(string p0, cos210O.OperationItem p1) {
			requests.n(Bc.hg(p0)).Add(p1);
		}

		/// <summary>Adds a row to the temporary table (made with these columns on its first row).</summary>
		internal void Add(string table, string[] columns, string[] values) {
			mK rows = temporary.n(Bc.hg(table));
			if (rows == null) {
				rows = new mK(columns);
				temporary.T(Bc.hg(table), rows);
			}
			rows.Add(columns, values);
		}

		/// <summary>Whether a batch of the source table is open.</summary>
		internal bool Opened(string table) {
			return requests.ContainsKey(Bc.hg(table));
		}

		/// <summary>The requests of the source table's batch; the batch and the temporary rows are used up.</summary>
		internal List<OperationItem> Take(string table) {
			List<OperationItem> batch = requests.n(Bc.hg(table)) ?? new List<OperationItem>();
			requests.Remove(Bc.hg(table));
			temporary.Remove(Bc.hg(table));
			return batch;
		}
	}
}
