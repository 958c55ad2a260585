using System.IO;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The table of a CSV document (Format=CSV): the TableName setting, or else the document's file
	/// name without its extension.
	/// </summary>
	internal class CsvTablesOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			ConnectionInfo connection = (ConnectionInfo) context.GetObject("connection");
			string uri = context.GetInputItem().GetAttr("uri");
			string table = connection.GetConnectionProperty("TableName");
			if (StringUtil.IsNullOrEmpty(table))
			{
				table = Path.GetFileNameWithoutExtension(StringUtil.g(StringUtil.IfEmpty(uri, "").Split('?')[0]));
			}
			context.SetOutput("BaseCatalogName", connection.GetCatalogName());
			context.SetOutput("BaseSchemaName", connection.GetSchemaName());
			context.SetOutput("tablename", table);
			context.SetOutput("TableType", "TABLE");
			context.SetOutput("other:uri", uri);
			context.PushItem();
		}
	}
}
