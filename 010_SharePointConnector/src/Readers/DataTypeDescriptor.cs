namespace SharePointConnector
{
	/// <summary>
	/// DataTypeDescriptor: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DataTypeDescriptor : IDataTypeDescriptor
	{
		public DataTypeDescriptor(SharePointConnector.ConnectionInfo arg0)
		{
		}
		public EvdeFen.Sql.ResultDataType v(int arg0, int arg1, int arg2, int arg3)
		{
			throw new System.NotImplementedException("DataTypeDescriptor.v");
		}
	}
}
