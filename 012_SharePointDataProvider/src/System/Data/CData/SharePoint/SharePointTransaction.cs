using System.Data.Common;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
    /// <summary>
    /// Represents a SharePoint transaction to be made in a data source.
    /// </summary>
    public class SharePointTransaction : DbTransaction {
        /// <summary>
        /// May be null; Commit and Rollback then only change the pending state.
        /// </summary>
        SharePointConnection connection;
        // Indicates whether the transaction is still pending.
        bool open;
        IsolationLevel isolationLevel;

        /// <summary>
        /// Creates a new transaction for the given SharePointConnection.
        /// </summary>
        /// <param name="connection">The connection to create the transaction for.</param>
        public SharePointTransaction(SharePointConnection connection)
            : this(connection, IsolationLevel.ReadCommitted) {
        }

        /// <summary>
        /// Creates a new transaction for the given SharePointConnection.
        /// </summary>
        /// <param name="connection">The connection to create the transaction for.</param>
        /// <param name="isolationLevel">Sets the isolationLevel (READ COMMITTED/SERIALIZABLE).</param>
        public SharePointTransaction(SharePointConnection connection, IsolationLevel isolationLevel) {
            this.connection = connection;
            // A new transaction starts pending. The first Commit or Rollback clears the flag, and
            // any later call throws.
            open = true;
            // The level is only recorded and reported; it is not passed to the connection here.
            this.isolationLevel = isolationLevel;
        }

        /// <summary>
        /// Gets or sets a System.Data.IsolationLevel value that specifies the System.Data.IsolationLevel of this
        /// transaction.
        /// 
        /// The possible values are ReadUncommitted, ReadCommitted, RepeatableRead, and
	    /// Serializable.
        /// </summary>
        public override IsolationLevel IsolationLevel {
            get {
                return isolationLevel;
            }
        }

        /// <summary>
        /// Commits the data source transaction.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This transaction has completed.</exception>
        public override void Commit() {
            // Make sure it hasn't yet commited or rolled-back
            if (!open) {
                throw new System.InvalidOperationException(MessageResources.A("Transaction has already been committed or is not pending", new object[0]));
            }

            if (connection != null) {
				// The connection commits before the flag is cleared. If it throws, the transaction
				// stays pending and can still be rolled back.
				connection.j();
            }

            open = false;
        }



        /// <summary>
        /// Rolls back a transaction from a pending state.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This transaction has completed.</exception>
		public override void Rollback() {
            // Make sure it hasn't yet commited or rolled-back
            if (!open) {
                throw new System.InvalidOperationException(MessageResources.A("Transaction has already been committed or is not pending", new object[0]));
            }

            if (connection != null) {
                // The connection rolls back before the flag is cleared. If it throws, the
                // transaction stays pending.
                connection.Q();
            }

            open = false;
        }

        /// <summary>
        /// Gets the System.Data.Common.DbConnection object associated with the transaction, or a null reference
        /// if the transaction is no longer valid.
        /// </summary>
        protected override DbConnection DbConnection {
            get {
                return connection;
            }
        }

        /// <summary>
        /// Gets the System.Data.SharePoint.SharePointConnection object associated with the transaction, or a null reference
        /// if the transaction is no longer valid.
        /// </summary>
        public new SharePointConnection Connection {
            get {
                return connection;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Data.CDataTranscation and optionally releases
        /// the managed resources.
        /// </summary>
        /// <param name="disposing">Indicates whether the System.Data.CDataTransaction is being explicitly disposed.</param>
        protected override void Dispose(bool disposing) {
            // Only an explicit Dispose rolls back, and only while still pending. Dispose after
            // Commit or Rollback does nothing.
            if (disposing) {
                if (this.open && null != Connection) {
                    Rollback();
                }
            }
        }



    }// SharePointTransaction
}
