/*
 * Runs a search on the OData v1 path. It authenticates, clears the inherited flags S and R, sets
 * up the request, and then runs the inherited T.
 */
using EvdeFen.Sql;

namespace cos210O
{
	internal class ODataV1SearchOperation : SearchOperationBase, IOperation
	{
		public void lj(OperationContext context)
		{
			((TableOperationBase)this).H(context);
			AuthenticationSetup.a(cze, czi);
			S = false;
			R = false;
			RequestSetup.m(czi, cze);
			this.T(context);
		}
	}
}
