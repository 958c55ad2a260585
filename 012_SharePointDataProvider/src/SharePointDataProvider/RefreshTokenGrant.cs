using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// GetOAuthAccessToken and RefreshOAuthAccessToken: the refresh-token grant when the grant
    /// type is REFRESH or a refresh token is given, else the code grant with the verifier.
    /// </summary>
    internal class RefreshTokenGrant : TokenGrantOperation
    {
        protected override void WriteGrant(StringBuilder form)
        {
            string refreshToken = StringHelper.qd(In("oauthrefreshtoken"), "");
            if (StringHelper.EqualsIgnoreCase(In("granttype"), "REFRESH") || !StringHelper.IsNullOrEmpty(refreshToken))
            {
                Field(form, "grant_type", "refresh_token");
                Field(form, "refresh_token", refreshToken);
            }
            else
            {
                Field(form, "grant_type", "authorization_code");
                Field(form, "code", In("verifier"));
                Field(form, "redirect_uri", In("callbackurl"));
            }
        }
    }
}
