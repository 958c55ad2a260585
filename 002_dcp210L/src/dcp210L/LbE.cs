using System;

namespace dcp210L {
	/// <summary>
	/// The product's constants: the provider name the data connection is made for, the data source
	/// name the connection reports, and the product information lookup.
	/// </summary>
	internal static class LbE {
		internal static readonly string etm = "Access";

		internal static readonly string F = "Access";

		/// <summary>Product information by name; returns its key.</summary>
		internal static string X(string name) {
			return name;
		}
	}
}
