using System;

namespace cos210O {
	/// <summary>
	/// GetOAuthAuthorizationURL: the authorize address with the client id, scope, callback and
	/// state, as one row (URL).
	/// </summary>
	internal class OAuthAuthorizationUrlOperation : IOperation {
		public void lj(OperationContext context) {
			string url = context.FN("authorize_url")
				+ "?client_id=" + Uri.EscapeDataString(context.FN("oauthclientid") ?? "")
				+ "&scope=" + Uri.EscapeDataString(context.FN("scope") ?? "")
				+ "&response_type=code"
				+ "&redirect_uri=" + Uri.EscapeDataString(context.FN("callbackurl") ?? "");
			if (!Bc.EE(context.FN("state"))) {
				url += "&state=" + Uri.EscapeDataString(context.FN("state"));
			}
			context.Pw("URL", url);
			context.FO();
		}

		public string eI() {
			return "";
		}
	}
}
