/*
 * Builds an ALTER_COLUMN alter-table action from column definitions, with every base flag false.
 */
namespace EvdeFen.Sql
{
	public sealed class AlterColumnAction : AlterTableAction
	{


		public AlterColumnAction(SqlCollection<SqlColumnDefinition> definitions) : base (SqlAlterOptions.ALTER_COLUMN, definitions, false, false, false) 
		{
		}
	}
}
