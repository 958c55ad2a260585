/*
 * Base for table constraints that stores the constraint type and the columns it covers, both fixed
 * at construction and read through getters.
 */
namespace EvdeFen.Sql
{
	public abstract class TableConstraint
	{
        private readonly TableConstraintType _cnType;
        /// <summary>
        /// This can be null, because CheckConstraint passes no column list.
        /// </summary>
        private readonly SqlCollection<SqlColumn> _column_list;

		protected TableConstraint(TableConstraintType cnType, SqlCollection<SqlColumn> column_list)
		{
            _cnType = cnType;
            _column_list = column_list;
		}


        public TableConstraintType GetTableCstType()
        {
            return _cnType;
        }

        public SqlCollection<SqlColumn> GetColumnList()
        {
            return _column_list;
        }
	}
}
