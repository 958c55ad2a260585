/*
 * Prepares OAuth request settings and connection parameters for a SharePoint REST connection.
 * BuildConnectionOptions starts from the base options, marks which URL parameters and response
 * attributes are sensitive, and finally rewrites the scope through ApplyScopes, whose form depends
 * on authUrl. The static ConfigureConnection is what other handlers call with their request
 * settings: it requires a url and records the edition. It then either hands on-premise connections
 * to SharePointAuthHelper or fills in SSO cookie headers or OAuth scope defaults for online ones.
 */
using System;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// This is a REST authentication scheme.
	internal class AuthSettingsProvider : AuthProviderBase
	{
		/// <summary>
		/// Picks the scope form in ApplyScopes. AuthURL and AccessToken get offline_access
		/// appended, and AdminAuthURL gets the bare site-qualified scope. Any other value leaves
		/// the scope as the base options set it.
		/// </summary>
		protected internal string authUrl = @"AuthURL";
	
		public AuthSettingsProvider() : base()
		{
		}

		public AuthSettingsProvider(string oauthProp) : base()
		{
			authUrl = oauthProp;
		}
	
		public override ConnectionParameters BuildConnectionOptions(RequestContext requestObject)
		{
			ConnectionParameters oAuthReqInfo = base.BuildConnectionOptions(requestObject);			
			oAuthReqInfo.SetValue("useEvdeFenCallback", "true");

			// Set the sensitive attributes.
			this.AddSensitiveUrlParams(oAuthReqInfo, @"client_secret,code,refresh_token");
			this.ApplySensitiveAttributes(oAuthReqInfo, @"access_token,refresh_token");
			oAuthReqInfo.SetValue("oauthendpointversion", @"2.0");
			// ApplyScopes runs last, so it reads the scope the base options produced and then
			// overwrites it.
			this.ApplyScopes(oAuthReqInfo, requestObject);

			return oAuthReqInfo;
		}

		public void ApplyScopes(ConnectionParameters oAuthReqInfo, RequestContext requestObject)
		{
			IDataConnection connection = (IDataConnection) requestObject.GetNamedObject("connection");
			string connectionUrl = StringHelper.ql(connection.GetConnectionProperty(@"URL"), true);
			CamlBuilder scope = new CamlBuilder();
			if (!StringHelper.IsNullOrEmpty(oAuthReqInfo.GetValue("scope")))
			{
				string[] scopeRaw = StringHelper.qh(oAuthReqInfo.GetValue("scope"), true, ' ');
				for (int i = 0; i < scopeRaw.Length; i++)
				{
					scope.JJ(connectionUrl).JJ("/").JJ(scopeRaw[i]);
					if (i != scopeRaw.Length -1)
					{
						scope.JJ(" ");						
					}
				}
			} else {
				// Then update the scope to include specific url.
				scope.JJ(connectionUrl).JJ("/AllSites.Manage");
			}

			// Names are compared ignoring case, and the + concatenation turns the builder into its
			// string form.
			if (StringHelper.EqualsIgnoreCase(this.authUrl, @"AuthURL") || StringHelper.EqualsIgnoreCase(this.authUrl, @"AccessToken"))
			{
				oAuthReqInfo.SetValue("scope", scope + " offline_access");
			} else if (StringHelper.EqualsIgnoreCase(this.authUrl, @"AdminAuthURL")) {
				// Just hard override:
				oAuthReqInfo.SetValue("scope", scope.ToString());
			}
		}

		public void ApplySensitiveAttributes(ConnectionParameters oAuthReqInfo, string sensitiveAttributes)
		{
			oAuthReqInfo.SetValue("encodingsensitiveattributes", "true");
			oAuthReqInfo.SetValue("sensitiveresponseattributes", sensitiveAttributes);
		}
		
		public void AddSensitiveUrlParams(ConnectionParameters oAuthReqInfo, string sensitiveUrlParams)
		{
			string currentSensitiveUrlParams = oAuthReqInfo.GetValue("sensitiveurlparams");
			oAuthReqInfo.SetValue("encodingsensitivepostdata", "true");
			// A comma is added only when a value already exists. An existing value of password
			// gives password,client_secret,code,refresh_token, while an empty value gives just
			// client_secret,code,refresh_token.
			currentSensitiveUrlParams += currentSensitiveUrlParams.Length == 0 ? sensitiveUrlParams : "," + sensitiveUrlParams;
			oAuthReqInfo.SetValue("sensitiveurlparams", currentSensitiveUrlParams);
		}
		
		public override string GetDefaultClientSecret()
		{
			string clientSecret = @"YOUR_CLIENT_SECRET";
			return clientSecret;
		}

		public override string GetDefaultEncryptionKey()
		{
			string encryptionKey = @"YOUR_ENCRYPTION_KEY";
			return encryptionKey;
		}

		public static void ConfigureConnection(IDataConnection conn, RequestContext connection, ConnectionParameters ar)
		{
			// Every caller needs the url setting, so a missing or empty one stops the connection
			// with a 500 error before any edition logic runs.
			if (StringHelper.IsNullOrEmpty(ar.GetValue("url")))
			{
				// The URL is required for general operation and connections.
				throw ExceptionFactory.Create("500", @"The URL is required", new object[0]);
			}
	
			// Spaces are stripped before the case-insensitive match, so both Sharepoint On Premise
			// and sharepointonpremise select the on-premise path. The stripped value is also
			// stored as edition for later handlers to read.
			string edition = conn.GetConnectionProperty("sharepointedition").Replace(" ", "");
			ar.SetValue("edition", edition);
			if (StringHelper.EqualsIgnoreCase(edition, "SharepointOnPremise"))
			{
				SharePointAuthHelper.ApplyConnectionProperties(connection, ar, (ConnectionInfo)conn);
			} else {
				ConfigureOnlineConnection(conn, connection, ar);
			}
		}
		
		private static void ConfigureOnlineConnection(IDataConnection conn, RequestContext connection, ConnectionParameters ar)
		{
			// The provider's own authentication is usually preferred, but for some configurations
			// we fall back on SSO authentication.
			if (SharePointAuthHelper.UsesFederatedAuth(conn))
			{
				ar.SetValue("UseSSO", "true");
				// The cookie is cached on the connection as _ssoCookie, so only the first call
				// runs CookieConnector. Later calls reuse the stored cookie as the Cookie header.
				if(StringHelper.IsNullOrEmpty(conn.GetConnectionProperty("_ssoCookie"))){
					if (!StringHelper.IsNullOrEmpty(conn.GetConnectionProperty("SSODomain")))
						ar.SetValue("SSODomain", conn.GetConnectionProperty("SSODomain"));
					ar.SetValue("siteurl", ar.GetValue("url"));
					ar.SetValue("SSOLoginUrl", conn.GetConnectionProperty("SSOLoginUrl"));
					ar.SetValue("SSOProperties", conn.GetConnectionProperty("SSOProperties"));
					CookieConnector cookieConnector = new CookieConnector();

					// SSO authenticate
					cookieConnector.Connect(connection, ar);

					ar.SetValue("header:name", "Cookie");
					ar.SetValue("header:value", cookieConnector.authCookie);
					// A failure to store the cookie is rethrown as a ConnectorException with code
					// 500, carrying the original message.
					try {
						conn.SetConnectionProperty("_ssoCookie", cookieConnector.authCookie);
					} catch (Exception e) {
						throw new ConnectorException("500", StringHelper.GetMessage(e));
					}
				} else {
					ar.SetValue("header:name", "Cookie");
					ar.SetValue("header:value", conn.GetConnectionProperty("_ssoCookie"));
				}
				
				
			} else {
				string authscheme = conn.GetConnectionProperty("authscheme");

				bool isOauth = StringHelper.qh(new string[] { @"OAUTH", @"AzureAD" }, authscheme);
				bool isOauthJwt = StringHelper.EqualsIgnoreCase(authscheme, @"OAUTHJWT");
				bool isAzureSP = StringHelper.EqualsIgnoreCase(authscheme, @"AzureServicePrincipal");

				// Use the OAuthGrantType for more selective authentication options.
				string oauthGrantType = conn.GetConnectionProperty("oauthgranttype");
				string scope = conn.GetConnectionProperty("scope");
				// Only the OAuth, AzureAD, OAuthJWT, AzureServicePrincipal and SharepointOauth
				// schemes pass; any other scheme fails here with code 300.
				if(((!isOauth && !isOauthJwt && !isAzureSP) && (!StringHelper.EqualsIgnoreCase(authscheme, @"SharepointOauth"))))
				{
					// This edition requires Oauth
					throw new ConnectorException("300", "To connect to Sharepoint Online using the REST schema AuthScheme should be set to OAuth, SharePointOAuth, AzureServicePrincipal or OAuthJWT.");
				}

				// AzureServicePrincipal with the CLIENT grant type needs a certificate in
				// oauthjwtcert; without one, the connection fails early with code 300.
				if(isAzureSP && StringHelper.IsNullOrEmpty(conn.GetConnectionProperty("oauthjwtcert")) && StringHelper.EqualsIgnoreCase(oauthGrantType, "CLIENT")) {
					throw new ConnectorException("300", "Please provide OAuthJWTCert and OAuthJWTCertType connection properties while using AzureAD App for Client Credentials");
				}

				// Set some reasonable defaults for common cases, more cumbersome to set this than override as needed.
				if(StringHelper.IsNullOrEmpty(ar.GetValue("scope"))) {
					// A scope already in the settings is kept. Otherwise the connection's scope is
					// used unless it is empty or NONE. Failing that, OAuthJWT,
					// AzureServicePrincipal or a CLIENT grant get .default, and every other case
					// gets AllSites.Manage.
					if ((!StringHelper.IsNullOrEmpty(scope) && !StringHelper.EqualsIgnoreCase(scope, "NONE")) || !StringHelper.IsNullOrEmpty(ar.GetValue("scope")))
					{
						ar.SetValue("scope", conn.GetConnectionProperty("scope"));
					} else
					{
						if (isOauthJwt || isAzureSP || StringHelper.EqualsIgnoreCase(oauthGrantType, "CLIENT"))
						{
							ar.SetValue("scope", ".default");
						} else
						{
							ar.SetValue("scope", "AllSites.Manage");
						}
					}
				}

				ar.SetValue(ConnectionPropertyKeys.g, StringHelper.qd(conn.GetConnectionProperty(ConnectionPropertyKeys.g), conn.GetConnectionProperty(ConnectionPropertyKeys.W)));
				ar.SetValue("authscheme", "NONE");
				ar.SetValue("version", "2.0");
			}
		}
	}
}
