using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// The ADO.NET connection base of RESTConnection. Open builds the core connection, runs the
    /// licence check (RESTConnection.ValidateLicense) and only then connects to the source.
    /// </summary>
    public abstract class ConnectionBase3 : DbConnection
    {
        public delegate void LogHandler(object sender, string message);

        internal string _connectionString;
        internal CoreConnection _coreConnection;
        internal ConnectionProperties _properties = new ConnectionProperties();
        internal LogHandler LogEvent;
        internal Delegate SyncEvent;
        internal Delegate SyncRowEvent;

        internal abstract DbConnectionStringBuilder ConnString { get; }

        internal abstract ConnectionInfo DataConnection { get; }

        internal abstract void Initialize();

        internal static ConnectionFactory Factory
        {
            get { return ConnectionFactory.GetFactory(); }
        }

        internal ProviderInfo Provider
        {
            // A new ProviderInfo is built on every read from the current connection string.
            get { return new ProviderInfo("REST", ConnString.ConnectionString); }
        }

        /// <summary>
        /// The connection string cannot change while the connection is open.
        /// </summary>
        internal void CheckReentry()
        {
            // Only the Open state blocks a change. A closed or broken connection may be
            // reconfigured.
            if (State == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
            }
        }

        public override void Open()
        {
            // The order is Initialize, then the licence check, then Connect. A failing check
            // therefore throws before any request reaches the source.
            Initialize();
            System.Data.CData.REST.RESTConnection rest = this as System.Data.CData.REST.RESTConnection;
            if (rest != null)
            {
                rest.ValidateLicense();
            }
            _coreConnection.Connect();
        }

        public override void Close()
        {
            // Before the core connection exists, Close does nothing.
            if (_coreConnection != null)
            {
                _coreConnection.Disconnect();
            }
        }

        internal void Test()
        {
            if (State != ConnectionState.Open)
            {
                // Test and GetSchemaTable open the connection on demand and leave it open.
                Open();
            }
            _coreConnection.Test();
        }

        internal DataTable GetSchemaTable(string collection, string[] restrictions)
        {
            if (State != ConnectionState.Open)
            {
                Open();
            }
            return _coreConnection.GetSchemaTable(collection, restrictions);
        }

        internal Hashtable GetLastResultTable()
        {
            // Before the connection is built, this is an empty table rather than null.
            return _coreConnection == null ? new Hashtable() : _coreConnection.GetLastResult();
        }

        internal string ExecuteConfig(CmdProcessor processor)
        {
            // Runs against DataConnection without opening the connection first.
            return processor.Run(DataConnection);
        }

        internal void CommitTransaction()
        {
            _coreConnection.CommitTransaction();
        }

        internal void RollbackTransaction()
        {
            _coreConnection.RollbackTransaction();
        }
    }
}
