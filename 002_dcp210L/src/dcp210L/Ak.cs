using System;
using System.Data.CData.Access;

namespace dcp210L {
	/// <summary>
	/// Reads a connection string pair by pair (U() returns null after the last pair).
	/// </summary>
	internal class Ak {
		private readonly CoreConnectionStringParser parser;

		public Ak(string connectionString) {
			parser = new CoreConnectionStringParser(connectionString);
		}

		public Au U() {
			CoreConnectionStringParser.Property property = parser.Next();
			if (property == null) {
				return null;
			}
			Au pair = new Au();
			pair.l = property.key;
			pair.n = property.value;
			return pair;
		}
	}
}
