using System.Diagnostics.CodeAnalysis;

using EvdeFen;
using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// custom class to define the operations on feed for every schema
	// the feed changes based on other:baseUrl column
	internal class WikiPageRequest : DeleteCommandBase {
		// retrieve the value from other:baseUrl & assign it to HTTP URL string
		// also set isKey to true in order to get a response from the service
		public override void ExecuteWithoutSelect() {
			// Resets the query builder before the URL is built from the current filters.
			QueryBuilder.a();
			UseSelectFilter = true;
			//custom to use correct Schema's other:baseUrl
			Url = TableInfo.GetExtraInfo("other:baseUrl") + ((ServiceQuery)QueryBuilder).GetProjectIdFilter() + "/" + QueryBuilder.u() + "?api-version=" + ((ServiceQuery)QueryBuilder).GetApiVersion();
			// custom to pass path for WikiPages
			if (StringUtil.yr(TableName, "wikipages")) {
				Url = Url + "&path=" + ColumnLister.Qh(Parser.GetStatement().GetCriteria(), "path");	
			}
		}

		/// <summary>
		/// Rows that are skipped are still added to Rows and reported.
		/// </summary>
		public override void SkipDelete(DataRow2 row) {
			Rows.Add(row);
		}
	}
}
