using System;
using System.Threading;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The base of the links of the data-access chain that retry: it keeps the retry budget of the
  /// call in progress and waits between tries. The budget is the connection's
  /// MaximumRequestRetries option (1 when unset); the wait is the RetryWaitTime connection
  /// property, else the RetryWaitTime option, in milliseconds.
  /// </summary>
  internal abstract class DataAccessBase {
    protected readonly IDataConnection Connection;
    private OperationKind operation;
    private int retriesLeft;
    private bool retrying;

    protected DataAccessBase(IDataConnection connection) {
      this.Connection = connection;
    }

    /// <summary>
    /// Starts a call of the given kind. A fresh call gets the full retry budget; a call that is a
    /// retry of the previous one keeps what is left of it.
    /// </summary>
    protected internal void BeginCall(OperationKind kind) {
      operation = kind;
      if (!retrying)
        retriesLeft = GetMaxRetries();
      retrying = false;
    }

    /// <summary>Starts a connect, which is retried by the same rule as the other calls.</summary>
    protected internal void BeginConnect() {
      BeginCall(OperationKind.Query);
    }

    /// <summary>The retries left for the call in progress.</summary>
    protected internal int RetriesLeft() {
      return retriesLeft;
    }

    /// <summary>Uses one retry and waits the retry time before it.</summary>
    protected internal void UseRetry() {
      retriesLeft--;
      retrying = true;
      int wait = GetRetryWaitTime();
      if (wait > 0)
        Thread.Sleep(wait);
    }

    /// <summary>A connection property of the chain's connection.</summary>
    protected internal string GetConnectionProperty(string name) {
      return Connection == null ? null : Connection.GetConnectionProperty(name);
    }

    /// <summary>
    /// Makes sure the OAuth token is fresh before the next page is read: an expired token is
    /// dropped so that the next request asks for a new one.
    /// </summary>
    protected internal void EnsureFreshToken() {
      if (Connection == null)
        return;
      string expiresIn = GetConnectionProperty("OAuthExpiresIn");
      string timestamp = GetConnectionProperty("OAuthTokenTimestamp");
      long issued;
      int seconds = StringHelper2.ToInt(expiresIn, -1);
      if (seconds > 0 && long.TryParse(timestamp, out issued)) {
        long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        if (now >= issued + seconds * 1000L)
          Connection.SetConnectionProperty("OAuthAccessToken", "");
      }
    }

    private int GetMaxRetries() {
      object value = Connection == null ? null : Connection.GetDbOption(DbOptions.MaximumRequestRetries);
      return value == null ? 1 : Convert.ToInt32(value);
    }

    private int GetRetryWaitTime() {
      int wait = StringHelper2.ToInt(GetConnectionProperty("RetryWaitTime"), -1);
      if (wait >= 0)
        return wait;
      object value = Connection == null ? null : Connection.GetDbOption(DbOptions.RetryWaitTime);
      return value == null ? 0 : Convert.ToInt32(value);
    }
  }
}
