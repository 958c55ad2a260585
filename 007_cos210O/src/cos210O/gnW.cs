using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>The tick offset a TimeSpan parameter is added to when it is sent as a date and time.</summary>
	internal class gnW {
			public static long W;
}
}
