/*
 * Renews a SharePoint OAuth access token from a refresh token. Exec resolves host and realm from
 * siteURL, builds the token URL and the client_id and resource parameters, runs the OAuth flow in
 * refresh mode, and saves the tokens. On an RSBException, it parses the client's last response as
 * an error report with this object as callback, and it rethrows the original exception only if
 * that parsing itself fails.
 */
using RSSBus;
using System;

namespace SharePointConnector
{
   internal class RefreshTokenOperation : RSBOperation, IAuthCallback
   {
		public void Exec(RSBContext context)
		{
			OAuthClient client = AuthHelper.CreateClient(context);
			string host;
			string str;
			try
			{
				client.SetMode("refresh");
				host = AuthHelper.GetHostName(context.GetInput("siteURL"));
				   str = AuthHelper.GetRealm(context, context.GetInput("siteURL"));
				// These checks throw RSBException inside the try, so they also go through the
				// error-report path below.
				if (StringUtil.IsEmpty(host))
					throw new RSBException("SharePoint Exception", "Retrieving SharePoint host name failed.");
				if (StringUtil.IsEmpty(str))
					throw new RSBException("SharePoint Exception", "Retrieving SharePoint realm failed.");
				client.SetTokenUrl(StringUtil.Format(AuthHelper.TokenUrlFormat, new string[] { str }));
				HeaderMap parameters = new HeaderMap();
				// Both client_id and resource end in @realm; with host h and realm r, the resource
				// is the ResourcePrincipal value followed by "/h@r".
				parameters.Add("client_id", (context.GetInput("client_id") + "@" + str));
				string[] array = new string[5];
				array[0] = AuthHelper.ResourcePrincipal;
				array[1] = "/";
				array[2] = host;
				array[3] = "@";
				array[4] = str;
				parameters.Add("resource", string.Concat(array));
				client.SetParameters(parameters);
				client.SetRefreshToken(context.GetInput("oauthrefreshtoken"));
				OAuthFlow.Execute(client, context, true, 0);
				AuthHelper.SaveTokens(context, client);
			}
			catch (RSBException ex)
			{
				try
				{
					string response = client.GetLastResponse();
					ErrorReporter resultGuard = new ErrorReporter(context);
					resultGuard.SetCallback(this);
					resultGuard.Parse(response);
					return;
				}
				catch (Exception ex2)
				{
					throw ex;
				}
			}
		}

		public void ThrowOnError(RSBContext context)
		{

			string message = context.GetOutputItem().GetAttr("message");
			throw MessageCatalog.CreateException("500", message, new object[0]);
		}
		public string Info()
		{
			string info = "";

			return info;
		}

		public void OnOutput(StringList<RSBItem> outputItems)
		{
		}
	}
}
