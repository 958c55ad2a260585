/*
 * Tracks one transaction on a connection with a single flag. Commit and Rollback each work only
 * while the transaction is pending, call the connection's Q or E, and then clear the flag, so any
 * further call throws InvalidOperationException. Disposing a still-pending transaction rolls it
 * back. The isolation level is only stored and returned.
 */
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.MicrosoftProject
{
  public class MicrosoftProjectTransaction : DbTransaction {
    private MicrosoftProjectConnection connection;
    private bool open;
    private System.Data.IsolationLevel isolationLevel;

    /// <summary>
    /// Defaults to ReadCommitted when no level is given.
    /// </summary>
    public MicrosoftProjectTransaction(MicrosoftProjectConnection connection) : this(connection, System.Data.IsolationLevel.ReadCommitted) {
    }

    public MicrosoftProjectTransaction(MicrosoftProjectConnection connection, System.Data.IsolationLevel isolationLevel) {
      this.connection = connection;
      open = true;
      this.isolationLevel = isolationLevel;
    }

    public override System.Data.IsolationLevel IsolationLevel {
      get { return isolationLevel; }
    }

    public override void Commit() {
      if (!open) {
        throw new InvalidOperationException(
          cos210O.Dx.H("Transaction has already been committed or is not pending", new object[0])
        );
      }
      // With a null connection the call still succeeds and simply ends the transaction.
      if (connection != null) {
        connection.Q();
      }
      // Cleared only after the connection call, so if that call throws, the transaction stays
      // pending and Dispose will attempt a rollback.
      open = false;
    }

    public override void Rollback() {
      if (!open) {
        throw new InvalidOperationException(
          cos210O.Dx.H("Transaction has already been committed or is not pending", new object[0])
        );
      }
      if (connection != null) {
        connection.E();
      }
      open = false;
    }

    protected override System.Data.Common.DbConnection DbConnection {
      get { return connection; }
    }
    public MicrosoftProjectConnection Connection {
      get { return connection; }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Only an explicit Dispose rolls back; with disposing false nothing happens, and a
        // finished transaction is skipped because open is false.
        if (open && null != Connection) {
          Rollback();
        }
      }
    }
  }
}
