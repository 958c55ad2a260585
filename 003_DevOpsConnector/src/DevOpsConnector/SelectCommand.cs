/*
 * Runs SELECT queries against the REST tables. Prepare builds the request URL from the table's
 * stored info and the query, applies paging tokens, and picks the result and sub-result paths. A
 * few tables get special handling: WorkItemIds is fetched in ranges of 20000 ids inside Prepare
 * itself, Queries and QueryClauses take their paths from query conditions, and the field and
 * commit tables record project and repository ids. BeforeRow sets the next offset when a page is
 * full. AfterRow either writes rows of its own or passes the row to the base class.
 */
namespace DevOpsConnector
{
    internal class SelectCommand : Gen
    {
        private bool isFieldsTable = false;

        private bool isWorkItemIds = false;

        private string projectId = null;

        private string repositoryId = null;

        /// <summary>
        /// Starts at 1 so the WorkItemIds loop runs at least once. It is reset to 0 before each
        /// batch and raised by AfterRow for each row, so the loop stops after a batch in which
        /// AfterRow was never called.
        /// </summary>
        private int pendingCount = 1;

        /// <summary>
        /// Lower bound of the next id range; grows by 20000 per batch.
        /// </summary>
        private int idOffset = 0;

        public override void Prepare()
        {
            // When StringUtil.QL holds for the path from QueryBuilder.u(), the failure is logged,
            // FirstPage is cleared, and no URL is built.
            if (StringUtil.QL(QueryBuilder.u()))
            {
                this.LogFailure();
                this.FirstPage = false;
                return;
            }
            this.isWorkItemIds = StringUtil.yr(TableName, "WorkItemIds");
            // The url setting plus / takes precedence over the view's other:baseUrl; the project
            // filter and the path from QueryBuilder.u() follow.
            this.Url = (StringUtil.QL(this.Settings.Dz("url")) ? TableInfo.GetExtraInfo("other:baseUrl") : (this.Settings.Dz("url") + "/")) + ((ServiceQuery)QueryBuilder).GetProjectIdFilter() + "/" + QueryBuilder.u();
            if (!StringUtil.QL(NextToken) && StringUtil.yc(TableInfo.GetExtraInfo("other:supportsToken"), false))
            {
                this.Url = this.Url + "&continuationToken=" + NextToken;
            }
            else if (!StringUtil.QL(NextToken) && StringUtil.oS(NextToken, "https://", true) && StringUtil.oS(NextToken, "next", true))
            {
                NextToken = StringUtil.om(StringUtil.om(NextToken, "&lt;", ""), "&gt;", "");
                this.Url = StringUtil.ye(NextToken, ";")[0];
            }
            // A key filter uses other:singlerelativexPath when the table sets one; views from
            // ListViewsCommand set it to /json/value.
            if (!StringUtil.QL(TableInfo.GetExtraInfo("other:singlerelativexPath")) && ((ServiceQuery)QueryBuilder).HasKeyFilter())
            {
                ResultPath = StringUtil.yG(TableInfo.GetExtraInfo("other:singlerelativexPath"), "/json");
            }
            else
            {
                ResultPath = TableInfo.GetExtraInfo("other:relativexPath");
            }
            string subPath = (((ServiceQuery)QueryBuilder).HasKeyFilter() ? TableInfo.GetExtraInfo("other:singlesubrelativexPath") : TableInfo.GetExtraInfo("other:subrelativexPath"));
            if (StringUtil.yr(TableName, "QueryClauses"))
            {
                // Example: a clauseType value of Group sets ResultPath to /json/Group and the sub
                // path to /json/Group/clauses.
                ColumnCondition clauseType = QueryBuilder.h().P("clauseType");
                if (clauseType != null)
                {
                    ResultPath = "/json/" + clauseType.v();
                    subPath = "/json/" + clauseType.v() + "/clauses";
                }
            }
            else if (this.isWorkItemIds)
            {
                // Batches cover ids 1 to 20000, then 20001 to 40000, and so on. Each batch is sent
                // as a POST whose body comes from BuildIdRangeQuery.
                while (this.pendingCount > 0)
                {
                    OpSettings.n(this.BuildIdRangeQuery(this.idOffset));
                    OpSettings.Gh(Url);
                    OpSettings.w(ResultPath);
                    OpSettings.P("POST");
                    pendingCount = 0;
                    ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
                    idOffset += 20000;
                    this.FirstPage = false;
                }
            }
            else if (StringUtil.yr(TableName, "Queries"))
            {
                ColumnCondition depth = QueryBuilder.h().P("$depth");
                if (depth != null)
                {
                    // Depth 1 reads /json/value/children and depth 2 reads one level deeper. A key
                    // filter reads /json, and any other depth value keeps the path chosen above.
                    if (StringUtil.yr(depth.v(), "1"))
                    {
                        ResultPath = (((ServiceQuery)QueryBuilder).HasKeyFilter() ? "/json" : "/json/value/children");
                    }
                    else if (StringUtil.yr(depth.v(), "2"))
                    {
                        ResultPath = (((ServiceQuery)QueryBuilder).HasKeyFilter() ? "/json" : "/json/value/children/children");
                    }
                }
            }
            if (!StringUtil.QL(subPath))
            {
                OpSettings.b(subPath);
            }
            if (StringUtil.yr(TableName, "WorkItemsFields") || StringUtil.yr(TableName, "WorkItemRevisionFields"))
            {
                // Field tables take projectid and repositoryid from the statement criteria and
                // turn on continuation in the response handler; CommitWorkItems takes the same ids
                // but leaves continuation off.
                this.isFieldsTable = true;
                this.projectId = ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "projectid");
                this.repositoryId = ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "repositoryid");
                ((PagedResponseHandler)this.TypeRegistry).SetContinuation(true);
            }
            else if (StringUtil.yr(TableName, "CommitWorkItems"))
            {
                this.projectId = ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "projectid");
                this.repositoryId = ColumnLister.Qh(this.Parser.GetStatement().GetCriteria(), "repositoryid");
            }
        }

        public override void BeforeRow(DataRow2 row)
        {
            // Once RowCount equals the table's default page size and the table has
            // other:supportsOffset, PageProvider gets PageSize plus Cursor; for example, 100 + 200
            // = 300.
            if (this.RowCount == StringUtil.P(TableInfo.GetExtraInfo("other:defaultPageSize"), this.PageSize) && StringUtil.yc(TableInfo.GetExtraInfo("other:supportsOffset"), false))
            {
                PageProvider.Vl(StringUtil.Tz(this.PageSize + StringUtil.P(this.Cursor, 0)));
            }
        }

        public override void AfterRow(DataRow2 row)
        {
            if (this.isWorkItemIds)
            {
                pendingCount++;
            }
            if (this.isFieldsTable)
            {
                // Each key matched by fields* that passes the StringUtil.oK check with fields
                // becomes its own output row of id, projectid, revision, fieldname and fieldvalue.
                // The source row itself is not passed to the base class.
                string[] fieldNames = row.UV("fields\u002a");
                foreach (string field in fieldNames)
                {
                    if (StringUtil.oK(field, "fields", true))
                    {
                        Request.gl("id", row.Dz("id"));
                        Request.gl("projectid", this.projectId);
                        Request.gl("revision", row.Dz("revision"));
                        Request.gl("fieldname", "[" + StringUtil.om(StringUtil.om(field, "fields]", ""), "]", "][") + "]");
                        Request.gl("fieldvalue", row.Dz(field));
                        Request.Dj();
                    }
                }
            }
            else if (StringUtil.yr(TableName, "CommitWorkItems"))
            {
                // Writes one output row per non-empty work item id. Each row carries the commit
                // id, the project and repository ids, and the url value under the key
                // StringUtil.om derives from the id key. The commit row itself is not passed on.
                string[] idKeys = row.UV("workitems_\u002a_id");
                foreach (string idKey in idKeys)
                {
                    if (!StringUtil.QL(row.Dz(idKey)))
                    {
                        Request.gl("id", row.Dz(idKey));
                        Request.gl("projectid", this.projectId);
                        Request.gl("repositoryid", this.repositoryId);
                        Request.gl("commitid", row.Dz("commitid"));
                        Request.gl("Url", row.Dz(StringUtil.om(idKey, "id", "url")));
                        Request.Dj();
                    }
                }
            }
            else if (StringUtil.yr(TableName, "Commits"))
            {
                // Commit rows keep their normal output, with LinkedWorkItems holding the non-empty
                // work item ids collected by JoinValues.
                Request.gl("LinkedWorkItems", this.JoinValues(row, "workitems_\u002a_id"));
                base.AfterRow(row);
            }
            else
            {
                base.AfterRow(row);
            }
        }

        protected internal string BuildIdRangeQuery(int from)
        {
            JsonWriter writer = new JsonWriter();
            // With from 0 the query is SELECT * FROM workItems WHERE Id > 0 AND Id <= 20000. The
            // lower bound is exclusive, so consecutive ranges do not overlap.
            writer.w("/json/query", "SELECT \u002a FROM workItems WHERE Id > " + from + " AND Id <= " + (from + 20000), TypeMap<ColumnValueType>.a);
            return writer.ToString();
        }

        private string JoinValues(DataRow2 row, string pattern)
        {
            // Values that StringUtil.QL flags are skipped, and StringUtil.Gb combines the rest
            // with ", ".
            string[] keys = row.UV(pattern);
            ItemList<string> values = new ItemList<string>();
            foreach (string key in keys)
            {
                if (!StringUtil.QL(row.Dz(key)))
                {
                    values.Add(row.Dz(key));
                }
            }
            return StringUtil.Gb(", ", values);
        }

        private void LogFailure()
        {
            // Writes nothing when Logger is null; otherwise it logs the table name and the query
            // builder's last error message.
            if (this.Logger != null)
            {
                this.Logger.Log(1, "[#|WARN]", StringUtil.GI("\t[INFO|Messag] Operation failed for table [{0}]: {1}", new string[2]
                {
                    TableName,
                    ((ServiceQuery)QueryBuilder).GetLastErrorMessage()
                }), "INFO", "Messag");
            }
        }
    }
}
