using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A connection-setting catalogue as UBo hands it out.</summary>
	internal class WW {
			internal WW(cos210O.WD p0) {
		}
}
}
