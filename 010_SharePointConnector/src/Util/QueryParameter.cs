namespace SharePointConnector
{
	/// <summary>
	/// QueryParameter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class QueryParameter
	{
		public string GetValue()
		{
			throw new System.NotImplementedException("QueryParameter.GetValue");
		}

		public bool NameIs(string arg0)
		{
			throw new System.NotImplementedException("QueryParameter.NameIs");
		}

		public static SharePointConnector.ItemList Parse(string arg0, char arg1)
		{
			throw new System.NotImplementedException("QueryParameter.Parse");
		}
	}
}
