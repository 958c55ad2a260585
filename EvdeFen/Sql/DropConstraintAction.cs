/*
 * Records a DROP_CONSTRAINT alter-table step, identified only by the constraint name held as a
 * SqlTable.
 */
namespace EvdeFen.Sql
{
	public class DropConstraintAction : AlterTableAction
	{
        private readonly SqlTable _cnName;
        

		/// <summary>
		/// Uses the single-argument base constructor, as AddConstraintAction does, so no column
		/// definitions are passed.
		/// </summary>
		public DropConstraintAction(SqlTable cnName) : base (SqlAlterOptions.DROP_CONSTRAINT)
		{
            _cnName = cnName;
		}

        
        public SqlTable GetConstraintName()
        {
            return _cnName;
        }
	}
}
