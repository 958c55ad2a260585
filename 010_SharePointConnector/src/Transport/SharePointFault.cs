namespace SharePointConnector
{
	/// <summary>
	/// SharePointFault: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SharePointFault : System.Exception
	{
		public SharePointFault(string arg0, string arg1, string arg2)
		{
		}
	}
}
