/*
 * Refreshes the token using the OAuth 1.0 settings built by GetOAuth1AccessToken. When a stored
 * OAuthRefreshToken exists, it is sent as oauth_session_handle. The new tokens are written back
 * through the shared helper.
 */
using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  class RefreshOAuth2AccessToken : JIRAAction {
    public void Execute(ActionProperties props) {

      OAuthSettings auth = GetOAuth1AccessToken.GetOAuth1Authorization(props);

      if (!String.IsNullOrEmpty(props.Get("OAuthRefreshToken"))) {
        var customParams = auth.GetOtherParameters();
        customParams.Set("oauth_session_handle", props.Get("OAuthRefreshToken"));
        auth.SetOtherParameters(customParams);
      }

      OAuthClient.RefreshAccessToken(auth, props, true);

      GetOAuth1AccessToken.SetAuthPropsAfterAuth(props, auth);
    }

    public string GetDescription() {
      string sDescription = null;
      return (sDescription);
    }
  }
}
