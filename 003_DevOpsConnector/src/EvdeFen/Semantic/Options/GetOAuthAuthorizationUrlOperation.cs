using System;
using System.Text;
using DevOpsConnector;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The GetOAuthAuthorizationURL operation: builds the URL where the user grants access, from
	/// the settings the connector wrote (authorize_url, oauthclientid, callbackurl) and the
	/// procedure's CallbackUrl and State, and returns it as URL.
	/// </summary>
	internal class GetOAuthAuthorizationUrlOperation {
		public void Execute(IRequestContext context) {
			string authorizeUrl = context.DD("authorize_url");
			if (StringUtil.QL(authorizeUrl)) {
				throw new EvdeFen.Sql.DataAccessException("OAuth", "No authorization URL is configured: OAuth is not the authentication scheme of this connection.");
			}
			StringBuilder url = new StringBuilder(authorizeUrl);
			url.Append(authorizeUrl.IndexOf('?') < 0 ? '?' : '&');
			url.Append("client_id=").Append(Uri.EscapeDataString(context.DD("oauthclientid") ?? ""));
			url.Append("&response_type=code");
			string callback = StringUtil.yG(context.DD("CallbackUrl"), context.DD("callbackurl"));
			if (!StringUtil.QL(callback)) url.Append("&redirect_uri=").Append(Uri.EscapeDataString(callback));
			string state = context.DD("State");
			if (!StringUtil.QL(state)) url.Append("&state=").Append(Uri.EscapeDataString(state));
			context.gl("URL", url.ToString());
			context.Dj();
		}
	}
}
