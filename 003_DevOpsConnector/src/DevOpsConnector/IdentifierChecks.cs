using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class IdentifierChecks : IRowSetBase<ExecutionContext> {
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
		internal static dynamic CheckAmbiguousColumn(params object[] args) { throw new NotImplementedException("IdentifierChecks.CheckAmbiguousColumn"); }
		internal static dynamic IsAggregateName(params object[] args) { throw new NotImplementedException("IdentifierChecks.IsAggregateName"); }
		/// <summary>A binding of one column of a table by its position.</summary>
		internal sealed class PositionalColumnBinding : ColumnBinding {
			internal PositionalColumnBinding(int ordinal, string columnName, SqlTable table) { }
		}
		internal static ItemList<SqlTable> O(SqlTable table) { throw new NotImplementedException("IdentifierChecks.O"); }
		internal static dynamic a(params object[] args) { throw new NotImplementedException("IdentifierChecks.a"); }
		internal static dynamic b(params object[] args) { throw new NotImplementedException("IdentifierChecks.b"); }
		public void Attach<U>(object source) { throw new NotImplementedException("IdentifierChecks.Attach"); }
		public dynamic Ds(params object[] args) { throw new NotImplementedException("IdentifierChecks.Ds"); }
		internal ItemList<IBoundary> O(RowContext binding, SqlCollection<SqlColumn> columns, SqlJoin join, bool nested, ItemList<SqlTable> tables) { throw new NotImplementedException("IdentifierChecks.O"); }
		internal IdentifierChecks(params object[] args) { }
		protected internal dynamic S(params object[] args) { throw new NotImplementedException("IdentifierChecks.S"); }
		internal static dynamic X(string a0, EvdeFen.Sql.SqlTable a1) { throw new NotImplementedException("IdentifierChecks.X"); }
		internal static dynamic X(string a0, object a1) { throw new NotImplementedException("IdentifierChecks.X"); }
	}
}
