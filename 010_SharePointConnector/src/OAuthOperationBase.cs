/*
 * Runs the token-request path for an authentication scheme. RunAuthentication builds the request
 * item from a TokenRequestBuilder and hands the AzureMSI scheme to ManagedIdentityTokenOperation.
 * For other schemes it checks tenant requirements, creates an AzureOAuthConfiguration, adds a
 * WS-Trust assertion for the SAML_1 grant and JWT client-assertion parameters for certificate
 * schemes, and ends with ExecuteStandard. Subclasses supply the builder from Exec and may override
 * GetResource to choose the resource handed to the configuration.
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
  internal class OAuthOperationBase : RSBOperation {
    internal static char[] SeparatorChars;
    
    public void RunAuthentication(RSBContext context, TokenRequestBuilder builder) {
      RSBItem input = builder.CreateRequestItem(context);
      IDataConnection connection = (IDataConnection)context.GetObject("connection");
      // The resource comes from the builder unless a subclass overrides GetResource.
      string trait = this.GetResource(connection, builder);
      string authScheme= connection.GetConnectionProperty("authscheme");      
      // Managed identity needs only the resource, so no grant type, tenant or client settings are
      // checked on this path.
      if (StringUtil.EqualsIgnoreCase(authScheme, "AzureMSI")) { // Resource Acquire for MSI Token
        input.SetAttr("Resource", trait);
        context.Call(new ManagedIdentityTokenOperation(), input);
        return;        
      } 
      else if (StringUtil.EqualsIgnoreCase("AzureServicePrincipal", authScheme) && StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting))) {
        throw new RSBException("500", "When connecting with AzureServicePrincipal Authentication, the " + AzureOAuthConfiguration.AzureTenantSetting + " must be specified!");
      }
      // GrantType on the item may have been set by TokenRequestBuilder.ApplyPasswordGrant; the
      // connection's OAuthGrantType is the fallback.
      string grantType=input.GetAttr("GrantType");
      string prompt = input.GetAttr("prompt");
      // A missing prompt defaults to select_account, and the value is sent lower-cased.
      if (StringUtil.IsNullOrEmpty(prompt)) prompt = "select_account";
      input.SetAttr("param:prompt", prompt.ToLower());
      if (StringUtil.IsNullOrEmpty(grantType)) grantType = connection.GetConnectionProperty("OAuthGrantType");
      // Both CLIENT checks read AzureTenant from the connection only, whereas
      // AzureOAuthConfiguration also accepts Tenant.
      if (StringUtil.EqualsIgnoreCase(grantType, "CLIENT") && StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting)))
        throw new RSBException("", "When using CLIENT OAuthGrantType, the " + AzureOAuthConfiguration.AzureTenantSetting + " must be specified!");

      AzureOAuthConfiguration config = new AzureOAuthConfiguration(trait, input);
      // Builder overrides apply to grants other than CLIENT, SAML_1 and password. SAML_1 and
      // password receive the builder's client id only when neither the item nor the connection has
      // one.
      if (StringUtil.IsNullOrEmpty(grantType) || !(StringUtil.EqualsIgnoreCase(grantType, "CLIENT") || StringUtil.EqualsIgnoreCase(grantType, "SAML_1") || StringUtil.EqualsIgnoreCase(grantType, "password"))) {
        config.ResourceOverride = builder.GetResourceOverride();
        config.ScopeOverride = builder.GetScopeOverride();
      }
      else {
        if ((StringUtil.EqualsIgnoreCase(grantType, "SAML_1") || StringUtil.EqualsIgnoreCase(grantType, "password")) && StringUtil.IsNullOrEmpty(input.GetAttr("oauthclientid")) && StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthclientid"))){
          input.SetAttr("oauthclientid", builder.GetClientId());
        }
      }
      // iscdataapp is read with UseEvdeFenCallback as its fallback, which in turn falls back to
      // false.
      config.UseEvdeFenCallback = StringUtil.ToBool(input.GetAttr("iscdataapp"), StringUtil.ToBool(input.GetAttr("UseEvdeFenCallback"), false));

      // For SAML_1, user and password are filled from the connection when the item lacks them. The
      // WS-Trust result, after StringUtil.BC, becomes the verifier, and an empty result stops with
      // WSTrustAuth.
      if (StringUtil.EqualsIgnoreCase(grantType,"SAML_1")) {
        if (StringUtil.IsNullOrEmpty(input.GetAttr("user")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("user")))
          input.SetAttr("user",connection.GetConnectionProperty("user"));
        if (StringUtil.IsNullOrEmpty(input.GetAttr("password")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("password")))
          input.SetAttr("password", connection.GetConnectionProperty("password"));
        string str = WsTrustClient.n(input, input, connection);
        if (StringUtil.IsNullOrEmpty(str))
          throw new RSBException("WSTrustAuth", "Failed to get ws-trust assertion.");

        input.SetAttr("verifier", StringUtil.BC(str));
      }
      // JWT client-assertion parameters are added for OAUTHJWT, or for a scheme checked against
      // the listed names when oauthjwtcert is set.
      if (StringUtil.EqualsIgnoreCase(authScheme,"OAUTHJWT") || (StringUtil.Pe(new string[] { "AzureServicePrincipal", "AzureAd", "oauth", "auto", "AzureADOpenID" }, authScheme) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthjwtcert")))) {
        AddJwtAssertionParams(connection, input);
      }
      config.ExecuteStandard(context, input);
    }
    /// <summary>
    /// Fills the item for a signed client-assertion JWT: RS256, an x5t header from
    /// BuildJwtAssertion, and nbf, jti and sub claims at indexes 0 to 2. The issuer is
    /// OAuthJWTIssuer or else the client id, and it is sent as client_id and sub. Throws when the
    /// CODE grant has no CallbackUrl or when AzureTenant is missing.
    /// </summary>
    private static void AddJwtAssertionParams(IDataConnection connection, RSBItem item) {
      string issuer = StringUtil.IfEmpty(connection.GetConnectionProperty("OAuthJWTIssuer"), connection.GetConnectionProperty("oauthclientid"));
      string authscheme = connection.GetConnectionProperty("authscheme");
      item.SetAttr("jwt_signature_algorithm", "RS256");
      item.SetAttr("jwt_extraHeaderParams", "x5t");
      item.SetAttr("jwt_extraHeaderParamsValue", TokenRequestBuilder.BuildJwtAssertion(connection));
      item.SetAttr("jwt_extraClaimParams", "nbf", 0);
      item.SetAttr("jwt_extraClaimParamsValue", DateTimeValue.e().Yh() + "", 0);
      item.SetAttr("jwt_extraClaimParams", "jti", 1);
      item.SetAttr("jwt_extraClaimParamsValue", StringUtil.U(), 1);
      item.SetAttr("jwt_extraClaimParams", "sub", 2);
      item.SetAttr("jwt_extraClaimParamsValue", issuer, 2);
      item.SetAttr("jwt_assertion_name", "client_assertion");
      item.SetAttr("jwt_cert_subject", StringUtil.IfEmpty(connection.GetConnectionProperty("OAuthJWTSubject"),"*"));
      item.SetAttr("jwt_issuer", issuer);
      item.SetAttr("param:client_id", issuer);
      item.SetAttr("param:client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");
      string grantType=StringUtil.IfEmpty(item.GetAttr("GrantType"),connection.GetConnectionProperty("oauthgranttype"));
      // Client credentials are used for the CLIENT grant or the listed schemes, and CODE needs a
      // redirect URI; any other grant type leaves param:grant_type unset here.
      if (StringUtil.EqualsIgnoreCase(grantType, "CLIENT") || StringUtil.Pe(new string[] { "AzureServicePrincipal", "OAuthJWT" }, authscheme)) {
        item.SetAttr("param:grant_type", "client_credentials");
      }
      else if (StringUtil.EqualsIgnoreCase(grantType, "code")) {
        string callbackUrl = connection.GetConnectionProperty("CallbackUrl");
        if (StringUtil.IsNullOrEmpty(callbackUrl))
          throw new RSBException("300", "When connecting with Azure AD Certificate Authentication and CODE grant type, the Callback Url must be specified!");

        item.SetAttr("param:redirect_uri", connection.GetConnectionProperty("CallbackUrl"));
        // The value is sent exactly as written.
        item.SetAttr("param:grant_type", "authorization_code");
      }
      string tenant = connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting);
      if (StringUtil.IsNullOrEmpty(tenant))
        throw new RSBException("300", "When connecting with Azure AD Certificate Authentication, the AzureTenant must be specified!");

      // The audience is the v1 token endpoint for the AzureTenant value.
      item.SetAttr("jwt_audience", "https://login.microsoftonline.com/" + tenant + "/oauth2/token");
    }

    /// <summary>
    /// By default the resource is the builder's resource name; subclasses override this to supply
    /// another.
    /// </summary>
    public virtual string GetResource(IDataConnection connection, TokenRequestBuilder builder) {
      return builder.GetResourceName();
    }
    public virtual void Exec(RSBContext context) {}

    public string Info()
    {
      return "";
    }
  }
}
