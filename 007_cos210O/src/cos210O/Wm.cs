using System;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// A connection pool: the settings parsed for its connection string (bcy).
	/// </summary>
	internal class Wm {
		public DbConnectionStringBuilder bcy;
	}
}
