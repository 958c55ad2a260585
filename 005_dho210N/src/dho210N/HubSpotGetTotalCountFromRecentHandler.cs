/*
 * Sends a GET request whose URL is the evaluated value of the statement's first column, asking for
 * /json/total with count set to 1. Each returned row's total is then pushed as the totalCount
 * output.
 */
using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotGetTotalCountFromRecentHandler : HubSpotRequestHandler, IO, Om {
		public string fl() {
			return null;
		}
		public void ez(HubSpotOperationContext ctx) {
			LoadCall(ctx);
			string url = L.GetStatement().GetColumns().Get(0).GetValueExpr().Evaluate().GetOriginalValue().ToString();
			T.SetValue("url", url);
			T.SetValue("requesttype", "GET");
			T.SetValue("repeatelement", "/json/total");
			T.SetValue("paramnames#", "count");
			T.SetValue("paramvalues#", "1");
			// The handler passes itself as the row callback, so fv runs for each item the request
			// yields.
			ctx.SendRequest(new HubSpotPlainRequestOperation(), T, this);
		}
		public void fv(HubSpotScriptItem row) {
			v.SetOutput("totalCount", row.GetValue("total"));
			v.PushItem();
		}
	}
}
