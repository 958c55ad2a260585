/*
 * Builds the update URL and sends each row through the base class. BuildUpdateUrl joins
 * other:baseUrl, the project filter, the path from QueryBuilder.u() and the api version. For
 * gitbranches it adds a filter, and for wikipages a path, both taken from the statement criteria.
 * A requesttype setting replaces Operation, and R() is passed to OpSettings. AddRow collects rows
 * in Rows, while RunOperation and SendUpdate hand off to base members.
 */
namespace DevOpsConnector
{
    internal class UpdateCommand : UpdateCommandBase
    {
        public override void BuildUpdateUrl()
        {
            // QueryBuilder.a() runs first, before u() and GetApiVersion() are read for the URL.
            QueryBuilder.a();
            this.Url = TableInfo.GetExtraInfo("other:baseUrl") + ((ServiceQuery)QueryBuilder).GetProjectIdFilter() + "/" + QueryBuilder.u() + "?api-version=" + ((ServiceQuery)QueryBuilder).GetApiVersion();
            if (StringUtil.yr(TableName, "gitbranches"))
            {
                Url = Url + "&filter=" + ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "name");
            }
            else if (StringUtil.yr(TableName, "wikipages"))
            {
                Url = Url + "&path=" + ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "path");
            }
            if (!StringUtil.QL(this.Settings.Dz("requesttype")))
            {
                Operation = this.Settings.Dz("requesttype");
            }
            OpSettings.n(this.R());
        }

        public override void RunOperation(RecordReader reader)
        {
            this.Ai(reader);
        }

        public override void AddRow(DataRow2 row)
        {
            Rows.Add(row);
        }

        public override void SendUpdate(DataRow2 row)
        {
            this.P(row, this.s);
        }
    }
}
