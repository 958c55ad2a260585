namespace SharePointConnector
{
	/// <summary>
	/// The value kinds a JSON body field is written as (the paging parameters, the storage
	/// uploaders' flags): text, number, boolean.
	/// </summary>
	internal static class JsonFieldOptions<T>
	{
		/// <summary>A text value (quoted).</summary>
		public const int ajk = 1;

		/// <summary>A number value (unquoted).</summary>
		public const int ajl = 2;

		/// <summary>A boolean value (unquoted).</summary>
		public const int m = 3;
	}
}
