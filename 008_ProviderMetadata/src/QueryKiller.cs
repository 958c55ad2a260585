/*
 * Cancels a running query by sending KILL QUERY for the stored connection id over a separate,
 * newly opened connection. RequestCancel and Kill both lock the state holder's lock object, so
 * SetStateHolder must be called before either; once RequestCancel has set the flag, Kill sends
 * nothing.
 */
using System;
using System.Net.Sockets;

using EvdeFen.Sql;

namespace ProviderMetadata {
  internal sealed class QueryKiller {
    private IDataConnection connection;
    private int connectionId;
    private StateHolder stateHolder;
    /// <summary>
    /// Set by RequestCancel and never cleared in this class, so one request suppresses every later
    /// Kill.
    /// </summary>
    private bool cancelRequested = false;

    public QueryKiller(IDataConnection _connection, int _connectionId) {
      this.connection = _connection;
      this.connectionId = _connectionId;
    }

    public void SetStateHolder(StateHolder p_CancelProgress) {
      this.stateHolder = p_CancelProgress;
    }

    public void RequestCancel() {
      lock (stateHolder.GetSyncRoot()) {
        this.cancelRequested = true; // notice the stack that it's requested to cancel.
      }
    }

    public void Kill() {
      lock (stateHolder.GetSyncRoot()) { // wait untill stack will send the request.
        if (this.cancelRequested) { // cancel was called before the request could be sent, don't send the cancel command as it would fail silently.
          return;
        }
        // The network call runs while the lock is held, so a concurrent RequestCancel waits until
        // the kill finishes and the state becomes Cancelled.
        Cancel(this.connection, this.connectionId);
        stateHolder.SetState(ExecutionState.Cancelled);
      }
    }

    /// <summary>
    /// Failures while connecting, applying session settings or executing are logged when a logger
    /// is enabled and otherwise dropped; the temporary connection is closed in every case.
    /// </summary>
    private static void Cancel(EvdeFen.Sql.IDataConnection _connection, int _connectionId) {
      MySqlConnection l_NetworkClient = null;
      try {
        l_NetworkClient = MySqlDataAccess.CreateConnection(_connection, true);
        l_NetworkClient.ApplySessionSettings();

        DataStatement l_cancel = new DataStatement("KILL QUERY " + _connectionId, 1, l_NetworkClient);
        l_cancel.ExecuteUpdate();
      } catch (Exception e) {
        if (l_NetworkClient != null && l_NetworkClient.GetLoggerIfEnabled() != null) {
          l_NetworkClient.GetLoggerIfEnabled().Log(0, "", StringUtil.ExceptionMessage(e));
        }
      } finally {
        if (l_NetworkClient != null) {
          try {
            l_NetworkClient.Close();
          } catch (Exception e) {
            if (l_NetworkClient.GetLoggerIfEnabled() != null) {
              l_NetworkClient.GetLoggerIfEnabled().Log(0, "", StringUtil.ExceptionMessage(e));
            }
          }
        }
      }
    }
  }
}
