/*
 * Prepares and dispatches the Azure token request. Authenticate gets the request row from the
 * authenticator, resolves the resource through the overridable GetResource, then branches on the
 * connection's authscheme. AzureMSI sends the row with the resource to AzureRedirectHandler
 * through exec.gi. AzureServicePrincipal is rejected when QL holds for the AuthSettings.J
 * property. Every other scheme gets prompt, grant type, URLs, a SAML verifier and JWT fields set
 * on the row before it goes to AuthSettings.k. Execute is empty, so subclasses call Authenticate
 * directly.
 */
using System;

using EvdeFen.Sql;
namespace DevOpsConnector
{
	/// <summary>
	/// GetOAuthAccessToken
	/// </summary>	
	internal class AzureAuthHandler : IOperation
	{

		public void Authenticate(IRequestContext exec, AzureAuthenticator b)
		{
			DataRow2 doc = b.BuildAuthRequest(exec);
			EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)exec.Di("connection");

			string resource = GetResource(dataConnection, b);

			string authScheme = dataConnection.GetConnectionProperty("authscheme");
			if (StringUtil.yr(authScheme, "AzureMSI"))
			{
				// Only this branch puts Resource on the row itself; the other branches give the
				// resource to the AuthSettings constructor instead.
				doc.KU("Resource", resource);
				exec.gi(new AzureRedirectHandler(), doc);
			}
			else if (StringUtil.yr("AzureServicePrincipal", authScheme) && StringUtil.QL(dataConnection.GetConnectionProperty(AuthSettings.J)))
			{
				throw new DataAccessException("500", "When connecting with AzureServicePrincipal Authentication, the " + AuthSettings.J + " must be specified!");
			}
			else
			{
				String oauthGrantType = doc.Dz("GrantType");
				String prompt = doc.Dz("prompt");
				if (StringUtil.QL(prompt))
				{
					// select_account is used whenever QL holds for the row's prompt, and either
					// way param:prompt is lowercased, so a row prompt of Login is sent as login.
					prompt = "select_account";
				}
				doc.KU("param:prompt", prompt.ToLower());
				if (StringUtil.QL(oauthGrantType))
				{
					// The row's GrantType is used first; the connection's OAuthGrantType is read
					// only when QL holds for the row value.
					oauthGrantType = dataConnection.GetConnectionProperty("OAuthGrantType");
				}

				// This check runs after the fallback, so a CLIENT value from either the row or the
				// connection requires the AuthSettings.J property.
				if (StringUtil.yr(oauthGrantType, "CLIENT") && StringUtil.QL(dataConnection.GetConnectionProperty(AuthSettings.J)))
				{
					throw new DataAccessException("", "When using CLIENT OAuthGrantType, the " + AuthSettings.J + " must be specified!");
				}

				AuthSettings accessToken = new AuthSettings(resource, doc);
				// Token and login URLs are taken from the authenticator unless the grant type is
				// CLIENT, SAML_1 or password; a code grant gets them, a CLIENT grant does not.
				if (StringUtil.QL(oauthGrantType) || (!StringUtil.yr(oauthGrantType, "CLIENT") && !StringUtil.yr(oauthGrantType, "SAML_1") && !StringUtil.yr(oauthGrantType, "password")))
				{
					accessToken.p = b.GetTokenUrl();
					accessToken.e = b.GetLoginUrl();
				}
				else if (((StringUtil.yr(oauthGrantType, "SAML_1") || StringUtil.yr(oauthGrantType, "password")) && StringUtil.QL(doc.Dz("oauthclientid"))) && StringUtil.QL(dataConnection.GetConnectionProperty("oauthclientid")))
				{
					// For SAML_1 or password, when QL holds for oauthclientid on both the row and
					// the connection, the authenticator's user-info URL is stored under
					// oauthclientid.
					doc.KU("oauthclientid", b.GetUserInfoUrl());
				}
				accessToken.dhl = StringUtil.yc(doc.Dz("iscdataapp"), StringUtil.yc(doc.Dz("UseEvdeFenCallback"), false));

				if (StringUtil.yr(oauthGrantType, "SAML_1"))
				{
					//Set oauthclientid/user/password/verifier table variables if present. user/password are valid connection properties anyways, so just set those. 
					if (StringUtil.QL(doc.Dz("user")) && !StringUtil.QL(dataConnection.GetConnectionProperty("user")))
					{
						doc.KU("user", dataConnection.GetConnectionProperty("user"));
					}
					if (StringUtil.QL(doc.Dz("password")) && !StringUtil.QL(dataConnection.GetConnectionProperty("password")))
					{
						doc.KU("password", dataConnection.GetConnectionProperty("password"));
					}

					//shell out to wstrustauth execute helper method
					String assertion = SamlAuthenticator.b(doc, doc, dataConnection);

					// A QL result stops the SAML_1 flow before any token request; otherwise the
					// assertion is passed through QY and stored as verifier.
					if (StringUtil.QL(assertion))
					{
						throw new DataAccessException("WSTrustAuth", "Failed to get ws-trust assertion.");
					}

					doc.KU("verifier", StringUtil.QY(assertion));
				}
				// OAUTHJWT always gets JWT fields, while the five listed schemes get them only
				// when oauthjwtcert is set; so AzureAd with a certificate uses a client assertion
				// and AzureAd without one does not.
				if (StringUtil.yr(authScheme, "OAUTHJWT") || (StringUtil.yk(new string[] { "AzureServicePrincipal", "AzureAd", "oauth", "auto", "AzureADOpenID" }, authScheme) && !StringUtil.QL(dataConnection.GetConnectionProperty("oauthjwtcert"))))
				{
					AddJwtParameters(dataConnection, doc);
				}
				// The SAML_1 path and the other grant paths both end here with the fully populated
				// row.
				accessToken.k(exec, doc);
			}
		}

