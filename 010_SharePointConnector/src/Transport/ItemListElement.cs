namespace SharePointConnector
{
	/// <summary>
	/// ItemListElement: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ItemListElement
	{
		public object Cl()
		{
			throw new System.NotImplementedException("ItemListElement.Cl");
		}
	}
}
