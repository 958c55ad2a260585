namespace SharePointConnector
{
	/// <summary>
	/// ResultChecker: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ResultChecker
	{
		public ResultChecker(RSSBus.RSBItem arg0)
		{
		}

		public RSSBus.RSBException GetException()
		{
			throw new System.NotImplementedException("ResultChecker.GetException");
		}

		public RSSBus.RSBException l()
		{
			throw new System.NotImplementedException("ResultChecker.l");
		}
	}
}
