namespace SharePointConnector
{
	/// <summary>
	/// DataTypeMapper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class DataTypeMapper
	{
		public static int X(object arg0)
		{
			throw new System.NotImplementedException("DataTypeMapper.X");
		}
	}
}
