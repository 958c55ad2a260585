using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How indexes are listed: I, X and M pick which kinds are included, e whether the name
	/// patterns are matched as patterns.
	/// </summary>
	internal class IndexQueryOptions {
		public bool I;
		public bool X;
		public bool M;
		public bool e = true;
	}
}
