/*
 * Prepares an OperationItem request from a ProjectDataConnectionBase's properties, and keeps a
 * cookie and a request digest on the connection between calls. a copies settings such as
 * ProjectId, PageSize and schema and validates the URL. It then either hands OAuth settings to
 * OAuthSettingsCopy or signs in with User and Password. For a sign-in, it stores the cookie and an
 * expiry in _persist_ properties, so later calls reuse them until NeedsReauthentication reports
 * the expiry is near. f fetches a form digest through a server call, caches its value, fetch time
 * and timeout on the connection, and sets it on the request as the X-RequestDigest header.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Driver.Integration;
using EvdeFen.Driver.Integration.Authentication;
using EvdeFen.Driver.Integration.Authentication.State;
using EvdeFen.Driver.Integration.Operations;
using EvdeFen.Sql.Dom;

namespace cos210O
{
    class AuthenticationSetup
    {
        /// <summary>
        /// Scheme names tested against the authscheme connection property in a; a match turns on
        /// SSO sign-in even when the UseSSO property is absent or false.
        /// </summary>
        public static string[] I = {"ADFS", "OKTA", "OneLogin"};

		public static void a(OperationItem request, ProjectDataConnectionBase conn)
        {
            OperationHelpers.H(request, conn);
            // SSO is used when authscheme matches a name in I, or else when UseSSO is set; because
            // || short-circuits, UseSSO is copied to the request only when the first test fails.
            bool useSSO = (Bc.Z(I, conn.GetConnectionProperty("authscheme"), true)) || CopyBoolProperty(conn, request, "UseSSO", false);
            string ssoProps = CopyProperty(conn, request, "SSODomain");
            string baseURL = GetBaseUrl(conn, request);
            CopyProperty(conn, request, "ProjectId");
            CopyProperty(conn, request, "PageSize");
            CopyProperty(conn, request, "schema");

            // && binds tighter than ||, so this reads (InitiateOAuth is not OFF and the User test
            // holds) or authscheme is OAuth; an explicit OAuth scheme picks this path whatever
            // InitiateOAuth says.
            bool isOauth = !Bc.DY(conn.GetConnectionProperty("InitiateOAuth"), "OFF") && Bc.EE(conn.GetConnectionProperty("User")) 
                || Bc.DY(conn.GetConnectionProperty("authscheme"), "OAuth");

            if (isOauth)
            {
                OAuthSettingsCopy.T(conn, request, null, null);
                CopyProperty(conn, request, "state");
                CopyProperty(conn, request, "scope");
                // Blanking both keys makes sure no User or Password value reaches the OAuth
                // request.
                ClearProperties(request, new string[] {"User", "Password"});
            }
            else
            {
				// Get typed values.
				string basicPassword = CopyProperty(conn, request, "Password", true);
				// Both values are required on this path because the true flag makes CopyProperty
				// throw; Password is read first, so when both are missing the Password error is
				// the one raised.
				string basicUsername = CopyProperty(conn, request, "User", true); 

				// A sign-in failure inside Authenticate stops a before validateDeleteKeys is
				// copied.
				Authenticate(conn, request, basicUsername, basicPassword, baseURL, ssoProps, useSSO);
				CopyProperty(conn, request, "validateDeleteKeys");
			}
           
        }

		static private string GetBaseUrl(ProjectDataConnectionBase conn, OperationItem request)
        {
            string baseUrl;
            if (!Bc.EE(conn.GetConnectionProperty("Url")))
            {
                baseUrl = conn.GetConnectionProperty("Url");
                // The URL will be used to build complete URL strings, so add a '/' at the end if it does not have one.
                if (!baseUrl.EndsWith("/")) {
                    baseUrl += "/";
                }
                request.RF("url", baseUrl);
                request.RF("baseurl", baseUrl);
                string urlTemp = baseUrl.ToLower();
                // The scheme check runs on a lower-cased copy, after the URL has already been
                // written to the request, so an upper-case scheme is judged the same as a
                // lower-case one.
                if (!Bc.p(urlTemp, "http", false) && !Bc.p(urlTemp, "https", false))
                {
                    throw new Uz("MSProject", "The provided URL should be prefixed with either 'http:' or 'https:'.");
                }
            }
            else
            {
                // Because a calls GetBaseUrl before Authenticate, a missing Url stops setup before
                // any sign-in is attempted.
                throw new Uz("MSProject", "Please specify the URL to connect to.");
            }

            return baseUrl;
        }

		static private void Authenticate(ProjectDataConnectionBase conn, OperationItem request, string user, string password, string baseUrl, string ssoProps, bool useSSO)
        {
            string authCookie;
            // If we do not already have authentication information, attempt to get it.
            if (NeedsReauthentication(conn))
            {
                // The new cookie is put on the request and also stored as _persist_authcookie, so
                // the else branch can reuse it on later calls without signing in again.
                authCookie = GetAuthCookie(user, password, baseUrl, ssoProps, useSSO, conn, request);
                try
                {
                    request.RF("cookies", authCookie);
                    conn.SetConnectionProperty("_persist_authcookie", authCookie);
                }
                catch (Exception ex1)
                {
                    throw RUj.E("SharePoint Exception", "Connection set property error, Property: {0}", "_persist_authcookie");
                }
                // The expiry is computed at sign-in time on the same scale, a value divided by
                // 60000, that NeedsReauthentication compares against.
                string expiration = GetExpiration(null);
                try
                {
                    request.RF("expires", expiration);
                    conn.SetConnectionProperty("_persist_expires", expiration);
                }
                catch (Exception ex2)
                {
                    throw RUj.E("SharePoint Exception", "Connection set property error, Property: {0} , Value: {1}", "_persist_expires",
                        expiration);
                }
            }
            else
            {
                authCookie = conn.GetConnectionProperty("_persist_authcookie");
                request.RF("cookies", authCookie);
            }

            // The cookie is split at its first '=', so FA=ab=cd yields the name FA and the value
            // ab=cd; a cookie with no '=' stays only in the cookies property.
            if (!Bc.EE(authCookie) && authCookie.IndexOf('=') > -1)
            {
                OperationHelpers.T(request, authCookie.Substring(0, authCookie.IndexOf('=')), authCookie.Substring(authCookie.IndexOf('=') + 1));
                request.RF("usesponlineauth", "false");
            }
        }

        static private string CopyProperty(ProjectDataConnectionBase conn, OperationItem request, string prop, bool throwIfNullOrEmpty)
        {
            // The value is returned even when it is not copied, so callers can use it directly;
            // the request key is the same as the connection property name.
            string propVal = conn.GetConnectionProperty(prop);
            // Only set the connection property if it has a value.
            if (!Bc.EE(propVal))
            {
                request.RF(prop, propVal);
            }
            else if (throwIfNullOrEmpty)
            {
                throw new Uz("MSProject", Bc.QL("{0} connection property is required.", prop));
            }
            return propVal;
        }
        
        static private string CopyProperty(ProjectDataConnectionBase conn, OperationItem request, string prop)
        {
            return CopyProperty(conn, request, prop, false);
        }

        static private bool CopyBoolProperty(ProjectDataConnectionBase conn, OperationItem request, string prop, bool defaultValue)
        {
            // The request receives the raw string; only the value returned to the caller goes
            // through Bc.GetBoolean with defaultValue.
            return Bc.GetBoolean(CopyProperty(conn, request, prop), defaultValue);
        }

        /// <summary>
        /// Sets the value of the given properties to an empty string.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="propNames"></param>
        static private void ClearProperties(OperationItem request, string[] propNames)
        {
            foreach (string s in propNames)
            {
                request.RF(s, "");
            }
        }

		/// <summary>
		/// Callers in this document run it after RequestSetup.v, which calls a, so the digest
		/// request goes out with the authentication values already on request.
		/// </summary>
		public static void f(OperationContext operation, OperationItem request)
        {
            ProjectDataConnectionBase conn = ContextAccessors.GetConnection(operation);

            // Check whether we already have the header value, after that check whether it is
            // time to get a new one.
            // We do not proceed further if we already have the value and it was the latest one.
            string digestValue = conn.GetConnectionProperty("_persist_digestheader");

            // A digest is fetched when none is cached or DigestNeedsRefresh reports it stale;
            // otherwise the cached value is reused without a server call.
            if (Bc.EE(digestValue) || DigestNeedsRefresh(conn))
            {
                // The fetch time is recorded before the call, so elapsed time counts from the
                // request start; if the call returns no items, the timestamp still moves while the
                // old digest stays.
                conn.SetConnectionProperty("_persist_digestheader_timestamp", "" + joU.a());
                OperationItem[] response = operation.PI(ServerCallOperation.o(), request);
                if (response.Length > 0)
                {
                    digestValue = response[0].Fj("formdigestvalue");
                    // Only set if we have a new value.
                    if (!Bc.EE(digestValue))
                    {
                        conn.SetConnectionProperty("_persist_digestheader", digestValue);
                    }
                    // A missing timeout is stored as -1, and DigestNeedsRefresh treats a negative
                    // timeout as never stale. Such a digest is kept until the expiry property is
                    // reset, as RequestSetup.ExecuteOperation does with 0 after a
                    // security-validation timeout.
                    conn.SetConnectionProperty("_persist_digestheader_expires", Bc.Coalesce(response[0].Fj("formdigesttimeoutseconds"), "-1"));
                }
            }

            // The header takes whatever digestValue holds here: the new value, the cached one, or
            // an empty one if the response carried none.
            request.Rd("header:name", "X-RequestDigest");
            request.Rd("header:value", digestValue);
        }

        static private string GetExpiration(string conVal)
        {
            if (Bc.EE(conVal))
            {
                hg c = hg.v();
                c.X(1);
                // NeedsReauthentication divides the SF value by 60000 in the same way, so the
                // stored expiry and its current value are directly comparable.
                long now = c.SF() / 60000;
				return "" + now;
            }
            return conVal;
        }
        
        static private string GetAuthCookie(string user, string password, string baseUrl, string ssoProps, bool useSSO, ProjectDataConnectionBase conn, OperationItem cont)
        {
            string authCookie;
            // use auth cookie from before
            string tempCookie = conn.GetConnectionProperty("authcookie");
            // An explicit authcookie connection property takes precedence and skips sign-in
            // entirely, whatever useSSO says.
            if (!Bc.EE(tempCookie))
            {
                authCookie = tempCookie;
            }
            else
            {
                if (!useSSO)
                {
                    authCookie = CookieSignIn.T(baseUrl, user, password, cont);
                }
                else
                {
                    // Only the SSO sign-in receives the SSODomain value copied in a.
                    authCookie = CookieSignIn.o(baseUrl, user, password, ssoProps, true, cont);
                }
            }
            return authCookie;
        }

        static private bool NeedsReauthentication(ProjectDataConnectionBase conn)
        {
            string expiration = conn.GetConnectionProperty("_persist_expires");
            if (Bc.EE(expiration))
			{
				return true;
			}
			else
			{
				// Get the difference between the current timestamp and the expiration timestamp.
				long expInt = long.Parse(expiration);
				// Example: a stored expiry of 1000 against a current value of 975 gives 25, which
				// is at most 30, so a new sign-in runs; 1040 against 975 gives 65 and the cached
				// cookie is reused. long.Parse throws on a non-numeric stored value.
				hg c = hg.v();
				long now = c.SF() / 60000;

				// User needs to reautheticate if the timespan is 30 minutes or less (it may also be negative, if it has expired. In that case also attempt to reauthenticate)
				return (expInt - now <= 30);
            }
        }

        static private bool DigestNeedsRefresh(ProjectDataConnectionBase conn)
        {
            // The timeout is scaled by 1000 before being compared with differences of joU.a()
            // values, the same clock that f records at fetch time.
            long expiration = Bc.Da(conn.GetConnectionProperty("_persist_digestheader_expires"), -1)*(long)1000;
            long lastTimestamp = Bc.Da(conn.GetConnectionProperty("_persist_digestheader_timestamp"), -1);

            // Without both values there is no basis for staleness, so the cached digest is kept; f
            // only reaches this method when a digest is already cached.
            if (expiration < 0 || lastTimestamp < 0)
            {
                return false;
            }

            long timestamp = joU.a();
            // Example: a timeout of 1800 becomes 1800000, and 1700000 elapsed is more than 90% of
            // it (1620000), so a refresh runs. A timeout of 0 always refreshes, since any elapsed
            // time of zero or more leaves less than 10000.
            long timeDiff = timestamp - lastTimestamp;
            // fetch new timestamp if the current time-timelastchecked is larger than 90% of the expiration or if
            // fetching will exceed expired time.
            return (timeDiff > expiration * 0.9 || expiration - timeDiff < 10000);
        }
    }
}
