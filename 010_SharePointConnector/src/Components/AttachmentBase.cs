namespace SharePointConnector
{
	/// <summary>
	/// AttachmentBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AttachmentBase
	{
	}
}
