namespace SharePointConnector
{
	/// <summary>
	/// TransformStep: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TransformStep
	{
	}
}
