/*
 * Base for merge operation specs, each of which fixes its operation type at construction.
 */
namespace EvdeFen.Sql
{
	public abstract class SqlMergeOpSpec
	{
		private SqlMergeOpType _mergeOpType;

		public SqlMergeOpSpec(SqlMergeOpType type)
		{
			_mergeOpType = type;
		}

		public SqlMergeOpType GetMergeOpType()
		{
			return _mergeOpType;
		}

	}


}
