using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>The licence details of the installed licence; there is none (UBI.H returns null).</summary>
	internal class gBK {
	}
}
