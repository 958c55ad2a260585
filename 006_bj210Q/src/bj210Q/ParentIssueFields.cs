/*
 * Snapshot of a parent issue's identifying columns, taken from one row and stored with an IssueId
 * page token so that sub-query rows for that issue can get these columns back.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ParentIssueFields
	{
		/// <summary>
		/// Set when the issue's follow-up pages have been queued, so a later page of the same
		/// sub-query does not queue them again.
		/// </summary>
		internal bool Consumed=false;
		internal string IssueId;
		internal string IssueKey;
		internal string IssueCreatedDate;
		internal string IssueUpdatedDate;
		internal string ProjectId;
		internal string ProjectName;
		public ParentIssueFields (ValueRow row)
		{
			this.IssueId = row.GetValue ("IssueId");
			this.IssueKey = row.GetValue ("IssueKey");
			this.IssueCreatedDate = row.GetValue ("IssueCreatedDate");
			this.IssueUpdatedDate = row.GetValue ("IssueUpdatedDate");
			this.ProjectId = row.GetValue ("ProjectId");
			this.ProjectName = row.GetValue ("ProjectName");
		}
	}
}
