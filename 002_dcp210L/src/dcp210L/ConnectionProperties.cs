using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// The connection properties of the provider, in their native order, from the property
	/// catalogue AccessPropertyCatalogue (16 fields a property; the first is the name).
	/// </summary>
	internal static class ConnectionProperties {
		private const int FieldsPerProperty = 16;

		/// <summary>All properties (name null), or the one of that name.</summary>
		public static ConnectionProperty[] GetProperties(string name) {
			string[] catalogue = new AccessPropertyCatalogue().qS();
			List<ConnectionProperty> properties = new List<ConnectionProperty>();
			for (int i = 0; i + FieldsPerProperty <= catalogue.Length; i += FieldsPerProperty) {
				if (name == null || string.Equals(name, catalogue[i], StringComparison.OrdinalIgnoreCase)) {
					ConnectionProperty property = new ConnectionProperty();
					property.Name = catalogue[i];
					properties.Add(property);
				}
			}
			return properties.ToArray();
		}
	}
}
