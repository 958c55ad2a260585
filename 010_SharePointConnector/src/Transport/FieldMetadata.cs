namespace SharePointConnector
{
	/// <summary>
	/// FieldMetadata: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FieldMetadata
	{
		public ItemList b;

		public string DeferredUri;

		public ItemList K;

		public ItemList Names;

		public string TypeName;

		public ItemList Values;
	}
}
