    
/*
 * Builds an ADD_COLUMN alter-table action from a set of column definitions.
 */
namespace EvdeFen.Sql
{
	public sealed class AddColumnAction : AlterTableAction
	{

		/// <summary>
		/// The if-not-exists flag is passed to the base before the column-keyword flag, and the
		/// last flag is always false.
		/// </summary>
		public AddColumnAction(SqlCollection<SqlColumnDefinition> definitions, bool hasColumnKeyword, bool hasIfNotExistsForColumn) : base (SqlAlterOptions.ADD_COLUMN, definitions, hasIfNotExistsForColumn, hasColumnKeyword, false)
		{
		}
	}
}
