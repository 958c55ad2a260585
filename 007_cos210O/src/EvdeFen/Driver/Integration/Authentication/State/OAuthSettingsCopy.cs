using System;
using cos210O;

namespace EvdeFen.Driver.Integration.Authentication.State {
	/// <summary>
	/// Copies the OAuth settings of the connection into a request: the client, the callback and
	/// the tokens held (the access token goes out as the bearer token). Values the request already
	/// holds, given as inputs of a procedure, win over the connection's.
	/// </summary>
	internal static class OAuthSettingsCopy {
		public static void T(ProjectDataConnectionBase connection, OperationItem request, string clientId, string clientSecret) {
			Copy(request, "oauthclientid", clientId ?? connection.GetConnectionProperty("OAuthClientId"));
			Copy(request, "oauthclientsecret", clientSecret ?? connection.GetConnectionProperty("OAuthClientSecret"));
			Copy(request, "callbackurl", connection.GetConnectionProperty("CallbackURL"));
			Copy(request, "oauthaccesstoken", connection.GetConnectionProperty("OAuthAccessToken"));
			Copy(request, "oauthrefreshtoken", connection.GetConnectionProperty("OAuthRefreshToken"));
			string token = connection.GetConnectionProperty("OAuthAccessToken");
			if (!Bc.EE(token)) {
				request.RF("token", token);
			}
		}

		/// <summary>A value the request already holds (an input of the procedure) is kept.</summary>
		private static void Copy(OperationItem request, string name, string value) {
			if (Bc.EE(request.Fj(name))) {
				request.RF(name, value);
			}
		}
	}
}
