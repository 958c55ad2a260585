namespace SharePointConnector
{
	/// <summary>
	/// ArgumentMap: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArgumentMap
	{
		public string c()
		{
			throw new System.NotImplementedException("ArgumentMap.c");
		}

		public bool l()
		{
			throw new System.NotImplementedException("ArgumentMap.l");
		}

		public bool mB(string arg0)
		{
			throw new System.NotImplementedException("ArgumentMap.mB");
		}

		public object t()
		{
			throw new System.NotImplementedException("ArgumentMap.t");
		}

		public bool U()
		{
			throw new System.NotImplementedException("ArgumentMap.U");
		}
	}
}
