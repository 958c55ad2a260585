using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.MySQL
{
  /// <summary>
  /// A transaction can end only once: Commit or Rollback clears the open flag, and a second call
  /// throws. A transaction made without an isolation level stands for a connection that does not
  /// support transactions: ending it sends nothing to the server.
  /// </summary>
  public class MySQLTransaction : DbTransaction {
    private MySQLConnection connection;
    private bool open;
    private bool begun;
    private System.Data.IsolationLevel isolationLevel;

    public MySQLTransaction(MySQLConnection connection) {
      this.connection = connection;
      open = true;
      begun = false;
      isolationLevel = System.Data.IsolationLevel.Unspecified;
    }

    public MySQLTransaction(MySQLConnection connection, System.Data.IsolationLevel isolationLevel) {
      this.connection = connection;
      open = true;
      begun = true;
      this.isolationLevel = isolationLevel;
    }

    public override System.Data.IsolationLevel IsolationLevel {
      get { return isolationLevel; }
    }

    public override void Commit() {
      if (!open) {
        throw new InvalidOperationException("Transaction has already been committed or is not pending");
      }
      try {
        if (begun && connection != null && connection.avf != null) {
          connection.avf.CommitTransaction();
        }
      } catch (Exception e) {
        throw ProviderMetadata.ErrorTranslator.I(e);
      }
      open = false;
    }

    public override void Rollback() {
      if (!open) {
        throw new InvalidOperationException("Transaction has already been committed or is not pending");
      }
      try {
        if (begun && connection != null && connection.avf != null) {
          connection.avf.RollbackTransaction();
        }
      } catch (Exception e) {
        throw ProviderMetadata.ErrorTranslator.I(e);
      }
      open = false;
    }

    protected override System.Data.Common.DbConnection DbConnection {
      get { return connection; }
    }

    public MySQLConnection Connection {
      get { return connection; }
    }

    /// <summary>
    /// Disposing a transaction that is still open rolls it back; after a commit or rollback it does
    /// nothing.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && open && connection != null && connection.State == ConnectionState.Open) {
        Rollback();
      }
      base.Dispose(disposing);
    }
  }
}
