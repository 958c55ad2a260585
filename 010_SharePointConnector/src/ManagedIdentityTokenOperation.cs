/*
 * Fetches an OAuth access token from a managed identity endpoint that is chosen by environment
 * variables, then stores the token on the shared connection and returns it as output. The input
 * item is copied, and a GET request is built with a query and header that depend on the endpoint.
 * The JSON response is parsed into items, and the first item supplies the token and its expiry.
 */
using System;

using RSSBus;
using EvdeFen.Core;
namespace SharePointConnector {
	internal class ManagedIdentityTokenOperation : RSSBus.RSBOperation {
		public void Exec(RSSBus.RSBContext context) {
			RSSBus.RSBItem input=context.CreateItem();
			StringUtil.wK(context.GetInputItem(), input, false);
			// A pool key supplied by the caller is kept; only a missing attribute gets the
			// default.
			if(input.GetAttrCount("connectionpoolkey")<=0) {
				input.SetAttr("connectionpoolkey", "OAuthOputils");
			}
			string resource=input.GetAttr("Resource");
			string clientId=input.GetAttr("client_id");
			HttpRequestConfig request=new HttpRequestConfig(input);
			string msiEndpoint=System.Environment.GetEnvironmentVariable("MSI_ENDPOINT");
			string msiSecret=System.Environment.GetEnvironmentVariable("MSI_SECRET");
			// The App Service endpoint is used only when both variables are non-empty; if either
			// is missing, the request goes to the fixed instance metadata endpoint instead.
			bool useAppService=!StringUtil.IsNullOrEmpty(msiEndpoint) && !StringUtil.IsNullOrEmpty(msiSecret);
			string url=useAppService ? msiEndpoint : "http://169.254.169.254/metadata/identity/oauth2/token";
			StringList<NameValuePair> query=new StringList<NameValuePair>();
			if(useAppService) {
				query.Add(new NameValuePair("api-version", "2017-09-01"));
				// A client id is added when configured; each endpoint names the parameter
				// differently.
				if(!StringUtil.IsNullOrEmpty(clientId)) {
					query.Add(new NameValuePair("clientid", clientId));
				}
			}
			else {
				query.Add(new NameValuePair("api-version", "2018-02-01"));
				if(!StringUtil.IsNullOrEmpty(clientId)) {
					query.Add(new NameValuePair("client_id", clientId));
				}
			}
			// Resource is optional; when it is empty, the query carries only the version and any
			// client id.
			if(!StringUtil.IsNullOrEmpty(resource)) {
				query.Add(new NameValuePair("resource", resource));
			}
			request.SetUrl(url+TableLookup.UQ(query));
			request.SetContentType("application/json");
			request.SetAccept("application/json");
			// Each endpoint takes its own authentication header: the secret from the environment
			// for App Service, and a fixed metadata flag otherwise.
			if(useAppService) {
				request.AddHeader("Secret", msiSecret);
			}
			else {
				request.AddHeader("Metadata", "true");
			}
			request.SetEncodingSensitiveAttributes(true);
			// The token fields are marked sensitive before the request runs, so the response
			// values carry that marking from the start.
			request.SetSensitiveResponseAttributes("access_token,refresh_token");
			HttpExecution execution=new HttpExecution(request);
			HttpClient client=new HttpClient();
			string response=client.v(execution, "GET");
			ErrorReporter reporter=new ErrorReporter(context);
			reporter.w(response, "/json");
			StringList<RSSBus.RSBItem> items=reporter.F();
			if(items.QG()==0) {
				throw new RSSBus.RSBException("500", "Failed to get Managed Identities OAuth Access Token");
			}
			else {
				RSSBus.RSBItem tokenItem=items.Cf(0);
				// The access token lands in _persist_oauthaccesstoken, which is the fallback
				// BuildOAuthV1Request reads when no token is configured.
				ConnectionInfo connection=(ConnectionInfo)(object)context.GetObject("CONNECTION");
				connection.SetConnectionProperty("_persist_oauthaccesstoken", tokenItem.GetAttr("access_token"));
				// Only the App Service reply is converted: its expires_on time becomes seconds
				// remaining, while the other endpoint's expires_in is passed through as returned.
				if(useAppService) {
					System.DateTime expiresOn=DateTimeValue.s(tokenItem.GetAttr("expires_on"), "MM/dd/yy HH:mm:ss zzzz").Yw();
					// Ticks/10000 gives milliseconds, so the difference divided by 1000 is whole
					// seconds; an expiry one hour ahead differs by 36,000,000,000 ticks, giving
					// 3,600,000 ms and an expires_in of 3600.
					long expiresIn=(expiresOn.Ticks/10000L-System.DateTime.Now.Ticks/10000L)/1000L;
					tokenItem.SetAttr("expires_in", expiresIn+"");
				}
				connection.SetConnectionProperty("_persist_oauthexpiresin", tokenItem.GetAttr("expires_in"));
				context.SetOutput("OAuthAccessToken", tokenItem.GetAttr("access_token"));
				context.SetOutput("ExpiresIn", tokenItem.GetAttr("expires_in"));
				context.PushItem();
			}
		}
		public string Info() {
			return null;
		}
	}
}
