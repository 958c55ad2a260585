/*
 * Passes a SqlParser over the query to FormulaAliasModifier and records any exception from that
 * step in the shared error list.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class FormulaAliasRule : NormalizationRule
	{
		private IList<Exception> errors;
		public FormulaAliasRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.FormulaAlias, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			try
			{
				new FormulaAliasModifier().Modify(new SqlParser(statement));
			}
			catch (Exception value)
			{
				this.errors.Add(value);
			}
		}
		/// <summary>
		/// Only requires a query with at least one column; unlike IsQueryWithColumnsAndTable, a
		/// null table does not stop the rule.
		/// </summary>
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			if (!(statement is SqlQueryStatement))
			{
				return false;
			}
			if (statement.GetColumns().Size() == 0)
			{
				return false;
			}
			return true;
		}
	}
}
