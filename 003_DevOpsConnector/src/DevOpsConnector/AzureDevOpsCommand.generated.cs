/*
 * Adapts the generic command to the Azure DevOps REST API. Execute sets DevOps-specific error
 * paths and runs the base setup. Unless the query's criteria already supply them, it resolves the
 * project and repository IDs a SELECT needs from settings, a context cache or a lookup request,
 * then pushes them into the ServiceQuery that serves as both QueryBuilder and DevOpsClient.
 * BuildColumnsJson and BuildWriteBody turn statement values or reader rows into request bodies,
 * guided by each column's extra info. AppendResponseRow turns each response into a success or
 * failure row.
 */
using System;
using System.Text;
using System.Data;
using System.Data.CData;

namespace DevOpsConnector
{
   internal class AzureDevOpsCommand : ApiCommandBase
   {
      /// <summary>
      /// A single ServiceQuery instance serves as both QueryBuilder and DevOpsClient, so changes
      /// made through either reference reach the same object. TypeRegistry must stay a
      /// PagedResponseHandler, because the ID lookups cast it to that type.
      /// </summary>
      public override void InitializeComponents()
      {
         Connector = new ConnectionConfigurator();
         base.QueryBuilder = DevOpsClient = new ServiceQuery();
         TypeRegistry = new PagedResponseHandler();
      }

      public override void Execute(IRequestContext context)
      {
         // These static paths are replaced before base.Execute records them in Settings. Being
         // static, the new paths apply to every command afterwards, including other ApiCommandBase
         // subclasses.
         ApiCommandBase.ErrorMessagePath = new string[1] { "/json/message" };
         ApiCommandBase.ErrorCodePath = new string[1] { "/json/errorCode" };
         base.Execute(context);
         // The ProjectId setting seeds the ID. The Organization setting goes to
         // SetProjectIdFilter, and BuildWriteBody reads it back as the URL segment after
         // other:baseUrl.
         projectId = Settings.GetValue("ProjectId");
         ((ServiceQuery) base.QueryBuilder).SetProjectIdFilter(Settings.GetValue("Organization"));
         //Retrieve the ProjectId and RepositoryId when they are not given in the filter
         if (!string.ReferenceEquals(Parser, null))
         {
            // Tables listed in OrganizationEntities never trigger a project lookup. For any other
            // SELECT, a lookup happens only when the criteria give no ProjectId and the table's
            // ProjectId column is required.
            if (Parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && !StringUtil.Contains(OrganizationEntities, TableName, true))
            {
               if (StringUtil.IsNullOrEmpty(ColumnLister.GetCriteriaValue(Parser.GetStatement().GetCriteria(), "ProjectId")) && IsColumnRequired("ProjectId"))
               {
                  projectId = UpdateProjectId();
               }
            }
            // Listing repositories needs a project ID in its URL, so both lookups run, project
            // first, when RepositoryId is absent from the criteria and required.
            if (Parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && StringUtil.Contains(RepositoryEntities, TableName, true))
            {
               if (StringUtil.IsNullOrEmpty(ColumnLister.GetCriteriaValue(Parser.GetStatement().GetCriteria(), "RepositoryId")) && IsColumnRequired("RepositoryId"))
               {
                  projectId = UpdateProjectId();
                  this.repositoryId = this.UpdateRepositoryId();
               }
            }
         }
         ((ServiceQuery) base.QueryBuilder).SetProjectIdValue(projectId);
         ((ServiceQuery) base.QueryBuilder).SetRepositoryIdValue(this.repositoryId);
      }

