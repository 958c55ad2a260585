using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A raw setting handed to a low-level component (compile-only).</summary>
	internal class RVW {
			internal RVW(string p0) {
		}
}
}
