using System;
using cos210O;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration {
	/// <summary>
	/// Base of the INSERT operation. The operation sets itself up with jzB.H; b sends the insert:
	/// the VALUES (u, and jzB.h and s) as a JSON body, POSTed to the entity set; the entity the
	/// server returns is handed on as the row.
	/// </summary>
	internal class jzo : jzB {
		/// <summary>The address of the parent of the entity set.</summary>
		public string A;

		/// <summary>Sends the insert.</summary>
		public void b(jBV context) {
			SqlParser parser = RRc.Q(context);
			Wt schema = RRc.E(context);
			TableInfo table = RRc.n(context);
			fields.Clear();
			u(parser, schema, table, "", null);
			jxh request = I.FR();
			Bc.Dm(cze, request, false);
			request.RF("url", RRU.y(cze, false));
			request.RF("method", "POST");
			request.RF("postdata", Body());
			request.RF("repeatElementXPath", "/");
			request.RF("setcustompaths", "");
			I.Bj(new RUn(), request, this);
		}

		/// <summary>The batch request of an INSERT with a SELECT (compile-only: batches are not sent here).</summary>
		protected internal virtual jxh[] gu(string verb, string url, gBj<Rjj> responses, double concurrency) {
			return new jxh[0];
		}

		/// <summary>Collects the VALUES (the subclass decides which).</summary>
		public virtual void u(SqlParser parser, Wt table, TableInfo returnColumns, string left, gcY<string, ColumnInfo> right) {
		}
	}
}
