namespace SharePointConnector
{
	/// <summary>
	/// TimeConverter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class TimeConverter
	{
		public static long ToDWDate(long arg0)
		{
			throw new System.NotImplementedException("TimeConverter.ToDWDate");
		}
	}
}
