namespace SharePointConnector
{
	/// <summary>
	/// ljh: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ljh
	{
		public string b()
		{
			throw new System.NotImplementedException("ljh.b");
		}

		public int q()
		{
			throw new System.NotImplementedException("ljh.q");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("ljh.V");
		}
	}
}
