namespace dho210N {
  /// <summary>
  /// GetOAuthAuthorizationURL: the sign-in address with client_id, redirect_uri (CallbackUrl) and
  /// the parameters the source adds in jR, output as URL.
  /// </summary>
  internal class OAuthAuthorizationUrlOperation : IO {
    public void ez(HubSpotOperationContext context) {
      OAuthSourceSetup setup = OAuthFlow.Setup(context);
      OAuthRequest request = new OAuthRequest(setup.t);
      request.am().E("client_id", OAuthFlow.Setting(context, "OAuthClientId", setup.j));
      request.am().E("redirect_uri", OAuthFlow.Setting(context, "CallbackURL", null));
      jR(context, request);
      context.SetOutput("URL", request.Url + (request.Url.Contains("?") ? "&" : "?") + request.Form());
      context.PushItem();
    }

    public virtual void jR(HubSpotOperationContext op, OAuthRequest p){}
  }
}
