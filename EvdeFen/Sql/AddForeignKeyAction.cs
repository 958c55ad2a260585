/*
 * Records an ADD_FOREIGN_KEY alter-table step: the referencing columns, the parent table and the
 * referenced parent columns, each returned unchanged by its getter.
 */
namespace EvdeFen.Sql
{
	public class AddForeignKeyAction : AlterTableAction
	{
        private readonly SqlTable _pTable;
        private readonly SqlCollection<SqlColumn> _fk;
        private readonly SqlCollection<SqlColumn> _pColumns;

		/// <summary>
		/// The base gets an empty definition list and all flags false, because the key data lives
		/// in this class's own fields.
		/// </summary>
		public AddForeignKeyAction(SqlCollection<SqlColumn> FK, SqlTable pTable, SqlCollection<SqlColumn> pColumns) : base (SqlAlterOptions.ADD_FOREIGN_KEY, new SqlCollection<SqlColumnDefinition>(), false, false, false)
		{
			_fk = FK;
            _pTable = pTable;
            _pColumns = pColumns;
		}


        public SqlCollection<SqlColumn> GetForeignKey()
        {
            return _fk;
        }

        public SqlTable GetParentTable()
        {
            return _pTable;
        }

        public SqlCollection<SqlColumn> GetParentColumns()
        {
            return _pColumns;
        }
	}
}
