namespace dho210N {
  /// <summary>
  /// RefreshOAuthAccessToken: trades the refresh token (OAuthRefreshToken) for new tokens at the
  /// source's token address; outputs OAuthAccessToken, OAuthRefreshToken and ExpiresIn.
  /// </summary>
  internal class OAuthRefreshTokenOperation : IO {
    public void ez(HubSpotOperationContext context) {
      OAuthSourceSetup setup = OAuthFlow.Setup(context);
      OAuthRequest request = new OAuthRequest(setup.cir);
      request.am().E("grant_type", "refresh_token");
      request.am().E("client_id", OAuthFlow.Setting(context, "OAuthClientId", setup.j));
      request.am().E("client_secret", OAuthFlow.Setting(context, "OAuthClientSecret", setup.cit));
      request.am().E("refresh_token", OAuthFlow.Setting(context, "OAuthRefreshToken", null));
      OAuthFlow.RequestTokens(context, request);
    }
  }
}
