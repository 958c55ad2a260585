/*
 * Narrows what the inherited query evaluation accepts. eS saves the statement for later use by eZ,
 * ej refuses formula columns, and eZ adds checks on top of the base result.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class QueryEvaluationRules : QueryEvaluationBase
	{
		private EvdeFen.Sql.SqlQueryStatement query;

		protected internal override EvdeFen.Sql.IQueryEvaluationResult eS(EvdeFen.Sql.SqlQueryStatement statement)
		{
			// eZ reads this field, so eS has to run before eZ for the saved query to be set.
			query = statement;
			EvdeFen.Sql.IQueryEvaluationResult result = base.eS(statement);
			return result;
		}

		protected internal override bool ej(EvdeFen.Sql.SqlColumn column)
		{
			if (column is EvdeFen.Sql.SqlFormulaColumn)
			{
				return false;
			}
			return base.ej(column);
		}

		protected internal override bool eZ(EvdeFen.Sql.SqlExpression expression)
		{
			try
			{
				if (!base.eZ(expression))
				{
					return false;
				}
				// An expression is accepted only when the base accepts it, dcw.Qv accepts the
				// saved query, and ProjectQueryBuilder.i returns false.
				return dcw.Qv(query) && !ProjectQueryBuilder.i(expression, x);
			}
			catch (System.Exception)
			{
				// Any exception during these checks counts as a refusal rather than failing the
				// evaluation.
				return false;
			}
		}
	}
}
