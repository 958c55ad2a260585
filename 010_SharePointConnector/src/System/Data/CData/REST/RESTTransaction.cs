using System;
using System.Data;
using System.Data.Common;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace System.Data.CData.REST {
  /// <summary>
  /// Represents a the transaction made at the data source.
  /// </summary>
  /// <remarks>
  /// <para>Transaction objects can only be created through calling the BeginTransaction method of both RESTConnection. 
  /// Only the Commit() and Rollback() of the transaction object can be called rather than the Connection object.</para>
  /// <para>If the connection is closed or disposed or Commit or Rollback is called, the transaction is done.</para>
  /// </remarks>
  public class RESTTransaction : DbTransaction {
    /// <summary>
    /// May be null. Commit and Rollback then only mark the transaction as finished.
    /// </summary>
    RESTConnection connection;
    bool open;
    IsolationLevel isolationLevel;

    /// <summary>
    /// Initializes a new instance of the RESTTransaction class.
    /// </summary>
    /// <param name="connection"></param>
    /// <remarks>
    /// <para>RESTTransaction class cannot instantiated directly, create a transaction object using the BeginTransaction
    /// method of the RESTConnection like:
    /// <code>
    /// RESTTransaction transaction = connection.BeginTransaction();
    /// </code>
    /// </para>
    /// </remarks>
    public RESTTransaction(RESTConnection connection) : this(connection, IsolationLevel.ReadCommitted) {}

    /// <summary>
    /// Initializes a new instance of the RESTTransaction class.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="isolationLevel"></param>
    /// <remarks>
    /// <para>RESTTransaction class cannot instantiated directly, create a transaction object using the BeginTransaction
    /// method of the RESTConnection like:
    /// <code>
    /// RESTTransaction transaction = connection.BeginTransaction();
    /// </code>
    /// </para>
    /// </remarks>
    public RESTTransaction(RESTConnection connection, IsolationLevel isolationLevel) {
      // No null check is made here; a null connection is accepted and skipped later.
      this.connection = connection;
      this.open = true;
      this.isolationLevel = isolationLevel;
    }

    /// <summary>
    /// Gets the IsolationLevel for the transaction.
    /// </summary>
    public override IsolationLevel IsolationLevel {
      // Reported back as given. Nothing in this class acts on the level.
      get { return isolationLevel; }
    }

    /// <summary>
    /// Commits the transaction associated with the connection.
    /// </summary>
    /// <remarks>
    /// <para>Call Commit() after making changes to the data source. After a
    /// call to Commit() or Rollback(), the transaction is doned. All operations that take place between
    /// the start of the transaction and the committing of the transaction will become visible all at once
    /// once Commit() is called. Call this method to commit changes made to the data source.
    /// </para>
    /// </remarks>
    public override void Commit() {
      // A second Commit or Rollback, or either one after the other, throws because open is already
      // false.
      if(!open) throw new InvalidOperationException(SharePointConnector.MessageFormatter.Format("Transaction has already been committed or is not pending", new object[0]));
      if(connection != null) {
        connection.CommitTransaction();
      }
      // Cleared only after the connection call returns. If CommitTransaction throws, the
      // transaction stays pending and can still be rolled back or disposed.
      open = false;
    }
    
    /// <summary>
    /// Cancels the transaction associated with the connection.
    /// </summary>
    /// <remarks>
    /// <para>Call Rollback() to revert changes to the data source.</para>
    /// <para>After Rollback() is called, all changes the were made during transaction is reverted, and the transaction is closed.</para>
    /// </remarks>
    public override void Rollback() {
      if(!open) throw new InvalidOperationException(SharePointConnector.MessageFormatter.Format("Transaction has already been committed or is not pending", new object[0]));
      if(connection != null) {
        connection.RollbackTransaction();
      }
      // Same ordering as Commit: a failing RollbackTransaction leaves the transaction pending.
      open = false;
    }
    
    /// <summary>
    /// Gets the connection object which is associated with the transaction.
    /// </summary>
    /// <remarks>
    /// <para>This property can only be accessed when transaction is not committed or rolled back.</para>
    /// </remarks> 
    protected override DbConnection DbConnection {
      get { return connection; }
    }

    /// <summary>
    /// Gets the RESTConnection object which is associated with the transaction.
    /// </summary>
    /// <remarks>
    /// <para>This property can only be accessed when transaction is not committed or rolled back.</para>
    /// </remarks>  
    public RESTConnection Connection {
      get { return connection; }
    }

    /// <summary>
    /// Disposing a pending transaction rolls it back. After Commit or Rollback, or with disposing
    /// false, it does nothing.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if(disposing) {
        if(open == true && null != Connection)Rollback();
      }
    }
  }
}
