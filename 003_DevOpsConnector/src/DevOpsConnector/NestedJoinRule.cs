/*
 * Runs a NestedJoinRewriter, given no inner visitor and the shared error list, over a query
 * statement that has at least one column and a table, using the rule's metadata.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class NestedJoinRule : NormalizationRule
	{
		private IList<Exception> errors;
		public NestedJoinRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.NestedJoin, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			NestedJoinRewriter rewriter = new NestedJoinRewriter(null, this.errors);
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
