/*
 * Routes SELECT statements on SharePoint lists and serves version views by requesting each item's
 * version history. VersionViewRouter checks the table's schema record for the isversionview flag
 * and gives the request either a ListItemsRestOperation or a SelectCommand. ListItemsRestOperation
 * resolves the underlying list and gathers item ids: either the one given id, or the ids that
 * ItemCollector gathers from a GetListItemsOperation run. FetchVersions then builds the column
 * maps once and runs one version request per id. OnResultReceived fills pendingBatch, which
 * FetchVersions clears before each request and CombineResults turns into output rows afterward.
 */
namespace SharePointDataProvider
{
    using System;
    using EvdeFen.Sql;

    /// <summary>
    /// Performs a select operation on the lists as per the parameters.
    /// </summary>
    class VersionViewRouter : IOperation
    {
        public void Execute(RequestContext requestData)
        {
            SqlParser parser = (SqlParser)requestData.GetNamedObject("query");
            SqlTable table = parser.GetStatement().GetTable();

            ConnectionInfo connection = (ConnectionInfo)requestData.GetNamedObject("connection");
            string tableName = table.GetName();
            ISchemaRecord tableList = connection.E(table.GetCatalog(), table.GetSchema(), tableName, true);
            // A table absent from the schema record also takes the SelectCommand route, and
            // isversionview is read with false as the default, so only tables explicitly flagged
            // reach ListItemsRestOperation.
            if (tableList.ContainsTable(tableName))
            {
                bool isVersionView = StringHelper.ToBoolean(tableList.GetExtraInfo(tableName, "isversionview"), false);
                if (isVersionView) { requestData.mU(new ListItemsRestOperation()); }
                else { requestData.mU(new SelectCommand()); }
            }
            else
            {
                requestData.mU(new SelectCommand());
            }
        }

        public string GetSourceName()
        {
            string sourceName = "";
            return sourceName;
        }
    }

    class ListItemsRestOperation : SqlOperationBase, IOperation, IResultSink
    {
        /// <summary>
        /// The version-view check is repeated below, so a direct call on any other table throws the
        /// REST API error instead of falling back to SelectCommand.
        /// </summary>
        public void Execute(RequestContext requestData)
        {
            // Set results to empty
            base.Initialize(requestData);

            SqlTable table = queryParser.GetStatement().GetTable();
            SqlCollection<SqlColumn> columnCollection = queryParser.GetStatement().GetColumns();
            RowList<string> selectedColumnList = new RowList<string>();

            // Both the wildcard flag and the column list are kept. With a wildcard, FetchVersions
            // adds every column to the request; otherwise it adds only columns whose lowercased
            // name is in selectedColumnList.
            bool wildcardSelect = false;
            foreach (SqlColumn column in columnCollection)
            {
                if (column is SqlWildcardColumn) { wildcardSelect = true; }
                else if (column is SqlGeneralColumn) { selectedColumnList.Add((StringHelper.TrimOrEmpty(column.GetColumnName()))); }
            }

            string tableName = table.GetName();
            ISchemaRecord tablesInfo = base.connection.E(table.GetCatalog(), table.GetSchema(), tableName, true);

            if (tablesInfo.ContainsTable(tableName) && StringHelper.ToBoolean(tablesInfo.GetExtraInfo(tableName, "isversionview"), false))
            {
                // The version view stands for an underlying list. That list's name and id come
                // from the view's extra info and are placed in requestParams for the requests that
                // follow.
                requestParams.SetValue("originaltablename", tablesInfo.GetExtraInfo(tableName, "originaltablename"));
                requestParams.SetValue("listid", tablesInfo.GetExtraInfo(tableName, "originaltableid"));
                String id = requestParams.GetValue("id");
                // With no id in requestParams, every changed item of the underlying list is
                // fetched and the collector's marker is kept for the rows@next column. With an id,
                // only that item is fetched and lastItemMarker is left unchanged.
                if (StringHelper.IsNullOrEmpty(id))
                {
                    ItemCollector getChanges = GetChangedItems();
                    RowList<string> changedRows = getChanges.GetCollectedIds();
                    lastItemMarker = getChanges.GetItemMarker();
                    FetchVersions(requestData, table, changedRows, selectedColumnList, wildcardSelect);
                }
                else
                {
                    RowList<string> cc = new RowList<string>();
                    cc.Add(id);
                    FetchVersions(requestData, table, cc, selectedColumnList, wildcardSelect);
                }
            }
            else
            {
                throw ExceptionFactory.Create("SharePoint Exception", "The '{0}' table is not supported in REST API.", tableName);
            }
        }

