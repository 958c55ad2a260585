using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace SharePointDataProvider
{
    /// <summary>
    /// The token requests of GetOAuthAccessToken and RefreshOAuthAccessToken: a form POST to the
    /// tenant's (AzureTenant, else "common") v2.0 token endpoint with the grant
    /// the subclass writes; outputs OAuthAccessToken, OAuthRefreshToken and ExpiresIn.
    /// </summary>
    internal abstract class TokenGrantOperation : IOperation
    {
        protected RequestContext context;

        /// <summary>Writes grant_type and the grant's own fields.</summary>
        protected abstract void WriteGrant(StringBuilder form);

        protected string In(string name)
        {
            return context.GetInputValue(name);
        }

        protected static void Field(StringBuilder form, string name, string value)
        {
            if (StringHelper.IsNullOrEmpty(value))
            {
                return;
            }
            if (form.Length > 0)
            {
                form.Append('&');
            }
            form.Append(name).Append('=').Append(HttpUtility.UrlEncode(value));
        }

        public void Execute(RequestContext requestContext)
        {
            context = requestContext;
            StringBuilder form = new StringBuilder();
            WriteGrant(form);
            Field(form, "client_id", In("oauthclientid"));
            Field(form, "client_secret", In("oauthclientsecret"));
            Field(form, "scope", In("scope"));
            string address = "https://login.microsoftonline.com/" + StringHelper.qd(In("azuretenant"), "common") + "/oauth2/v2.0/token";
            HttpRequest request = new HttpRequest(requestContext.mx());
            request.wT(address);
            request.O("application/x-www-form-urlencoded");
            request.qj("application/json");
            HttpResponseReader reader = new HttpResponseReader(request);
            reader.u(form.ToString());
            string text = reader.Send("POST");
            IDictionary<string, object> token = new JavaScriptSerializer().DeserializeObject(text) as IDictionary<string, object>;
            if (reader.e() != 200 || token == null || !token.ContainsKey("access_token"))
            {
                throw new ConnectorException(reader.e().ToString(), "The token request failed: " + text);
            }
            object value;
            context.SetOutputValue("OAuthAccessToken", System.Convert.ToString(token["access_token"]));
            context.SetOutputValue("OAuthRefreshToken", token.TryGetValue("refresh_token", out value) ? System.Convert.ToString(value) : "");
            context.SetOutputValue("ExpiresIn", token.TryGetValue("expires_in", out value) ? System.Convert.ToString(value) : "");
            context.PushOutput();
        }
    }
}
