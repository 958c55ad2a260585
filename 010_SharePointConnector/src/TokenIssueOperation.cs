/*
 * Gets a SAML-wrapped access token through OAuthTokenRequest and pushes it, with the refresh token
 * and expiry, as one output item.
 */
using RSSBus;

namespace SharePointConnector
{
  internal class TokenIssueOperation : RSBOperation
  {
    // ExpireSoon = true: always return "300" as expiresin
    private readonly bool expireSoon = false;
    public TokenIssueOperation(bool ExpireSoon) {
      expireSoon = ExpireSoon;
    }
    public void Exec(RSBContext context) {
      OAuthTokenRequest exchanger = new OAuthTokenRequest();
      string accessToken = exchanger.ExecuteTokenRequest(context);

      context.GetOutputItem().SetAttr("oauthaccesstoken", accessToken);
      context.GetOutputItem().SetAttr("oauthrefreshtoken", exchanger.GetRefreshToken());
      // Get the expires time
      string expires = exchanger.GetExpiresIn();
      // Replaces whatever expiry the token response reported.
      if (expireSoon){
        expires = "300";
      }
      context.GetOutputItem().SetAttr("expiresin", expires);
      context.PushItem();
    }

    public string Info()
    {
      return null;
    }
  }
}
