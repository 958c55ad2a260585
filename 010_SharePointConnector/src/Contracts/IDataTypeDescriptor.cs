namespace SharePointConnector
{
	/// <summary>
	/// IDataTypeDescriptor: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IDataTypeDescriptor
	{
		EvdeFen.Sql.ResultDataType v(int arg0, int arg1, int arg2, int arg3);
	}
}
