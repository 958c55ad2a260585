/*
 * Runs a ConstantColumnRewriter, with the rule's metadata and the shared error list, over any
 * query statement that has at least one column and a table.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class ConstantColumnRule : NormalizationRule
	{
		private IList<Exception> errors;
		public ConstantColumnRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.ConstantColumn, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			ConstantColumnRewriter rewriter = new ConstantColumnRewriter(null, this.errors);
			// The cast relies on IsApplicable having admitted only SqlQueryStatement values.
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
