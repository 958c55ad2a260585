/*
 * Builds the request item that starts each token flow and supplies per-builder defaults.
 * CreateRequestItem fills a new item from the context's input item via StringUtil.wK and passes it
 * to BuildRequestItem. BuildRequestItem records AzureEnvironment, adds connection and error-path
 * settings, then applies the AzurePassword and AzureADOpenID adjustments in that order. The
 * virtual getters return null here and are overridden by builders such as SamlRequestBuilder, and
 * BuildJwtAssertion serves OAuthOperationBase when it adds JWT parameters.
 */
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  internal class TokenRequestBuilder {
    /// <summary>
    /// Passed with ErrorCodePaths to StringUtil.wv for every request item.
    /// </summary>
    private static string[] ErrorMessagePaths = new string[] { "/json/error_description" };
    private static string[] ErrorCodePaths = new string[] { "/json/error_codes" };
    public virtual RSBItem CreateRequestItem(RSBContext context) {
      RSBItem item = context.CreateItem();
      StringUtil.wK(context.GetInputItem(), item, true);
      var r = BuildRequestItem(context, item);

      return r;
    }
    public virtual RSBItem BuildRequestItem(RSBContext context, RSBItem item) {      
      IDataConnection connection = (IDataConnection)context.GetObject("connection");
      // Defaults to GLOBAL; the AzureOAuthConfiguration constructor reads this attribute to build
      // its endpoint templates.
      string AzureEnvironment = StringUtil.IfEmpty(connection.GetConnectionProperty("AzureEnvironment"), "GLOBAL");
      item.SetAttr("AzureEnvironment", AzureEnvironment);
      
      TableLookup.b(item, connection);

      StringUtil.wv(item, ErrorMessagePaths, ErrorCodePaths);

      ApplyPasswordGrant(context, item);
      ApplyOpenIdScope(connection, item);

      return item;
    }
    public virtual string GetResourceName() {
      return null;
    }

    public virtual string GetResourceOverride() {
      return null;
    }

    public virtual string GetScopeOverride() {
      return null;
    }

    public virtual string GetClientId() {
      return null;
    }

    /// <summary>
    /// Applies only to AzurePassword: a WS-Trust check for the connection's user picks the grant
    /// type. A false result keeps the plain password grant, and a true one selects saml_1 and
    /// passes the check's result item with the request item to StringUtil.wK.
    /// </summary>
    public void ApplyPasswordGrant(RSBContext context, RSBItem item) {
      IDataConnection connection = (IDataConnection) context.GetObject("connection");
      
      if (StringUtil.EqualsIgnoreCase(connection.GetConnectionProperty("authscheme"), "AzurePassword")) {
        RSBItem trustResult = context.CreateItem();
        RSBItem trustInput = context.CreateItem();
        TableLookup.b(trustInput, connection);
        trustInput.SetAttr("user", connection.GetConnectionProperty("user"));
        if (!WsTrustClient.h(trustInput, trustResult, connection)) {
          item.SetAttr("GrantType", "password");
        }
        else {
          item.SetAttr("GrantType", "saml_1");
          StringUtil.wK(trustResult, item, false);
        }
      }
    }
    
    /// <summary>
    /// Applies the OpenID scope settings to the request
    /// </summary>
    /// <param name="connection">The connection of the provider</param>
    /// <param name="item">The request item used to capture the state of the call</param>
    public void ApplyOpenIdScope(IDataConnection connection, RSBItem item) {
      // The item's authscheme takes precedence over the connection's.
      string scheme = StringUtil.IfEmpty(item.GetAttr("authscheme"), connection.GetConnectionProperty("authscheme"));
      if (StringUtil.EqualsIgnoreCase(scheme, "AzureADOpenID")) {
        if (StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting)))
          throw new RSBException("300", "When connecting using the AzureADOpenID Authentication, the AzureTenant must be specified!");
        var scope = connection.GetConnectionProperty("scope");
        // The scope comes from the connection or defaults to openid offline_access, and the 2.0
        // endpoint version makes AzureOAuthConfiguration send Scope instead of Resource.
        item.SetAttr("scope", StringUtil.IfEmpty(scope, "openid offline_access"));
        item.SetAttr("oauthendpointversion", "2.0");
      }
    }

    /// <summary>
    /// Loads the oauthjwtcert certificate, with its type, password and subject (default *), into a
    /// KeyStore and returns its alias passed through StringUtil.Tr, BF and Bv. OAuthOperationBase
    /// sends the result as the x5t header value, and a missing certificate throws.
    /// </summary>
    public static string BuildJwtAssertion(IDataConnection connection) {
      int certType = StringUtil.Tk(connection.GetConnectionProperty("OAuthJWTCertType"));
      string cert = connection.GetConnectionProperty("oauthjwtcert");
      string certPassword = connection.GetConnectionProperty("OAuthJWTCertPassword");
      string subject = StringUtil.IfEmpty(connection.GetConnectionProperty("OAuthJWTSubject"), "*");
      if (StringUtil.IsNullOrEmpty(cert))
        throw new RSBException("300", "To connect with Azure AD Certificate Authentication, JWT connection properties are required.");

      string alias = null;
      KeyStore store = new KeyStore(null, new object());
      store.SetFlags(2);
      store.AddEntry(certType, cert, certPassword, subject);
      alias = store.GetAlias();

      string f = StringUtil.Bv(StringUtil.BF(StringUtil.Tr(alias)));
      return f;
    }
  }
}
