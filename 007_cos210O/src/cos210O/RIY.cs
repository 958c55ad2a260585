using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class RIY {
			public string H() {
			return default(string);
		}
		public string T() {
			return default(string);
		}
		public string W() {
			return default(string);
		}
		public string y() {
			return default(string);
		}
}
}
