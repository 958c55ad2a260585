namespace SharePointConnector
{
	/// <summary>
	/// HandlePool: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class HandlePool
	{
		public static void Remove(object arg0)
		{
			throw new System.NotImplementedException("HandlePool.Remove");
		}
	}
}
