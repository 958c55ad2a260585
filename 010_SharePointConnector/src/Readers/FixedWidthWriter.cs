namespace SharePointConnector
{
	/// <summary>
	/// FixedWidthWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FixedWidthWriter : IRowWriter
	{
		public FixedWidthWriter(SharePointConnector.TextQueryOperation arg0, int[] arg1)
		{
		}
		public void K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("FixedWidthWriter.K");
		}

		public void N()
		{
			throw new System.NotImplementedException("FixedWidthWriter.N");
		}
	}
}
