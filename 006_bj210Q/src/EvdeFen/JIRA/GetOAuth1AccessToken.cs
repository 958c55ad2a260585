/*
 * Finishes the OAuth 1.0 authorization for Jira. It builds OAuth settings from the action
 * properties, exchanges the request token through OAuthClient.AuthorizeStep2, then writes the
 * resulting tokens back and commits them. The two static helpers are shared with the
 * authorization-URL and token-refresh actions.
 */
using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  class GetOAuth1AccessToken : JIRAAction {
    /// <summary>
    /// authkey and authtoken preset the token secret and token only when non-empty. The certificate
    /// store settings are copied even when they are empty.
    /// </summary>
    public static OAuthSettings GetOAuth1Authorization(ActionProperties props) {
      OAuthSettings auth = OAuthSettings.Create(props);
      if (!String.IsNullOrEmpty(props.Get("authkey"))) {
        auth.SetAccessTokenSecret(props.Get("authkey"));
      }
      if (!String.IsNullOrEmpty(props.Get("authtoken"))) {
        auth.SetAccessToken(props.Get("authtoken"));
      }
      auth.SetSignatureMethod(1);
      auth.SetCertificateStore(props.Get("CertificateStore"));
      auth.SetCertificateStoreType(props.Get("CertificateStoreType"));
      auth.SetCertificatePassword(props.Get("CertificatePassword"));
      return auth;
    }

    /// <summary>
    /// Keys of the extra response parameters are lowercased before matching: oauth_session_handle
    /// becomes OAuthRefreshToken and oauth_expires_in becomes ExpiresIn. Other keys are ignored.
    /// </summary>
    public static void SetAuthPropsAfterAuth(ActionProperties props, OAuthSettings auth) {
      props.Set("OAuthAccessToken", auth.GetAccessToken());
      props.Set("OAuthAccessTokenSecret", auth.GetAccessTokenSecret());
      CollectionHelper otherParams = auth.GetOtherParameters();
      if (otherParams != null && otherParams.Count() > 0) {
        KeyEnumerator keys = otherParams.ForwardKeys();
        while (keys.HasMoreElements()) {
          string key = (string)keys.NextElement();
          key = key.ToLower();
          if (key.Equals("oauth_session_handle")) {
            props.Set("OAuthRefreshToken", (string)otherParams.Get(key));
          }
          if (key.Equals("oauth_expires_in")) {
            props.Set("ExpiresIn", (string)otherParams.Get(key));
          }
        }
      }
      props.Commit();
    }

    public void Execute(ActionProperties props) {
      OAuthSettings auth = GetOAuth1Authorization(props);
      string authMode = props.Get("AuthMode");

      try {
        // AuthMode WEB passes 0 as the last argument; any other or missing mode passes 1.
        if (!String.IsNullOrEmpty(authMode) && StringHelper.StringInsensitiveEquals(authMode, "WEB")) {
          OAuthClient.AuthorizeStep2(auth, props, true, 0);
        } else {
          OAuthClient.AuthorizeStep2(auth, props, true, 1);
        }
      } catch (System.Exception ex) {
        if (ex is HttpStatusException) {
          if (((HttpStatusException)ex).GetStatusCode() == 201) {
            throw ValidationExceptionType.ForColumn("401", "Authorization process failed. Please check for missing or invalid credentials.");
          }
        }
        throw new EvdeFenException("JiraException", StringHelper.ExceptionToString(ex));
      }

      SetAuthPropsAfterAuth(props, auth);
    }

    public string GetDescription() {
      string sDescription = "";
      return (sDescription);
    }
  }
}
