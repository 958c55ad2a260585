namespace SharePointConnector
{
	/// <summary>
	/// HttpCommandRunner: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HttpCommandRunner
	{
		public string q(SharePointConnector.HttpExecution arg0)
		{
			throw new System.NotImplementedException("HttpCommandRunner.q");
		}

		public string v(SharePointConnector.HttpExecution arg0, string arg1)
		{
			throw new System.NotImplementedException("HttpCommandRunner.v");
		}
	}
}
