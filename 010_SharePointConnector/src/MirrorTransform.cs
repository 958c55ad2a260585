/*
 * Applies a column mapping to every row, building that mapping once from the first row. Initialize
 * loads the columns of the table named by transform:tableName and takes the parsed query from the
 * context. ProcessRow builds columnMap on its first call and then gives each row's key index and
 * values to TableLookup.e along with columnMap.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class MirrorTransform : RowTransformBase
	{
		private HeaderMap columnMap;

		private bool initialized;

		private EvdeFen.Sql.SqlParser query;

		public override void Initialize(RSSBus.RSBContext context)
		{
			string tableName = context.GetInput("transform:tableName");
			query = (EvdeFen.Sql.SqlParser)context.GetObject("query");
			this.columns = TableLookup.e(context, tableName);
			this.columnMap = new HeaderMap();
			this.initialized = false;
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			// The map is built once per Initialize from the first row's key index and reused for
			// every later row.
			bool ready = this.initialized;
			if (!ready)
			{
				TableLookup.Q((HeaderMap)row.GetKeyIndex(), this.columns, query.GetStatement(), this.columnMap, "other:mirror");
				this.initialized = true;
			}

			TableLookup.e((HeaderMap)row.GetKeyIndex(), (ItemList)row.GetValues(), this.columnMap);
		}

		private ColumnSet columns = new ColumnSet();
	}
}
