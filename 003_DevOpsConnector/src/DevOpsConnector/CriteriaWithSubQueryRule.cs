/*
 * Runs a CriteriaSubQueryRewriter over queries with columns and a table. The rewriter receives the
 * option CriteriaWithSubQuery, a null first visitor and the shared error list.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class CriteriaWithSubQueryRule : NormalizationRule
	{
		private IList<Exception> errors;
		public CriteriaWithSubQueryRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.CriteriaWithSubQuery, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			CriteriaSubQueryRewriter rewriter = new CriteriaSubQueryRewriter(NormalizationOptions.CriteriaWithSubQuery, null, this.errors);
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
