namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotOAuthAuthorizationURL : OAuthAuthorizationUrlOperation {
		public override void jR(HubSpotOperationContext op, OAuthRequest resProvider) {
			KeyValueTable authInfo = resProvider.am();
			HubSpotV3Urls.I(op, resProvider);
            // Same as the access-token request: State is used unless IsEvdeFenOAuth replaces it
            // with callback_url. Otherwise CallbackUrl becomes redirect_uri.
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
