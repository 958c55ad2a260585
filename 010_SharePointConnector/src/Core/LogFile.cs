using System;
using System.IO;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// A log file a connection writes to (its Logfile setting); it is also the connection's
    /// ILogger. Messages above the verbosity are dropped; a missing path drops every message.
    /// </summary>
    internal class LogFile : ILogger
    {
        private readonly string path;
        private readonly int verbosity;
        /// <summary>
        /// The lock is static, so appends from every LogFile instance are serialized, including two
        /// writing the same file.
        /// </summary>
        private static readonly object sync = new object();

        public LogFile(string path, int verbosity)
        {
            this.path = path;
            this.verbosity = verbosity;
        }

        public void WriteMessageOut(int level, string message)
        {
            Write(level, null, message);
        }

        /// <summary>Writes the message, formatted with its arguments.</summary>
        public void D(int level, string format, params object[] args)
        {
            // Without arguments the text is written as is, so braces in a plain message never
            // reach string.Format.
            Write(level, null, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public void O(int level, string message)
        {
            Write(level, null, message);
        }

        public void t(int level, string message, string module, string subModule)
        {
            // The module fills the second column; subModule is not written.
            Write(level, module, message);
        }

        public void Log(int logLevel, string code, string message)
        {
            // Here the code fills the module column.
            Write(logLevel, code, message);
        }

        public void Log(int logLevel, string code, string message, string module, string subModule)
        {
            Write(logLevel, module, message);
        }

        public void Log(int logLevel, string code, byte[] message)
        {
            // A null array logs an empty message instead of throwing.
            Write(logLevel, code, System.Text.Encoding.UTF8.GetString(message ?? new byte[0]));
        }

        public void Log(int logLevel, string code, byte[] message, string module, string subModule)
        {
            Log(logLevel, code, message);
        }

        public void Log(int logLevel, string code, byte[] message, int offset, int length)
        {
            Write(logLevel, code, System.Text.Encoding.UTF8.GetString(message, offset, length));
        }

        public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule)
        {
            Log(logLevel, code, message, offset, length);
        }

        public void Log(int logLevel, string code, string format, string[] args)
        {
            Write(logLevel, code, string.Format(format, (object[])args));
        }

        public void Log(int logLevel, string code, string format, string[] args, string module, string subModule)
        {
            Log(logLevel, code, format, args);
        }

        public void LogException(int verbosity, string code, Exception ex)
        {
            Write(verbosity, code, ex == null ? "" : ex.ToString());
        }

        private void Write(int level, string module, string message)
        {
            // The level check runs before any locking or file access, so dropped messages cost no
            // I/O. Level 3 with verbosity 2 is dropped.
            if (string.IsNullOrEmpty(path) || level > verbosity)
            {
                return;
            }
            lock (sync)
            {
                // One line per message: local time to milliseconds, tab, module or empty, tab,
                // message.
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff") + "\t" + (module ?? "") + "\t" + message + Environment.NewLine);
            }
        }
    }
}
