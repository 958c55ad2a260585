/*
 * Builds a DROP_COLUMN alter-table action from column definitions and an if-exists flag.
 */
namespace EvdeFen.Sql
{
	public sealed class DropColumnAction : AlterTableAction
	{
		/// <summary>
		/// The column-keyword slot is fixed to true, and the if-exists flag is passed last.
		/// </summary>
		public DropColumnAction(SqlCollection<SqlColumnDefinition> definitions, bool hasIfExistsForColumn) : base (SqlAlterOptions.DROP_COLUMN, definitions, false, true, hasIfExistsForColumn)
		{
		}
	}
}
