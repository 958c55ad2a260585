using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Applies a setting to the low-level crypto components (compile-only).</summary>
	internal class c {
			public void a(string p0) {
		}
}
}
