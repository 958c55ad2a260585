namespace SharePointConnector
{
	/// <summary>
	/// ljr: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ljr
	{
		public bool g()
		{
			throw new System.NotImplementedException("ljr.g");
		}

		public bool g(string arg0)
		{
			throw new System.NotImplementedException("ljr.g");
		}

		public bool s()
		{
			throw new System.NotImplementedException("ljr.s");
		}

		public string t()
		{
			throw new System.NotImplementedException("ljr.t");
		}
	}
}
