using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>The OAuth settings of a request: the connection's access token and the OAuth version.</summary>
  internal class OAuthSettings {
    internal string AccessToken;
    internal string Version;

    public static OAuthSettings Create(IDataConnection connection) {
      OAuthSettings settings = new OAuthSettings();
      settings.AccessToken = connection.GetConnectionProperty("OAuthAccessToken");
      return settings;
    }

    public void SetVersion(string version) {
      Version = version;
    }
  }
}
