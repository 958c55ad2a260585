/*
 * For a query with columns and a table, wraps the statement in a SqlParser and lets
 * CriteriaModifier modify it. An exception from the modifier is added to the shared error list
 * rather than thrown, so the normalizer moves on to its next rule.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class CriteriaRule : NormalizationRule
	{
		private IList<Exception> errors;
		public CriteriaRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.Criteria, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			SqlParser sqlParser = new SqlParser(statement);
			try
			{
				new CriteriaModifier().Modify(sqlParser);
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
