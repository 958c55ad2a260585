using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Builds the log target of a connection's settings (S): the log file, which j gives. The
	/// product name (k), the log modules (P) and the line prefix (M) leave the file as it is.
	/// </summary>
	internal class kX {
		private readonly string target;
		private kX(string target) { this.target = target; }
		internal void M(string prefix) { }
		internal static kX S(string logFile, int verbosity, string maxSize, int maxCount) { return new kX(logFile); }
		internal string j() { return target; }
		internal dynamic u(params object[] args) { throw new NotImplementedException("kX.u"); }
		internal void k(string product) { }
		internal dynamic c(LogEventSink a0) { throw new NotImplementedException("kX.c"); }
		internal static dynamic E(string a0) { throw new NotImplementedException("kX.E"); }
		internal void P(string modules) { }
	}
}
