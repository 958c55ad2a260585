using System;
using System.Collections.Generic;

namespace cos210O {
	/// <summary>
	/// Values a connection keeps between calls (the OAuth realm and resource of the site); the
	/// callers lock it while they read and fill it.
	/// </summary>
	internal class ConnectionSessionValues {
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	}
}
