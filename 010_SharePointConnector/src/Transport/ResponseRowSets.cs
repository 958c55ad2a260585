namespace SharePointConnector
{
	/// <summary>
	/// The row sets of a SharePoint list response (ListsService.GetResponseRows), by index: c the
	/// last one, g one by index, n the count.
	/// </summary>
	internal class ResponseRowSets : ItemList
	{
		public object c()
		{
			return this[Count - 1];
		}

		public object g(int arg0)
		{
			return this[arg0];
		}

		public int n()
		{
			return Count;
		}
	}
}
