namespace SharePointConnector
{
	/// <summary>
	/// ColumnDescriptor: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ColumnDescriptor
	{
		public ColumnDescriptor(string arg0)
		{
		}

		public bool c()
		{
			throw new System.NotImplementedException("ColumnDescriptor.c");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("ColumnDescriptor.D");
		}

		public string X()
		{
			throw new System.NotImplementedException("ColumnDescriptor.X");
		}
	}
}
