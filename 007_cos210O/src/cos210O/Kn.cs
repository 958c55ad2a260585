using System.Collections;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;
using System;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectProviderFactory.
	/// </summary>
	public abstract class Kn : DbProviderFactory {
	}
}
