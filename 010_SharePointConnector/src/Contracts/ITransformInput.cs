namespace SharePointConnector
{
	/// <summary>
	/// ITransformInput: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ITransformInput : IDirectoryStore
	{
	}
}
