namespace SharePointConnector
{
	/// <summary>
	/// ConfigFile: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConfigFile
	{
		public string a(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ConfigFile.a");
		}

		public static SharePointConnector.ConfigFile c(string arg0)
		{
			throw new System.NotImplementedException("ConfigFile.c");
		}

		public static SharePointConnector.ConfigFile J(SharePointConnector.FileBodyStream arg0)
		{
			throw new System.NotImplementedException("ConfigFile.J");
		}

		public string[] r(string arg0)
		{
			throw new System.NotImplementedException("ConfigFile.r");
		}

		public string[] w(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ConfigFile.w");
		}

		public SharePointConnector.ArnPairList<string> xj()
		{
			throw new System.NotImplementedException("ConfigFile.xj");
		}

		public bool y(string arg0)
		{
			throw new System.NotImplementedException("ConfigFile.y");
		}
	}
}
