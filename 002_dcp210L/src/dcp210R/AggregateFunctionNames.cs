using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>The names of the aggregate functions.</summary>
	internal static class AggregateFunctionNames {
		/// <summary>
		/// Each name is spelled in upper case, so an ordinal comparison matches only input that is
		/// upper case too.
		/// </summary>
		internal const string Count = "COUNT";
		internal const string CountBig = "COUNT_BIG";
		internal const string Avg = "AVG";
		internal const string Var = "VAR";
		internal const string VarP = "VARP";
		internal const string StDev = "STDEV";
		internal const string StDevP = "STDEVP";
		internal const string Min = "MIN";
		internal const string Max = "MAX";
		internal const string Sum = "SUM";
		internal const string GroupConcat = "GROUP_CONCAT";
	}
}
