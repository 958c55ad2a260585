namespace SharePointConnector
{
	/// <summary>
	/// StreamBuffer: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class StreamBuffer
	{
		public static SharePointConnector.ITransformInput U(object arg0, bool arg1, int arg2)
		{
			throw new System.NotImplementedException("StreamBuffer.U");
		}
	}
}
