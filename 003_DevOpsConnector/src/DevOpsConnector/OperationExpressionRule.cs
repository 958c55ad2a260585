/*
 * Runs OperationExpressionModifier through a SqlParser over the statement, recording any exception
 * in the shared error list.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class OperationExpressionRule : NormalizationRule
	{
		private IList<Exception> errors;
		public OperationExpressionRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.OperationExpression, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			try
			{
				new OperationExpressionModifier().Modify(new SqlParser(statement));
			}
			catch (Exception value)
			{
				this.errors.Add(value);
			}
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			// Accepts any query or update statement with no column or table check, which is wider
			// than the shared IsQueryWithColumnsAndTable test.
			return statement is SqlQueryStatement || statement is SqlUpdateStatement;
		}
	}
}
