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

		/// <summary>Sends the exchange with the method; the response body, as text.</summary>
		public string Send(SharePointConnector.HttpExecution arg0, string arg1)
		{
			return arg0.Send(arg1);
		}
	}
}
