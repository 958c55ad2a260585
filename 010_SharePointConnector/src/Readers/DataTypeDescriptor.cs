namespace SharePointConnector
{
	/// <summary>
	/// The result type of a column from its DbType number and the size, precision and scale given
	/// (-1 where none is given, taken as 0).
	/// </summary>
	internal class DataTypeDescriptor : IDataTypeDescriptor
	{
		public DataTypeDescriptor(SharePointConnector.ConnectionInfo arg0)
		{
		}

		public EvdeFen.Sql.ResultDataType v(int arg0, int arg1, int arg2, int arg3)
		{
			return new EvdeFen.Sql.ResultDataType(arg0, System.Math.Max(arg1, 0), System.Math.Max(arg2, 0), System.Math.Max(arg3, 0));
		}
	}
}
