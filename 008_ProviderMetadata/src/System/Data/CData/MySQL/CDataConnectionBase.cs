namespace System.Data.CData.MySQL
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using ProviderMetadata;

    /// <summary>
    /// Base of MySQLConnection: the connection string, the properties collected from it, the engine
    /// connection that does the work, the log and sync events, and the shared Open/Close, test,
    /// schema and config paths.
    /// </summary>
    public abstract class CDataConnectionBase : DbConnection
    {
        public delegate void LogEventHandler(object sender, LogEventArgs e);

        public class LogEventArgs : EventArgs
        {
            public LogEventArgs(int level, string message)
            {
                Level = level;
                Message = message;
            }

            public int Level { get; private set; }
            public string Message { get; private set; }
        }

        internal ExtendedConnection avf;
        internal string avg;
        internal ArgumentDictionary avh = new ArgumentDictionary();
        internal LogEventHandler A;
        internal Delegate B;
        internal Delegate j;

        internal abstract DbConnectionStringBuilder ConnString { get; }

        internal abstract ExtendedConnection DataConnection { get; }

        internal abstract void Initialize();

        /// <summary>
        /// Builds the engine connection when there is none, checks the licence and connects. A
        /// refused licence leaves the connection closed.
        /// </summary>
        public override void Open()
        {
            ExtendedConnection connection = DataConnection;
            if (A != null)
                connection.S(OnLog);
            MySQLConnection own = this as MySQLConnection;
            if (own != null)
                own.ValidateLicense();
            connection.Open();
        }

        public override void Close()
        {
            if (avf != null && avf.P())
                avf.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        private void OnLog(int level, string message)
        {
            LogEventHandler handler = A;
            if (handler != null)
                handler(this, new LogEventArgs(level, message));
        }

        /// <summary>
        /// Drops the engine connection, so the next use builds one from the new connection string.
        /// </summary>
        internal void x()
        {
            if (avf != null && avf.P())
                avf.Close();
            avf = null;
            avh = new ArgumentDictionary();
        }

        /// <summary>
        /// TestConnection: opens the connection when needed and has the data access check it.
        /// </summary>
        internal void a()
        {
            if (State != ConnectionState.Open)
                Open();
            DataConnection.TestConnection();
        }

        /// <summary>
        /// The result of the last statement: its affected row count.
        /// </summary>
        internal Hashtable q()
        {
            Hashtable result = new Hashtable();
            if (avf != null)
                result["RowsAffected"] = avf.LastRowsAffected;
            return result;
        }

        /// <summary>
        /// Each name=value of the config text is set on the engine connection; returns "OK".
        /// </summary>
        internal string a(ConfigParser parser)
        {
            LicenseRecord setting;
            while ((setting = parser.b()) != null)
                DataConnection.SetConnectionProperty(StringUtil.Bp(setting.r), setting.X);
            return "OK";
        }

        internal DataTable t(string collection, string[] restrictions)
        {
            if (State != ConnectionState.Open)
                Open();
            return new SchemaCollections(DataConnection).GetSchema(collection, restrictions);
        }
    }
}
