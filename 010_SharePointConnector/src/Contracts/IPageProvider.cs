namespace SharePointConnector
{
	/// <summary>
	/// IPageProvider: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IPageProvider
	{
		void xZ(string arg0);
	}
}
