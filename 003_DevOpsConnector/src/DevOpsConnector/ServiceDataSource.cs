/*
 * Sets up query execution with ServiceQuery as the parser and decides, for each table and column,
 * how a value is sliced across requests. GetPageResult looks the table up, classifies the column
 * with GetSliceType, and returns a VerticalSliceInfo holding the action and a size. The size is
 * 200 for column slicing and -1 otherwise, including when the table lookup throws.
 */
using System;

using EvdeFen;

namespace DevOpsConnector {
	
	internal class ServiceDataSource : JoinAwareExecutor {

		public static string[] ScopeColumnNames = new [] {"projectid", "repositoryid", "buildid", "teamid", "iterationid", "pullrequestid"};

		public override void BuildContext() {
			this.Parser = new ServiceQuery();
		}

		public static VerticalSliceInfo.SliceType GetSliceType(EvdeFen.Sql.TableInfo table, string columnName) {
			var sliceColumn = table.GetExtraInfo("other:sliceColumn");
			var sliceType = table.GetExtraInfo("other:sliceType");
			// Scope columns such as projectid count as identity before the table's slice settings
			// are consulted. A matching slice column whose type is neither single nor multiple is
			// skipped.
			if (StringUtil.yk(ScopeColumnNames, StringUtil.Tj(columnName))) {
				return VerticalSliceInfo.SliceType.Identity;
			} else if (StringUtil.yr(sliceColumn, columnName)) {
				if (StringUtil.yr("single", sliceType)) {
					return VerticalSliceInfo.SliceType.Identity;
				} else if (StringUtil.yr("multiple", sliceType)) {
					return VerticalSliceInfo.SliceType.Column;
				}
			}
			return VerticalSliceInfo.SliceType.Skip;
		}
		
		protected internal override object GetPageResult(String tableName, String columnName) {
			var size = -1;
			EvdeFen.Sql.TableInfo table = null;
			var action = VerticalSliceInfo.SliceType.Skip;
			try {
				table = ColumnLister.R(this.blg, tableName, true);
			} catch (Exception) {
				return new VerticalSliceInfo(action, size);
			}
			action = GetSliceType(table, columnName);
			// An id column on a table whose name passes the Query_ or Backlogs_ prefix check is
			// also sliced by column, with the same size of 200.
			if (action == VerticalSliceInfo.SliceType.Column || (StringUtil.yr(columnName, "id") && (StringUtil.oK(tableName, "Query_", true) || StringUtil.oK(tableName, "Backlogs_", true)))) {
				action = VerticalSliceInfo.SliceType.Column;
				size = 200;
			}
			return new VerticalSliceInfo(action, size);
		}
	}
}
