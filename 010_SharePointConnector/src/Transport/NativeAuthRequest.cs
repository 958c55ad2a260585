namespace SharePointConnector
{
	/// <summary>
	/// NativeAuthRequest: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeAuthRequest
	{
	}
}
