namespace SharePointConnector
{
	/// <summary>
	/// dEx: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class dEx
	{
		public int F()
		{
			throw new System.NotImplementedException("dEx.F");
		}

		public bool f;
		public string M()
		{
			throw new System.NotImplementedException("dEx.M");
		}
	}
}
