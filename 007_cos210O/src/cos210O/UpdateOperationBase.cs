using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of the UPDATE operation. The operation sets itself up with TableOperationBase.H; this H sends the
	/// write: the SET columns (u, and TableOperationBase.h and s) as a JSON body, to the entity address of x, with the
	/// method M (PATCH when the table names none) and If-Match from the request's etag ("*"
	/// without one). The server answers 204.
	/// </summary>
	internal class UpdateOperationBase : TableOperationBase {
		/// <summary>Sends the update.</summary>
		public new void H(OperationContext context) {
			SqlParser parser = ContextAccessors.GetQuery(context);
			Wt schema = ContextAccessors.GetColumns(context);
			TableInfo table = ContextAccessors.GetTable(context);
			if (parser.GetUpdate().GetSelect() != null) {
				Batch(context, parser, schema, table);
				return;
			}
			fields.Clear();
			u(parser, schema, table, "", null);
			string url = x(null, table, 3.0, false, null, null);
			OperationItem request = I.FR();
			Bc.CopyAttributes(cze, request, false);
			request.RF("url", url);
			request.RF("method", Bc.Coalesce(M, "PATCH"));
			request.RF("postdata", Body());
			request.RF("repeatElementXPath", "");
			request.Rd("header:name", "If-Match");
			request.Rd("header:value", Bc.Coalesce(cze.Fj("etag"), "*"));
			I.PI(new JsonRequestOperation(), request);
		}

		/// <summary>
		/// An UPDATE ... SELECT from a temporary table: each request of the batch (the key and the
		/// columns to set of one source row) goes to the row's entity address, with the method M.
		/// </summary>
		private void Batch(OperationContext context, SqlParser parser, Wt schema, TableInfo table) {
			string source = parser.GetUpdate().GetSelect().GetTableName();
			if (!czi.ld().Opened(source)) {
				RequestSetup.X(context, czi.ld(), this, cze);
			}
			rowsWritten = 0;
			foreach (OperationItem row in czi.ld().Take(source)) {
				rowsWritten++;
				string url = x(null, table, 3.0, false, row, null);
				fields.Clear();
				foreach (string name in row.ListAttrs()) {
					if (schema.f(name) && !schema.c(name).GetIsKey() && !schema.c(name).GetIsReadOnly()) {
						h(schema.c(name), s(null, row.Fj(name) == null ? SqlValue.GetNullValueInstance() : new SqlValue(row.Fj(name))), table, "", null);
					}
				}
				OperationItem request = I.FR();
				Bc.CopyAttributes(cze, request, false);
				request.RF("url", url);
				request.RF("method", Bc.Coalesce(M, "PATCH"));
				request.RF("postdata", Body());
				request.RF("repeatElementXPath", "");
				request.Rd("header:name", "If-Match");
				request.Rd("header:value", "*");
				I.PI(new JsonRequestOperation(), request);
			}
		}

		/// <summary>The batch request of an UPDATE with a SELECT (compile-only: the batch is sent by Batch, one request a row).</summary>
		protected internal virtual OperationItem[] gu(string url, string content, gBj<MetadataColumn> fields, double version) {
			return new OperationItem[0];
		}

		/// <summary>The entity address of the criteria (the subclass knows it).</summary>
		protected internal virtual string lY(SqlConditionNode condition, TableInfo table, double version) {
			return null;
		}

		/// <summary>The entity address of the row (the subclass knows it).</summary>
		protected internal virtual string x(gcY<string, MetadataColumn> values, TableInfo table, double version, bool flag, OperationItem row, string path) {
			return null;
		}

		/// <summary>Collects the SET columns (the subclass decides which).</summary>
		public virtual void u(SqlParser parser, Wt schema, TableInfo table, string prefix, gcY<string, ColumnInfo> columns) {
		}

	}
}
