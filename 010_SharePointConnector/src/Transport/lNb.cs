namespace SharePointConnector
{
	/// <summary>
	/// The row sets of a SharePoint list response (ListsService.GetResponseRows), by index.
	/// </summary>
	internal class lNb : ItemList
	{
		public object c()
		{
			throw new System.NotImplementedException("lNb.c");
		}

		public object g(int arg0)
		{
			throw new System.NotImplementedException("lNb.g");
		}

		public int n()
		{
			throw new System.NotImplementedException("lNb.n");
		}
	}
}
