using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// What the OAuth procedures share: the source's setup (the OAuthSourceSetup that the dispatcher made, set up
  /// for this call), a setting read from the call's input or else the connection, and the token
  /// request and its outputs.
  /// </summary>
  internal static class OAuthFlow {
    public static OAuthSourceSetup Setup(HubSpotOperationContext context) {
      OAuthSourceSetup setup = context.GetObject("oauth") as OAuthSourceSetup ?? new HubSpotOAuthSetup();
      setup.eQ(context, (CC)context.GetObject("connection"), context.GetInputItem());
      return setup;
    }

    public static string Setting(HubSpotOperationContext context, string name, string fallback) {
      string value = context.GetInput(name);
      if (string.IsNullOrEmpty(value))
        value = ((CC)context.GetObject("connection")).GetConnectionProperty(name);
      return string.IsNullOrEmpty(value) ? fallback : value;
    }

    public static void RequestTokens(HubSpotOperationContext context, OAuthRequest request) {
      CC connection = (CC)context.GetObject("connection");
      JObject reply = JObject.Parse(connection.Send("POST", request.Url, request.Form(), "application/x-www-form-urlencoded"));
      context.SetOutput("OAuthAccessToken", (string)reply["access_token"]);
      context.SetOutput("OAuthRefreshToken", (string)reply["refresh_token"]);
      context.SetOutput("ExpiresIn", (string)reply["expires_in"]);
      context.PushItem();
    }
  }
}
