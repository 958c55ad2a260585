/*
 * Starts the web OAuth 1.0 flow with the shared OAuth 1.0 settings. It returns the authorization
 * URL in url, and the request token and its secret in AuthToken and AuthKey, then commits them.
 */
using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  class GetWebOAuthAuthorizationUrl : JIRAAction {
    public void Execute(ActionProperties props) {
      OAuthSettings auth = GetOAuth1AccessToken.GetOAuth1Authorization(props);
      string responseUrl = "";

      try {
        responseUrl = OAuthClient.GetAuthorizationUrl(auth, props, true);
      } catch (System.Exception ex) {
        if (ex is HttpStatusException && ((HttpStatusException)ex).GetStatusCode() == 201) {
          throw ValidationExceptionType.ForColumn("401", "Authorization process failed. Please check for missing or invalid credentials.");
        }
        // EvdeFenException passes through unchanged; other exceptions are wrapped as validation
        // errors with code 500.
        if (ex is EvdeFenException)
          throw (EvdeFenException)ex;
        throw ValidationExceptionType.ForColumn("500", StringHelper.ExceptionToString(ex));
      }

      props.Set("url", responseUrl);
      props.Set("AuthToken", auth.GetAccessToken());
      props.Set("AuthKey", auth.GetAccessTokenSecret());
      props.Commit();
    }

    public string GetDescription() {
      string sDescription = "";
      return (sDescription);
    }
  }
}
