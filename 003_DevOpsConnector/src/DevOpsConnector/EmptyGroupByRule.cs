/*
 * Runs an EmptyGroupByRewriter, with the metadata and the shared errors, on a query with columns
 * and a table whose group-by collection holds exactly one entry.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class EmptyGroupByRule : NormalizationRule
	{
		private IList<Exception> errors;
		public EmptyGroupByRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.EmptyGroupBy, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			new EmptyGroupByRewriter(null, this.errors).R(statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			// The null check comes before Size(), so a query without a group-by returns false
			// instead of failing.
			return NormalizationRule.IsQueryWithColumnsAndTable(statement) && ((SqlQueryStatement)statement).GetGroupBy() != null && ((SqlQueryStatement)statement).GetGroupBy().Size() == 1;
		}
	}
}
