/*
 * Hands a SqlParser over the statement to NotCriteriaModifier, but only for queries with columns
 * and a table.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class CriteriaWithNotRule : NormalizationRule
	{
		private IList<Exception> errors;
		public CriteriaWithNotRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.CriteriaWithNot, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			// The parser is built before the try, so an exception from its constructor is not
			// caught here; only the modifier's exceptions go to the error list.
			SqlParser sqlParser = new SqlParser(statement);
			try
			{
				new NotCriteriaModifier().Modify(sqlParser);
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
