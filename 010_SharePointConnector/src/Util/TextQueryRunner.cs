namespace SharePointConnector
{
	/// <summary>
	/// Runs a text query operation on its connection.
	/// </summary>
	internal class TextQueryRunner
	{
		private readonly SharePointConnector.TextQueryOperation operation;

		public TextQueryRunner(SharePointConnector.ConnectionInfo arg0, SharePointConnector.TextQueryOperation arg1)
		{
			operation = arg1;
		}

		public void jE()
		{
			operation.Process();
		}
	}
}
