using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class ListTablesOperation : IOperation
	{
		public void lj(OperationContext context)
		{
			if (!OperationHelpers.Hk(context))
			{
				return;
			}
			OperationItem settings = context.FR();
			Bc.CopyAttributes(context.Fe(), settings, false);
			AuthenticationSetup.a(settings, ContextAccessors.GetConnection(context));
			string kind = "EntitySet";
			string parentKeys = "parentkeys";

			// Projects is listed under the real name DraftProjects, so its columns come from that
			// entity set. ListColumnsOperation's tw then strips Draft from the column attributes.
			ListTablesOperation.I(context, kind, "DraftProjects", "Projects", "Projects", "Retrieve and modify projects.", "TABLE");
			ListTablesOperation.I(context, kind, "EnterpriseResources", "EnterpriseResources", "EnterpriseResources", "Retrieve and modify resources.", "TABLE");
			ListTablesOperation.I(context, kind, "Calendars", "Calendars", "Calendars", "Retrieve and modify calendars.", "TABLE");
			ListTablesOperation.I(context, kind, "Phases", "Phases", "Phases", "Retrieve and modify project phases.", "TABLE");
			ListTablesOperation.I(context, kind, "Stages", "Stages", "Stages", "Retrieve and modify project stages.", "TABLE");
			// TimeSheets has no parentkeys entry, but it carries other:updateHttpMethod PATCH,
			// which UpdateOperation uses in place of its inherited method. Its PeriodId column
			// comes from ListColumnsOperation renaming Id.
			ListTablesOperation.O(context, kind, "TimeSheets", "TimeSheets", "TimeSheetPeriods{0}/TimeSheet", new string[] { "other:updateHttpMethod" }, new string[] { "PATCH" }, "Retrieve and modify timesheets.", "TABLE");
			// Child tables name the parent key behind the {0} slot of their href, such as
			// ProjectId for Projects{0}/Draft/Tasks.
			ListTablesOperation.O(context, kind, "TimeSheetLines", "TimeSheetLines", "TimeSheetPeriods{0}/TimeSheet/Lines", new string[] { parentKeys }, new string[] { "PeriodId" }, "Retrieve and modify timesheets.", "TABLE");
			ListTablesOperation.O(context, kind, "DraftAssignments", "Assignments", "Projects{0}/Draft/Assignments", new string[] { parentKeys }, new string[] { "ProjectId" }, "Retrieve and modify assignments.", "TABLE");
			ListTablesOperation.O(context, kind, "DraftProjectResources", "ProjectResources", "Projects{0}/Draft/ProjectResources", new string[] { parentKeys }, new string[] { "ProjectId" }, "Retrieve and modify project resources.", "TABLE");
			ListTablesOperation.O(context, kind, "DraftTasks", "Tasks", "Projects{0}/Draft/Tasks", new string[] { parentKeys }, new string[] { "ProjectId" }, "Retrieve and modify tasks.", "TABLE");
			ListTablesOperation.O(context, kind, "DraftTaskLinks", "TaskLinks", "Projects{0}/Draft/TaskLinks", new string[] { parentKeys }, new string[] { "ProjectId" }, "Retrieve and modify task links.", "TABLE");
		}

		public static void O(OperationContext context, string kind, string realName, string tableName, string href, string[] extraNames, string[] extraValues, string description, string tableType)
		{
			// The CONNECTION entry must be a ProjectDataConnectionBase; any other type throws
			// InvalidCastException at the cast.
			ProjectDataConnectionBase connection = (ProjectDataConnectionBase)context.Fu("CONNECTION");
			context.Ph("BaseSchemaName", connection.GetSchemaName());
			context.Ph("BaseCatalogName", connection.GetCatalogName());
			context.Pw("Description", description);
			context.Pw("TableName", tableName);
			context.Pw("TableType", tableType);
			context.Pw("other:TableRealName", realName);
			context.Pw("other:TableHref", href);
			context.Pw("other:TableKind", kind);
			context.Pw("other:ContentType", "JSON");
			// For an href with a path, the parent name is the first segment with {0} removed, so
			// Projects{0}/Draft/Tasks gives Projects. An href with a single segment gets no parent
			// name.
			if (href.Contains("/"))
			{
				context.Pw("other:TableParentName", joP.H(href, 0, href.IndexOf("/")).Replace("{0}", ""));
			}
			if (extraNames != null)
			{
				// Extra names and values are paired by index. A null names array skips extras, and
				// a null or different-length values array throws Uz.
				if (extraValues == null || extraNames.Length != extraValues.Length)
				{
					throw new Uz("500", "Incorrect configuration");
				}
				for (int index = 0; index < extraNames.Length; index++)
				{
					context.Pw(extraNames[index], extraValues[index]);
				}
			}
			context.FO();
		}

		public static void I(OperationContext context, string kind, string realName, string tableName, string href, string description, string tableType)
		{
			O(context, kind, realName, tableName, href, null, null, description, tableType);
		}

		public string eI()
		{
			return "";
		}
	}
}