      /// <summary>
      /// Builds the JSON body for a single-row write from the parsed statement's columns. Read-only
      /// ordinary values are left out. A value starting with "#Temp" names a temp table, and its
      /// rows become an indexed array under the column's other:filtername.
      /// </summary>
      protected internal string BuildColumnsJson()
      {
         JsonWriter writer = new JsonWriter();
         // A table whose script names other:contenttype application/json-patch+json (WorkItems)
         // takes a JSON Patch: one "add" per column at "/" + its internal name; mirrored path
         // values stay out. The content type goes with the request.
         if (!StringUtil.IsNullOrEmpty(this.TableInfo.GetExtraInfo("other:contenttype")))
         {
            Settings.SetValue("contenttype", this.TableInfo.GetExtraInfo("other:contenttype"));
         }
         // The content type can also come from a value already in Settings, so a table without
         // other:contenttype still builds a patch when Settings says so.
         bool patch = StringUtil.EqualsIgnoreCase(Settings.GetValue("contenttype"), "application/json-patch+json");
         System.Collections.Generic.List<string> operations = new System.Collections.Generic.List<string>();
         EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = Parser.GetStatement().GetColumns();
         EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();

         try
         {
            while (enumerator.MoveNext())
            {
               EvdeFen.Sql.SqlColumn column;
               column = enumerator.Current;
               string columnName;
               columnName = column.GetColumnName();
               string value;
               value = ColumnLister.GetColumnValue(columns, columnName);
               EvdeFen.Sql.ColumnInfo info;
               info = TableMetadata.GetColumn(columnName);

               if (!StringUtil.StartsWith(value, "#Temp", true))
               {
                  if (!info.GetIsReadonly())
                  {
                     string internalName;
                     // For example, a column "State" with no other:internalname is written at
                     // "/json/state", or as a patch operation with path "/state".
                     internalName = !StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:internalname")) ? info.GetExtraInfo("other:internalname") : columnName.ToLower();
                     if (patch)
                     {
                        if (!StringUtil.ParseBool(info.GetExtraInfo("other:mirror"), false))
                        {
                           JsonWriter operation = new JsonWriter();
                           operation.Write("/json/op", "add", TypeMap<ColumnValueType>.a);
                           operation.Write("/json/path", "/" + internalName, TypeMap<ColumnValueType>.a);
                           operation.Write("/json/value", value, ColumnLister.ToValueType(info.GetDataType(), TypeMap<ColumnValueType>.Default));
                           operations.Add(operation.ToString());
                        }
                     }
                     else if (StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:aggregate")))
                     {
                        writer.Write("/json/" + internalName, value, ColumnLister.ToValueType(info.GetDataType(), TypeMap<ColumnValueType>.Default));
                     }
                     else
                     {
                        // Aggregate values are wrapped in brackets and written as raw JSON, so
                        // "1,2" becomes the array [1,2].
                        writer.Write("/json/" + internalName, "[" + value + "]", TypeMap<ColumnValueType>.RawJson);
                     }
                  }
               }
               else
               {
                  try
                  {
                     // Each temp row becomes one array element under other:filtername. Child
                     // column names are mapped through the other:childtable metadata, and empty
                     // fields are skipped. Two temp rows give paths ending in "[0]/name" and
                     // "[1]/name".
                     DataRow2[] tempRows = TempTableCleaner.ReadRows(Connection.GetQueryCache(), value, columnName, "", false, true);
                     if (tempRows.Length != 0)
                     {
                        ColumnGroup childColumns;
                        childColumns = ColumnLister.GetColumns(Connection, info.GetExtraInfo("other:childtable"));
                        int index = 0;
                        foreach (DataRow2 row in tempRows)
                        {
                           foreach (string key in row.GetKeys())
                           {
                              if (!StringUtil.IsNullOrEmpty(row.GetValue(key)))
                              {
                                 writer.Write("/json/" + info.GetExtraInfo("other:filtername") + "[" + index + "]/" + childColumns.GetExtraInfo(key, "other:internalname"), row.GetValue(key), ColumnLister.ToValueType(childColumns.GetDataType(key), TypeMap<ColumnValueType>.Default));
                              }
                           }
                           index++;
                        }
                     }
                  }
                  catch (System.Exception ex)
                  {
                     // Any failure while reading or writing temp rows is rethrown wrapped in
                     // ConnectorException, which ends the whole body build.
                     throw new ConnectorException(ex);
                  }
               }
            }
         }
         finally
         {
            if (!ReferenceEquals(enumerator, null))
               ((System.IDisposable) enumerator).Dispose();
         }
            
         // Patch operations are joined into one JSON array, which is "[]" when no column
         // qualified. Otherwise the single object built in writer is returned.
         return patch ? "[" + string.Join(",", operations) + "]" : writer.ToString();
      }

      /// <summary>
      /// Builds a multi-row body from reader rows for a batch INSERT, or for an UPDATE when the
      /// statement has no insert part. Each row's writable non-empty values go under "data[row]/"
      /// plus the internal name. Every non-empty value, read-only ones included, can become a URL
      /// condition keyed by other:filtername or by the normalized column name.
      /// </summary>
      protected internal void BuildWriteBody(RecordReader reader)
      {
         string[] keyPaths;
         RecordSetBinding binding;
         JsonWriter writer = new JsonWriter();
         if (!(Parser.GetInsert() == null))
         {
            EvdeFen.Sql.SqlInsertStatement insert;
            insert = Parser.GetInsert();
            binding = new RecordSetBinding(reader, insert.GetColumns(), insert.GetColumns(), insert.GetTable(), Connection);
            // The other:insert or other:update extra info is passed as the key path to
            // QueryBuilder.BuildPath together with the collected conditions.
            keyPaths = new string[1] { this.TableInfo.GetExtraInfo("other:insert") };
         }
         else
         {
            EvdeFen.Sql.SqlUpdateStatement update;
            update = Parser.GetUpdate();
            binding = new RecordSetBinding(reader, update.GetColumns(), update.GetColumns(), update.GetTable(), Connection);
            keyPaths = new string[1] { this.TableInfo.GetExtraInfo("other:update") };
         }
         string[] columnNames;
         columnNames = binding.ColumnNames;
         EvdeFen.Sql.ColumnInfo[] columnInfos;
         columnInfos = binding.Columns;
         CacheDictionary<string,ColumnCondition> conditions = new CacheDictionary<string,ColumnCondition>();
         for (int row = 0;reader.Read();row += 1)
         {
            for (int index = 0;index < columnNames.Length;index += 1)
            {
               EvdeFen.Sql.ColumnInfo info;
               info = columnInfos[index];
               string value;
               value = reader.GetString(reader.GetOrdinal(columnNames[index]));
               if (!StringUtil.IsNullOrEmpty(value))
               {
                  if (!info.GetIsReadonly())
                  {
                     string internalName;
                     internalName = !StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:internalname")) ? info.GetExtraInfo("other:internalname") : StringUtil.NormalizeName(columnInfos[index].GetColumnName());
                     if (StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:aggregate")))
                     {
                        writer.Write("data[" + row + "]/" + internalName, value, ColumnLister.ToValueType(info.GetDataType(), TypeMap<ColumnValueType>.Default));
                     }
                     else
                     {
                        writer.Write("data[" + row + "]/" + internalName, "[" + value + "]", TypeMap<ColumnValueType>.RawJson);
                     }
                  }
                  string filterName;
                  filterName = !StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:filtername")) ? info.GetExtraInfo("other:filtername") : StringUtil.NormalizeName(columnInfos[index].GetColumnName());
                  // Only the first non-empty value for each condition key is kept across all rows.
                  // If rows give ProjectId p1 and then p2, the URL is built from p1.
                  if (!conditions.ContainsKey(filterName))
                  {
                     conditions.Put(filterName, new ColumnCondition(info.GetColumnName(), value, EvdeFen.Sql.ComparisonType.EQUAL, null));
                  }
               }
            }
         }
         // Joins other:baseUrl, the Organization value set in Execute, "/", the built path and the
         // API version from ServiceQuery. For example, base "B/", organization "org" and path "p"
         // give "B/org/p?api-version=" followed by the version.
         this.Url = this.TableInfo.GetExtraInfo("other:baseUrl") + ((ServiceQuery) base.QueryBuilder).GetProjectIdFilter() + "/" + QueryBuilder.BuildPath(conditions, keyPaths, true, false, false, false) + "?api-version=" + ((ServiceQuery) base.QueryBuilder).GetApiVersion();
         Settings.SetValue("postdata", writer.ToString());
         ResultPath = "/json/value";
      }

      /// <summary>
      /// These short members only forward. R calls BuildColumnsJson, d sets the UpdateProjectId
      /// result on ServiceQuery, Ai calls BuildWriteBody and P calls AppendResponseRow.
      /// </summary>
      protected internal string R() { return BuildColumnsJson(); }
      protected internal void d() { ((ServiceQuery) base.QueryBuilder).SetProjectIdValue(UpdateProjectId()); }
      protected internal string L() { return StringUtil.yG(Connection == null ? null : Connection.GetConnectionProperty("AzureDevOpsServiceAPI"), "6.0"); }
      protected internal void Ai(RecordReader reader) { BuildWriteBody(reader); }
      protected internal void P(DataRow2 response, ValueList<DataRow2> results) { AppendResponseRow(response, results); }

      /// <summary>
      /// Adds one result row per response. A non-empty id marks success and is copied. Otherwise
      /// success is "false", and the response's errorcode and message are copied.
      /// </summary>
      protected internal void AppendResponseRow(DataRow2 response,ValueList<DataRow2> results)
      {
         DataRow2 row;
         row = Request.CreateRow();
         if (!StringUtil.IsNullOrEmpty(response.GetValue("id")))
         {
            row.SetValue("id", response.GetValue("id"));
            row.SetValue("success", "true");
         }
         else
         {
            row.SetValue("success", "false");
            row.SetValue("ErrorStatusCode", response.GetValue("errorcode"));
            row.SetValue("ErrorMessage", response.GetValue("message"));
         }
         results.Add(row);
      }

      /// <summary>
      /// TableInfo must be loaded and handed to QueryBuilder before base.BuildQuery configures it.
      /// Afterwards DevOpsClient, which is the same ServiceQuery, receives the
      /// AzureDevOpsServiceAPI connection property as its API version.
      /// </summary>
      public override void BuildQuery()
      {
         this.TableInfo = ColumnLister.GetTableInfo(Request, TableName, true);
         (this.QueryBuilder).SetTableInfo(this.TableInfo);
         base.BuildQuery();
         if (!ReferenceEquals(this.DevOpsClient, null))
         {
            this.DevOpsClient.SetApiVersion(Connection.GetConnectionProperty("AzureDevOpsServiceAPI"));
         }
      }

      /// <summary>
      /// A column missing from TableMetadata makes GetColumn throw, and that case counts as not
      /// required. Otherwise the column is required when its "required" extra info parses as true,
      /// or whenever it belongs to the PullRequests table.
      /// </summary>
      private bool IsColumnRequired(string columnName)
      {
         EvdeFen.Sql.ColumnInfo info = null;
         bool required;
         try
         {
            info = TableMetadata.GetColumn(columnName);
         }
         catch (System.Exception)
         {
            required = false;
            return required;
         }
         required = StringUtil.ParseBool(info.GetExtraInfo("required"), false) || StringUtil.EqualsIgnoreCase(info.GetTableName(), "PullRequests");
         return required;
      }

      /// <summary>
      /// Tries, in order, the given ID, the value in ContextStore under "ProjectId", and a GET of
      /// the organization's projects list. The list request goes to the "url" setting or the Azure
      /// DevOps default host, for example "&lt;host&gt;/myorg/_apis/projects?api-version=6.0". The
      /// first project's id is taken and stored in ContextStore, so later calls that find it there
      /// skip the request. A "testProjectId" setting of "TEST" substitutes a one-row result for the
      /// request. If no ID is found, it throws.
      /// </summary>
      public static string ResolveProjectId(IRequestContext context,DataRow2 settings,PagedResponseHandler handler,string projectId)
      {
         if (StringUtil.IsNullOrEmpty(projectId))
         {
            projectId = (string) ContextStore.Get(context, "ProjectId");
         }
         //we do not have it set, so we will query it
         if (StringUtil.IsNullOrEmpty(projectId))
         {
            DataRow2 request;
            request = context.CreateRow();
            // The lookup request starts as a copy of the command's Settings, so values written
            // earlier, such as the auth settings, go with it.
            StringUtil.CopyValues(settings, request, false);
            request.SetValue("url", (StringUtil.IsNullOrEmpty(settings.GetValue("url")) ? "https://dev.azure.com" : settings.GetValue("url")) + "/" + settings.GetValue("Organization") + "/_apis/projects?api-version=6.0");
            request.SetValue("repeatElementXPath", "/json/value");
            request.SetValue("requestType", "GET");
            DataRow2[] rows;
            if (StringUtil.EqualsIgnoreCase(settings.GetValue("testProjectId"), "TEST"))
            {
               rows = new DataRow2[] { context.CreateRow() };
               rows[0].SetValue("id", "00000000-0000-0000-0000-000000000001");
            }
            else
            {
               rows = context.Query(handler, request);
            }
            if (!ReferenceEquals(rows, null) && rows.Length != 0)
            {
               projectId = rows[0].GetValue("id");
               ContextStore.Set(context, "ProjectId", projectId);
            }
         }
         if (StringUtil.IsNullOrEmpty(projectId))
         {
            throw ErrorMessages.Create("500", StringUtil.Format("No Project configured for the organization : {0}", new string[] { settings.GetValue("Organization") }), new object[0]);
         }
         return projectId;
      }

      /// <summary>
      /// Starts from the projectId field, which Execute seeds from the ProjectId setting. The
      /// resolved ID is set on ServiceQuery and returned for the caller to store.
      /// </summary>
      public string UpdateProjectId()
      {
         string resolved;
         resolved = ResolveProjectId(Request, Settings, (PagedResponseHandler) TypeRegistry, projectId);
         ((ServiceQuery) base.QueryBuilder).SetProjectIdValue(resolved);
         return resolved;
      }

      /// <summary>
      /// Follows the same order as ResolveProjectId, using the "RepositoryId" cache key, and takes
      /// the first git repository listed under the given project. A "testRepoId" setting of "TEST"
      /// replaces the request. projectId must already be resolved, because it forms part of the
      /// URL.
      /// </summary>
      public static string ResolveRepositoryId(IRequestContext context,DataRow2 settings,PagedResponseHandler handler,string projectId,string repositoryId)
      {
         if (StringUtil.IsNullOrEmpty(repositoryId))
         {
            repositoryId = (string) ContextStore.Get(context, "RepositoryId");
         }
         //we do not have it set, so we will query it
         if (StringUtil.IsNullOrEmpty(repositoryId))
         {
            DataRow2 request;
            request = context.CreateRow();
            StringUtil.CopyValues(settings, request, false);
            request.SetValue("url", (StringUtil.IsNullOrEmpty(settings.GetValue("url")) ? "https://dev.azure.com" : settings.GetValue("url")) + "/" + settings.GetValue("Organization") + "/" + projectId + "/_apis/git/repositories?api-version=6.0");
            request.SetValue("repeatElementXPath", "/json/value");
            request.SetValue("requestType", "GET");
            DataRow2[] rows;
            if (StringUtil.EqualsIgnoreCase(settings.GetValue("testRepoId"), "TEST"))
            {
               rows = new DataRow2[] { context.CreateRow() };
               rows[0].SetValue("id", "00000000-0000-0000-0000-000000000002");
            }
            else
            {
               rows = context.Query(handler, request);
            }
            if (!ReferenceEquals(rows, null) && rows.Length != 0)
            {
               repositoryId = rows[0].GetValue("id");
               ContextStore.Set(context, "RepositoryId", repositoryId);
            }
         }
         if (StringUtil.IsNullOrEmpty(repositoryId))
         {
            throw ErrorMessages.Create("500", StringUtil.Format("No Repository configured for the project : {0}", new string[] { projectId }), new object[0]);
         }
         return repositoryId;
      }

      /// <summary>
      /// Resolves with the current project ID and returns the result. Execute stores it in
      /// repositoryId and pushes that field to ServiceQuery at the end.
      /// </summary>
      public string UpdateRepositoryId()
      {
         string resolved;
         resolved = ResolveRepositoryId(Request, Settings, (PagedResponseHandler) TypeRegistry, projectId, this.repositoryId);
         ((ServiceQuery) base.QueryBuilder).SetRepositoryIdValue(this.repositoryId);
         return resolved;
      }

      /// <summary>
      /// Caches the AzureDevOpsServiceAPI property in apiVersion once it is non-empty. While it is
      /// empty, every call reads the property again and "6.0" is returned.
      /// </summary>
      public string GetApiVersion()
      {
         string version;
         if (StringUtil.IsNullOrEmpty(apiVersion) && !ReferenceEquals(Connection, null))
         {
            apiVersion = Connection.GetConnectionProperty("AzureDevOpsServiceAPI");
         }
         version = StringUtil.DefaultIfEmpty(apiVersion, "6.0");
         return version;
      }

      static AzureDevOpsCommand()
      {
         OrganizationEntities = new string[] { "AgentPools", "AuditLogEntries", "Projects", "Users", "WorkItemsHistory", "WorkItemUpdatesHistory", "WorkItemRevisionFields", "WorkItemIds" };
         RepositoryEntities = new string[] { "GitBranches", "Pushes", "PullRequestReviewers", "PullRequestAttachments", "PullRequestWorkItems", "Commits", "CommitChanges", "CommitGitStatus", "CommitWorkItems", "GitStats", "PullRequests", "PushRefUpdates" };
      }
      public static string[] OrganizationEntities;
      public static string[] RepositoryEntities;
      private string projectId;
      private string repositoryId;
      private string apiVersion;
      public ServiceQuery DevOpsClient;
   }
}
