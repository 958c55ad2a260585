using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class IdentifierChecks {
		protected virtual SqlTable ResolveTable(SqlStatement statement, SqlTable table) {
			return default(SqlTable);
		}

		protected virtual void ApplyJoins(ItemList<SqlTable> tables) {
		}

		protected virtual void WriteLimitOffset(SqlStatement statement, CommandContext context) {
		}

		protected virtual void BuildColumns(SqlCollection<SqlColumn> columns, ItemList<SqlTable> tables) {
		}

		protected virtual SqlTable GetTable2(SqlStatement statement) {
			return default(SqlTable);
		}

		protected virtual SqlCollection<SqlExpression> GetExpressions(SqlStatement statement) {
			return default(SqlCollection<SqlExpression>);
		}

		protected virtual SqlCollection<SqlOrderSpec> GetOrderBy2(SqlStatement statement) {
			return default(SqlCollection<SqlOrderSpec>);
		}

		protected virtual void ApplyTables(SqlStatement statement, ItemList<SqlTable> tables) {
		}

		protected virtual SqlCollection<SqlColumn> GetColumns2(SqlStatement statement) {
			return default(SqlCollection<SqlColumn>);
		}
	}
}
