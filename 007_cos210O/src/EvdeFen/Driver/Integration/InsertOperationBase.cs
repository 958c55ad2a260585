using System;
using cos210O;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration {
	/// <summary>
	/// Base of the INSERT operation. The operation sets itself up with TableOperationBase.H; b sends the insert:
	/// the VALUES (u, and TableOperationBase.h and s) as a JSON body, POSTed to the entity set; the entity the
	/// server returns is handed on as the row.
	/// </summary>
	internal class InsertOperationBase : TableOperationBase {
		/// <summary>The address of the parent of the entity set.</summary>
		public string A;

		/// <summary>Sends the insert.</summary>
		public void b(OperationContext context) {
			SqlParser parser = ContextAccessors.GetQuery(context);
			Wt schema = ContextAccessors.GetColumns(context);
			TableInfo table = ContextAccessors.GetTable(context);
			string batchUrl = cze.Fj("batch_tablehref");
			if (!Bc.EE(batchUrl) && parser.GetInsert().GetSelect() != null) {
				Batch(context, parser, schema, batchUrl);
				return;
			}
			fields.Clear();
			u(parser, schema, table, "", null);
			OperationItem request = I.FR();
			Bc.CopyAttributes(cze, request, false);
			request.RF("url", RequestSetup.y(cze, false));
			request.RF("method", "POST");
			request.RF("postdata", Body());
			request.RF("repeatElementXPath", "/");
			request.RF("setcustompaths", "");
			I.Bj(new JsonRequestOperation(), request, this);
		}

		/// <summary>
		/// An INSERT ... SELECT from a temporary table: each request of the batch (the columns of one
		/// source row, the parent keys taken out) is POSTed to the entity set of the batch.
		/// </summary>
		private void Batch(OperationContext context, SqlParser parser, Wt schema, string url) {
			string source = parser.GetInsert().GetSelect().GetTableName();
			if (!czi.ld().Opened(source)) {
				// Tables without parent keys have no batch yet: it is built here, the same way.
				RequestSetup.X(context, czi.ld(), this, cze);
			}
			rowsWritten = 0;
			foreach (OperationItem row in czi.ld().Take(source)) {
				rowsWritten++;
				fields.Clear();
				foreach (string name in row.ListAttrs()) {
					if (schema.f(name)) {
						h(schema.c(name), s(null, row.Fj(name) == null ? SqlValue.GetNullValueInstance() : new SqlValue(row.Fj(name))), null, "", null);
					}
				}
				OperationItem request = I.FR();
				Bc.CopyAttributes(cze, request, false);
				request.RF("url", url);
				request.RF("method", "POST");
				request.RF("postdata", Body());
				request.RF("repeatElementXPath", "/");
				request.RF("setcustompaths", "");
				I.Bj(new JsonRequestOperation(), request, this);
			}
		}

		/// <summary>The batch request of an INSERT with a SELECT (compile-only: the batch is sent by Batch, one request a row).</summary>
		protected internal virtual OperationItem[] gu(string verb, string url, gBj<MetadataColumn> responses, double concurrency) {
			return new OperationItem[0];
		}

		/// <summary>Collects the VALUES (the subclass decides which).</summary>
		public virtual void u(SqlParser parser, Wt table, TableInfo returnColumns, string left, gcY<string, ColumnInfo> right) {
		}
	}
}
