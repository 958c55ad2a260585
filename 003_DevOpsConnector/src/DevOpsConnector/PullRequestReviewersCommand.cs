using System.Diagnostics.CodeAnalysis;

using EvdeFen;

namespace DevOpsConnector {
	// custom class to define the operations on feed for every schema
	// the feed changes based on other:baseUrl column
	internal class PullRequestReviewersCommand : InsertHandlerBase {

		// retrieve the value from other:baseUrl & assign it to HTTP URL string
		public override void OnNoStatement() {
			QueryBuilder.a();

			//custom to use correct Schema's other:baseUrl
			Url = TableInfo.GetExtraInfo("other:baseUrl") + ((ServiceQuery)QueryBuilder).GetProjectIdFilter() + "/" + QueryBuilder.u() + "?api-version=" + ((ServiceQuery)QueryBuilder).GetApiVersion();
			// Reviewers are added with PUT and not the default method.
			ResultPath = "/json";
			//custom to use correct method for Pull Request Reviewers
			if (StringUtil.yr(TableName, "PullRequestReviewers")) {
				this.Operation = "put";
			}
			OpSettings.n(this.R());
		}

		public override void ApplyTable(RecordReader reader) {
			 this.Ai(reader);
		}

		public override void Acknowledge(DataRow2 row) {
			Rows.Add(row);
		}

		public override void InsertRow(DataRow2 row) {
			this.P(row, this.Rows2);
		}
	}
}
