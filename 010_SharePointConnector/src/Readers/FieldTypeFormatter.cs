namespace SharePointConnector
{
	/// <summary>
	/// FieldTypeFormatter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class FieldTypeFormatter
	{
		public static string P(int arg0)
		{
			throw new System.NotImplementedException("FieldTypeFormatter.P");
		}
	}
}
