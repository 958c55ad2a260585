using System;

using EvdeFen;

namespace DevOpsConnector {
	// custom class to define Azure DevOps Analytics specific methods & variables
	internal class SliceReader: FilteredDataAccess {
		public SliceReader(EvdeFen.Sql.IDataConnection dataConnection, EvdeFen.Sql.IDataAccess data) : base (dataConnection, data) { }

		public override ItemList<FilteredDataAccess.RelationInfo> CreateFilters(String columnId) {
			var join = new ItemList<FilteredDataAccess.RelationInfo>();
			var table = ColumnLister.R(Connection, columnId, true);
			// get the slice settings to determine the join condition for given table
			var iterationColumn = table.GetExtraInfo("other:sliceColumn");
			var iterationTable = table.GetExtraInfo("other:sliceTable");
			var iterationForeignKey = table.GetExtraInfo("other:sliceForeignKey");

			if (!(StringUtil.QL(iterationColumn) || StringUtil.QL(iterationTable) || StringUtil.QL(iterationForeignKey)) &&  !Conditions.ContainsKey(iterationColumn)) {
				join.Add(new FilteredDataAccess.RelationInfo(iterationColumn, iterationTable, iterationForeignKey));
			}
			return join;
		}
	}
}
