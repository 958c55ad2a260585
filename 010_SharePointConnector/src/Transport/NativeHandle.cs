namespace SharePointConnector
{
	/// <summary>
	/// NativeHandle: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class NativeHandle
	{
		public static void Release(object arg0)
		{
			throw new System.NotImplementedException("NativeHandle.Release");
		}
	}
}
