namespace SharePointConnector
{
	/// <summary>
	/// ResponseItem: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ResponseItem
	{
		public string F()
		{
			throw new System.NotImplementedException("ResponseItem.F");
		}

		public string g()
		{
			throw new System.NotImplementedException("ResponseItem.g");
		}

		public int P()
		{
			throw new System.NotImplementedException("ResponseItem.P");
		}
	}
}
