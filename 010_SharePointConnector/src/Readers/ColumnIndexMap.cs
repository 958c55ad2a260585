namespace SharePointConnector
{
	/// <summary>
	/// ColumnIndexMap: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ColumnIndexMap : System.Collections.Hashtable
	{
		public void D(string arg0, int arg1)
		{
			throw new System.NotImplementedException("ColumnIndexMap.D");
		}
	}
}
