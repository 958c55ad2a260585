using System;
using cos210O;

namespace EvdeFen.Driver.Integration.Authentication.State {
	/// <summary>
	/// Copies the OAuth settings of the connection into a request: the client, the callback and
	/// the tokens held (the access token goes out as the bearer token).
	/// </summary>
	internal static class jel {
		public static void T(Kz connection, jxh request, string clientId, string clientSecret) {
			request.RF("oauthclientid", clientId ?? connection.GetConnectionProperty("OAuthClientId"));
			request.RF("oauthclientsecret", clientSecret ?? connection.GetConnectionProperty("OAuthClientSecret"));
			request.RF("callbackurl", connection.GetConnectionProperty("CallbackURL"));
			request.RF("oauthaccesstoken", connection.GetConnectionProperty("OAuthAccessToken"));
			request.RF("oauthrefreshtoken", connection.GetConnectionProperty("OAuthRefreshToken"));
			string token = connection.GetConnectionProperty("OAuthAccessToken");
			if (!Bc.EE(token)) {
				request.RF("token", token);
			}
		}
	}
}
