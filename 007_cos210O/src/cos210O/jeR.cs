using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Base of the query slicer (RRI): the parent keys of each navigation table (compile-only: the slicer is not run here).</summary>
	internal class jeR {
			public virtual void dx() {
		}
		public gcY<string, string[]> H = new gcY<string, string[]>();
}
}
