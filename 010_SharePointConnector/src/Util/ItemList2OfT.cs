namespace SharePointConnector
{
	/// <summary>
	/// The typed list JsonGetOperation2 and XmlGetOperation2 keep their names in: the part's StringList.
	/// </summary>
	internal class ItemList2<T> : StringList<T>
	{
	}
}
