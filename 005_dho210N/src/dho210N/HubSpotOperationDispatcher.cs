/*
 * Routes an operation to its handler by operationName: the OAuth token and URL operations, total
 * count, schema creation, file upload and delete, and custom object and property changes. Each
 * handler is invoked through operation.Call with the same shared values. A name that matches no
 * branch does nothing.
 */
namespace dho210N {
			using EvdeFen.Sql;

			internal class HubSpotOperationDispatcher : HubSpotCallHandler, IO {
				public void ez(HubSpotOperationContext operation) {
					TakeCall(operation);
					string operationName = operation.GetInput("operationName");
					B.q(operation.GetInput("constraintTypes"), operationName);
					if (ax.fc(operationName, "GetOAuthAccessToken")) {
						operation.Call(new HubSpotOAuthAccessToken(), this.O);
					} else if (ax.fc(operationName, "GetOAuthAuthorizationURL")) {
						operation.Call(new HubSpotOAuthAuthorizationURL(), this.O);
					} else if (ax.fc(operationName, "RefreshOAuthAccessToken")) {
						operation.Call(new OAuthRefreshTokenOperation(), this.O);
					} else if (ax.fc(operationName, "GetTotalCountForQuery")) {
						operation.Call(new HubSpotTotalCountProcedure(), this.O);
					} else if (ax.fc(operationName, "CreateSchema")) {
						operation.Call(new sd(), this.O);
					} else if (ax.fc(operationName, "UploadFile")) {
						// For uploads that name a FileLocation, B.q is called with mQ.B before LwF
						// runs.
						if (!ax.LZ(this.O.GetValue("FileLocation"))) {
							B.q(mQ.B, operationName);
						}
						operation.Call(new LwF(), this.O);
					} else if (ax.UO(new string[] { "CreateCustomObject", "UpdateCustomObject", "DeleteCustomObject" }, operationName, true)) {
						operation.Call(new HubSpotCustomObjectProcedure(), this.O);
					} else if (ax.UO(new string[] { "CreateCustomProperty", "UpdateCustomProperty", "DeleteCustomProperty" }, operationName, true)) {
						operation.Call(new HubSpotCustomPropertyProcedure(), this.O);
					} else if (ax.fc(operationName, "DeleteFile")) {
						operation.Call(new HubSpotDeleteFileProcedure(), this.O);
					}
				}

				public string fl() {
					return "";
				}
			}
		}
