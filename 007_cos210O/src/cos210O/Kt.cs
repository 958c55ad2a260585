using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Names the reader uses: awr is the schema table name of a result that reads no table.</summary>
	internal class Kt {
			public static string awr = "";
}
}
