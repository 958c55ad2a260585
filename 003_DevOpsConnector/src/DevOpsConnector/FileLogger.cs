using System;
using System.IO;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The connection's logger: each message at or below the verbosity is appended to the log
	/// file (the Logfile setting) as one line, after its time.
	/// </summary>
	internal class FileLogger : EvdeFen.Sql.ILogger {
		/// <summary>
		/// Static, so every FileLogger instance takes turns on one lock, even when the instances
		/// write to different files.
		/// </summary>
		private static readonly object gate = new object();
		private readonly string path;
		private readonly int verbosity;

		internal FileLogger(object target, int verbosity) {
			// A target that is not a string leaves path null.
			path = target as string;
			this.verbosity = verbosity;
		}

		public void Log(int logLevel, string code, string message) {
			// Messages whose level is above the verbosity are dropped. At equal numbers the
			// message is written, so with verbosity 0 only level 0 gets through.
			if (StringUtil.QL(path) || logLevel > verbosity) {
				return;
			}
			lock (gate) {
				// One line per call: local time to the millisecond, a tab, then code and message
				// run together with no separator.
				File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + code + message + Environment.NewLine);
			}
		}
		public void Log(int logLevel, string code, string message, string module, string subModule) { Log(logLevel, code, message); }
		public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) { Log(logLevel, code, message, offset, length); }
		/// <summary>
		/// With null args the format text is logged as it stands, braces included. Otherwise
		/// string.Format throws when a placeholder has no matching argument.
		/// </summary>
		public void Log(int logLevel, string code, string format, string[] args) { Log(logLevel, code, args == null ? format : string.Format(format, (object[])args)); }
		public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) { Log(logLevel, code, format, args); }
		public void LogException(int verbosity, string code, System.Exception ex) { Log(verbosity, code, ex.ToString()); }
		/// <summary>
		/// The message must not be null, because its Length is read before anything is logged.
		/// </summary>
		public void Log(int logLevel, string code, byte[] message) { Log(logLevel, code, message, 0, message.Length); }
		public void Log(int logLevel, string code, byte[] message, string module, string subModule) { Log(logLevel, code, message); }
		/// <summary>
		/// The bytes are decoded as UTF-8 and logged as text.
		/// </summary>
		public void Log(int logLevel, string code, byte[] message, int offset, int length) { Log(logLevel, code, System.Text.Encoding.UTF8.GetString(message, offset, length)); }
	}
}
