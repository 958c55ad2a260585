/*
 * Sends a count query as a POST and reports the response's total as totalCount. The URL and query
 * body come from the statement's first two columns.
 */
namespace dho210N {
			using EvdeFen.Sql;

			internal class HubSpotTotalCountProcedure : HubSpotCallHandler, IO, Om {
				public void ez(HubSpotOperationContext operation) {
					TakeCall(operation);
					int value;
					int query;
					// If the first column is EndpointUrl, the URL is read from column 0 and the
					// body from column 1; otherwise the order is reversed.
					if (ax.fc("EndpointUrl", ((CallHandlerBase)this).V.GetStatement().GetColumns().Get(0).GetColumnName())) {
						value = 0;
						query = 1;
					} else {
						value = 1;
						query = 0;
					}
					//setting globals that will be used by the helper function:
					this.O.SetValue("requesttype", "POST");
					this.O.SetValue("repeatelement", "/json/total");
					this.O.SetValue("url", ((CallHandlerBase)this).V.GetStatement().GetColumns().Get(value).GetValueExpr().Evaluate().GetOriginalValue().ToString());
					this.O.SetValue("postdata", ((CallHandlerBase)this).V.GetStatement().GetColumns().Get(query).GetValueExpr().Evaluate().GetOriginalValue().ToString());
					operation.SendRequest(new HubSpotHttpErrorIterator(), this.O, this);
				}

				public void fv(HubSpotScriptItem result) {
					ciw.SetOutput("totalCount", result.GetValue("total"));
					ciw.PushItem();
				}

				public string fl() {
					return null;
				}
			}
		}
