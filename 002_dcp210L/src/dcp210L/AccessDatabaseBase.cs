using System;

namespace dcp210L {
	/// <summary>
	/// Base of AccessDatabase, the open database of a data access.
	/// </summary>
	internal abstract class AccessDatabaseBase {
	}
}
