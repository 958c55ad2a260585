/*
 * Holds the generic OAuth settings for one token or authorization-URL request and drives that
 * request through ExecuteRequest. LoadConnectionSettings reads endpoint and grant-type overrides
 * from the connection, and ApplyTokenSettings copies the settings onto the request item and reads
 * back the client id, secret and callback. The grant type and required values are then validated,
 * selected caller inputs are copied over, and the given operation is called with the item. The
 * Azure subclass overrides both virtual steps and calls these base versions from inside its
 * overrides.
 */
using System;
using System.Data.Common;
using System.Diagnostics.Tracing;
using System.Windows.Forms;
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  /// <summary>
  /// Provides common functionality used for OAuth
  /// </summary>
  internal class OAuthConfiguration {

    public string CallbackUrl = null;
    public string ClientId = null;
    public string ClientSecret = null;

    // default options
    public string GrantType = null;
    public string OAuthVersion = null;
    public string AuthorizationUrl = null;
    public string AccessTokenUrl = null;
    public string RequestTokenUrl = null;
    public string RefreshTokenUrl = null;
    public string ScopeOverride = null;
    public string ResourceOverride = null;
    /// <summary>
    /// Passed as the prefix argument to OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect.
    /// </summary>
    public string AuthParamPrefix = OAuthRequestBuilder.DefaultCallbackUrl;
    public string JwtCertificate = null;
    public bool UseEvdeFenCallback = false;

    /// <summary>
    /// Requests an access token through GetAccessTokenOp.
    /// </summary>
    public void ExecuteStandard(RSBContext context, RSBItem input)
    {
      ExecuteRequest(context, input, new GetAccessTokenOp());
    }

    /// <summary>
    /// Requests the authorization URL through GetAuthUrlOp.
    /// </summary>
    public void ExecuteVariant(RSBContext context, RSBItem input)
    {
      ExecuteRequest(context, input, new GetAuthUrlOp());
    }

    protected internal virtual void LoadConnectionSettings(RSBContext context, RSBItem input)
    {
      IDataConnection connection = (IDataConnection)context.GetObject("connection");
      // Each non-empty connection property replaces its field; empty ones leave earlier values in
      // place, such as endpoints computed by a subclass.
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthVersion"))) {
        OAuthVersion = connection.GetConnectionProperty("OAuthVersion");
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthAuthorizationUrl"))) {
        this.AuthorizationUrl = connection.GetConnectionProperty("OAuthAuthorizationUrl");
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthAccessTokenUrl"))) {
        AccessTokenUrl = connection.GetConnectionProperty("OAuthAccessTokenUrl");
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthRequestTokenUrl"))) {
        this.RequestTokenUrl = connection.GetConnectionProperty("OAuthRequestTokenUrl");
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthRefreshTokenURL"))) {
        RefreshTokenUrl = connection.GetConnectionProperty("OAuthRefreshTokenURL");
      }
      // The AzurePassword scheme fixes the grant type to Password, and OAuthGrantType is then
      // ignored.
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("authscheme")) && StringUtil.EqualsIgnoreCase("AzurePassword", connection.GetConnectionProperty("authscheme"))) {
        GrantType = "Password";
      }
      else if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthGrantType"))){
        GrantType = connection.GetConnectionProperty("OAuthGrantType");
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthjwtcert"))){
        JwtCertificate = connection.GetConnectionProperty("oauthjwtcert");
      }
    }

    protected internal virtual void ApplyTokenSettings(RSBContext context, RSBItem input)
    {
      input.SetAttr("version", OAuthVersion);
      input.SetAttr("OAuthAuthorizationUrl", this.AuthorizationUrl);
      input.SetAttr("OAuthAccessTokenUrl", AccessTokenUrl);
      input.SetAttr("oauthversion", OAuthVersion);
      input.SetAttr("useEvdeFenCallback", "" + this.UseEvdeFenCallback);

      // Builds the rest of the OAuth request from the connection; client_id, client_secret and
      // callback_url are read from the item only after this call.
      OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect((IDataConnection)context.GetObject("connection"), input, ResourceOverride, ScopeOverride, AuthParamPrefix);

      ClientId = input.GetAttr("client_id");
      this.ClientSecret = input.GetAttr("client_secret");
      CallbackUrl = input.GetAttr("callback_url");
      input.SetAttr("callbackurl", CallbackUrl);

      // A granttype from the context input beats one on the item, and either one replaces the
      // grant type chosen by LoadConnectionSettings.
      if (!StringUtil.IsNullOrEmpty(context.GetInput("granttype")))
      {
        GrantType = context.GetInput("granttype");
      }
      else if (!StringUtil.IsNullOrEmpty(input.GetAttr("granttype")))
      {
        GrantType = input.GetAttr("granttype");
      }
    }

    /// <summary>
    /// Copies connection information and allows for select overrides. This method sets the default values.
    /// </summary>
    /// <param name='context'>Context.</param>
    /// <param name='input'>Input.</param>
    /// <param name='op'>Op.</param>
    protected internal void ExecuteRequest(RSBContext context, RSBItem input, RSBOperation op)
    {
      this.LoadConnectionSettings(context, input);
      ApplyTokenSettings(context, input);
      
      // Written after both steps so the item carries the final grant type, including any fallback
      // a subclass applied.
      input.SetAttr("granttype", GrantType);

      // Perform some validation
      if (!StringUtil.IsNullOrEmpty(OAuthVersion) && OAuthVersion.Equals("1.0") && StringUtil.IsNullOrEmpty(this.RequestTokenUrl))
      {
        // Request Token
        throw OAuthErrors.y("GetOAuthAccessToken", "The OAuthRequestTokenURL must be specified when using OAuth version 1.0.");
      }
      if (StringUtil.IsNullOrEmpty(AccessTokenUrl))
      {
        // Access Token
        throw OAuthErrors.y("GetOAuthAccessToken", "The OAuthAccessTokenURL must be specified.");
      }

      // Case-sensitive: only an upper-case REFRESH grant switches the token URL to
      // RefreshTokenUrl, and only when one is known.
      if ("REFRESH".Equals(GrantType) && !StringUtil.IsNullOrEmpty(RefreshTokenUrl))
      {
        // IsRefreshing
        input.SetAttr("OAuthAccessTokenUrl", RefreshTokenUrl);
      }
      // Fires in all cases but these two
      if (StringUtil.IsNullOrEmpty(JwtCertificate) && !StringUtil.EqualsIgnoreCase(GrantType, "PASSWORD") && !StringUtil.EqualsIgnoreCase(GrantType, "SAML_1") && (StringUtil.IsNullOrEmpty(ClientId) || StringUtil.IsNullOrEmpty(this.ClientSecret)))
      {
        // Require Client Id
        throw OAuthErrors.y("GetOAuthAccessToken", "The OAuthClientId and OAuthClientSecret values must be specified.");
      }

      // Check for specific overrides
      if (!StringUtil.IsNullOrEmpty(context.GetInput("authmode")))
      {
        // Any authmode other than web, in any case, maps to App; for example, WEB becomes Web and
        // desktop becomes App.
        string mode = context.GetInput("authmode");
        if (mode.ToLower().Equals("web"))
        {
          input.SetAttr("authmode", "Web");
        }
        else
        {
          input.SetAttr("authmode", "App");
        }
      }
      // These context inputs are copied only when non-empty, so values already on the item are
      // otherwise kept.
      if (!StringUtil.IsNullOrEmpty(context.GetInput("Verifier")))
      {
        input.SetAttr("verifier", context.GetInput("Verifier"));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("AuthToken")))
      {
        input.SetAttr("AuthToken", context.GetInput("AuthToken"));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("AuthSecret")))
      {
        input.SetAttr("AuthSecret", context.GetInput("AuthSecret"));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("State")))
      {
        input.SetAttr("State", context.GetInput("State"));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("OAuthVersion")))
      {
        input.SetAttr("OAuthVersion", context.GetInput("OAuthVersion"));
      }
      // The item now holds every setting, and the operation performs the actual request.
      context.Call(op, input);
    }
  }
}
