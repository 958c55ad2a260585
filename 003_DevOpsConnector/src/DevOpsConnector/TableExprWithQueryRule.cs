/*
 * For a query with columns and a table, builds a visitor chain in which each constructor receives
 * the previous visitor: QueryFlattener first, then WildcardExpander, then TableAliasResolver. R is
 * called with the metadata on the last one built.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class TableExprWithQueryRule : NormalizationRule
	{
		private IList<Exception> errors;
		public TableExprWithQueryRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.TableExprWithQuery, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			StatementVisitor visitor = new QueryFlattener(null, this.errors);
			visitor = new WildcardExpander(visitor, this.errors);
			visitor = new TableAliasResolver(visitor, this.errors);
			visitor.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
