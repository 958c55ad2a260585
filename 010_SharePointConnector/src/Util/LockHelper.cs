namespace SharePointConnector
{
	/// <summary>
	/// LockHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class LockHelper
	{
		public static void g(object arg0, int arg1)
		{
			throw new System.NotImplementedException("LockHelper.g");
		}

		public static void l(object arg0)
		{
			throw new System.NotImplementedException("LockHelper.l");
		}
	}
}
