/*
 * Initialize collects the names of the table's columns, found through the tablename input, whose
 * data type code is 7, 8 or 15. For each row, ProcessRow then replaces every non-empty value in
 * those columns with the result of calling StringUtil.wI with the value, "%" and an empty string.
 */
using System;
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class PercentStripTransform : RowTransformBase
	{
		private StringList<string> percentColumns = new StringList<string>();

		public override void Initialize(RSSBus.RSBContext context)
		{
			EvdeFen.Sql.ColumnInfo column;
			int dataType;
			EvdeFen.Sql.ColumnInfo[] columns = TableLookup.P(context, context.GetInput("tablename"));
			for (int index = 0; index < columns.Length; index++)
			{
				column = columns[index];
				dataType = column.GetDataType();
				bool skip = dataType != 7 &&
					dataType != 8 &&
					!(dataType == 15);
				if (!skip)
				{
					percentColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			string name, value;
			bool skip;
			ItemEnumerator<string> names = percentColumns.c();
			try
			{
				for (; names.MoveNext();)
				{
					name = names.get_Current();
					value = row.GetAttr(name);
					// Null or empty values are left unchanged.
					skip = StringUtil.IsNullOrEmpty(value);
					if (!skip)
					{
						row.SetAttr(name, StringUtil.wI(value, "%", ""));
					}
				}
			}
			finally
			{
				// The finally block disposes the enumerator even when a row update throws.
				skip = names == null;
				if (!skip)
				{
					((System.IDisposable)names).Dispose();
				}
			}
		}
	}
}
