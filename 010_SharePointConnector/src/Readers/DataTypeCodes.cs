namespace SharePointConnector
{
	/// <summary>
	/// DataTypeCodes: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class DataTypeCodes
	{
		public static int b;

		public static int E;

		public static int k;

		public static int M;

		public static int p;
	}
}
