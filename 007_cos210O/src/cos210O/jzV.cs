using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of the UPDATE operation. The operation sets itself up with jzB.H; this H sends the
	/// write: the SET columns (u, and jzB.h and s) as a JSON body, to the entity address of x, with the
	/// method M (PATCH when the table names none) and If-Match from the request's etag ("*"
	/// without one). The server answers 204.
	/// </summary>
	internal class jzV : jzB {
		/// <summary>Sends the update.</summary>
		public new void H(jBV context) {
			SqlParser parser = RRc.Q(context);
			Wt schema = RRc.E(context);
			TableInfo table = RRc.n(context);
			fields.Clear();
			u(parser, schema, table, "", null);
			string url = x(null, table, 3.0, false, null, null);
			jxh request = I.FR();
			Bc.Dm(cze, request, false);
			request.RF("url", url);
			request.RF("method", Bc.Dx(M, "PATCH"));
			request.RF("postdata", Body());
			request.RF("repeatElementXPath", "");
			request.Rd("header:name", "If-Match");
			request.Rd("header:value", Bc.Dx(cze.Fj("etag"), "*"));
			I.PI(new RUn(), request);
		}

		/// <summary>The batch request of an UPDATE with a SELECT (compile-only: batches are not sent here).</summary>
		protected internal virtual jxh[] gu(string url, string content, gBj<Rjj> fields, double version) {
			return new jxh[0];
		}

		/// <summary>The entity address of the criteria (the subclass knows it).</summary>
		protected internal virtual string lY(SqlConditionNode condition, TableInfo table, double version) {
			return null;
		}

		/// <summary>The entity address of the row (the subclass knows it).</summary>
		protected internal virtual string x(gcY<string, Rjj> values, TableInfo table, double version, bool flag, jxh row, string path) {
			return null;
		}

		/// <summary>Collects the SET columns (the subclass decides which).</summary>
		public virtual void u(SqlParser parser, Wt schema, TableInfo table, string prefix, gcY<string, ColumnInfo> columns) {
		}

	}
}
