using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A statement that takes parameters.</summary>
	internal interface ghe {
			/// <summary>
			/// Each statement supplies its own declared parameters here.
			/// </summary>
			cos210O.DeclaredProcedureParameters v();
}
}
