using System;

namespace DevOpsConnector {
	/// <summary>
	/// One filter of a metadata list: the Kind (0 none, 1 exact name, 2 LIKE pattern, 6 exact
	/// value, 1001/1002 the collections' own tests), the Value and the Field it tests. FromArgument builds
	/// the filter for a catalog/schema/table argument.
	/// </summary>
	internal class MetadataFilter {
		public int Kind;
		public string Value;
		public string Escape;
		public string Field;

		public MetadataFilter(int kind, string value, string escape, string field) {
			this.Kind = kind;
			this.Value = value;
			this.Escape = escape;
			this.Field = field;
		}

		/// <summary>
		/// No value gives kind 0; a value holding % or _ gives a LIKE pattern (2) when patterns are
		/// allowed; any other value an exact name (1).
		/// </summary>
		public static MetadataFilter FromArgument(string value, string field, bool allowPatterns) {
			if (value == null) return new MetadataFilter(0, null, null, field);
			if (allowPatterns && value.IndexOfAny(new[] { '%', '_' }) >= 0) return new MetadataFilter(2, value, null, field);
			return new MetadataFilter(1, value, null, field);
		}
	}
}
