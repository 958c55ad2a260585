namespace SharePointConnector
{
	/// <summary>
	/// HttpClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HttpClient
	{
		public string q(SharePointConnector.HttpExecution arg0)
		{
			throw new System.NotImplementedException("HttpClient.q");
		}

		public string v(SharePointConnector.HttpExecution arg0, string arg1)
		{
			throw new System.NotImplementedException("HttpClient.v");
		}
	}
}
