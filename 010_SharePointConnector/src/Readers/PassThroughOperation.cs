namespace SharePointConnector
{
	/// <summary>
	/// PassThroughOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class PassThroughOperation
	{
		public bool a(RSSBus.RSBItem arg0)
		{
			throw new System.NotImplementedException("PassThroughOperation.a");
		}

		public void U(RSSBus.RSBItem arg0)
		{
			throw new System.NotImplementedException("PassThroughOperation.U");
		}
	}
}
