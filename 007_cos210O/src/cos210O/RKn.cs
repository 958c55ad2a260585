using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component view.</summary>
	internal interface RKn {
			/// <summary>
			/// The only member of this view; callers see nothing else of the component.
			/// </summary>
			string m(string p0);
}
}
