/*
 * Maps each lower-cased table or view name to its parent keys in href-slot order. For example,
 * tasks_calendar gets ProjectId then TaskId for Projects{0}/Tasks{1}/Calendar.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class ParentKeySlicer : jeR
	{
		/// <summary>
		/// Parent keys per table, lower-cased. They must match the parentkeys given to ListTablesOperation and ListViewsOperation.
		/// </summary>
		public override void dx()
		{
			this.H.T("tasks_calendar", new String[] { "ProjectId", "TaskId" });
			this.H.T("tasks_assignments", new String[] { "ProjectId", "TaskId" });
			this.H.T("assignment_resource", new String[] { "ProjectId", "AssignmentId" });
			this.H.T("assignment_task", new String[] { "ProjectId", "AssignmentId" });
			this.H.T("projectresource_assignments", new String[] { "ProjectId", "ProjectResourceId" });
			this.H.T("enterpriseresource_calendar", new String[] { "EnterpriseResourceId" });
			this.H.T("stagedetailpages", new String[] { "StageId" });
			this.H.T("timesheets", new String[] { "PeriodId" });
			this.H.T("timesheetlines", new String[] { "PeriodId" });
			this.H.T("assignments", new String[] { "ProjectId" });
			this.H.T("projectresources", new String[] { "ProjectId" });
			this.H.T("tasks", new String[] { "ProjectId" });
			this.H.T("tasklinks", new String[] { "ProjectId" });
		}
	}
}
