using System;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// A pooled entry: the connection settings it was opened with.
	/// </summary>
	internal sealed class AA {
		public DbConnectionStringBuilder ayd;
	}
}
