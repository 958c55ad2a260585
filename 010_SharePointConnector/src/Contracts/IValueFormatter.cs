namespace SharePointConnector
{
	/// <summary>
	/// IValueFormatter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IValueFormatter
	{
		string Format(string arg0, string[] arg1);
	}
}
