/*
 * Handles EXEC statements as stored procedure commands. The procedure table comes from the
 * parser's EXEC clause, and bindings go straight to BindParameters without the base class's
 * per-parameter name checks. Loading parameters fills ProcedureParameters only.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
internal sealed class ExecProcedureCommand:StoredProcedureCommand {
	protected internal override SqlTable GetProcedureTable() {
		return parser.GetExec().GetTable();
	}

	protected internal override void ValidateBindings() {
		BindParameters(parser, parameters, requestContext.pV());
	}

	protected internal override void LoadProcedureParameters() {
		GetParameters();
		if (ProcedureParameters == null) {
			SqlTable table = GetProcedureTable();
			try {
				string catalog = table.GetCatalog();
				string schema = table.GetSchema();
				string name = table.GetName();
				ProcedureParameters = requestContext.I(catalog, schema, name);
			} catch (Exception ex) {
				throw new DataAccessException("StoredProcedureStatement", ErrorFormatter.y(ex), ex);
			}
		}
	}
}
}
