/*
 * Parses and represents a statement that fetches deleted rows from one table, with optional WHERE,
 * ORDER BY and LIMIT/OFFSET parts read in that order. After parsing, the statement can be cloned
 * or visited, and its criteria and paging can be changed through setters.
 */
using System;
using DevOpsConnector;

namespace EvdeFen.Sql {
	public class SqlGetDeletedStatement : SqlStatement {

		SqlConditionNode condition;

		protected SqlExpression limitExpr;
		protected SqlExpression offsetExpr;
		protected SqlCollection<SqlOrderSpec> orderBy = new SqlCollection<SqlOrderSpec>();

		public SqlGetDeletedStatement(SqlTokenizer tokenizer, Dialect dialectProcessor) : base(dialectProcessor) {

			tokenizer.NextToken(); // DELETED
			tokenizer.EnsureNextToken("FROM");
			ParseTableName(tokenizer);

			// WHERE is read before the ORDER BY block to match the order in which the clauses are
			// consumed from the tokenizer.
			this.condition = ReservedNames.ParseWhere(tokenizer, this);

			{
				// A throwaway select statement lets the shared ORDER BY and LIMIT/OFFSET parsers
				// run, and their results are then copied into this statement's fields.
				var orderbyStatement = new SqlSelectStatement(GetDialectProcessor());
				ReservedNames.ParseOrderBy(orderbyStatement, tokenizer);
				ReservedNames.ParseLimitOffset(orderbyStatement, tokenizer);
				this.orderBy = orderbyStatement.GetOrderBy();
				this.limitExpr = orderbyStatement.GetLimitExpr();
				this.offsetExpr = orderbyStatement.GetOffsetExpr();
			}

		}

		public SqlGetDeletedStatement(Dialect dialectProcessor) : base(dialectProcessor) { }

		#region SqlStatement Members

		public override object Clone() {
			// Built with a null dialect, after which Copy fills in the criteria, ordering and
			// paging from the source.
			var clone = new SqlGetDeletedStatement(null);
			clone.Copy(this);
			return clone;
		}

		protected override void Copy(SqlStatement obj) {
			base.Copy(obj);

			var other = (SqlGetDeletedStatement)obj;
			// Each part is cloned only when present, so a null in the source stays null in the
			// copy.
			condition = (other.condition == null) ? null : (SqlConditionNode)other.condition.Clone();
			orderBy = (other.orderBy == null) ? null : (SqlCollection<SqlOrderSpec>)other.orderBy.Clone();
			limitExpr = (other.limitExpr == null) ? null : (SqlExpression)other.limitExpr.Clone();
			offsetExpr = (other.offsetExpr == null) ? null : (SqlExpression)other.offsetExpr.Clone();
		}

		/// <summary>
		/// Only the table and the condition are visited, not the ordering or paging expressions.
		/// </summary>
		public override void Accept(ISqlQueryVisitor visitor) {
			if (null != base.table) {
				base.table.Accept(visitor);
			}
			if (null != condition) {
				condition.Accept(visitor);
			}
		}

		public override SqlConditionNode GetCriteria() {
			return condition;
		}

		public override void SetCriteria(SqlConditionNode criteria) {
			this.condition = criteria;
		}

		public override void AddCondition(SqlConditionNode cond) {
			if (null == this.condition) {
				this.condition = cond;
			} else {
				// With criteria A, adding B gives (A AND B), and adding C then gives ((A AND B)
				// AND C).
				this.condition = new SqlCondition(this.condition, SqlLogicalOperator.And, cond);
			}
		}

		public void SetOrderBy(SqlCollection<SqlOrderSpec> orderBy) {
			this.orderBy = orderBy;
		}

		public SqlCollection<SqlOrderSpec> GetOrderBy() {
			return orderBy;
		}
		
		public void SetLimitExpr(SqlExpression limit) {
			this.limitExpr = limit;
		}

		public SqlExpression GetLimitExpr() {
			return limitExpr;
		}
		
		public void SetOffsetExpr(SqlExpression offset) {
			this.offsetExpr = offset;
		}

		public SqlExpression GetOffsetExpr() {
			return offsetExpr;
		}

		#endregion

		private void ParseTableName(SqlTokenizer tokenizer) {
			// Rejects a statement that has ended, or that has WHERE where the table name should
			// be, before ParseTable runs.
			SqlToken nextToken = tokenizer.LookaheadToken2();
			if (nextToken.IsEmpty()) {
				throw tokenizer.MalformedSql (ExceptionFactory2.Format ("Expected table name but statement ended prematurely.", new object[0]));
			} else if (nextToken.Equals("WHERE")) {
				throw tokenizer.MalformedSql (ExceptionFactory2.Format ("Expected table name before WHERE keyword.", new object[0]));
			}

			var tableStr = ReservedNames.ParseTable(tokenizer, GetDialectProcessor());
			this.tableName = tableStr.GetName();
			this.table = new SqlTable(tableStr.GetCatalog(), tableStr.GetSchema(), this.tableName, this.tableName);
		}
	}
}
