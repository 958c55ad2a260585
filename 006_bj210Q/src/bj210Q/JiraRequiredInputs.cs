/*
 * BT fills e with fifteen table names, all in lowercase, each paired with an array of column
 * names. The column names keep mixed case, except "permissions".
 */
using EvdeFen.Sql;
using EvdeFen.Sql.VirtualTable;


namespace bj210Q
{
    internal class JiraRequiredInputs : RequiredInputsBase
    {
        public override void BT()
        {
            e.Add("boardsprints", new string[] { "BoardId" });
            e.Add("boardconfiguration", new string[] { "BoardId" });
            e.Add("sprintissues", new string[] { "SprintId" });
            e.Add("boardissues", new string[] { "BoardId" });
            // ProjectComponents, ProjectVersions and ProjectRoles each list ProjectId and
            // ProjectKey, the same two columns that JiraDataProvider.So pairs with Projects for
            // these tables.
            e.Add("projectcomponents", new string[] { "ProjectId", "ProjectKey" });
            e.Add("projectversions", new string[] { "ProjectId", "ProjectKey" });
            e.Add("projectroles", new string[] { "ProjectId", "ProjectKey" });
            e.Add("users", new string[] { "GroupName" });
            e.Add("sprints", new string[] { "Id" });
            e.Add("epics", new string[] { "BoardId", "Id", "Key" });
            e.Add("issuelinktypes", new string[] { "Id" });
            e.Add("securitylevels", new string[] { "SecuritySchemeId" });
            e.Add("mypermissions", new string[] { "permissions" });
            e.Add("issuecustomfieldoptions", new string[] { "CustomFieldId" });
            e.Add("watchers", new string[] { "IssueId" });
        }
    }
}
