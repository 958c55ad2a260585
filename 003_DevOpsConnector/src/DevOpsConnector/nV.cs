using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class nV : EvdeFen.Sql.ILogger {
		public void Log(int logLevel, string code, string message) { }
		public void Log(int logLevel, string code, string message, string module, string subModule) { }
		public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) { }
		public void Log(int logLevel, string code, string format, string[] args) { }
		public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) { }
		public void LogException(int verbosity, string code, System.Exception ex) { }
		public void Log(int logLevel, string code, byte[] message) { }
		public void Log(int logLevel, string code, byte[] message, string module, string subModule) { }
		public void Log(int logLevel, string code, byte[] message, int offset, int length) { }
		internal nV(params object[] args) { }
		internal dynamic G() { throw new NotImplementedException("nV.G"); }
		internal dynamic L(rF a0) { throw new NotImplementedException("nV.L"); }
	}
}
