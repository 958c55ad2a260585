/*
 * Runs a CriteriaInJoinRewriter, with the rule's metadata and the shared error list, over a query
 * statement that has at least one column and a non-null table.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class CriteriaInJoinRule : NormalizationRule
	{
		private IList<Exception> errors;
		public CriteriaInJoinRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.CriteriaInJoin, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			CriteriaInJoinRewriter rewriter = new CriteriaInJoinRewriter(null, this.errors);
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
