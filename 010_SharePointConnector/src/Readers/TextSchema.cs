namespace SharePointConnector
{
	/// <summary>
	/// TextSchema: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TextSchema
	{
		public TextSchema(string arg0)
		{
		}
	}
}
