namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotOAuthAccessToken : OAuthAccessTokenOperation {
		public override void jn(HubSpotOperationContext op, OAuthRequest resProvider) {
			KeyValueTable authInfo = resProvider.am();
			HubSpotV3Urls.I(op, resProvider);
			// A supplied State is set first. With IsEvdeFenOAuth it is overwritten by
			// callback_url and the request goes through the EvdeFen OAuth endpoint.
			if (!ax.LZ(op.GetInput("State"))) {
				authInfo.E("state", op.GetInput("State"));
			}
			if (ax.fM(op.GetInput("IsEvdeFenOAuth"), false)) {
				authInfo.E("state", op.GetInput("callback_url"));
				resProvider.N("https://oauth.evdefen.example/oauth/");
			} else if (!ax.LZ(op.GetInput("CallbackUrl"))) {
				authInfo.E("redirect_uri", op.GetInput("CallbackUrl"));
			}
		}
	}
}
