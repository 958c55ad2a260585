using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The columns of a CSV document (Format=CSV): the names of its header row, in order, as string
	/// columns; the document is read through TextQueryOperation.
	/// </summary>
	internal class CsvColumnsOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			RSBItem item = new RSBItem();
			item.CopyFrom(context.GetInputItem());
			// A document with a header and no rows still pushes one empty row with the columns.
			item.SetAttr("pushempty", "true");
			RSBItem[] rows = context.GetFeed(new TextQueryOperation(), item);
			if (rows.Length == 0)
			{
				return;
			}
			foreach (string name in rows[0].ListAttrs())
			{
				context.SetOutput("ColumnName", name);
				context.SetOutput("SystemDataType", "string");
				context.SetOutput("IsKey", "false");
				context.SetOutput("IsReadOnly", "false");
				context.PushItem();
			}
		}
	}
}
