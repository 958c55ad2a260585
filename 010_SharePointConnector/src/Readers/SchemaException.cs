namespace SharePointConnector
{
	/// <summary>
	/// SchemaException: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class SchemaException
	{
		public static System.Exception Create(string arg0, string arg1, string[] arg2)
		{
			throw new System.NotImplementedException("SchemaException.Create");
		}
	}
}
