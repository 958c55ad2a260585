using System.Collections;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;
using System;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectParameterCollection.
	/// </summary>
	public abstract class oP : DbParameterCollection {
	}
}
