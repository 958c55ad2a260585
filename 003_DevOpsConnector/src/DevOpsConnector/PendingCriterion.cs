/*
 * Pairs a filter expression that could not be translated with its clause rank, which both query
 * builders set to OperationRank.Where.
 */
namespace DevOpsConnector
{
	internal class PendingCriterion
	{
		public object Target;
		public EvdeFen.Sql.OperationRank Rank;
		//----------------------------------------------------------------------------------
		//
		//
		public PendingCriterion(object o, EvdeFen.Sql.OperationRank t)
		{
			this.Target = o;
			this.Rank = t;
		}
	}
}
