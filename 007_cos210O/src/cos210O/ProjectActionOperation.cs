/*
 * Runs the action named by operationname. Names containing oauth, in any letter case, go to
 * ExecuteOAuthOperation. That path sets up authentication itself and resolves the realm and
 * resource identifier once per connection session. It then builds the authorize and token URLs and
 * runs the matching OAuth operation. CheckOut, CheckIn and Publish first go through
 * RequestSetup.v, then get a request digest from AuthenticationSetup.f before their server call
 * runs.
 */
using System;
using EvdeFen.Driver.Integration;
using EvdeFen.Driver.Integration.Authentication;
using EvdeFen.Driver.Integration.Authentication.State;

namespace cos210O
{
    class ProjectActionOperation : ExecuteOperationBase, IOperation
    {
		/// <summary>
		/// Execute an operation on the connector.
		/// </summary>
		/// <param name="d"></param>
		public void lj(OperationContext d)
        {
            H(d);

            string opName = d.FN("operationname");
            // Matching is on the lower-cased name, so GetOAuthAccessToken and getoauthaccesstoken
            // both take this path and skip RequestSetup.v entirely.
            if (opName.ToLower().Contains("oauth"))
            {
                ExecuteOAuthOperation(d, opName);
                return;
            }

            RequestSetup.v(this, d, cze);
            cze.RF("msp_operation", "true");
            
            // The following operation calls are supported: CheckOut, CheckIn, Publish.
            if (Bc.DY(opName, "CheckOut"))
            {
                // The digest is set on cze before the call, so the server call's request carries
                // the header:name and header:value pair set by f.
                AuthenticationSetup.f(d, cze);
                d.Bj(ServerCallOperation.v(), cze, this);
            }
            else if (Bc.DY(opName, "CheckIn"))
            {
                AuthenticationSetup.f(d, cze);
                d.Bj(ServerCallOperation.b(), cze, this);
            }
            else if (Bc.DY(opName, "Publish"))
            {
                AuthenticationSetup.f(d, cze);
                d.Bj(ServerCallOperation.L(), cze, this);
            }
            else
            {
                H(d);
            }
        }

		/// <summary>
		/// Prepare HTTP request from the connector itself (not through the SQL engine).
		/// </summary>
		/// <param name="d"></param>
		/// <param name="opName"></param>
		private void ExecuteOAuthOperation(OperationContext d, string opName)
        {
            AuthenticationSetup.a(cze, czi);
            string rootUrl = cze.Fj("url");
            string siteUrl = Bc.Dn(rootUrl, true);
            cze.RF("site_url", siteUrl);
            
            // Need this early since it is used throughout this function.
            LoadRealmInfo(d, cze);
            
            // Both URLs depend on values resolved just above: site_url for the authorize page, and
            // the realm from LoadRealmInfo for the token endpoint.
            cze.RF("authorize_url", siteUrl + "/_layouts/15/OAuthAuthorize.aspx");
            cze.RF("access_token_url", "https://accounts.accesscontrol.windows.net/" + cze.Fj("realm") + "/tokens/OAuth/2");
            
            if (Bc.DY(opName, "GetOAuthAccessToken"))
            {
                d.Pu(new OAuthAccessTokenOperation(), cze);
            }
            else if (Bc.DY(opName, "GetOAuthAuthorizationURL"))
            {
                d.Pu(new OAuthAuthorizationUrlOperation(), cze);
            }
            else if (Bc.DY(opName, "RefreshOAuthAccessToken"))
            {
                d.Pu(new RefreshOAuthTokenOperation(), cze);
            }
            else
            {
                // Any other name containing oauth ends here with an error instead of falling
                // through to the CheckOut, CheckIn or Publish branches.
                throw new Uz("500", "Operation not supported");
            }
        }
        
        private void LoadRealmInfo(OperationContext d, OperationItem g)
        {
            ConnectionSessionValues cIVar = RestDataAccess.E(d);
            // Concurrent callers sharing these session values wait here, so the first caller's
            // realm is cached before the others check for it.
            lock (cIVar)
            {
                var realmVal = RestDataAccess.U(cIVar, "realm");
                var resourceVal = RestDataAccess.U(cIVar, "resource_identifier");
                
                if (realmVal != null && resourceVal != null)
                {
                	g.RF("realm", (string)realmVal);
                	g.RF("resource_identifier", (string)resourceVal);
                    return;
                }
                else
                {
					JsonRequestOperation rUn = new JsonRequestOperation();
					OperationItem data = d.FR();
					Bc.CopyAttributes(g, data, false);

					// Just doing a request to the service root to obtain header information.
					data.RF("authentication", "Bearer");
					data.RF("method", "GET");
					data.RF("repeatElementXPath", "");
					data.RF("url", g.Fj("site_url") + "/_vti_bin/client.svc/");

					try
					{
						// Errors from the probe are discarded; the www-authenticate value is read
						// from rUn below whether or not the request threw.
						d.PI(rUn, data);
					}
					catch (Exception ex)
					{
					}

					string wwwAuthenticate;

					try
					{
						// Removing the Bearer prefix leaves comma-separated parameters such as
						// realm="r1",client_id="c1"; any failure here, including a missing header,
						// becomes the explicit-values error.
						wwwAuthenticate = ((string)rUn.U().M().n("www-authenticate")).Substring("Bearer ".Length);
					}
					catch (Exception ex)
					{
						throw new Uz("500", "Realm and ClientID information could not be obtained. Please supply them explicitly.");
					}
                
					string[] vals = Bc.Qa(wwwAuthenticate, ",");
					g.RF("realm", GetAuthValue(vals, "realm"));
					g.RF("resource_identifier", GetAuthValue(vals, "client_id"));
					// Values are cached only after both were found, since GetAuthValue throws
					// first otherwise, so a failed lookup leaves nothing stored and the next call
					// probes again.
					RestDataAccess.X(cIVar, "realm", g.Fj("realm"));
					RestDataAccess.X(cIVar, "resource_identifier", g.Fj("resource_identifier"));
                }
            }
        }
        
        private string GetAuthValue(string[] fakeOauth, string key)
        {
            foreach (string xmlNode in fakeOauth)
            {
                // StartsWith matches a prefix, so the first entry beginning with key is the one
                // used.
                if (xmlNode.StartsWith(key))
                {
                    // For realm="r1" the arguments are 7, the index just past the opening quote,
                    // and 9, the index of the closing quote.
                    string temp = joP.H(xmlNode, (key + "=\"").Length, xmlNode.Length - 1);
                    return temp;
                }    
            }
            // Reached when no entry starts with key, for example a header without client_id.
            throw new Uz("500", "Realm and ClientID information could not be obtained. Please supply them explicitly.");
        }

        public string eI()
        {
            string query = "";
            return query;
        }
	}
}
