/*
 * Fills an RSBItem with the attributes an OAuth exchange needs, drawing on the item itself, on
 * connection properties and on embedded credentials from the caller. The V1 and V2 builders set
 * the version and token fields, then call AddOAuthClientAttributes, which resolves the client
 * credentials and callback and ends by calling AddJwtAttributes, so every build path ends with the
 * JWT settings. Item attributes generally take precedence over connection properties, and most
 * copies happen only when the source is non-empty, so absent settings leave existing attributes
 * alone. MigrateLegacyTokenAttrs and MapOAuthAuthorizeParams only rename attributes on an item and
 * never touch a connection.
 */
using System;

using RSSBus;
using EvdeFen.Sql;
using EvdeFen.Core;
namespace SharePointConnector {
	internal class OAuthRequestBuilder {

		/// <summary>
		/// Used by BuildOAuthV2Request; AddOAuthClientAttributes falls back to it only when neither
		/// the item nor the connection sets CallbackUrl.
		/// </summary>
		public static string DefaultCallbackUrl = "http://localhost:33333";
		/// <summary>
		/// An explicitly configured token or secret wins; the _persist_ property, such as the token
		/// ManagedIdentityTokenOperation stores, is read only when the configured value is empty.
		/// </summary>
		public static void BuildOAuthV1Request(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item, string embeddedClientId, string embeddedClientSecret, string callbackUrl) {
			item.SetAttr("version", "1.0");
			string tokenSecret=connection.GetConnectionProperty("oauthaccesstokensecret");
			if(StringUtil.IsNullOrEmpty(tokenSecret)) {
				tokenSecret=connection.GetConnectionProperty("_persist_oauthaccesstokensecret");
			}
			item.SetAttr("token_secret", tokenSecret);
			string token=connection.GetConnectionProperty("oauthaccesstoken");
			if(StringUtil.IsNullOrEmpty(token)) {
				token=connection.GetConnectionProperty("_persist_oauthaccesstoken");
			}
			item.SetAttr("token", token);
			AddOAuthClientAttributes(connection, item, embeddedClientId, embeddedClientSecret, callbackUrl);
		}
		public static void BuildOAuthV2Request(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item, string embeddedClientId, string embeddedClientSecret) {
			BuildOAuthV2RequestWithRedirect(connection, item, embeddedClientId, embeddedClientSecret, DefaultCallbackUrl);
		}
		/// <summary>
		/// The item's OAuthAccessToken beats the connection property of the same name, and when
		/// both are empty no token attribute is set; the refresh token follows the same precedence.
		/// </summary>
		public static void BuildOAuthV2RequestWithRedirect(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item, string embeddedClientId, string embeddedClientSecret, string callbackUrl) {
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("OAuthAccessToken"))) {
				item.SetAttr("token", item.GetAttr("OAuthAccessToken"));
			}
			else if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthAccessToken"))) {
				item.SetAttr("token", connection.GetConnectionProperty("OAuthAccessToken"));
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("OAuthRefreshToken"))) {
				item.SetAttr("refresh_token", item.GetAttr("OAuthRefreshToken"));
			}
			else if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthRefreshToken"))) {
				item.SetAttr("refresh_token", connection.GetConnectionProperty("OAuthRefreshToken"));
			}
			item.SetAttr("version", "2.0");
			AddOAuthClientAttributes(connection, item, embeddedClientId, embeddedClientSecret, callbackUrl);
		}
		/// <summary>
		/// Embedded credentials are decoded only when an embedded client id is given; any decoding
		/// failure is rethrown as an RSBException with an empty code that carries the original
		/// error's text.
		/// </summary>
		public static void AddOAuthClientAttributes(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item, string embeddedClientId, string embeddedClientSecret, string callbackUrl) {
			byte[] key=new byte[]{0x00,0x00,0x00,0x00,0x00,0x00,0x00};
			string clientId="";
			string clientSecret="";
			if(!StringUtil.IsNullOrEmpty(embeddedClientId)) {
				try {
					clientId=StringUtil.TF(Cipher.g(StringUtil.TF(key), embeddedClientId));
					clientSecret=StringUtil.TF(Cipher.g(StringUtil.TF(key), embeddedClientSecret));
				}
				catch(System.Exception ex) {
					throw new RSSBus.RSBException("", StringUtil.Td(ex));
				}
			}
			// Scope from the connection only fills an empty item scope, so a scope set on the item
			// always wins.
			if(StringUtil.IsNullOrEmpty(item.GetAttr("scope")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("scope"))) {
				item.SetAttr("scope", connection.GetConnectionProperty("scope"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthLaunchBrowserCmd"))) {
				item.SetAttr("launch_browser_cmd", connection.GetConnectionProperty("OAuthLaunchBrowserCmd"));
			}
			// Callback precedence runs from the item's CallbackUrl, to the connection's
			// CallbackUrl, to the callbackUrl argument, so callback_url is always set.
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("CallbackUrl"))) {
				item.SetAttr("callback_url", item.GetAttr("CallbackUrl"));
			}
			else if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("CallbackUrl"))) {
				item.SetAttr("callback_url", connection.GetConnectionProperty("CallbackUrl"));
			}
			else {
				item.SetAttr("callback_url", callbackUrl);
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthclientid"))) {
				item.SetAttr("client_id", connection.GetConnectionProperty("oauthclientid"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthclientsecret"))) {
				item.SetAttr("client_secret", connection.GetConnectionProperty("oauthclientsecret"));
			}
			// Embedded credentials apply only when neither a connection client id nor a secret is
			// configured; if just one is configured, the other stays unset instead of being taken
			// from the embedded pair.
			if(StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthclientid")) && StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthclientsecret"))) {
				item.SetAttr("client_id", clientId);
				item.SetAttr("client_secret", clientSecret);
				item.SetAttr("IsEvdeFenOAuth", "true");
				// The state is taken before callback_url is overwritten, so the caller's original
				// callback survives in state.
				if(StringUtil.ToBool(item.GetAttr("UseEvdeFenCallback"), false)) {
					item.SetAttr("state", item.GetAttr("callback_url"));
					item.SetAttr("callback_url", "https://oauth.vendor.example/oauth/");
				}
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("authscheme"))) {
				item.SetAttr("authscheme", connection.GetConnectionProperty("authscheme"));
			}
			// JWT settings are applied after all client attributes, on every build path.
			AddJwtAttributes(connection, item);
		}
		public static void AddJwtAttributes(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item) {
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthusejwt"))) {
				item.SetAttr("oauth_use_jwt", connection.GetConnectionProperty("oauthusejwt"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTIssuer"))) {
				item.SetAttr("jwt_issuer", connection.GetConnectionProperty("OAuthJWTIssuer"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTSubject"))) {
				item.SetAttr("jwt_subject", connection.GetConnectionProperty("OAuthJWTSubject"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTValidityTime"))) {
				item.SetAttr("jwt_validity_time", connection.GetConnectionProperty("OAuthJWTValidityTime"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTCertType"))) {
				item.SetAttr("jwt_cert_store_type", connection.GetConnectionProperty("OAuthJWTCertType"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTCert"))) {
				item.SetAttr("jwt_cert_store", connection.GetConnectionProperty("OAuthJWTCert"));
				item.SetAttr("oauth_use_jwt_cert_store", "true");
			}
			string authScheme=connection.GetConnectionProperty("authscheme");
			// Both JWT flags are forced on for the OAuthJWT scheme, or for auto when a certificate
			// is configured, overriding any oauthusejwt value copied above; auto without a
			// certificate leaves the copied value as it is.
			if(StringUtil.EqualsIgnoreCase(authScheme, "OAuthJWT") || (StringUtil.EqualsIgnoreCase(authScheme, "auto") && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTCert")))) {
				item.SetAttr("oauth_use_jwt", "true");
				item.SetAttr("oauth_use_jwt_cert_store", "true");
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTCertPassword"))) {
				item.SetAttr("jwt_cert_store_password", connection.GetConnectionProperty("OAuthJWTCertPassword"));
			}
			if(!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTCertSubject"))) {
				item.SetAttr("jwt_cert_subject", connection.GetConnectionProperty("OAuthJWTCertSubject"));
			}
		}
		/// <summary>
		/// Each non-empty legacy attribute is copied to the name the builders read, for example
		/// refresh_token to OAuthRefreshToken, and then the ggl:-prefixed counterpart is cleared.
		/// </summary>
		public static void MigrateLegacyTokenAttrs(RSSBus.RSBItem item) {
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("authtoken"))) {
				item.SetAttr("OAuthAccessToken", item.GetAttr("authtoken"));
				item.ClearAttrs("ggl:authtoken");
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("refresh_token"))) {
				item.SetAttr("OAuthRefreshToken", item.GetAttr("refresh_token"));
				item.ClearAttrs("ggl:refresh_token");
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("expires_in"))) {
				item.SetAttr("ExpiresIn", item.GetAttr("expires_in"));
				item.ClearAttrs("ggl:expires_in");
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("url"))) {
				item.SetAttr("URL", item.GetAttr("url"));
				item.ClearAttrs("ggl:url");
			}
		}
		/// <summary>
		/// Maps user-facing authorize attributes onto request names, upper-casing AuthMode, Prompt,
		/// ResponseType and AccessType.
		/// </summary>
		public static void MapOAuthAuthorizeParams(RSSBus.RSBItem item) {
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("AuthMode"))) {
				item.SetAttr("authmode", item.GetAttr("AuthMode").ToUpper());
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("Scope"))) {
				item.SetAttr("scope", item.GetAttr("Scope"));
			}
			// callback_url takes precedence over CallbackURL as the source of redirect_uri.
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("callback_url"))) {
				item.SetAttr("redirect_uri", item.GetAttr("callback_url"));
			}
			else if(!StringUtil.IsNullOrEmpty(item.GetAttr("CallbackURL"))) {
				item.SetAttr("redirect_uri", item.GetAttr("CallbackURL"));
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("Prompt"))) {
				item.SetAttr("prompt", item.GetAttr("Prompt").ToUpper());
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("ResponseType"))) {
				item.SetAttr("response_type", item.GetAttr("ResponseType").ToUpper());
			}
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("AccessType"))) {
				item.SetAttr("access_type", item.GetAttr("AccessType").ToUpper());
			}
			// This runs after the AccessType mapping, so when the check against APP passes,
			// access_type ends up as OFFLINE whatever value was supplied.
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("authmode"))) {
				string authMode=item.GetAttr("authmode");
				if(StringSlicer.b(authMode, "APP")) {
					item.SetAttr("access_type", "OFFLINE");
				}
			}
			// refresh_token beats OAuthRefreshToken as the source of refreshToken.
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("refresh_token"))) {
				item.SetAttr("refreshToken", item.GetAttr("refresh_token"));
			}
			else if(!StringUtil.IsNullOrEmpty(item.GetAttr("OAuthRefreshToken"))) {
				item.SetAttr("refreshToken", item.GetAttr("OAuthRefreshToken"));
			}
			// The Verifier value is passed on as the authorization code.
			if(!StringUtil.IsNullOrEmpty(item.GetAttr("Verifier"))) {
				item.SetAttr("code", item.GetAttr("Verifier"));
			}
		}
	}
}
