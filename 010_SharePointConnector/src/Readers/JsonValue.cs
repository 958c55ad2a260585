namespace SharePointConnector
{
	/// <summary>
	/// JsonValue: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonValue
	{
	}
}
