/*
 * Initialize collects the table's columns whose iscurrency extra info reads as true. For each row,
 * ProcessRow replaces every non-empty value in those columns with StringUtil.YM applied to that
 * value.
 */
using System;
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class TrimmedCurrencyTransform : RowTransformBase
	{
		private StringList<string> currencyColumns;

		private string tableName;

		public override void Initialize(RSSBus.RSBContext context)
		{
			EvdeFen.Sql.ColumnInfo column;
			EvdeFen.Sql.ColumnInfo[] columns = TableLookup.P(context, tableName);
			for (int index = 0; index < columns.Length; index++)
			{
				column = columns[index];
				// Columns with missing or unreadable iscurrency info count as false and are left
				// out.
				bool skip = !StringUtil.ToBool(column.GetExtraInfo("iscurrency"), false);
				if (!skip)
				{
					currencyColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			string name, value;
			bool skip;
			ItemEnumerator<string> names = currencyColumns.c();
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
						row.SetAttr(name, StringUtil.YM(row.GetAttr(name)));
					}
				}
			}
			finally
			{
				skip = names == null;
				if (!skip)
				{
					((System.IDisposable)names).Dispose();
				}
			}
		}
	}
}
