using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>The rows of a batch source (compile-only: batches are not run here).</summary>
	internal class mK {
			public bool el() {
			return false;
		}
		public string lw(int p0) {
			return null;
		}
}
}
