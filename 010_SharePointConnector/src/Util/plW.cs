namespace SharePointConnector
{
	/// <summary>
	/// plW: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class plW
	{
		public plW(SharePointConnector.ConnectionInfo arg0, SharePointConnector.TextQueryOperation arg1)
		{
		}
		public void jE()
		{
			throw new System.NotImplementedException("plW.jE");
		}
	}
}
