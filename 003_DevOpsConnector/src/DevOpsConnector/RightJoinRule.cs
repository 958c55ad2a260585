/*
 * Runs a RightJoinRewriter with the rule's metadata over a query statement that has at least one
 * column and a non-null table. The rewriter is given the error list the normalizer shares across
 * rules.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class RightJoinRule : NormalizationRule
	{
		private IList<Exception> errors;
		public RightJoinRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.RightJoin, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			RightJoinRewriter rewriter = new RightJoinRewriter(null, this.errors);
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
