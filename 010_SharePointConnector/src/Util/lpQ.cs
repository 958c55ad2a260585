namespace SharePointConnector
{
	/// <summary>
	/// lpQ: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class lpQ
	{
		public string Em()
		{
			throw new System.NotImplementedException("lpQ.Em");
		}

		public bool EY()
		{
			throw new System.NotImplementedException("lpQ.EY");
		}
	}
}
