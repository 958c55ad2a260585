/*
 * Marks a merge delete operation, which carries nothing beyond its type.
 */
namespace EvdeFen.Sql
{
	public class SqlMergeDeleteSpec : SqlMergeOpSpec
	{
		public SqlMergeDeleteSpec()
			: base(SqlMergeOpType.MERGE_DELETE)
		{
		}
	}
}
