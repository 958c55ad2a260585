/*
 * Merge insert operation spec that carries the column list given at construction and returns that
 * same collection, null included.
 */
namespace EvdeFen.Sql
{
	public class SqlMergeInsertSpec : SqlMergeOpSpec
	{
		private SqlCollection<SqlColumn> _insertColumns;
		public SqlMergeInsertSpec(SqlCollection<SqlColumn> insertColumns)
			: base(SqlMergeOpType.MERGE_INSERT)
		{
			_insertColumns = insertColumns;
		}

		public SqlCollection<SqlColumn> GetInsertColumns()
		{
			return _insertColumns;
		}
	}

}
