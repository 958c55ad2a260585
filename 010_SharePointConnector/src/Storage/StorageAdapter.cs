namespace SharePointConnector
{
	/// <summary>
	/// The layer StorageFactory puts around the providers that emulate copy or list recursively.
	/// </summary>
	internal class StorageAdapter : StorageDecorator
	{
		public StorageAdapter(IFileStore inner)
			: base(inner)
		{
		}
	}
}
