using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>The names of the aggregate functions.</summary>
	internal static class AggregateFunctionNames {
		internal const string G = "COUNT";
		internal const string Q = "COUNT_BIG";
		internal const string A = "AVG";
		internal const string c = "VAR";
		internal const string v = "VARP";
		internal const string F = "STDEV";
		internal const string m = "STDEVP";
		internal const string u = "MIN";
		internal const string r = "MAX";
		internal const string t = "SUM";
		internal const string S = "GROUP_CONCAT";
	}
}
