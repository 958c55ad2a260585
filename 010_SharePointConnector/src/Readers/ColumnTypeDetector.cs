namespace SharePointConnector
{
	/// <summary>
	/// ColumnTypeDetector: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ColumnTypeDetector
	{
		public ColumnTypeDetector(object arg0)
		{
		}

		public string M(string arg0)
		{
			throw new System.NotImplementedException("ColumnTypeDetector.M");
		}

		public string M(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ColumnTypeDetector.M");
		}

		public void O(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ColumnTypeDetector.O");
		}

		public string U(string arg0)
		{
			throw new System.NotImplementedException("ColumnTypeDetector.U");
		}

		public StringMap<string, ColumnDescriptor> X()
		{
			throw new System.NotImplementedException("ColumnTypeDetector.X");
		}

		public StringList<string> y()
		{
			throw new System.NotImplementedException("ColumnTypeDetector.y");
		}
		public ColumnTypeDetector()
		{
		}
	}
}
