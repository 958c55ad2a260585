using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// A row of a table: its values by column name (any case), tied to the stored row it was read
	/// from so that it can be written back or deleted.
	/// </summary>
	internal sealed class TableRow : Dictionary<string, object> {
		internal readonly object[] stored;

		internal TableRow(object[] stored) : base(StringComparer.OrdinalIgnoreCase) {
			this.stored = stored;
		}

		/// <summary>The raw value of a column (binary and OLE data as bytes).</summary>
		public object GetValue(string name) {
			object value;
			return TryGetValue(name, out value) ? value : null;
		}
	}
}
