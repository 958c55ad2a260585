/*
 * Models a CHECK table constraint that holds a search-condition expression.
 */
namespace EvdeFen.Sql
{
	public class CheckConstraint : TableConstraint
	{
        private SqlExpression _search_condition;

		/// <summary>
		/// The column list is null, so GetColumnList on a check constraint returns null.
		/// </summary>
		public CheckConstraint(SqlExpression search_condition) : base (TableConstraintType.CHECK, null)
		{
			_search_condition = search_condition;
		}


        public SqlExpression GetSearchCondition()
        {
            return _search_condition;
        }
	}
}
