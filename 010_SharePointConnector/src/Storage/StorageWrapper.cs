namespace SharePointConnector
{
	/// <summary>
	/// The outer layer StorageFactory puts around each provider: the provider under the connection's settings.
	/// </summary>
	internal class StorageWrapper : StorageDecorator
	{
		public StorageWrapper(IFileStore inner, ConnectionSettings settings)
			: base(inner)
		{
		}
	}
}
