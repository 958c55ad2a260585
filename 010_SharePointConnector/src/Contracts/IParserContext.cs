namespace SharePointConnector
{
	/// <summary>
	/// IParserContext: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IParserContext
	{
		void n(string arg0);
	}
}
