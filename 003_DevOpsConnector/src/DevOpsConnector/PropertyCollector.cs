using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Collects the extra properties of a listing row (a table's or a column's other:* settings,
	/// for example): every field of the row, with its value, except the fields the record already
	/// holds (the names given), as a flat name, value list.
	/// </summary>
	internal class PropertyCollector {
		private readonly string[] excluded;

		public PropertyCollector(string[] excluded) {
			this.excluded = excluded ?? new string[0];
		}

		public object X(DataRow2 row) {
			ItemList<string> pairs = new ItemList<string>();
			foreach (string name in row.DC()) {
				if (StringUtil.QL(name) || Array.Exists(excluded, e => string.Equals(e, name, StringComparison.OrdinalIgnoreCase))) {
					continue;
				}
				string value = row.Dz(name);
				if (value != null) {
					pairs.Add(name);
					pairs.Add(value);
				}
			}
			return pairs;
		}
	}
}
