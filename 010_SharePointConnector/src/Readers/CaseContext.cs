namespace SharePointConnector
{
	/// <summary>
	/// CaseContext: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CaseContext
	{
		public CaseContext(SharePointConnector.PathSeparators arg0)
		{
		}
	}
}
