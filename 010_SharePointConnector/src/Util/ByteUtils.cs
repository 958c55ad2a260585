namespace SharePointConnector
{
	/// <summary>
	/// ByteUtils: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ByteUtils
	{
		public static object Vh(string arg0)
		{
			throw new System.NotImplementedException("ByteUtils.Vh");
		}

		public static object X(byte[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("ByteUtils.X");
		}
	}
}
