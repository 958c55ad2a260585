/*
 * Extends DataProviderBase to act on SELECT queries and to map table names to ColumnLink lists. BZ
 * passes only SELECT statements to the base BZ; other statement types get no handling here. After
 * the base call, a SELECT with no WHERE criteria sets the connection property
 * "_noCriteriaSpecified" to "true". So matches a table name case-insensitively and returns the
 * ColumnLink entries built for it, or an empty list for any other name.
 */
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q
{
    internal class JiraDataProvider : DataProviderBase
    {
        public JiraDataProvider(EvdeFen.Sql.IDataConnection ctl, EvdeFen.Sql.IDataAccess va) : base(ctl, va)
        { }

        public override void BZ(SQLQuery rv)
        {
            if (rv.GetQuery().GetStatementType() == StatementType.SELECT)
            {
                base.BZ(rv);
                if (rv.GetQuery().GetStatement().GetCriteria() == null)
                {
                    d.SetConnectionProperty("_noCriteriaSpecified", "true");
                }
            }
        }

        public override System.Collections.Generic.List<ColumnLink> So(string ru)
        {
            System.Collections.Generic.List<ColumnLink> result = new System.Collections.Generic.List<ColumnLink>();
            // ProjectVersions, ProjectComponents and ProjectRoles each get ProjectId and
            // ProjectKey entries against Projects; only the first two also get an Id entry against
            // their own table.
            if (SqlStrings.EqualsIgnoreCase(ru, "ProjectVersions") || SqlStrings.EqualsIgnoreCase(ru, "ProjectComponents") || SqlStrings.EqualsIgnoreCase(ru, "ProjectRoles"))
            {
                result.Add(new ColumnLink("ProjectId", "Projects", "Id"));
                result.Add(new ColumnLink("ProjectKey", "Projects", "Key"));
                if (SqlStrings.EqualsIgnoreCase(ru, "ProjectVersions"))
                {
                    result.Add(new ColumnLink("Id", "ProjectVersions", "Id"));
                }
                else if (SqlStrings.EqualsIgnoreCase(ru, "ProjectComponents"))
                {
                    result.Add(new ColumnLink("Id", "ProjectComponents", "Id"));
                }
            }
            else if (SqlStrings.EqualsIgnoreCase(ru, "BoardSprints") || SqlStrings.EqualsIgnoreCase(ru, "BoardIssues") || SqlStrings.EqualsIgnoreCase(ru, "BoardConfiguration"))
            {
                result.Add(new ColumnLink("BoardId", "Boards", "Id"));
            } else if (SqlStrings.EqualsIgnoreCase(ru, "Sprints"))
            {
                result.Add(new ColumnLink("Id", "BoardSprints", "Id"));
            }else if(SqlStrings.EqualsIgnoreCase(ru, "SprintIssues"))
            {
                // SprintIssues gets two entries on SprintId: one against Sprints.Id and one
                // against its own SprintId column.
                result.Add(new ColumnLink("SprintId", "Sprints", "Id"));
                result.Add(new ColumnLink("SprintId", "SprintIssues", "SprintId"));
            }
            else if (SqlStrings.EqualsIgnoreCase(ru, "Epics"))
            {
                // Epics gets BoardId against Boards plus Id and Key entries against its own table.
                result.Add(new ColumnLink("BoardId", "Boards", "Id"));
                result.Add(new ColumnLink("Id", "Epics", "Id"));
                result.Add(new ColumnLink("Key", "Epics", "Key"));
            }
            else if (SqlStrings.EqualsIgnoreCase(ru, "SecurityLevels"))
            {
                result.Add(new ColumnLink("SecuritySchemeId", "SecuritySchemes", "Id"));
                result.Add(new ColumnLink("Id", "SecurityLevels", "Id"));
            }
            // A name that matches no branch, for example "Issues", returns the empty list.
            return result;
        }
    }
}
