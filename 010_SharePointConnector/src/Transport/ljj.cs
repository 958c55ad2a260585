namespace SharePointConnector
{
	/// <summary>
	/// ljj: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ljj
	{
		public int h()
		{
			throw new System.NotImplementedException("ljj.h");
		}

		public void l(int arg0)
		{
			throw new System.NotImplementedException("ljj.l");
		}

		public void NC(int arg0, string arg1)
		{
			throw new System.NotImplementedException("ljj.NC");
		}

		public string w(int arg0)
		{
			throw new System.NotImplementedException("ljj.w");
		}
	}
}
