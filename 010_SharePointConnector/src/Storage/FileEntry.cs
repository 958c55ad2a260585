namespace SharePointConnector
{
	/// <summary>
	/// FileEntry: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileEntry
	{
		public object name;

		public string path;

		public object type;
	}
}
