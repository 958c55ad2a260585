/*
 * Gathers OAuth and Azure settings from the connection into public fields and copies them onto dcn
 * before an access-token request. RequestAccessToken is the entry point: it runs LoadSettings,
 * then ApplySettings, then adds scope and grant type and checks the required URLs and client
 * credentials. It also copies the auth mode and the AuthToken, AuthSecret and CallbackUrl inputs,
 * and ends with the OnConfigured hook that subclasses override. LoadSettings is virtual, so an
 * override changes what ApplySettings writes.
 */
using System;

using EvdeFen.Sql;
namespace DevOpsConnector
{
	/// <summary>
	/// Host helper method for Azure AD Authentication and shared Oauth properties
	/// </summary>	
	internal class OAuthHandlerBase : RequestHandlerBase
	{

		public String AzureResource = null;
		public String AzureTenant = null;
		public String CallbackUrl = null;
		public String ClientId = null;
		public String ClientSecret = null;
		public String GrantType = null;
		public String OAuthVersion = null;
		public String AuthorizationUrl = null;
		public String AccessTokenUrl = null;
		public String RequestTokenUrl = null;
		public String RefreshTokenUrl = null;

		protected internal virtual void LoadSettings()
		{
			OAuthVersion = dcr.GetConnectionProperty("OAuthVersion");
			AuthorizationUrl = dcr.GetConnectionProperty("OAuthAuthorizationUrl");
			AccessTokenUrl = dcr.GetConnectionProperty("OAuthAccessTokenUrl");
			RequestTokenUrl = dcr.GetConnectionProperty("OAuthRequestTokenUrl");
			RefreshTokenUrl = dcr.GetConnectionProperty("OAuthRefreshTokenURL");
			// AzureResource is used before AzureADResource, and AzureTenant before AzureADTenant;
			// when QL holds for both tenant names, AzureTenant is left unchanged rather than set
			// empty.
			String resource = dcr.GetConnectionProperty("AzureResource");
			if (StringUtil.QL(resource))
			{
				resource = dcr.GetConnectionProperty("AzureADResource");
			}
			AzureResource = resource;

			String tID = dcr.GetConnectionProperty("AzureTenant");
			if (StringUtil.QL(tID))
			{
				tID = dcr.GetConnectionProperty("AzureADTenant");
			}
			if (!StringUtil.QL(tID))
			{
				AzureTenant = tID;
			}

			GrantType = StringUtil.yG(dcn.Dz("OAuthGrantType"), dcr.GetConnectionProperty("OAuthGrantType"));
			ClientId = dcr.GetConnectionProperty("oauthclientid");
			ClientSecret = dcr.GetConnectionProperty("oauthclientsecret");
			// CallbackUrl is replaced only when the connection has one, so an earlier value
			// survives.
			if (!StringUtil.QL(dcr.GetConnectionProperty("CallbackUrl")))
			{
				CallbackUrl = dcr.GetConnectionProperty("CallbackUrl");
			}
		}

		protected internal void ApplySettings()
		{ // get the connection properties
			dcn.KU("version", OAuthVersion);
			dcn.KU("OAuthAuthorizationUrl", AuthorizationUrl);
			dcn.KU("OAuthAccessTokenUrl", AccessTokenUrl);
			// tenant is written only together with a resource, so a tenant without AzureResource
			// or AzureADResource is never sent.
			if (!StringUtil.QL(AzureResource))
			{
				dcn.KU("param:resource", AzureResource);
				if (!StringUtil.QL(AzureTenant))
				{
					dcn.KU("tenant", AzureTenant);
				}
			}
			// callbackurl is written even when CallbackUrl is still null.
			dcn.KU("callbackurl", CallbackUrl);
			dcn.KU("oauthversion", OAuthVersion);
		}

		protected internal void RequestAccessToken(IRequestContext f)
		{
			LoadSettings();
			ApplySettings();
			// A scope already on dcn is kept; the connection's scope fills it only when dcn has
			// none.
			if (StringUtil.QL(dcn.Dz("scope")) && !StringUtil.QL(dcr.GetConnectionProperty("scope")))
			{
				dcn.KU("scope", dcr.GetConnectionProperty("scope"));
			}

			//pull the values from the connection / inline tables and write it back for the helpers
			if (!StringUtil.QL(f.DD("granttype")))
			{
				// The granttype input overrides the loaded GrantType, and the result is written
				// before the checks below that depend on it.
				GrantType = f.DD("granttype");
			}
			dcn.KU("granttype", GrantType);

			if (!StringUtil.QL(OAuthVersion))
			{
				// OAuth 1.0 needs a request token URL, and every version needs an access token
				// URL; both failures are raised through ErrorFactory.R.
				if (OAuthVersion.Equals("1.0") && StringUtil.QL(RequestTokenUrl))
				{
					throw ErrorFactory.R("GetOAuthAccessToken", "The OAuthRequestTokenURL must be specified when using OAuth version 1.0.");
				}
			}
			if (StringUtil.QL(this.AccessTokenUrl))
			{
				throw ErrorFactory.R("GetOAuthAccessToken", "The OAuthAccessTokenURL must be specified.");
			}
			// This string.Equals call is an exact, case-sensitive match on REFRESH; when a refresh
			// URL exists, it replaces the OAuthAccessTokenUrl that ApplySettings wrote.
			if ("REFRESH".Equals(GrantType) && !StringUtil.QL(RefreshTokenUrl))
			{
				dcn.KU("OAuthAccessTokenUrl", RefreshTokenUrl);
			}
			// Every grant type except PASSWORD needs both client id and secret, so a CODE grant
			// with no secret throws.
			if (!StringUtil.yr(GrantType, "PASSWORD") && (StringUtil.QL(ClientId) || StringUtil.QL(ClientSecret)))
			{
				throw ErrorFactory.R("GetOAuthAccessToken", "The OAuthClientId and OAuthClientSecret values must be specified.");
			}
			if (!StringUtil.QL(f.DD("authmode")))
			{
				String tmp = f.DD("authmode");
				// web in any letter case becomes Web, and every other value becomes App; when QL
				// holds for authmode, nothing is written.
				if (tmp.ToLower().Equals("web"))
				{
					dcn.KU("authmode", "Web");
				}
				else
				{
					dcn.KU("authmode", "App");
				}
			}

			// These three values come from dcm, not from f, and each is copied only when QL does
			// not hold for it.
			if (!StringUtil.QL(dcm.DD("AuthToken")))
			{
				dcn.KU("AuthToken", dcm.DD("AuthToken"));
			}
			if (!StringUtil.QL(dcm.DD("AuthSecret")))
			{
				dcn.KU("AuthSecret", dcm.DD("AuthSecret"));
			}
			if (!StringUtil.QL(dcm.DD("CallbackUrl")))
			{
				dcn.KU("CallbackUrl", dcm.DD("CallbackUrl"));
			}
			// Runs last, after every value is on dcn.
			OnConfigured();
		}

		/// <summary>
		/// Empty by default; AzureADOAuthHandler and AzureAuthCodeHandler override it.
		/// </summary>
		protected internal virtual void OnConfigured()
		{
		}
	}
}
