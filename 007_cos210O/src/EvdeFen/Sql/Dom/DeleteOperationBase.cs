using System;
using cos210O;
using EvdeFen.Sql;

namespace EvdeFen.Sql.Dom {
	/// <summary>
	/// Base of the DELETE operation. The operation calls H twice: first to set itself up (as
	/// TableOperationBase.H), then, from RequestSetup's write sequence, to send the DELETE to the entity address of x with
	/// If-Match from the request's etag ("*" without one).
	/// </summary>
	internal class DeleteOperationBase : TableOperationBase {
		private bool setUp;

		public new void H(OperationContext context) {
			if (!setUp) {
				base.H(context);
				setUp = true;
				return;
			}
			SqlParser parser = ContextAccessors.GetQuery(context);
			if (parser.GetDelete().GetSelect() != null) {
				// A DELETE ... SELECT from a temporary table: each row of the batch names an entity to delete.
				string source = parser.GetDelete().GetSelect().GetTableName();
				if (!czi.ld().Opened(source)) {
					RequestSetup.X(context, czi.ld(), this, cze);
				}
				rowsWritten = 0;
				foreach (OperationItem row in czi.ld().Take(source)) {
					rowsWritten++;
					Delete(x(null, ContextAccessors.GetTable(context), 3.0, false, row, null), "*");
				}
				return;
			}
			Delete(x(null, ContextAccessors.GetTable(context), 3.0, false, null, null), Bc.Coalesce(cze.Fj("etag"), "*"));
		}

		private void Delete(string url, string etag) {
			OperationItem request = I.FR();
			Bc.CopyAttributes(cze, request, false);
			request.RF("url", url);
			request.RF("method", "DELETE");
			request.RF("repeatElementXPath", "");
			request.Rd("header:name", "If-Match");
			request.Rd("header:value", etag);
			I.PI(new JsonRequestOperation(), request);
		}

		/// <summary>The entity address of the criteria (the subclass knows it).</summary>
		protected internal virtual string lY(SqlConditionNode parser, TableInfo selectCols, double returnColumns) {
			return null;
		}

		/// <summary>The entity address of the row (the subclass knows it).</summary>
		protected internal virtual string x(gcY<string, MetadataColumn> responses, TableInfo selectCols, double returnColumns, bool left, OperationItem request, string next) {
			return null;
		}
	}
}
