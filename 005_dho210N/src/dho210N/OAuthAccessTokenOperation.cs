namespace dho210N {
  /// <summary>
  /// GetOAuthAccessToken: exchanges the verifier code (OAuthVerifier) for tokens at the source's
  /// token address, with the parameters the source adds in jn; outputs OAuthAccessToken,
  /// OAuthRefreshToken and ExpiresIn.
  /// </summary>
  internal class OAuthAccessTokenOperation : IO {
    public void ez(HubSpotOperationContext context) {
      OAuthSourceSetup setup = OAuthFlow.Setup(context);
      OAuthRequest request = new OAuthRequest(setup.cir);
      request.am().E("grant_type", "authorization_code");
      request.am().E("client_id", OAuthFlow.Setting(context, "OAuthClientId", setup.j));
      request.am().E("client_secret", OAuthFlow.Setting(context, "OAuthClientSecret", setup.cit));
      request.am().E("redirect_uri", OAuthFlow.Setting(context, "CallbackURL", null));
      request.am().E("code", OAuthFlow.Setting(context, "OAuthVerifier", null));
      jn(context, request);
      OAuthFlow.RequestTokens(context, request);
    }

    public virtual void jn(HubSpotOperationContext op, OAuthRequest p){}
  }
}
