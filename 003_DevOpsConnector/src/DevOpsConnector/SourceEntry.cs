using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SourceEntry {
		internal dynamic ri(params object[] args) { throw new NotImplementedException("SourceEntry.ri"); }
	}
}
