namespace SharePointConnector
{
	/// <summary>
	/// StreamQueryRunner: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamQueryRunner
	{
		public StreamQueryRunner(SharePointConnector.BodyStream arg0, SharePointConnector.IDecodeSink arg1, object arg2, string[] arg3)
		{
		}

		public void b()
		{
			throw new System.NotImplementedException("StreamQueryRunner.b");
		}
	}
}
