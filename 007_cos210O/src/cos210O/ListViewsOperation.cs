/*
 * Publishes the read-only views through ListTablesOperation.O, gated by OperationHelpers.HN
 * instead of Hk. Besides plain entity sets, it lists navigation views whose names join two
 * entities with an underscore and whose kind is navigation_single or navigation_set.
 * ListColumnsOperation uses the underscore to switch to navigation handling. Their parentkeys hold
 * comma-separated lists with one key per href slot, and the same lists appear in ParentKeySlicer.
 */
using EvdeFen.Sql;

namespace cos210O
{
	internal class ListViewsOperation : IOperation
	{
		public void lj(OperationContext context)
		{
			if (!OperationHelpers.HN(context))
			{
				return;
			}
			OperationItem settings = context.FR();
			Bc.CopyAttributes(context.Fe(), settings, false);
			AuthenticationSetup.a(settings, ContextAccessors.GetConnection(context));
			string kind = "EntitySet";
			string parentKeys = "parentkeys";

			// Plain views have a single-segment href, so O gives them no parent name or parent
			// keys.
			ListTablesOperation.I(context, kind, "Events", "Events", "Events", "Retrieve events.", "VIEW");
			ListTablesOperation.I(context, kind, "TimeSheetPeriods", "TimeSheetPeriods", "TimeSheetPeriods", "Retrieve timesheet periods.", "VIEW");
			ListTablesOperation.I(context, kind, "ProjectDetailPages", "ProjectDetailPages", "ProjectDetailPages", "Retrieve project details.", "VIEW");
			// StageDetailPages reads the ProjectDetailPages entity set under a stage, so it shares
			// that real name with the plain view above. ListColumnsOperation groups both under
			// ProjectDetailPages.
			ListTablesOperation.O(context, kind, "ProjectDetailPages", "StageDetailPages", "Stages{0}/ProjectDetailPages", new string[] { parentKeys }, new string[] { "StageId" }, "Retrieve project details.", "VIEW");

			string navigationSingle = "navigation_single", navigationSet = "navigation_set";
			// Projects{0}/Tasks{1}/Calendar has two slots, so its parentkeys list two keys,
			// ProjectId and TaskId.
			ListTablesOperation.O(context, navigationSingle, "Calendars", "Tasks_Calendar", "Projects{0}/Tasks{1}/Calendar", new string[] { parentKeys }, new string[] { "ProjectId,TaskId" }, "Retrieve calendars related to tasks.", "VIEW");
			ListTablesOperation.O(context, navigationSet, "PublishedAssignments", "Tasks_Assignments", "Projects{0}/Tasks{1}/Assignments", new string[] { parentKeys }, new string[] { "ProjectId,TaskId" }, "Retrieve assignments related to tasks.", "VIEW");
			ListTablesOperation.O(context, navigationSingle, "PublishedProjectResources", "Assignment_Resource", "Projects{0}/Assignments{1}/ProjectResource", new string[] { parentKeys }, new string[] { "ProjectId,AssignmentId" }, "Retrieve resources related to assignments.", "VIEW");
			ListTablesOperation.O(context, navigationSingle, "PublishedTasks", "Assignment_Task", "Projects{0}/Assignments{1}/Task", new string[] { parentKeys }, new string[] { "ProjectId,AssignmentId" }, "Retrieve tasks related to assignments.", "VIEW");
			ListTablesOperation.O(context, navigationSet, "PublishedAssignments", "ProjectResource_Assignments", "Projects{0}/ProjectResources{1}/Assignments", new string[] { parentKeys }, new string[] { "ProjectId,ProjectResourceId" }, "Retrieve assignments related to project resources.", "VIEW");
			// This href has a single slot, so EnterpriseResourceId is the only parent key.
			ListTablesOperation.O(context, navigationSingle, "Calendars", "EnterpriseResource_Calendar", "EnterpriseResources{0}/Calendar", new string[] { parentKeys }, new string[] { "EnterpriseResourceId" }, "Retrieve calendars related to enterprise resources.", "VIEW");
		}

		public string eI()
		{
			return "";
		}
	}
}
