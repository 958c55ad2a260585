/*
 * Specializes stored-procedure handling for EXEC statements. The procedure table comes from
 * j.GetExec() rather than from parsing. Parameters go straight to O without being renamed. Loading
 * fills only ProcedureInfo, leaving BoundParameters and ParameterExpressions unset.
 */
using System;

namespace ProviderMetadata {
	internal sealed class ExecProcedureStatement : ProcedureStatementBase {
		protected internal override EvdeFen.Sql.SqlTable GetProcedureTable() {
			EvdeFen.Sql.SqlTable f = j.GetExec().GetTable();
			return f;
		}

		protected internal override void BindParameters() {
			O(j, k, X.Cd());
		}

		protected internal override void EnsureLoaded() {
			EnsureValidated();
			if (ProcedureInfo != null) {
				return;
			}
			EvdeFen.Sql.SqlTable table = GetProcedureTable();
			try {
				string catalog = table.GetCatalog();
				string schema = table.GetSchema();
				string name = table.GetName();
				ProcedureInfo = X.O(catalog, schema, name);
			}
			catch (Exception ex) {
				throw new DataAccessException("StoredProcedureStatement", ExceptionFormatter.GetMessage(ex), ex);
			}
		}
	}
}
