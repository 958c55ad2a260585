/*
 * Calls R on a TableAliasResolver, built with no inner visitor and the shared error list, for a
 * query statement with at least one column and a table, passing the rule's metadata.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class ResolveTableAliasRule : NormalizationRule
	{
		private IList<Exception> errors;
		public ResolveTableAliasRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.ResolveTableAlias, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			new TableAliasResolver(null, this.errors).R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
