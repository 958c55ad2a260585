namespace SharePointConnector
{
	/// <summary>
	/// Clock: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class Clock
	{
		public static int D()
		{
			throw new System.NotImplementedException("Clock.D");
		}
	}
}
