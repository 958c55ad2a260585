using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The OAUTH operation: with InitiateOAuth REFRESH or GETANDREFRESH it gets a new access token
  /// from the token address when the connection has none or its OAuthExpiresIn has run out since
  /// OAuthTokenTimestamp: by the OAuthRefreshToken, else (GETANDREFRESH only) by the client's own
  /// id and secret. The new OAuthAccessToken, OAuthRefreshToken, OAuthExpiresIn and
  /// OAuthTokenTimestamp are set on the connection and emitted as one row. The token address is
  /// on the connection's Server when it names one, else the API's token service (reached through
  /// the connection's ProxyServer/ProxyPort when it names one).
  /// </summary>
  internal sealed class OAuthOperation : TenantOperationBase, IRequestCommand {
    internal const string DefaultTokenAddress = "https://identity.xero.com/connect/token";

    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
      string initiate = Connection.GetConnectionProperty("InitiateOAuth");
      bool get = StringHelper2.EqualsIgnoreCase(initiate, "GETANDREFRESH");
      if (!get && !StringHelper2.EqualsIgnoreCase(initiate, "REFRESH"))
        return;
      if (!StringHelper2.IsNullOrEmpty(Connection.GetConnectionProperty("OAuthAccessToken")) && !HasExpired())
        return;
      string refreshToken = Connection.GetConnectionProperty("OAuthRefreshToken");
      string form;
      if (!StringHelper2.IsNullOrEmpty(refreshToken))
        form = "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(refreshToken);
      else if (get)
        form = "grant_type=client_credentials";
      else
        throw new XeroException("Xero", "InitiateOAuth is REFRESH but no OAuthRefreshToken is given.");
      form += "&client_id=" + Uri.EscapeDataString(Connection.GetConnectionProperty("OAuthClientId") ?? "")
        + "&client_secret=" + Uri.EscapeDataString(Connection.GetConnectionProperty("OAuthClientSecret") ?? "");
      IDictionary reply = (IDictionary)new JavaScriptSerializer().DeserializeObject(Post(Connection, GetTokenAddress(), form));
      Save("OAuthAccessToken", reply["access_token"]);
      if (reply.Contains("refresh_token"))
        Save("OAuthRefreshToken", reply["refresh_token"]);
      Save("OAuthExpiresIn", reply["expires_in"]);
      Save("OAuthTokenTimestamp", (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / TimeSpan.TicksPerMillisecond);
      foreach (string name in new[] { "OAuthAccessToken", "OAuthRefreshToken", "OAuthExpiresIn", "OAuthTokenTimestamp" })
        Context.SetValue(name, Connection.GetConnectionProperty(name));
      Context.EmitRow();
    }

    /// <summary>Whether OAuthExpiresIn seconds have passed since OAuthTokenTimestamp (milliseconds since 1970); a token without both never expires here.</summary>
    private bool HasExpired() {
      long expiresIn;
      long stamp;
      if (!long.TryParse(Connection.GetConnectionProperty("OAuthExpiresIn"), NumberStyles.Integer, CultureInfo.InvariantCulture, out expiresIn)
          || !long.TryParse(Connection.GetConnectionProperty("OAuthTokenTimestamp"), NumberStyles.Integer, CultureInfo.InvariantCulture, out stamp))
        return false;
      DateTime issued = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(stamp);
      return issued.AddSeconds(expiresIn) <= DateTime.UtcNow;
    }

    private string GetTokenAddress() {
      return StringHelper2.IsNullOrEmpty(Connection.GetConnectionProperty("Server")) ? DefaultTokenAddress : XeroApi.GetHostRoot(Connection) + "connect/token";
    }

    private void Save(string name, object value) {
      Connection.SetConnectionProperty(name, Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    /// <summary>Posts the form; a refusal becomes a XeroException with the reply, no reply a ConnectionLostException.</summary>
    private static string Post(IDataConnection connection, string address, string form) {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
      XeroApi.ApplyProxy(connection, request);
      request.Method = "POST";
      request.ContentType = "application/x-www-form-urlencoded";
      request.Accept = "application/json";
      try {
        using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
          writer.Write(form);
        using (WebResponse response = request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
          return reader.ReadToEnd();
      } catch (WebException ex) {
        HttpWebResponse reply = ex.Response as HttpWebResponse;
        if (reply == null)
          throw new ConnectionLostException("The token address " + address + " cannot be reached: " + ex.Message, ex);
        using (StreamReader reader = new StreamReader(reply.GetResponseStream()))
          throw new XeroException("Xero", "The OAuth token request was refused (" + (int)reply.StatusCode + "): " + reader.ReadToEnd(), ex);
      }
    }
  }
}
