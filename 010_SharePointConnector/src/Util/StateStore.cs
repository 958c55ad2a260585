using System;
using System.Collections.Generic;

namespace SharePointConnector
{
	/// <summary>
	/// The state one connection keeps between calls (saved cursors, indexes, the shared get
	/// operation), by key; the context hands it to the operations as "statestore".
	/// </summary>
	internal class StateStore
	{
		private readonly Dictionary<string, IDirectoryStore> entries = new Dictionary<string, IDirectoryStore>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The entry under the key, or null.</summary>
		public IDirectoryStore jp(string key)
		{
			IDirectoryStore entry;
			lock (entries)
			{
				return entries.TryGetValue(key, out entry) ? entry : null;
			}
		}

		/// <summary>Puts the entry under the key.</summary>
		public void Af(string key, IDirectoryStore entry)
		{
			lock (entries)
			{
				entries[key] = entry;
			}
		}
	}
}
