using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class IdentifierHelper {
		/// <summary>
		/// The name as the database stores it: lower-cased or upper-cased when the options say
		/// the database stores identifiers so, else as given.
		/// </summary>
		internal static string I(string name, EvdeFen.Sql.RebuildOptions options) {
			if (name == null || options == null) return name;
			if (options.GetStoresLowercaseIdentifiers()) return name.ToLowerInvariant();
			if (options.GetStoresUpperCaseIdentifiers()) return name.ToUpperInvariant();
			return name;
		}
		internal static dynamic Escape(params object[] args) { throw new NotImplementedException("IdentifierHelper.Escape"); }
		internal static dynamic Normalize(string a0, EvdeFen.Sql.RebuildOptions a1) { throw new NotImplementedException("IdentifierHelper.Normalize"); }
	}
}
