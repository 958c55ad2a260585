namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotOAuthAuthorizationURL : OAuthAuthorizationUrlOperation {
		public override void jR(HubSpotOperationContext op, OAuthRequest resProvider) {
			KeyValueTable authInfo = resProvider.am();
			HubSpotV3Urls.I(op, resProvider);
            // Same as the access-token request: State is used unless IsEvdeFenOAuth replaces it
            // with callback_url. Otherwise CallbackUrl becomes redirect_uri.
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
