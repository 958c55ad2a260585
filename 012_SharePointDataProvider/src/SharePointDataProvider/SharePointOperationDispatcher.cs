/*
 * Runs a named SharePoint operation chosen by the operationname input and streams its result rows
 * to the output. Execute first resolves the library and list inputs to internal names. It then
 * refuses INSERT, UPDATE or DELETE statements fed by a SELECT and copies statement column values
 * into the request parameters before running the operation. Rows come back through
 * OnResultReceived into pendingBatch, which is cleared before each run. ApplyNextPageMarkers then
 * copies them to the output with their rows@next paging marker. Permission listings for a single
 * item skip straight to RoleAssignmentReader.
 */
namespace SharePointDataProvider
{
    using System;
    using EvdeFen.Sql;

    class SharePointOperationDispatcher : SqlOperationBase, IOperation, IResultSink
    {
        /// <summary>
        /// Redirects the call to the right SPS object to handle the dispatcher operations, as per the specified dispatcher operation.
        /// </summary>
        public static IOperation CreateOperation(String dispatcherOp)
        {
            IOperation result = null;
            // Names are compared with String.Equals, so matching is exact and case-sensitive. Some
            // names map to differently named operations: spsDescribeList to ListItemsOperation,
            // spsDownloadDocument to GetItemOperation and spsCopyDocument to
            // CopyIntoItemsOperation.
            if (dispatcherOp.Equals("spsListDocuments"))
            {
                result = new ListDocumentsOperation();
            }
            else if (dispatcherOp.Equals("spsListItems"))
            {
                result = new GetListItemsOperation();
            }
            else if (dispatcherOp.Equals("spsAddFolder"))
            {
                result = new AddFolderOperation();
            }
            else if (dispatcherOp.Equals("spsDescribeList"))
            {
                result = new ListItemsOperation();
            }
            else if (dispatcherOp.Equals("spsListLists"))
            {
                result = new ListTableOperation();
            }
            else if (dispatcherOp.Equals("spsListRoles"))
            {
                result = new ListRolesOperation();
            }
            else if (dispatcherOp.Equals("spsAddRoles"))
            {
                result = new AddRolesOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateRole"))
            {
                result = new UpdateRoleOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteRole"))
            {
                result = new DeleteRoleOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateItem"))
            {
                result = new UpdateItemOperation();
            }
            else if (dispatcherOp.Equals("spsUploadDocument"))
            {
                result = new UploadDocumentOperation();
            }
            else if (dispatcherOp.Equals("spsDownloadDocument"))
            {
                result = new GetItemOperation();
            }
            else if (dispatcherOp.Equals("spsCheckInDocument"))
            {
                result = new CheckInDocumentOperation();
            }
            else if (dispatcherOp.Equals("spsCheckOutDocument"))
            {
                result = new CheckOutDocumentOperation();
            }
            else if (dispatcherOp.Equals("spsCopyDocument"))
            {
                result = new CopyIntoItemsOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteDocument"))
            {
                result = new DeleteDocumentOperation();
            }
            else if (dispatcherOp.Equals("spsListUsers"))
            {
                result = new ListUsersOperation();
            }
            else if (dispatcherOp.Equals("spsAddUsersToGroup"))
            {
                result = new AddUsersToGroupOperation();
            }
            else if (dispatcherOp.Equals("spsAddUsersToRole"))
            {
                result = new AddUsersToRoleOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateUser"))
            {
                result = new UpdateUserOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteUser"))
            {
                result = new DeleteUserOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteUserFromGroup"))
            {
                result = new DeleteUserFromGroupOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteUserFromRole"))
            {
                result = new DeleteUserFromRoleOperation();
            }
            else if (dispatcherOp.Equals("spsAddAttachment"))
            {
                result = new AddAttachmentOperation();
            }
            else if (dispatcherOp.Equals("spsListAttachments"))
            {
                result = new ListAttachmentsOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteAttachment"))
            {
                result = new DeleteAttachmentOperation();
            }
            else if (dispatcherOp.Equals("spsDiscardCheckOutDocument"))
            {
                result = new DiscardCheckOutOperation();
            }
            else if (dispatcherOp.Equals("spsListVersions"))
            {
                result = new ListVersionsOperation();
            }
            else if (dispatcherOp.Equals("spsGetCookie"))
            {
                result = new GetCookieOperation();
            }
            else if (dispatcherOp.Equals("spsListGroups"))
            {
                result = new ListGroupsOperation();
            }
            else if (dispatcherOp.Equals("spsAddGroups"))
            {
                result = new AddGroupsOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateGroup"))
            {
                result = new UpdateGroupOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteGroup"))
            {
                result = new DeleteGroupOperation();
            }
            else if (dispatcherOp.Equals("spsDownloadAttachment"))
            {
                result = new DownloadAttachmentOperation();
            }
            else if (dispatcherOp.Equals("spsListSubSites"))
            {
                result = new ListSubSitesOperation();
            }
            else if (dispatcherOp.Equals("spsAddList"))
            {
                result = new AddListOperation();
            }
            else if (dispatcherOp.Equals("spsAddListColumn"))
            {
                result = new AddListColumnOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateList"))
            {
                result = new UpdateListOperation();
            }
            else if (dispatcherOp.Equals("spsUpdateListColumn"))
            {
                result = new UpdateListColumnOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteList"))
            {
                result = new DeleteListOperation();
            }
            else if (dispatcherOp.Equals("spsDeleteListColumn"))
            {
                result = new DeleteListColumnOperation();
            }
            else if (dispatcherOp.Equals("spsListPermissions"))
            {
                result = new ListPermissionsOperation();
            }
            else
            {
                // Any name not listed throws a ConnectorException, so adding an operation needs a
                // new branch. Execute calls this only after its empty-name check.
                throw new ConnectorException("operation", "The operation [" + dispatcherOp + "] has not been mapped.");
            }
            return result;
        }
        public void Execute(RequestContext requestData)
        {
            // Set results to empty
            base.Initialize(requestData);
            // The shortcut below compares against the literal first, so a null operation name
            // simply skips it and fails later at the empty-name check.
            string dispatcherOp = requestData.GetInputValue("operationname");
            // A permissions request that names an itemid bypasses library and list resolution and
            // the batch check. It runs RoleAssignmentReader with this object as the sink.
            // pageLimit is not read from the query on this path, so it is -1 on a new instance.
            if ("spsListPermissions".Equals(dispatcherOp) && !StringHelper.IsNullOrEmpty(requestParams.GetValue("itemid")))
            {
                pendingBatch.Clear();
                ((DefinitionRegistrar)requestData).Go(new RoleAssignmentReader(), requestParams, this);
                ApplyNextPageMarkers();
                return;
            }

            // A null library input is treated as empty, which skips all library resolution below.
            string tableName = requestData.GetInputValue("library") == null ? "" : requestData.GetInputValue("library");
            string folderName = "";
            // The library is split into list and folder only when a slash sits after the first
            // character and before the last, with the part after the first slash becoming
            // folderName. Inputs such as /Docs or Docs/ are kept whole with no folder.
            if (tableName.IndexOf("/") > 0 && tableName.IndexOf("/") < tableName.Length - 1)
            {
                folderName = StringSlicer.SubstringFrom(tableName, tableName.IndexOf("/") + 1);
                tableName = StringSlicer.SubstringBetween(tableName, 0, tableName.IndexOf("/"));
            }

            if (!StringHelper.IsNullOrEmpty(tableName))
            {
                try
                {
                    // Find the internal names of the tables
                    // so that these can be used in the URI.
                    ISchemaRecord tablesInfo = new ISchemaRecord(base.connection.GetTables(null, null, null));
                    // Only a document library with a non-empty defaultviewurl is rewritten. Other
                    // lists, or names not in the schema record, leave the library parameter as it
                    // was.
                    if (tablesInfo.ContainsTable(tableName.ToLower()) && "DocumentLibrary".Equals(tablesInfo.GetExtraInfo(tableName, "basetemplate")) && !StringHelper.IsNullOrEmpty(tablesInfo.GetExtraInfo(tableName, "defaultviewurl")))
                    {
                        String defaultViewUrl = tablesInfo.GetExtraInfo(tableName, "defaultviewurl");
                        // The library name is taken from the default view URL, not the display
                        // name. The path before /Forms is cut to its last slash-separated segment,
                        // and the folder split off above is appended again.
                        if (defaultViewUrl.IndexOf("/Forms/") > 0)
                        {
                            tableName = StringSlicer.SubstringBetween(defaultViewUrl, 1, defaultViewUrl.IndexOf("/Forms"));
                            if (tableName.IndexOf("/") > -1 && !tableName.EndsWith("/"))
                                tableName = StringSlicer.SubstringFrom(tableName, tableName.LastIndexOf("/") + 1);
                            if (folderName.Length > 0)
                            {
                                tableName = tableName + "/" + folderName;
                            }
                            requestParams.SetValue("library", tableName);
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exp));
                }
            }

            // The list name as given is kept as table. When the schema record knows it, compared
            // in lowercase, list becomes the internaltablename and the given name is saved as
            // ListDisplayName.
            String tableNameToQuery = requestParams.GetValue("list");
            if (!StringHelper.IsNullOrEmpty(tableNameToQuery))
            {
                requestParams.SetValue("table", tableNameToQuery);
                try
                {
                    // Find the internal names of the tables
                    // so that these can be used in the URI.
                    ISchemaRecord tablesInfo = new ISchemaRecord(base.connection.GetTables(null, null, null));
                    if (tablesInfo.ContainsTable(tableNameToQuery.ToLower())) { requestParams.SetValue("list", tablesInfo.GetExtraInfo(tableNameToQuery.ToLower(), "internaltablename")); requestParams.SetValue("ListDisplayName", tableNameToQuery); }
                }
                catch (System.Exception exp)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exp));
                }
            }
            // Statements whose INSERT, UPDATE or DELETE takes its rows from a SELECT are refused,
            // with the table name in the message, before any operation runs.
            if (IsBatchOperation())
            {
                String tn = queryParser.GetStatement().GetTableName();
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionFactory.FormatMessage("The batch operation is not supported for the '{0}' table.", tn));
            }
            // This check comes before CreateOperation, so an empty name fails with this message
            // rather than the unmapped-operation one.
            if (StringHelper.IsNullOrEmpty(requestData.GetInputValue("operationname"))) { throw ExceptionFactory.Create("SharePointException", "The input, '{0}' must be specified.", "operationname"); }

            // The incoming rows@next marker is passed to the operation as nextpage.
            requestParams.SetValue("nextpage", requestParams.GetValue("rows@next"));
            // Receives list after the internal-name swap above, so column metadata is looked up by
            // the internal list name when one was found.
            AddColumnValues(requestParams.GetValue("list"), requestParams);

            // Rows left from earlier calls are cleared before the operation adds its own rows
            // through OnResultReceived.
            pendingBatch.Clear();
            ((DefinitionRegistrar)requestData).Go((IOperation)CreateOperation(dispatcherOp), requestParams, (IResultSink)this);

            // pageLimit is set after the operation has run but before ApplyNextPageMarkers reads
            // it. With no LIMIT it keeps its previous value, -1 on a new instance.
            if (queryParser != null && queryParser.GetSelect() != null && queryParser.GetSelect().GetLimitExpr() != null)
            {
                pageLimit = queryParser.GetSelect().GetLimit();
            }

            ApplyNextPageMarkers();
        }

        public void ApplyNextPageMarkers()
        {
            // Copies each collected row to the output in order, pairing it with its own nextpage
            // as rows@next.
            for (int i = 0; i < pendingBatch.d(); ++i)
            {
                ResultRow record = (ResultRow)pendingBatch.M(i);
                ResultRow item = ((ResultWrapper)serviceContext.mr()).w();
                item.C(record.A());

                if (!StringHelper.IsNullOrEmpty(record.s("nextpage")))
                {
                    // A nextpage with a second line carries a limit. When limit equals pageLimit,
                    // the row is pushed without rows@next being set from it, the loop stops and
                    // later rows are not pushed. With pageLimit 50, abc followed by 50 ends the
                    // loop there, while abc followed by 20 becomes rows@next and the loop goes on.
                    string[] nextpage = StringHelper.nw(record.s("nextpage"), "\n");
                    if (2 == nextpage.Length) //include limit
                    {
                        int limit = StringHelper.qT(nextpage[1]);
                        bool previous = pageLimit == limit;
                        if (previous)
                        {
                            serviceContext.PushOutput();
                            break;
                        }
                    }
                }
                // Rows without a nextpage, or whose nextpage does not split into two lines, still
                // get rows@next set to that value, which may be empty.
                serviceContext.SetOutputValue("rows@next", record.s("nextpage"));
                serviceContext.PushOutput();
            }
        }

        public string GetSourceName()
        {
            string sourceName = "";
            return sourceName;
        }
        public void OnResultReceived(ConnectionParameters r)
        {
            // Rows are stored rather than pushed, so ApplyNextPageMarkers can decide per row
            // whether the page limit has been reached.
            ResultRow rowContent = ((ResultWrapper)r).w();
            pendingBatch.Add(rowContent);
        }

        private bool IsBatchOperation()
        {
            // Returns true only when the parsed statement is an UPDATE, DELETE or INSERT, checked
            // in that order, that carries a SELECT. No parser, or any other statement, gives
            // false.
            return
                (queryParser != null) ?
                    (queryParser.GetUpdate() != null) ?
                        (queryParser.GetUpdate().GetSelect() != null) :
                        (queryParser.GetDelete() != null) ?
                            (queryParser.GetDelete().GetSelect() != null) :
                            (queryParser.GetInsert() != null) ?
                                (queryParser.GetInsert().GetSelect() != null) :
                                false :
                    false;
        }

        private void AddColumnValues(string listName, ConnectionParameters parameters)
        {
            // Runs only for INSERT or UPDATE. Each writable column's value goes into parameters
            // under its internal column name, falling back to the column name when that extra info
            // is empty.
            if (queryParser != null && (queryParser.GetInsert() != null || queryParser.GetUpdate() != null))
            {
                // Columns set to NULL in the statement come as one lowercase, comma-separated
                // list, which is compared with each column name in lowercase.
                string nullColumnList = fieldValues.GetNullColumnNames(queryParser.GetStatement()).ToLower();
                RowList<string> nullColumns = StringHelper.wT(StringSlicer.O(nullColumnList, ","));

                ColumnInfo[] columns = CacheWriter.O(base.connection, null, null, listName);
                SqlCollection<SqlColumn> statementColumns = queryParser.GetStatement().GetColumns();

                foreach (ColumnInfo column in columns)
                {
                    string columnName = column.GetColumnName();
                    // Read-only columns are never sent, even when the statement sets them.
                    if (column.GetIsReadonly())
                    {
                        continue;
                    }
                    String columnValue = CacheWriter.gc(statementColumns, columnName);
                    string internalName = StringHelper.IsNullOrEmpty(column.GetExtraInfo("internalcolumnname")) ? columnName : column.GetExtraInfo("internalcolumnname");

                    // A NULL column is sent as an empty string and takes precedence over any
                    // value. A column the statement does not mention gets no parameter at all.
                    if (nullColumns.IndexOf(columnName.ToLower()) != -1)
                    {
                        parameters.SetValue(internalName, "");
                    }
                    else if (columnValue != null)
                    {
                        parameters.SetValue(internalName, columnValue);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// -1 means the current statement has no LIMIT. A reused instance keeps the limit from an
        /// earlier Execute unless a new LIMIT replaces it.
        /// </summary>
        private int pageLimit = -1;
    }
}
