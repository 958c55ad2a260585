/*
 * Column filter for the provider. Formula columns named count, in any case, are refused, other
 * columns follow the base rule, and CanPushExpression refuses every expression.
 */
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	internal class FormulaColumnFilter : ColumnFilterBase
	{
		public FormulaColumnFilter()
		{
			j = true;
		}

		protected internal override bool IsColumnSupported(SqlColumn column)
		{
			if (column is SqlFormulaColumn && StringHelper.EqualsIgnoreCase("count", column.GetColumnName()))
			{
				return false;
			}
			
			return base.IsColumnSupported(column);
		}

		protected internal override bool CanPushExpression(SqlExpression expression)
		{
			bool result = false;
			return result;
		}
	}
}
