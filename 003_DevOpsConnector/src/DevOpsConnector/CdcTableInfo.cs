/*
 * Carries one table's schema, name and the begin and end xids of its change window.
 */
namespace DevOpsConnector
{
	internal class CdcTableInfo
	{
		public string SchemaName;
		public string TableName;
		public string BeginXid;
		public string EndXid;
		public CdcTableInfo()
		{
		}
	}
}
