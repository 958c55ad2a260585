using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>What one REST request is: its connection, address, body type, Authorization header and the statuses retried.</summary>
  internal class RestCommand {
    internal readonly CC Connection;
    internal string Url;
    internal string ContentType;
    internal string OAuthHeader;
    internal int[] RetryStatusCodes = new int[0];

    public RestCommand(IDataConnection connection) {
      Connection = (CC)connection;
    }

    public void SetRequestContentType(string contentType) {
      ContentType = contentType;
    }

    public void SetRequestUrl(string url) {
      Url = url;
    }

    public void SetRetryStatusCodes(int[] codes) {
      RetryStatusCodes = codes;
    }

    public void SetOAuthHeader(string header) {
      OAuthHeader = header;
    }
  }
}
