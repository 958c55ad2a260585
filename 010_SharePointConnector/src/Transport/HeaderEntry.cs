namespace SharePointConnector
{
	/// <summary>
	/// HeaderEntry: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HeaderEntry
	{
		public HeaderEntry(string arg0, string arg1)
		{
		}
	}
}
