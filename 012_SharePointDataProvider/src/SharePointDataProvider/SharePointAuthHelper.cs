/*
 * Copies a connection's properties into the transport parameters used for SharePoint requests,
 * normalizing some values and defaulting others. ApplyConnectionProperties is the entry point. It
 * calls UsesFederatedAuth to decide on SSO. For online editions and federated on-premise editions
 * with no authcookie property, it calls PersistAuthCookie. PersistAuthCookie asks
 * GetCookieAgeState whether the cookie stored in the _persist_ properties is still usable. A newly
 * fetched cookie is written to both txparams and the connection, so later calls reuse it until it
 * nears expiry.
 */
using System;
using EvdeFen.Sql;
using System.Windows.Forms;

namespace SharePointDataProvider
{
	internal class SharePointAuthHelper
	{
		/// <summary>
		/// Throws before setting anything else when url is empty. For stsurl, user and password, a
		/// value already in txparams wins over the connection property; most other properties
		/// overwrite txparams when the connection has a value. hasProp and hasPassword are computed
		/// early because the credential check near the end depends on them.
		/// </summary>
		public static void ApplyConnectionProperties(RequestContext input, ConnectionParameters txparams, ConnectionInfo _cxn){
			bool hasProp;
			string ret;
			bool hasPassword = false;

			string oauthTokenProp;
			bool useOAuth;
			String SharePointEdition;
			bool isOAuth;

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("url"))){
				txparams.SetValue("siteurl", _cxn.GetConnectionProperty("url"));
			}else{
				throw ExceptionFactory.Create("SharePoint Exception", "The site URL cannot be empty.", new object[0]);
			}
			if(StringHelper.IsNullOrEmpty(txparams.GetValue("stsurl")) && !StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("stsurl"))){
				txparams.SetValue("stsurl", _cxn.GetConnectionProperty("stsurl"));
			}
			if(StringHelper.IsNullOrEmpty(txparams.GetValue("user")) && !StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("user"))){
				txparams.SetValue("user", _cxn.GetConnectionProperty("user"));
			}
			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("ssodomain"))){
				txparams.SetValue("ssodomain", _cxn.GetConnectionProperty("ssodomain"));
			}
			// hasProp is later used to waive the username and password requirement.
			hasProp = UsesFederatedAuth(_cxn);
			txparams.SetValue("UseSSO", StringHelper.ToBooleanText(hasProp));
			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("authscheme"))){
				// Upper-casing makes the OAUTH and KERBEROSDELEGATION checks case-insensitive. For
				// example, 'KerberosDelegation' is stored as 'PROPRIETARY', and any other scheme
				// is passed on upper-cased.
				ret = _cxn.GetConnectionProperty("authscheme").ToUpper();
				if(ret.Equals("OAUTH")){
					throw ExceptionFactory.Create("SharePoint Exception", "AuthScheme=OAuth is only supported on Sharepoint Online and when Schema=REST.", new object[0]);
				}
				if(ret.Equals("KERBEROSDELEGATION")){
					ret = "PROPRIETARY";
				}
				txparams.SetValue("authscheme", ret);
			}

			// hasPassword records a password from either source.
			if(!StringHelper.IsNullOrEmpty(txparams.GetValue("password"))) {
				hasPassword = true;
			}else if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("password"))){
				txparams.SetValue("password", _cxn.GetConnectionProperty("password"));
				hasPassword = true;
			}
			// Reads the parameter named by SharePointProperties.AUTH_SCHEME and, when it equals
			// NONE in any casing, sets authscheme to exactly 'NONE'.
			if(StringHelper.EqualsIgnoreCase(txparams.GetValue(SharePointProperties.AUTH_SCHEME.Name), "NONE")){
				txparams.SetValue("authscheme", "NONE");
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("kerberosspn"))){
				txparams.SetValue("kerberosspn", _cxn.GetConnectionProperty("kerberosspn"));
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("accesstoken"))){
				txparams.SetValue("accesstoken", _cxn.GetConnectionProperty("accesstoken"));
			}

			// The OAuth client id and secret are stored under the client_id and client_secret
			// names.
			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("oauthclientid"))){
				txparams.SetValue("client_id", _cxn.GetConnectionProperty("oauthclientid"));
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("oauthclientsecret"))){
				txparams.SetValue("client_secret", _cxn.GetConnectionProperty("oauthclientsecret"));
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("CallbackUrl"))){
				txparams.SetValue("CallbackUrl", _cxn.GetConnectionProperty("CallbackUrl"));
			}

			// folderoption defaults to RecursiveAll when the connection leaves it empty.
			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("folderoption"))){
				txparams.SetValue("folderoption", _cxn.GetConnectionProperty("folderoption"));
			}else{
				txparams.SetValue("folderoption", "RecursiveAll");
			}

			// usentlmv1 is inverted into usentlmv2: true gives 'false' and a value read as false
			// gives 'true'. An empty usentlmv1 leaves usentlmv2 untouched.
			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("usentlmv1"))){
				useOAuth = StringHelper.ToBoolean(_cxn.GetConnectionProperty("usentlmv1"),false);
				if(useOAuth){
					txparams.SetValue("usentlmv2", "false");
				}else{
					txparams.SetValue("usentlmv2", "true");
				}
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("usedisplaynames"))){
				txparams.SetValue("usedisplaynames",_cxn.GetConnectionProperty("usedisplaynames"));
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("_subsite"))){
				txparams.SetValue("_subsite",_cxn.GetConnectionProperty("_subsite"));
			}

			CacheWriter.g(txparams, _cxn);
			// _userconnection, when set, is forwarded as ConnectionId.
			oauthTokenProp = _cxn.GetConnectionProperty("_userconnection");
			if(!StringHelper.IsNullOrEmpty(oauthTokenProp)){
				txparams.SetValue("ConnectionId",oauthTokenProp);
			}

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("sharepointedition"))){
				// Lower-casing and stripping spaces lets 'SharePoint Online' and
				// 'sharepointonline' pass the same checks, and the normalized form is what is
				// stored as edition.
				SharePointEdition = _cxn.GetConnectionProperty("sharepointedition").ToLower();
				SharePointEdition = SharePointEdition.Replace(" ","");
				txparams.SetValue("edition",SharePointEdition);

				// isOAuth is true only for the on-premise edition with ADFS or usesso=true; such
				// connections then take the same cookie path as online editions.
				isOAuth = SharePointEdition.Equals("sharepointonpremise") && (StringHelper.EqualsIgnoreCase(_cxn.GetConnectionProperty("authscheme"), "ADFS") || StringHelper.ToBoolean(_cxn.GetConnectionProperty("usesso"), false));
				if((SharePointEdition.Equals("sharepointonline") || SharePointEdition.Equals("online")) || isOAuth){
					//Online requires BASIC
					if(StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("authscheme")) || _cxn.GetConnectionProperty("authscheme").Equals("NTLM")){
						txparams.SetValue("authscheme", "BASIC");
					}
					// A non-empty authcookie property skips both the credential check and cookie
					// retrieval.
					if(StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("authcookie"))){
						//SSO
						if((!hasProp) && (StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("user")) || !hasPassword)){
							throw ExceptionFactory.Create("SharePoint Exception", "You must either set an auth cookie or specify a username and password to connect to SharePoint Online.", new object[0]);
						}
						//Set SSO properties
						txparams.SetValue("SSOLoginUrl",_cxn.GetConnectionProperty("SSOLoginUrl"));
						txparams.SetValue("SSOProperties",_cxn.GetConnectionProperty("SSOProperties"));
						PersistAuthCookie(input, txparams, _cxn);
					}
				}
			}
		}

		/// <summary>
		/// Reuses the stored cookie unless GetCookieAgeState returns 'old'. Otherwise it connects
		/// through CookieConnector and writes authCookie and cookieExpires to both txparams and the
		/// connection. A failure while setting is rethrown naming the property, with the cookie
		/// value shown only as asterisks.
		/// </summary>
		public static void PersistAuthCookie(RequestContext input, ConnectionParameters txparams, ConnectionInfo _cxn){
			if(GetCookieAgeState(input).Equals("old")){
				CookieConnector cloudFlow = new CookieConnector();
				cloudFlow.Connect(input, txparams);
				try{
					txparams.SetValue("cookies", cloudFlow.authCookie);
					_cxn.SetConnectionProperty("_persist_authcookie", cloudFlow.authCookie);
				}catch(System.Exception err){
					throw ExceptionFactory.Create("SharePoint Exception", "Connection set property error, Property: {0} , Value: {1}", new object[] { "_persist_authcookie", "********" });
				}

				try{
					txparams.SetValue("expires", cloudFlow.cookieExpires);
					_cxn.SetConnectionProperty("_persist_expires", cloudFlow.cookieExpires);
				}catch(System.Exception err){
					throw ExceptionFactory.Create("SharePoint Exception", "Connection set property error, Property: {0} , Value: {1}", new object[] { "_persist_expires", cloudFlow.cookieExpires });
				}
			}else{
				// On the reuse path the cookie comes from _persist_authcookie, and expires is not
				// set.
				txparams.SetValue("cookies", _cxn.GetConnectionProperty("_persist_authcookie"));
			}
		}
		/// <summary>
		/// Reads the connection registered as 'connection' in the request context. Returns 'new'
		/// only when _persist_expires is more than 30 greater than the current count of minutes
		/// since the Unix epoch. For example, expires 1000 with current 960 gives 40, so 'new';
		/// current 975 gives 25, so 'old'. An empty value also yields 'old', and a non-numeric one
		/// makes long.Parse throw.
		/// </summary>
		public static string GetCookieAgeState(RequestContext semanticiy){
			ConnectionInfo _cxn = (ConnectionInfo) semanticiy.GetNamedObject("connection");
			string refresh= "old";

			if(!StringHelper.IsNullOrEmpty(_cxn.GetConnectionProperty("_persist_expires"))){
				long total = long.Parse(_cxn.GetConnectionProperty("_persist_expires"));
				long current = (long) (new TimeSpan((DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks))).TotalMinutes;

				if(total - current > 30){
					refresh = "new";
				}else{
					refresh = "old";
				}
			}
			return refresh;
		}

		/// <summary>
		/// True for ADFS, OneLogin, OKTA or PingFederate in any casing, or when usesso reads as
		/// true; an unset usesso counts as false.
		/// </summary>
		public static bool UsesFederatedAuth(IDataConnection cxn){
			string authscheme = cxn.GetConnectionProperty("authscheme");
			bool ret = StringHelper.EqualsIgnoreCase(authscheme, "ADFS") || StringHelper.EqualsIgnoreCase(authscheme, "OneLogin") || StringHelper.EqualsIgnoreCase(authscheme, "OKTA") || StringHelper.EqualsIgnoreCase(authscheme, "PingFederate") || StringHelper.ToBoolean(cxn.GetConnectionProperty("usesso"), false);
			return ret;
		}
	}
}
