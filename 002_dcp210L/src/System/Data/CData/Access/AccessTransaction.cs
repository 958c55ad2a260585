/*
 * Tracks one pending transaction on a connection. It starts open, and Commit or Rollback each
 * forward once to the connection and then mark it finished, so a second end throws
 * InvalidOperationException. The isolation level is only recorded and reported back. Disposing a
 * still-open transaction rolls it back.
 */
using System;
using System.Data.Common;
using System.Data;
using dcp210L;

namespace System.Data.CData.Access {
  /// <include file='AccessTransaction.xml' path='docs/class[@name="AccessTransaction"]/*'/>
  public class AccessTransaction:DbTransaction {
    private AccessConnection connection;
    /// <summary>
    /// True from construction until Commit or Rollback completes; it guards both methods and
    /// Dispose.
    /// </summary>
    private bool open;
    private IsolationLevel isolationLevel;

    /// <include file='AccessTransaction.xml' path='docs/method[@name="AccessTransaction.AccessTransaction"]/*'/>
    public AccessTransaction(AccessConnection connection):this(connection, System.Data.IsolationLevel.ReadCommitted) {
    }

    /// <include file='AccessTransaction.xml' path='docs/method[@name="AccessTransaction.AccessTransaction(AccessConnection,IsolationLevel)"]/*'/>
    public AccessTransaction(AccessConnection connection, System.Data.IsolationLevel isolationLevel){
      this.connection=connection;
      this.open=true;
      this.isolationLevel=isolationLevel;
    }

    // properties
    
    /// <include file='AccessTransaction.xml' path='docs/property[@name="AccessTransaction.IsolationLevel"]/*'/>
    public override System.Data.IsolationLevel IsolationLevel {
      get {
        return isolationLevel;
      }
    }

    // methods

    /// <include file='AccessTransaction.xml' path='docs/method[@name="AccessTransaction.Commit"]/*'/>
    public override void Commit() {
      // The open flag is cleared only after the connection call returns. If CommitTransaction
      // throws, the transaction stays open, so Rollback or Dispose can still end it.
      if (!open)
        throw new System.InvalidOperationException(Messages.Format("Transaction has already been committed or is not pending", new object[0]));
      // With a null connection, nothing is sent and the transaction is only marked finished.
      if (connection != null)
        connection.CommitTransaction();
      this.open=false;
    }

    /// <include file='AccessTransaction.xml' path='docs/method[@name="AccessTransaction.Rollback"]/*'/>
    public override void Rollback() {
      // Same order as Commit: check, forward to the connection, then clear the flag only on
      // success.
      if (!open)
        throw new System.InvalidOperationException(Messages.Format("Transaction has already been committed or is not pending", new object[0]));
      if (connection != null)
        connection.RollbackTransaction();
      this.open=false;
    }

    // protected methods

    /// <include file='AccessTransaction.xml' path='docs/property[@name="AccessTransaction.DbConnection"]/*'/>
    protected override DbConnection DbConnection {
      get {
        return connection;
      }
    }
    /// <include file='AccessTransaction.xml' path='docs/property[@name="AccessTransaction.Connection"]/*'/>
    public new AccessConnection Connection {
      get {
        return connection;
      }
    }

    /// <include file='AccessTransaction.xml' path='docs/method[@name="AccessTransaction.Dispose(bool)"]/*'/>
    protected override void Dispose(bool disposing) {
      // Only an explicit Dispose acts; with disposing false, or on an already finished transaction
      // or one without a connection, nothing happens.
      if (disposing) {
        if ((open) && (null != Connection))
          Rollback();
      }
    }
  }
}
