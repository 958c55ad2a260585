using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// GetOAuthAccessToken with OAuthGrantType CLIENT under SharePointOAuth: the
    /// client-credentials grant.
    /// </summary>
    internal class ClientCredentialsGrant : TokenGrantOperation
    {
        protected override void WriteGrant(StringBuilder form)
        {
            Field(form, "grant_type", "client_credentials");
        }
    }
}
