using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A catalogue of connection settings: a flat table of 16 strings per setting.</summary>
	internal interface WD {
	}
}