        public string GetSourceName()
        {
            string sourceName = "";
            return sourceName;
        }

        private void FetchVersions(RequestContext request, SqlTable table, RowList<String> itemIds, RowList<String> selectedColumns, bool wildcardSelect)
        {
            //This is to save column_name mapping.
            ListTemplateMap headerContent = new ListTemplateMap();
            // headerContent maps each column name to its output position, headerMapping maps each
            // internal name to its column name, and headerIsCal holds the calculated flag per
            // position, so CombineResults can place each returned key in its column.
            ListTemplateMap headerMapping = new ListTemplateMap();
            bool[] headerIsCal;
            string edition = requestParams.GetValue("edition");
            // The edition match is exact and case-sensitive: only sharepointonline or online
            // select OnlineItemVersionsOperation below, and any other value uses
            // ItemVersionsOperation.
            bool isOnline = edition.Equals("sharepointonline") || edition.Equals("online");
            try
            {
                int columnCounter = 0;
                //Notice that it should use user's schema(with column order) instead of unmapped one.
                EvdeFen.Sql.ColumnInfo[] infos = CacheWriter.O(base.connection, table.GetCatalog(), table.GetSchema(), table.GetName());
                headerIsCal = new bool[infos.Length];
                foreach (EvdeFen.Sql.ColumnInfo info in infos)
                {
                    String dataSource = StringHelper.qd(info.GetExtraInfo("internalcolumnname"), info.GetColumnName());
                    String internalname = StringHelper.TrimOrEmpty(dataSource);
                    //Column_Name may not unique currently.
                    if (headerMapping.ContainsKey(internalname))
                    {
                        // A second column with the same internal name is stored under that name
                        // plus _id, so both keep an entry in headerMapping. The suffixed name is
                        // also what is sent as internalname#.
                        internalname = internalname + "_id";
                    }
                    headerMapping.h(internalname, info.GetColumnName());

                    headerContent.h(info.GetColumnName(), columnCounter);
                    headerIsCal[columnCounter] = StringHelper.Z(info.GetExtraInfo("other:datasourcedatatype"), "Calculate", true);

                    requestParams.SetValue("internalname#", internalname);
                    // internalname# is set for every column, but fieldName# only for wildcard
                    // selects or selected columns.
                    if (wildcardSelect)
                    {
                        //When user uses wildcard, save all of the values in select.
                        requestParams.SetValue("fieldName#", dataSource);
                    }
                    else if (selectedColumns.Contains((info.GetColumnName().ToLower())))
                    {
                        //Otherwise save only the selected fields.
                        requestParams.SetValue("fieldName#", dataSource);
                    }
                    columnCounter++;
                }
                // rows@next takes the slot after the last real column. With three columns at
                // positions 0, 1 and 2 it takes position 3, which CombineResults fills with
                // lastItemMarker on the last row.
                headerContent.h("rows@next", columnCounter);
            }
            catch (System.Exception exp)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exp));
            }

            //One request is sent per item.
            for (int i = 0; i < itemIds.w(); i++)
            {
                // Each pass sets itemid and clears pendingBatch, so only rows that
                // OnResultReceived adds for this item are combined. It then runs the version
                // operation for the edition and emits those rows before moving to the next id.
                requestParams.SetValue("itemid", itemIds.I(i));
                //Start to clear cache at each row.
                pendingBatch.Clear();

                if (isOnline)
                {
                    ((DefinitionRegistrar)request).Go(new OnlineItemVersionsOperation(), requestParams, this);
                }
                else
                {
                    ((DefinitionRegistrar)request).Go(new ItemVersionsOperation(), requestParams, this);
                }

                //Combine all of the results into one object.
                CombineResults(headerContent, headerMapping, headerIsCal);
            }
        }

        /// <summary>
        /// Normalize and combine all of the operations' results.
        /// </summary>
        /// <param name="headerContent">The column positions by column name.</param>
        /// <param name="headerMapping">The column names by internal name.</param>
        /// <param name="headerIsCal">Whether each column is calculated.</param>
        void CombineResults(ListTemplateMap headerContent, ListTemplateMap headerMapping, bool[] headerIsCal)
        {
            // Every row in pendingBatch becomes one new output row sized to the number of entries
            // in headerContent. Columns for which no key arrives get no value from this loop.
            for (int i = 0; i < pendingBatch.d(); i++)
            {
                ValueList row = new ValueList();
                row.X(headerContent.w());
                serviceContext.mr().Jn(headerContent);

                ResultRow rowContent = (ResultRow)pendingBatch.M(i);
                ValueList keyValuePair = rowContent.l("*");
                for (int j = 0; j < keyValuePair.d(); j++)
                {
                    string key = (string)keyValuePair.F(j);
                    // Returned keys are matched against the internal names built in FetchVersions;
                    // keys with no entry and null values are skipped without raising an error.
                    if (!headerMapping.ContainsKey(key))
                    {
                        continue;
                    }
                    string header = (string)headerMapping.X(key);
                    string value = rowContent.s(key);
                    if (value == null)
                    {
                        continue;
                    }

                    if (headerContent.ContainsKey(header))
                    {
                        int headerIndex = (int)headerContent.X(header);
                        // For a calculated column the text up to and including the first ;# is
                        // dropped, so abc;#def;#x becomes def;#x. Values without the separator
                        // pass through unchanged.
                        if (value != null && headerIsCal[headerIndex] && value.IndexOf(";#") > -1)
                        {
                            // Removes the prefix up to and including the first ";#" separator.
                            value = value.Substring(value.IndexOf(";#") + ";#".Length);
                        }
                        row.Q(headerIndex, value);
                    }
                }

                serviceContext.mr().JG(row);
                // Only the last row of the batch, which holds the last version row received for
                // the item, gets lastItemMarker in the rows@next column.
                if (i >= pendingBatch.d() - 1)
                {
                    //Set rows@next to the latest version here.
                    row.Q((int)headerContent.X("rows@next"), lastItemMarker);
                }
                // Rows are pushed one by one, so an item produces as many output rows as version
                // rows it returned.
                serviceContext.PushOutput();
            }
        }

        public void OnResultReceived(ConnectionParameters r)
        {
            ResultRow rowContent = ((ResultWrapper)r).w();
            pendingBatch.Add(rowContent);
        }

        #region Get Changes.

        /// <summary>
        /// Collects the ids of the changed items of the original list.
        /// </summary>
        /// <returns>The collector holding the item ids and the latest item marker.</returns>
        private ItemCollector GetChangedItems()
        {
            // These writes change the shared requestParams: list, fields and itemmarker stay set
            // for the version requests that FetchVersions makes afterward.
            requestParams.SetValue("list", requestParams.GetValue("originaltablename"));
            requestParams.SetValue("fields", "ID");
            requestParams.WW("internalname", "ID", 0);

            //Get the lastest change version number for updation filter.
            if (!StringHelper.IsNullOrEmpty(requestParams.GetValue("rows@next")))
            {
                // A non-empty rows@next is copied into itemmarker; without one, itemmarker keeps
                // whatever value it already had.
                requestParams.SetValue("itemmarker", requestParams.GetValue("rows@next"));
            }

            // The collector records one id per row handed to its OnResultReceived, together with
            // the latest marker.
            ItemCollector rowIdsToReturn = new ItemCollector();
            ((DefinitionRegistrar)serviceContext).Go(new GetListItemsOperation(), requestParams, rowIdsToReturn);
            return rowIdsToReturn;

        }
        /// <summary>
        /// Collects the item ids and the latest item marker.
        /// </summary>
        class ItemCollector : IResultSink
        {
            RowList<String> ItemIds = new RowList<string>();
            String LastVersion = "";
            public void OnResultReceived(ConnectionParameters rowData)
            {
                ItemIds.Add((rowData).GetValue("id"));

                // The marker is replaced whenever a non-empty candidate differs from the current
                // one ignoring case, so the result is the last non-empty marker seen. For example,
                // candidates 5, empty and 7 give 5 and then 7.
                string markerCandidate = rowData.GetValue("itemmarker");
                if (StringHelper.IsNullOrEmpty(markerCandidate) == false && (StringHelper.IsNullOrEmpty(LastVersion) == true || !StringHelper.EqualsIgnoreCase(LastVersion, markerCandidate)))
                {
                    LastVersion = markerCandidate;
                }
            }
            public RowList<String> GetCollectedIds() { return ItemIds; }
            public String GetItemMarker() { return LastVersion; }
        }

        /// <summary>
        /// Set only on the changed-items path. When a single id is requested it keeps its current
        /// value, which is empty for a new instance.
        /// </summary>
        private String lastItemMarker = "";
        #endregion

    }
}
