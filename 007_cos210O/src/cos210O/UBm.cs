using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>The connection-setting catalogue of the "apiserver" integration (UBo): none is carried for this part, so it is empty.</summary>
	internal class UBm : WD {
	}
}
