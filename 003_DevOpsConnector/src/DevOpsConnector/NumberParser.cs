using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class NumberParser {
		internal static dynamic ReportInvalid(params object[] args) { throw new NotImplementedException("NumberParser.ReportInvalid"); }
		internal static dynamic TryParse(params object[] args) { throw new NotImplementedException("NumberParser.TryParse"); }
	}
}
