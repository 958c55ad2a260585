using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Base of the query slicer (ParentKeySlicer): dx fills H with the parent keys of each table below a parent, by lower-case table name; the data access (RestDataAccess) slices a query on them.</summary>
	internal class jeR {
			public virtual void dx() {
		}
		public gcY<string, string[]> H = new gcY<string, string[]>();
}
}
