namespace DevOpsConnector {
	/// <summary>
	/// The named value kinds of a type (for ColumnValueType: a is a plain string).
	/// </summary>
	internal static class TypeMap<T> {
		public const ColumnValueType Default = ColumnValueType.Default;
		public const ColumnValueType a = ColumnValueType.String;
		public const ColumnValueType Array = ColumnValueType.Array;
		public const ColumnValueType RawJson = ColumnValueType.RawJson;
	}
}
