namespace SharePointConnector
{
	/// <summary>
	/// DomHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class DomHelper
	{
		public static SharePointConnector.ArnPairList<string> b(object arg0, string arg1, bool arg2)
		{
			throw new System.NotImplementedException("DomHelper.b");
		}
	}
}
