/*
 * Holds an ADD_CONSTRAINT alter-table step made of an optional constraint name and the constraint
 * itself, each returned unchanged by its getter.
 */
namespace EvdeFen.Sql
{
	public sealed class AddConstraintAction : AlterTableAction
	{
        private readonly SqlTable _cnName;
        private readonly TableConstraint _tCs;

		public AddConstraintAction(SqlTable cnName, TableConstraint tCst) : base (SqlAlterOptions.ADD_CONSTRAINT)
		{
            _cnName = cnName;
			_tCs = tCst;
		}
		
		/// <summary>
		/// Unnamed form: the name stays null, so callers of GetConstraintName must handle null.
		/// </summary>
		public AddConstraintAction(TableConstraint tCst) : this(null, tCst)
		{}


        public TableConstraint GetTableConstraint()
        {
            return _tCs;
        }

        public SqlTable GetConstraintName()
        {
            return _cnName;
        }
	}
}
