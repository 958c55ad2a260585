namespace SharePointConnector
{
	/// <summary>
	/// SchemaBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SchemaBase
	{
	}
}
