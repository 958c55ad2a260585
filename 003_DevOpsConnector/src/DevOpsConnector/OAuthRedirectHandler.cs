/*
 * Builds the OAuth authorization request for Azure. Authorize takes the request row from the
 * authenticator and creates AuthSettings with the URL from the overridable GetAuthUrl. Unless the
 * connection's OAuthGrantType is CLIENT, it adds the authenticator's token and login URLs. It sets
 * the prompt (select_account by default, lowercased) and passes the row to auth.q. Unlike
 * AzureAuthHandler it reads the grant type only from the connection, never from the row.
 */
using System;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	/// <summary>
	/// GetOAuthAuthorizationURL
	/// </summary>	
	internal class OAuthRedirectHandler : IOperation
	{

		public void Authorize(IRequestContext exec, AzureAuthenticator b)
		{
			DataRow2 doc = b.BuildAuthRequest(exec);
			EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)exec.Di("connection");
			AuthSettings auth = new AuthSettings(GetAuthUrl(dataConnection, b), doc);

			if (StringUtil.QL(dataConnection.GetConnectionProperty("OAuthGrantType")) || !StringUtil.yr(dataConnection.GetConnectionProperty("OAuthGrantType"), "CLIENT"))
			{
				auth.p = b.GetTokenUrl();
				auth.e = b.GetLoginUrl();
			}

			auth.dhl = StringUtil.yc(doc.Dz("iscdataapp"), StringUtil.yc(doc.Dz("UseEvdeFenCallback"), false));
			string prompt = doc.Dz("prompt");
			if (StringUtil.QL(prompt))
			{
				prompt = "select_account";
			}
			doc.KU("param:prompt", prompt.ToLower());
			auth.q(exec, doc);
		}

		/// <summary>
		/// Overridable hook for the authorization URL; the base returns the authenticator's
		/// authorization URL.
		/// </summary>
		public virtual string GetAuthUrl(EvdeFen.Sql.IDataConnection a, AzureAuthenticator b)
		{
			return b.GetAuthorizationUrl();
		}

		public virtual void Execute(IRequestContext a)
		{

		}

		public string GetLabel()
		{
			return "";
		}
	}
}
