/*
 * Adjusts query options for SharePoint list queries. SetCurrentTable must be called before
 * ApplyQueryOptions, which reads that table's itemcount and islist values. RewriteExpression
 * reports every NOT condition as unsupported.
 */
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	internal class ListQueryRewriter : QueryRewriterBase
	{
		private TableInfo currentTable;
		private bool includeAll = false;
		public ListQueryRewriter()
		{
			V = true;
		}
		public override void ApplyQueryOptions(SqlQueryStatement statement)
		{
			// A missing count reads as 0. A table with 4950 or more items gets no options unless
			// SetIncludeAll(true) was called, so a table with 5000 items is skipped while one with
			// 4949 continues.
			if (StringHelper.ToInt(currentTable.GetExtraInfo("other:itemcount"), 0) >= 4950 && !includeAll)
			{
				return;
			}
			
			if (StringHelper.ToBoolean(currentTable.GetExtraInfo("other:islist"), false) || StringHelper.EqualsIgnoreCase("Lists", currentTable.GetTableName()))
			{
				f = "ExpandAll";
			}
			base.ApplyQueryOptions(statement);
		}
		
		public void SetCurrentTable(TableInfo tableInfo)
		{
			currentTable = tableInfo;
		}
		
		public void SetIncludeAll(bool value)
		{
			includeAll = value;
		}

		protected internal override QueryRewriterBase.RewriteResult RewriteExpression(CamlBuilder theQuery, CamlBuilder rawQuery, SqlExpression currentExpression, 
			bool option, StringMap<string, string> values, string builder)
		{
			if (currentExpression is SqlConditionNot)
			{
				return QueryRewriterBase.RewriteResult.Unsupported;
			}
			return base.RewriteExpression(theQuery, rawQuery, currentExpression, option, values, builder);
		}
	}
}
