/*
 * Builds the column list for a work item view created by ListViewsCommand. Prepare reads the
 * view's stored info, decides from other:viewType whether it is a backlog view, and builds the
 * request URL from other:baseUrl, the project filter and columnUrl. Dispatch then turns the
 * returned row into columns in either the backlog layout or the query layout.
 */
using System;

namespace DevOpsConnector
{
    internal class ListColumnsCommand: ColumnMetadataHandler
    {
        private bool isBacklog = false;

        public override void Prepare()
        {
            EvdeFen.Sql.TableInfo info = ColumnLister.X(Request, TableName, true);
            this.isBacklog = StringUtil.yr(info.GetExtraInfo("other:viewType"), "backlog");
            this.Url = info.GetExtraInfo("other:baseUrl") + ((ServiceQuery)QueryBuilder).GetProjectIdFilter() + "/" + info.GetExtraInfo("columnUrl");
        }

        public override void Dispatch(DataRow2 row)
        {
            if (this.isBacklog)
            {
                this.AddBacklogColumns(row);
            }
            else
            {
                this.AddQueryColumns(row);
            }
        }

        private void AddBacklogColumns(DataRow2 row)
        {
            // Id always comes first, mapped to target/id, and allows the = and in operators.
            ColumnMetadata idColumn = new ColumnMetadata(true, "Id", "string", "target/id", true, "ids", "Unique ID of the Work Item");
            idColumn.y("other:supportedoperators", "=,in");
            Columns.Add(idColumn);
            int index = 0;
            // Field indexes are read from 0 upward, and the loop ends at the first index for which
            // StringUtil.QL returns true on the name. Reference names are lower-cased under
            // fields/, so System.Title becomes fields/system.title.
            while (!StringUtil.QL(row.Dz("columnfields\u005f" + index + "\u005fcolumnfieldreference_name")))
            {
                string prefix = "columnFields\u005f" + index;
                string name = row.Dz(prefix + "\u005fcolumnfieldreference_name");
                string referenceName = "fields/" + row.Dz(prefix + "\u005fcolumnfieldreference_referencename").ToLower();
                // Fields named id are skipped because the Id column was already added above.
                if (!StringUtil.yr(name, "id"))
                {
                    Columns.Add(new ColumnMetadata(false, name, "string", referenceName, true, "", ""));
                }
                index++;
            }
            // ProjectId and TeamId, both marked other:mirror, always close the backlog list.
            ColumnMetadata projectColumn = new ColumnMetadata(true, "ProjectId", "string", "projectId", true, "projectId", "Id of the Project");
            projectColumn.y("other:mirror", "true");
            Columns.Add(projectColumn);
            ColumnMetadata teamColumn = new ColumnMetadata(true, "TeamId", "string", "teamId", true, "teamId", "Id of the Team");
            teamColumn.y("other:mirror", "true");
            Columns.Add(teamColumn);
        }

        private void AddQueryColumns(DataRow2 row)
        {
            // Query columns keep their returned order. An id column is mapped to its lower-cased
            // name instead of a fields/ path, and only Url and ProjectId are appended afterwards,
            // with no TeamId.
            for (int i = 0; !StringUtil.QL(row.Dz("columns\u005f" + i + "\u005fname")); i++)
            {
                string prefix = "columns\u005f" + i;
                string name = row.Dz(prefix + "\u005fname");
                string referenceName = "fields/" + row.Dz(prefix + "\u005freferenceName").ToLower();
                if (StringUtil.yr(name, "id"))
                {
                    ColumnMetadata idColumn = new ColumnMetadata(true, name, "string", name.ToLower(), true, "ids", "Unique ID of the Work Item");
                    idColumn.y("other:supportedoperators", "=,in");
                    Columns.Add(idColumn);
                    continue;
                }
                Columns.Add(new ColumnMetadata(false, name, "string", referenceName, true, "", ""));
            }
            ColumnMetadata urlColumn = new ColumnMetadata(false, "Url", "string", "url", false, "", "URL of the WorkItem");
            Columns.Add(urlColumn);
            ColumnMetadata projectColumn = new ColumnMetadata(true, "ProjectId", "string", "projectId", true, "projectId", "Id of the Project");
            projectColumn.y("other:mirror", "true");
            Columns.Add(projectColumn);
        }
    }
}
