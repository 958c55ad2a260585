namespace SharePointConnector
{
	/// <summary>
	/// SchemaLoaderBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal abstract class SchemaLoaderBase
	{
		public abstract void LoadSliceColumns();
		public EvdeFen.Sql.IDataConnection H;

		public StringMap<string, string[]> w;
	}
}
