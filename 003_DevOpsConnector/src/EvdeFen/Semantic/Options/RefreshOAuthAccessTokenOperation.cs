using System;
using System.Text;
using DevOpsConnector;
using EvdeFen.Sql;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The RefreshOAuthAccessToken operation: trades a refresh token for a new access token.
	/// </summary>
	internal class RefreshOAuthAccessTokenOperation {
		public void Execute(IRequestContext context) {
			TokenRequestBody body = new TokenRequestBody();
			body.Fields().G("grant_type", "refresh_token");
			body.Fields().G("refresh_token", context.DD("OAuthRefreshToken"));
			Send(context, body, null);
		}

		/// <summary>
		/// Posts the form to access_token_url with the client's id and secret and returns
		/// OAuthAccessToken, OAuthRefreshToken and ExpiresIn from the JSON reply.
		/// </summary>
		internal static void Send(IRequestContext context, TokenRequestBody body, GetOAuthAccessTokenOperation hook) {
			string tokenUrl = context.DD("access_token_url");
			if (StringUtil.QL(tokenUrl)) {
				throw new DataAccessException("OAuth", "No token URL is configured: OAuth is not the authentication scheme of this connection.");
			}
			body.Fields().G("client_id", context.DD("oauthclientid"));
			string secret = context.DD("oauthclientsecret");
			if (!StringUtil.QL(secret)) body.Fields().G("client_secret", secret);
			if (hook != null) hook.Apply(context, body);
			// The token request goes out the connection's way: its proxy and trusted server certificate.
			DataRow2 settings = context.CreateRow();
			foreach (string name in new[] { "ProxyAutoDetect", "ProxyServer", "ProxyPort", "SSLServerCert" }) settings.KU(name, context.DD(name));
			HttpRequest request = new HttpRequest(settings);
			request.Gh(tokenUrl);
			request.YJ("application/x-www-form-urlencoded");
			HttpBody exchange = new HttpBody(request);
			exchange.c(body.ToString());
			object reply = JsonReplyReader.Parse(Encoding.UTF8.GetString(new HttpExecutor().n(exchange, "POST")));
			context.gl("OAuthAccessToken", JsonReplyReader.Text(JsonReplyReader.Value(reply, "access_token")));
			context.gl("OAuthRefreshToken", JsonReplyReader.Text(JsonReplyReader.Value(reply, "refresh_token")));
			context.gl("ExpiresIn", JsonReplyReader.Text(JsonReplyReader.Value(reply, "expires_in")));
			context.Dj();
		}
	}
}
