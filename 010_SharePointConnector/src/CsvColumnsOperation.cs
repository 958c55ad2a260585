using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The columns of a CSV document (Format=CSV), in order: the ones a schema.ini names, with its
	/// types; else the names of the header row, typed by ColumnMetadataTransform from the first
	/// RowScanDepth rows (all strings with TypeDetectionScheme=None). The document is read through
	/// TextQueryOperation.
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
			TextOptions options = TextOptions.g(context, item, ((ConnectionInfo) context.GetObject("connection")).sC());
			if (options.G != null && options.G.GetColumns().QG() > 0)
			{
				foreach (RSBItem column in options.G.GetColumns().k())
				{
					context.SetOutput("ColumnName", column.GetAttr("ColumnName"));
					context.SetOutput("DataTypeName", column.GetAttr("DataTypeName"));
					context.SetOutput("IsKey", "false");
					context.SetOutput("IsReadOnly", "false");
					context.PushItem();
				}
				return;
			}
			// A document with a header and no rows still pushes one empty row with the columns.
			item.SetAttr("pushempty", "true");
			RSBItem[] rows = context.GetFeed(new TextQueryOperation(), item);
			ColumnMetadataTransform transform = new ColumnMetadataTransform();
			transform.Initialize(context);
			foreach (RSBItem row in rows)
			{
				if (!transform.CanContinue())
				{
					break;
				}
				// The pushed copies carry no key index: the columns keep the order they were read in.
				HeaderMap index = new HeaderMap();
				string[] names = row.ListAttrs();
				for (int i = 0; i < names.Length; i++)
				{
					index.D(names[i], i);
				}
				row.SetKeyIndex(index);
				transform.ProcessRow(row);
				transform.OnRowProcessed(row);
			}
			transform.FinishOutput(context);
		}
	}
}
