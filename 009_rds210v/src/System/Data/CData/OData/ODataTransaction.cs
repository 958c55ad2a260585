using rds210v;

namespace System.Data.CData.OData {

  public class ODataTransaction : Data.Common.DbTransaction {
    private ODataConnection connection;
    private bool            open;
    private IsolationLevel  isolationLevel;
    /** <summary>
     *  Initializes a new instance of the
     *  System.Data.CData.OData.ODataTransaction class.
     *  </summary>
     *  <param name='connection'> The connection. </param>
     */
    public ODataTransaction(ODataConnection connection) : this(connection, IsolationLevel.ReadCommitted) {
    }
    /** <summary>
     *  Initializes a new instance of the
     *  System.Data.CData.OData.ODataTransaction class.
     *  </summary>
     *  <param name='connection'> The connection. </param>
     */
    public ODataTransaction(ODataConnection connection, IsolationLevel isolationLevel) {
      this.connection       = connection;
      this.open             = true;
      // Stored and reported by IsolationLevel; nothing in this class acts on it. The one-argument
      // constructor passes ReadCommitted.
      this.isolationLevel   = isolationLevel;
      return;
    }

    public override IsolationLevel IsolationLevel {
      get {
        return this.isolationLevel;
      }
    }

    override public void Commit()
    {
      if (!this.open)
      {
        // A transaction is single-use: the first Commit or Rollback ends it, and any later call
        // throws.
        throw new InvalidOperationException(ik.g("Transaction has already been committed or is not pending"));
      }
      if (connection != null)
      {
        // open is cleared only after this call returns, so if it throws the transaction stays
        // pending and Dispose will still roll it back.
        connection.d();
      }
      this.open = false;
    }

    override public void Rollback()
    {
      if (!this.open)
      {
        throw new InvalidOperationException(ik.g("Transaction has already been committed or is not pending"));
      }
      if (connection != null)
      {
        // open is cleared only after this call returns, so a throwing rollback leaves the
        // transaction pending.
        connection.H();
      }
      this.open = false;
    }

    /** <summary>
     *  Gets the current connection.
     *  </summary>
     *  <value>
     *  The <see cref="System.Data.CData.OData.ODataConnection"/> value. A value <c>null</c> if the connection
     *  is unset or closed.
     *  </value>
     *  <seealso cref="System.Data.CData.OData.ODataTransaction.Commit()"/>
     *  <seealso cref="System.Data.CData.OData.ODataTransaction.Rollback()"/>
     */
    protected override Data.Common.DbConnection DbConnection {
      get {
        return this.connection;
      }
    }
    public ODataConnection Connection {
      get {
        return this.connection;
      }
    }
    /** <summary>
     *  Releases resources used by the ODataTransaction.
     *  </summary>
     *  <param name='disposing'>
     *  <c>true</c> if called from dispose or <c>false</c> if called from the finalizer.
     *  </param>
     */
    override protected void Dispose(bool disposing) {
      // Only an explicit Dispose rolls back a pending transaction; the finalizer path does
      // nothing.
      if (disposing) {
        // Dispose managed resource(s).
        if (open && null != Connection) {
          // Rollback clears open, so a second Dispose does not roll back again.
          Rollback();
        }
      }
    }
  }
}
