using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Writes the operations' log lines to the connection's Logfile, at the Verbosity it sets.
    /// </summary>
    internal class ConnectionLogger : ILogger
    {
        private readonly IAuditContext connection;

        public ConnectionLogger(IAuditContext connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Code and message are joined with no separator. The level is passed on as given.
        /// </summary>
        public void Log(int logLevel, string code, string message) { connection.aY(code + message, logLevel); }

        /// <summary>
        /// Module and submodule are dropped; every overload ends in the string form.
        /// </summary>
        public void Log(int logLevel, string code, string message, string module, string subModule) { Log(logLevel, code, message); }

        /// <summary>
        /// The bytes are read as UTF-8, and invalid sequences become replacement characters.
        /// </summary>
        public void Log(int logLevel, string code, byte[] message) { Log(logLevel, code, System.Text.Encoding.UTF8.GetString(message)); }

        public void Log(int logLevel, string code, byte[] message, string module, string subModule) { Log(logLevel, code, message); }

        public void Log(int logLevel, string code, byte[] message, int offset, int length) { Log(logLevel, code, System.Text.Encoding.UTF8.GetString(message, offset, length)); }

        public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) { Log(logLevel, code, message, offset, length); }

        /// <summary>
        /// string.Format throws if format refers to more arguments than args holds.
        /// </summary>
        public void Log(int logLevel, string code, string format, string[] args) { Log(logLevel, code, string.Format(format, args)); }

        public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) { Log(logLevel, code, format, args); }

        /// <summary>
        /// Only the message is logged, not the stack trace or inner exceptions.
        /// </summary>
        public void LogException(int logLevel, string code, System.Exception ex) { Log(logLevel, code, ex.Message); }
    }
}
