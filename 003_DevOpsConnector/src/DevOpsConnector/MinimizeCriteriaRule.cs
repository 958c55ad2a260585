/*
 * For a query with columns and a table, builds a SqlParser and runs MinimizeCriteriaModifier on
 * it. Here the parser is created inside the try, so an exception from either step goes to the
 * shared error list.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class MinimizeCriteriaRule : NormalizationRule
	{
		private IList<Exception> errors;
		public MinimizeCriteriaRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.MinimizeCriteria, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			try
			{
				new MinimizeCriteriaModifier().Modify(new SqlParser(statement));
			}
			catch (Exception value)
			{
				this.errors.Add(value);
			}
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
