/*
 * Lists columns for the OData v1 path. It authenticates, clears the four inherited flags S, R, dbh
 * and q, sets up the request, and then hands over to the inherited m.
 */
using EvdeFen.Sql;

namespace cos210O
{
	internal class ODataV1ListColumnsOperation : ListColumnsOperationBase, IOperation
	{
		public void lj(OperationContext context)
		{
			H(context);
			AuthenticationSetup.a(cze, czi);
			((TableOperationBase)this).S = false;
			R = false;
			dbh = false;
			((TableOperationBase)this).q = false;
			RequestSetup.m(czi, cze);
			this.m(context);
		}

		public string eI()
		{
			return "";
		}
	}
}
