/*
 * Runs a UniqueAliasRewriter, built with no inner visitor and the shared error list, over a query
 * statement with at least one column and a table, passing the rule's metadata.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class UniqueAliasRule : NormalizationRule
	{
		private IList<Exception> errors;
		public UniqueAliasRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.UniqueAlias, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			StatementVisitor visitor = new UniqueAliasRewriter(null, this.errors);
			visitor.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
