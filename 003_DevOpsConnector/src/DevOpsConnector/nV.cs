using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class nV : FileLogger {
		internal nV(string target, int verbosity) : base(target, verbosity) { }
		/// <summary>Releases the log file: each line is written and closed as it is logged.</summary>
		internal void G() { }
		internal dynamic L(LogEventSink a0) { throw new NotImplementedException("nV.L"); }
	}
}