		/// <summary>
		/// Adds client-assertion JWT settings to the row: RS256 with an x5t header value from
		/// AzureAuthenticator.CreateJwtAssertion, extra claims nbf, jti and sub, the issuer as
		/// client_id, a grant type and a tenant-based audience. It throws for a code grant without
		/// CallbackUrl and for a missing AuthSettings.J property.
		/// </summary>
		private static void AddJwtParameters(EvdeFen.Sql.IDataConnection dataConnection, DataRow2 doc)
		{
			String oauthJWTIssuer = StringUtil.yG(dataConnection.GetConnectionProperty("OAuthJWTIssuer"), dataConnection.GetConnectionProperty("oauthclientid"));
			String authScheme = dataConnection.GetConnectionProperty("authscheme");

			doc.KU("jwt_signature_algorithm", "RS256");
			doc.KU("jwt_extraHeaderParams", "x5t");
			doc.KU("jwt_extraHeaderParamsValue", AzureAuthenticator.CreateJwtAssertion(dataConnection));
			// Claim names and values are parallel indexed lists: index 0 pairs nbf with its value,
			// 1 pairs jti, 2 pairs sub. A new claim must use the same index in both lists.
			doc.pD("jwt_extraClaimParams", "nbf", 0);
			doc.pD("jwt_extraClaimParamsValue", "" + IntervalValue.O().Ag(), 0);
			doc.pD("jwt_extraClaimParams", "jti", 1);
			doc.pD("jwt_extraClaimParamsValue", StringUtil.h(), 1);
			doc.pD("jwt_extraClaimParams", "sub", 2);
			doc.pD("jwt_extraClaimParamsValue", oauthJWTIssuer, 2);
			doc.KU("jwt_assertion_name", "client_assertion");
			doc.KU("jwt_cert_subject", StringUtil.yG(dataConnection.GetConnectionProperty("OAuthJWTSubject"), "*"));

			doc.KU("jwt_issuer", oauthJWTIssuer);
			doc.KU("param:client_id", oauthJWTIssuer);
			doc.KU("param:client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");

			String grantType = StringUtil.yG(doc.Dz("GrantType"), dataConnection.GetConnectionProperty("oauthgranttype"));
			// client_credentials is used for CLIENT, and also for AzureServicePrincipal and
			// OAuthJWT whatever the grant type. A code grant adds redirect_uri and
			// authorization_code. Other grant types set no param:grant_type here.
			if (StringUtil.yr(grantType, "CLIENT") || StringUtil.yk(new string[] { "AzureServicePrincipal", "OAuthJWT" }, authScheme))
			{
				doc.KU("param:grant_type", "client_credentials");
			}
			else if (StringUtil.yr(grantType, "code"))
			{
				//Code flow for AzureAD with cert will be redirect_uri and code param in the URL.
				//The client_assertion will also be required.
				string callback = dataConnection.GetConnectionProperty("CallbackUrl");
				if (StringUtil.QL(callback))
				{
					throw new DataAccessException("300", "When connecting with Azure AD Certificate Authentication and CODE grant type, the Callback Url must be specified!");
				}
				doc.KU("param:redirect_uri", dataConnection.GetConnectionProperty("CallbackUrl"));
				doc.KU("param:grant_type", "authorization_code");
			}

			// The tenant check comes last, so a code grant with no CallbackUrl reports the
			// callback error first.
			string tenant = dataConnection.GetConnectionProperty(AuthSettings.J);
			if (StringUtil.QL(tenant))
			{
				throw new DataAccessException("300", "When connecting with Azure AD Certificate Authentication, the AzureTenant must be specified!");
			}
			doc.KU("jwt_audience", "https://login.microsoftonline.com/" + tenant + "/oauth2/token");
		}

		/// <summary>
		/// Overridable hook for the resource value; the base returns the authenticator's
		/// authorization URL.
		/// </summary>
		public virtual string GetResource(EvdeFen.Sql.IDataConnection dataConnection, AzureAuthenticator b)
		{
			return b.GetAuthorizationUrl();
		}

		/// <summary>
		/// Empty, so Authenticate is reached only through derived handlers that call it.
		/// </summary>
		public virtual void Execute(IRequestContext exec)
		{

		}

		public string GetLabel()
		{
			return "";
		}
	}
}
