namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotOAuthAccessToken : OAuthAccessTokenOperation {
		public override void jn(HubSpotOperationContext op, OAuthRequest resProvider) {
			KeyValueTable authInfo = resProvider.am();
			HubSpotV3Urls.I(op, resProvider);
			// A supplied State is set first. With IsEvdeFenOAuth it is overwritten by
			// callback_url and the request goes through the EvdeFen OAuth endpoint.
			if (!ax.LZ(op.Bi("State"))) {
				authInfo.E("state", op.Bi("State"));
			}
			if (ax.fM(op.Bi("IsEvdeFenOAuth"), false)) {
				authInfo.E("state", op.Bi("callback_url"));
				resProvider.N("https://oauth.evdefen.example/oauth/");
			} else if (!ax.LZ(op.Bi("CallbackUrl"))) {
				authInfo.E("redirect_uri", op.Bi("CallbackUrl"));
			}
		}
	}
}
