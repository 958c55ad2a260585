using System;

namespace dho210N {
  /// <summary>The Authorization header of an OAuth request.</summary>
  internal class OAuth {
    /// <summary>An OAuth 2.0 request carries the access token as a bearer token; null when there is none.</summary>
    public static string GenerateAuthorization(OAuthSettings settings, string method, string url) {
      return settings == null || string.IsNullOrEmpty(settings.AccessToken) ? null : "Bearer " + settings.AccessToken;
    }
  }
}
