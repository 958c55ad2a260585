/*
 * Turns one parsed SQL statement against a Xero-backed table into request calls through Context,
 * and turns the rows that come back into output rows. ProcessRequest reads Properties and the
 * table's column metadata, works out the key column, the tenant and a ResourceId from the
 * statement, and picks a request object by Action and schema. For writes it first fills paired
 * xmlRequestPath/xmlRequestPathValue lists through BuildRequestPaths and the per-resource rule
 * methods, then sends them. HandleResponse receives each reply row because this instance is passed
 * as the processor to Context.RunRequest. It reads the paging, key and line-item state that
 * ProcessRequest left in the fields, so ProcessRequest has to run first.
 */
using System;
using EvdeFen.Sql;

namespace Cluster.Failover
{
  /// <summary>
  /// Handles one statement per call to ProcessRequest. Its instance fields carry state from request
  /// building into HandleResponse, and the list fields are only ever appended to, so calling again
  /// on the same instance adds to them.
  /// </summary>
  internal class XeroQueryHandler : TenantOperationBase, IRequestCommand, IRequestProcessor
  {
    /// <summary>
    /// Column metadata for the statement's table, loaded in ProcessRequest. Every path, key and
    /// classification lookup in this class indexes into it.
    /// </summary>
    private ColumnMetadataCollection ColumnMetadata;
    protected internal String Action;
    protected internal IRequestCommand Request;
    /// <summary>
    /// "/" for collection endpoints, "/Response" otherwise. GetColumnPath and BuildRequestPaths cut
    /// this many leading characters off metadata xpaths.
    /// </summary>
    private String RootPath;
    /// <summary>
    /// Tenant taken from the statement's TenantId criteria or insert value. When set, it is
    /// validated as a GUID and copied onto every emitted row.
    /// </summary>
    private String TenantIdValue;
    /// <summary>
    /// Response element that holds one record. It is used as the base of relative xpaths and is
    /// replaced by SingularRepeatElement when a single resource is addressed.
    /// </summary>
    protected internal String RepeatElement;
    /// <summary>
    /// Element of nested line-item rows. When non-empty, HandleResponse numbers rows that share a
    /// key and writes a composite "n|key" Id.
    /// </summary>
    protected internal String SubRepeatElement;
    /// <summary>
    /// Name of the first column flagged other:xeroLineItemId, set by CollectLineItemIds.
    /// HandleResponse reads that column from each row to skip line items that were in the write
    /// request.
    /// </summary>
    protected internal String LineItemIdPath;
    /// <summary>
    /// Chosen by FindKeyColumn. It is also written to the XeroKeyAttr property and used as the
    /// property name for ResourceId on writes.
    /// </summary>
    protected internal String KeyColumn = "";
    /// <summary>
    /// Identifier of the addressed record. It may be composite: "p/c" for project children, "/id"
    /// for file associations. A "n|id" Id is split into PageToken n and id.
    /// </summary>
    protected internal String ResourceId = "";
    protected internal String ObjectPath = "";
    /// <summary>
    /// Line position taken from a composite "n|id" Id, or set by BuildRequestPaths to the next free
    /// position when renumbering. It selects one sub-row on Get and the target line on writes.
    /// </summary>
    protected internal String PageToken = "";
    /// <summary>
    /// Running number of consecutive rows that share LastKeyValue. It restarts at 1 whenever the
    /// key changes.
    /// </summary>
    protected internal int IdCounter = 1;
    protected internal String LastKeyValue = "";
    /// <summary>
    /// Lower-cased names of array columns outside SubRepeatElement. Their values are comma lists
    /// sent as indexed siblings and read back through the array response keys.
    /// </summary>
    protected internal ChannelList<String> ArrayPaths = new ChannelList<String>();
    /// <summary>
    /// Lower-cased names of array columns whose xpath lies under SubRepeatElement. They are keyed
    /// "name#position" so each line item gets its own indexed path.
    /// </summary>
    protected internal ChannelList<String> NestedColumnNames = new ChannelList<String>();
    /// <summary>
    /// Columns whose Required attribute parses true. A plain Post without an aggregate value must
    /// supply each of them.
    /// </summary>
    protected internal ChannelList<String> RequiredColumns = new ChannelList<String>();
    /// <summary>
    /// Row cap from the SELECT LIMIT. -1 means no cap; it is only set when remote filtering is
    /// usable and the endpoint is not a collection.
    /// </summary>
    protected internal int PageLimit = -1;
    /// <summary>
    /// Number of leading handled rows that HandleResponse does not emit, taken from OutputOffset.
    /// </summary>
    protected internal int PageOffset = 0;
    /// <summary>
    /// Count of rows handled so far. It is seeded from the first part of rows@next, so a continued
    /// page keeps counting from where the last one stopped.
    /// </summary>
    protected internal int PageNumber = 0;
    protected internal bool IsWriteOperation = false;
    /// <summary>
    /// Set when Assets are read once per status. HandleResponse then starts a fresh output row for
    /// every reply.
    /// </summary>
    protected internal bool HasAssetStatusVariants = false;
    protected internal bool IsCollectionEndpoint = false;
    /// <summary>
    /// True when the statement addresses one record. It selects the singular repeat elements and
    /// stops HandleResponse from offering a next page.
    /// </summary>
    protected internal bool HasResourceId = false;
    /// <summary>
    /// Line-item ids sent in the write request. Read-back rows carrying one of these ids are not
    /// emitted, so only line items that were not in the request appear.
    /// </summary>
    protected internal StringIndexMap<String, String> NodeValues = new StringIndexMap<String, String>();
    public String GetEmptyValue()
    {
      String value = "";
      return value;
    }

    public void ProcessRequest(global::QueryResult query)
    {
      // Initialize runs before anything else. The rest of the method reads Properties, Schema,
      // Parser and Connection.
      Initialize(query);
      Action = base.Properties.GetValue("Action");
      RepeatElement = StringHelper2.ValueOrDefault(base.Properties.GetValue("RepeatElement"), "");
      SubRepeatElement = StringHelper2.ValueOrDefault(base.Properties.GetValue("SubRepeatElement"), "");
      // Files, Assets and Projects are treated as collection endpoints. They get root "/",
      // GetRequest for reads, MergeRequest for writes and DeleteFileOperation for deletes.
      IsCollectionEndpoint = Schema == SchemaType.Files || Schema == SchemaType.Assets || Schema == SchemaType.Projects;
      String resource;
      if (IsCollectionEndpoint)
      {
        RootPath = "/";
      }
      else
      {
        RootPath = "/Response";
      }

      resource = base.Properties.GetValue("Resource");
      // rows@next has the form "count|token", the same form HandleResponse writes. For "3|abc"
      // PageNumber becomes 3 and "abc" goes to the offset property for Journals or the page
      // property otherwise. Both parts must be present.
      if (!StringHelper2.IsNullOrEmpty(base.Properties.GetValue("rows@next")))
      {
        String[] nextParts;
        nextParts = StringHelper2.SplitAsIs(base.Properties.GetValue("rows@next"), "|");
        if (StringHelper2.EqualsIgnoreCase(resource, "Journals"))
        {
          PageNumber = StringHelper2.ToInt(nextParts[0], 0);
          base.Properties.SetValue("offset", nextParts[1]);
        }
        else
        {
          PageNumber = StringHelper2.ToInt(nextParts[0], 0);
          base.Properties.SetValue("page", nextParts[1]);
        }
      }

      EvdeFen.Sql.SqlStatement statement = Parser.GetStatement();
      EvdeFen.Sql.SqlTable table = statement.GetTable();
      EvdeFen.Sql.ColumnInfo[] columnInfos;
      // The table's columns are fetched through the connection, not taken from the statement.
      // Metadata therefore covers every column even when the SELECT lists only some.
      columnInfos = SqlExpressionHelper.GetColumns(Connection, table.GetCatalog(), table.GetSchema(), table.GetName());
      ColumnMetadata = new ColumnMetadataCollection(columnInfos);
      // KeyColumn and the column classification have to exist before any ResourceId lookup below.
      // The key-column fallback and the history error message both use KeyColumn.
      KeyColumn = FindKeyColumn();
      ClassifyColumns();
      base.Properties.SetValue("XeroKeyAttr", KeyColumn);
      EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)query.GetItem("connection");
      // For queries on tables that have a slice column, an equality on that column in the WHERE
      // clause becomes the first candidate ResourceId.
      if (statement is EvdeFen.Sql.SqlQueryStatement && SliceQueryHelper.HasSliceColumn(connection, table.GetName()))
      {
        EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)query.GetItem("query");
        ResourceId = SqlExpressionHelper.GetEqualValue((EvdeFen.Sql.SqlExpression)parser.GetStatement().GetCriteria(), SliceQueryHelper.GetSliceColumn(connection, table.GetName()));
      }

      // Select, update and delete read TenantId from an equality in the criteria. An insert takes
      // the first tenantid column whose value evaluates to a non-empty string.
      if (statement is EvdeFen.Sql.SqlQueryStatement || statement is EvdeFen.Sql.SqlUpdateStatement || statement is EvdeFen.Sql.SqlDeleteStatement)
      {
        TenantIdValue = SqlExpressionHelper.GetEqualValue((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), "TenantId");
      }
      else if (statement is EvdeFen.Sql.SqlXsertStatement)
      {
        foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
        {
          if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "tenantid") && column.GetValueExpr() != null)
          {
            String tenantValue = column.GetValueExpr().Evaluate().GetValueAsString("");
            if (!StringHelper2.IsNullOrEmpty(tenantValue))
            {
              TenantIdValue = tenantValue;
              break;
            }
          }
        }
      }

      if (!StringHelper2.IsNullOrEmpty(TenantIdValue))
      {
        // A non-GUID tenant is rejected here, before any request is built.
        if (!XeroConnectionHelper.IsValidGuid(TenantIdValue))
        {
          throw new XeroException("Xero", "Provided TenantId value '" + TenantIdValue + "' is not valid, check the Tenants view.");
        }

        base.Properties.SetValue("TenantId", TenantIdValue);
      }

      bool isHistory = false;
      // For Accounting "History", the real resource name comes from the History property and
      // Resource is rewritten; a History value of "Invoices" gives Resource "HistoryInvoices".
      if (Schema == SchemaType.Accounting && StringHelper2.EqualsIgnoreCase(resource, "History"))
      {
        isHistory = true;
        resource = base.Properties.GetValue("History");
        base.Properties.SetValue("Resource", "History" + resource);
      }

      // ResourceId candidates are tried in order: the slice-column value, then the Id column, then
      // the key column. The first non-empty one wins.
      if (StringHelper2.IsNullOrEmpty(ResourceId))
      {
        ResourceId = XeroFilterBuilder.GetColumnValueFromStatement(statement, "Id");
      }

      if (StringHelper2.IsNullOrEmpty(ResourceId))
      {
        ResourceId = XeroFilterBuilder.GetColumnValueFromStatement(statement, KeyColumn);
      }

      // HasResourceId is fixed before the Associations fallback. An ObjectId taken next therefore
      // does not switch to the singular elements; it only gets a leading "/" for the path.
      HasResourceId = !StringHelper2.IsNullOrEmpty(ResourceId);
      if (StringHelper2.IsNullOrEmpty(ResourceId) && Schema == SchemaType.Files && resource.Equals("Associations"))
      {
        ResourceId = XeroFilterBuilder.GetColumnValueFromStatement(statement, "ObjectId");
        if (!StringHelper2.IsNullOrEmpty(ResourceId))
        {
          ResourceId = "/" + ResourceId;
        }
      }

      // A ContactGroups insert clears ResourceId but still counts as addressing one resource, so
      // the singular repeat elements are used.
      if (Schema == SchemaType.Accounting && resource.Equals("ContactGroups") && statement is EvdeFen.Sql.SqlXsertStatement)
      {
        ResourceId = null;
        HasResourceId = true;
      }

      // For project tasks and time entries both ids form the path; ProjectId "p1" with TaskId "t7"
      // gives "p1/t7". With only the project id, "p1" leaves HasResourceId false because it has no
      // slash.
      if (Schema == SchemaType.Projects && !(statement is EvdeFen.Sql.SqlXsertStatement))
      {
        String projectId;
        projectId = XeroFilterBuilder.GetColumnValueFromStatement(statement, "ProjectId");
        String childColumn;
        if (resource.Equals("tasks"))
        {
          childColumn = "TaskId";
        }
        else if (resource.Equals("time"))
        {
          childColumn = "TimeEntryId";
        }
        else
        {
          childColumn = null;
        }

        if (childColumn != null)
        {
          String childId;
          childId = XeroFilterBuilder.GetColumnValueFromStatement(statement, childColumn);
          if (!StringHelper2.IsNullOrEmpty(projectId) && !StringHelper2.IsNullOrEmpty(childId))
          {
            ResourceId = projectId + "/" + childId;
          }
          else if (!StringHelper2.IsNullOrEmpty(projectId) && StringHelper2.IsNullOrEmpty(ResourceId))
          {
            ResourceId = projectId;
          }

          HasResourceId = (ResourceId != null && ResourceId.Contains("/"));
        }
      }

      // Project users are always read as a list, whatever ids the statement carries.
      if (Schema == SchemaType.Projects && resource.Equals("projectsusers"))
      {
        ResourceId = null;
        HasResourceId = false;
      }

      // History tables cannot be listed. A Get without an identifier fails before any request is
      // built.
      if (StringHelper2.IsNullOrEmpty(ResourceId) && Action.Equals("Get") && isHistory)
      {
        throw new XeroException("Xero", "A " + KeyColumn + " is required when using this history table");
      }

      if (HasResourceId)
      {
        RepeatElement = StringHelper2.ValueOrDefault(base.Properties.GetValue("SingularRepeatElement"), RepeatElement);
        SubRepeatElement = StringHelper2.ValueOrDefault(base.Properties.GetValue("SingularSubRepeatElement"), SubRepeatElement);
      }

      // A composite Id "2|abc" on a table with sub-rows splits into PageToken "2" and ResourceId
      // "abc". For history tables only the text after the first "/" is kept.
      if (!StringHelper2.IsNullOrEmpty(SubRepeatElement) && !StringHelper2.IsNullOrEmpty(ResourceId))
      {
        if (ResourceId.Contains("|"))
        {
          int separator = ResourceId.IndexOf("|");
          PageToken = ResourceId.Substring(0, +separator);
          ResourceId = ResourceId.Substring(separator + 1);
        }
      }
      else if (isHistory && !StringHelper2.IsNullOrEmpty(ResourceId))
      {
        if (ResourceId.Contains("/"))
        {
          int separator = ResourceId.IndexOf("/");
          ResourceId = ResourceId.Substring(separator + 1);
        }
      }

      if (Action.Equals("Get"))
      {
        if (IsCollectionEndpoint)
        {
          Request = new GetRequest();
        }
        else if (isHistory)
        {
          Request = new GetSingleRequest();
        }
        else
        {
          Request = new GetListRequest();
        }

        // Where-clause filtering is only used for Accounting and Payroll when the SupportsWhere
        // property is true. Otherwise the later branches still run BuildRequestFilter, but they
        // ignore its return value.
        bool supportsWhere = (Schema == SchemaType.Accounting || Schema == SchemaType.Payroll) && StringHelper2.ParseBool(base.Properties.GetValue("SupportsWhere"), false);
        bool hasSpecialFilter = StringHelper2.ParseBool(base.Properties.GetValue("HasSpecialFilter"), false);
        if (!StringHelper2.IsNullOrEmpty(ResourceId))
        {
          base.Properties.SetValue("ResourceId", ResourceId);
          // With a resource id, the filter is only built when HasSpecialFilter is true. Its
          // returned where text is not stored here, unlike in the supportsWhere branch.
          if (hasSpecialFilter)
          {
            try
            {
              QueryOptions.BuildRequestFilter(Parser.GetSelect(), ColumnMetadata, base.Properties);
            }
            catch (Exception ex)
            {
              throw new XeroArgumentException(ExceptionMessageHelper.GetMessage(ex));
            }
          }
        }
        else if (supportsWhere)
        {
          // updateddateutc is blanked before the filter is built. The result is stored as the
          // where property only when non-empty, and the OR flag is stored in its string form.
          base.Properties.SetValue("updateddateutc", "");
          String whereClause;
          whereClause = "";
          try
          {
            whereClause = QueryOptions.BuildRequestFilter(Parser.GetSelect(), ColumnMetadata, base.Properties);
            base.Properties.SetValue("isOrClause", QueryOptions.HasOrCondition() + "");
          }
          catch (Exception ex)
          {
            throw new XeroArgumentException(ExceptionMessageHelper.GetMessage(ex));
          }

          if (!StringHelper2.IsNullOrEmpty(whereClause))
          {
            base.Properties.SetValue("where", whereClause);
          }
        }
        else if (Schema == SchemaType.Accounting || Schema == SchemaType.Payroll)
        {
          // modifiedafter and createddateutc are blanked before BuildRequestFilter runs for
          // Accounting and Payroll tables that lack where support.
          base.Properties.SetValue("modifiedafter", "");
          base.Properties.SetValue("createddateutc", "");
          try
          {
            QueryOptions.BuildRequestFilter(Parser.GetSelect(), ColumnMetadata, base.Properties);
          }
          catch (Exception ex)
          {
            throw new XeroArgumentException(ExceptionMessageHelper.GetMessage(ex));
          }
        }
        else if (Schema == SchemaType.Assets && resource.Equals("Assets"))
        {
          try
          {
            QueryOptions.BuildRequestFilter(Parser.GetSelect(), ColumnMetadata, base.Properties);
          }
          catch (Exception ex)
          {
            throw new XeroArgumentException(ExceptionMessageHelper.GetMessage(ex));
          }
        }

        if (!StringHelper2.IsNullOrEmpty(base.Properties.GetValue("OutputOffset")))
        {
          // An OutputOffset that does not parse becomes -1, so HandleResponse's PageNumber >
          // PageOffset test lets every row through.
          PageOffset = StringHelper2.ToInt(base.Properties.GetValue("OutputOffset"), -1);
        }

        // With LIMIT 10 and OutputOffset 5, HandleResponse handles rows until PageNumber reaches
        // 15 and emits rows 6 to 15.
        if (!IsCollectionEndpoint && QueryOptions.CanUseRemoteFilter() && Parser.GetSelect().GetLimit() > 0)
        {
          PageLimit = Parser.GetSelect().GetLimit();
        }

        AddResponsePaths(base.Properties);
        // An Assets list with no status given is fetched three times, once per status, into the
        // same output. Request is then cleared so the final RunRequest does not repeat the call.
        if (Schema == SchemaType.Assets && resource.Equals("Assets") && StringHelper2.IsNullOrEmpty(ResourceId) && StringHelper2.IsNullOrEmpty(base.Properties.GetValue("AssetStatusValue")))
        {
          HasAssetStatusVariants = true;
          base.Properties.SetValue("AssetStatusValue", "Registered");
          Context.RunRequest(Request, base.Properties, this);
          base.Properties.SetValue("AssetStatusValue", "Draft");
          Context.RunRequest(Request, base.Properties, this);
          base.Properties.SetValue("AssetStatusValue", "Disposed");
          Context.RunRequest(Request, base.Properties, this);
          Request = null;
        }
      }
      else if (Action.Equals("Post"))
      {
        // A Post that addresses an existing record becomes an UPDATE and Action turns into
        // "Merge"; only file Associations stay INSERT. From here on BuildRequestPaths follows its
        // Merge rules, and renumbers because the statement is an INSERT.
        if (!StringHelper2.IsNullOrEmpty(ResourceId))
        {
          base.Properties.SetValue(KeyColumn, ResourceId);
          if (Schema == SchemaType.Files && resource.Equals("Associations"))
          {
            base.Properties.SetValue("ResourceId", ResourceId);
            base.Properties.SetValue("Operation", "INSERT");
          }
          else
          {
            base.Properties.SetValue("ResourceId", ResourceId);
            base.Properties.SetValue("Operation", "UPDATE");
            Action = "Merge";
          }
        }
        else
        {
          base.Properties.SetValue("Operation", "INSERT");
        }

        IRequestCommand command;
        if (IsCollectionEndpoint)
        {
          command = new MergeRequest();
        }
        else if (isHistory)
        {
          command = new InsertRequest();
        }
        else
        {
          command = new UpdateRequest();
        }

        try
        {
          // Builds the request path lists from the INSERT columns. Parse errors are rethrown as
          // XeroException with an empty source.
          BuildRequestPaths(base.Properties, Parser.GetInsert().GetColumns());
        }
        catch (Exception ex)
        {
          throw new XeroException("", ExceptionMessageHelper.GetMessage(ex));
        }

        // The Accounting rules run after BuildRequestPaths because they edit or replace the path
        // lists it produced. CollectLineItemIds then records the line-item ids that were sent.
        if (Schema == SchemaType.Accounting)
        {
          if (resource.Equals("ContactGroups"))
          {
            PrepareContactGroupInsert(base.Properties, Parser.GetInsert().GetColumns());
          }
          else if (resource.Equals("Invoices") && !isHistory)
          {
            ApplyLineItemAmountRules(base.Properties, Parser.GetInsert().GetColumns(), PageToken);
          }

          CollectLineItemIds(base.Properties);
        }

        // The write's response XML, when present, is copied into Properties. The read-back request
        // chosen below runs at the end of the method with those Properties.
        IRequestContext[] responses = Context.GetReplies(command, base.Properties);
        if (!StringHelper2.IsNullOrEmpty(responses[0].GetValue("responseXML")))
        {
          base.Properties.SetValue("responseXML", responses[0].GetValue("responseXML"));
        }

        AddResponsePaths(base.Properties);
        // After a write the same Properties drive a read-back request. HandleResponse emits an
        // affected-rows row before the returned record.
        IsWriteOperation = true;
        if (IsCollectionEndpoint)
        {
          Request = new GetRequest();
        }
        else if (isHistory)
        {
          Request = new GetSingleRequest();
        }
        else
        {
          Request = new GetListRequest();
        }
      }
      else if (Action.Equals("Merge"))
      {
        base.Properties.SetValue("Operation", "UPDATE");
        if (!StringHelper2.IsNullOrEmpty(ResourceId))
        {
          base.Properties.SetValue(KeyColumn, ResourceId);
          base.Properties.SetValue("ResourceId", ResourceId);
        }

        IRequestCommand command;
        if (IsCollectionEndpoint)
        {
          command = new MergeRequest();
        }
        else
        {
          command = new UpdateRequest();
        }

        try
        {
          BuildRequestPaths(base.Properties, Parser.GetUpdate().GetColumns());
        }
        catch (Exception ex)
        {
          throw new XeroException("Xero", ExceptionMessageHelper.GetMessage(ex));
        }

        if (Schema == SchemaType.Accounting)
        {
          if (resource.Equals("Accounts"))
          {
            ApplyAccountStatusRule(base.Properties, Parser.GetUpdate().GetColumns());
          }
          else if (resource.Equals("ContactGroups"))
          {
            PrepareContactGroupUpdate(base.Properties, Parser.GetUpdate().GetColumns());
            // Each group member has a composite "n|id" Id. The group itself is only updated when
            // the statement addresses position 1; other positions return without sending anything.
            if (!PageToken.Equals("1"))
            {
              return;
            }
          }
          else if (resource.Equals("Invoices"))
          {
            ApplyLineItemAmountRules(base.Properties, Parser.GetUpdate().GetColumns(), PageToken);
          }
        }

        if (Schema == SchemaType.Projects)
        {
          if (resource.Equals("projects"))
          {
            ApplyProjectStatusRule(base.Properties, Parser.GetUpdate().GetColumns());
          }
        }

        // The write is sent only after the status and line-amount rules have blanked the paths
        // they exclude.
        IRequestContext[] responses = Context.GetReplies(command, base.Properties);
        if (!StringHelper2.IsNullOrEmpty(responses[0].GetValue("responseXML")))
        {
          base.Properties.SetValue("responseXML", responses[0].GetValue("responseXML"));
        }

        IsWriteOperation = true;
        AddResponsePaths(base.Properties);
        if (IsCollectionEndpoint)
        {
          Request = new GetRequest();
        }
        else
        {
          Request = new GetListRequest();
        }
      }
      else if (Action.Equals("Delete"))
      {
        // A delete sends nothing itself. It only sets Operation and the ids, then runs
        // DeleteFileOperation or DeleteDataOperation at the end of the method.
        base.Properties.SetValue("Operation", "DELETE");
        if (!StringHelper2.IsNullOrEmpty(ResourceId))
        {
          base.Properties.SetValue(KeyColumn, ResourceId);
          base.Properties.SetValue("ResourceId", ResourceId);
        }

        try
        {
          BuildRequestPaths(base.Properties, Parser.GetDelete().GetColumns());
        }
        catch (Exception ex)
        {
          throw new XeroException("Xero", ExceptionMessageHelper.GetMessage(ex));
        }

        if (Schema == SchemaType.Accounting && resource.Equals("ContactGroups"))
        {
          try
          {
            // Removing a contact from a group needs the contact id. It is read back through a
            // query on the same table using the composite "position|groupId" Id.
            LoadContactGroupContact(base.Properties, ResourceId, PageToken);
          }
          catch (Exception ex)
          {
            throw new XeroException("Xero", "Could not get contact ID for ContactGroup ID: " + StringHelper2.GetMessage(ex));
          }
        }

        IsWriteOperation = true;
        if (IsCollectionEndpoint)
        {
          Request = new DeleteFileOperation();
        }
        else
        {
          Request = new DeleteDataOperation();
        }
      }
      else
      {
        throw new XeroArgumentException("Only Get, Post, Merge, and Delete are valid actions.");
      }

      // Request is null only after the three Assets status runs. For every other action a request
      // has been chosen by this point.
      if (Request != null)
      {
        Context.RunRequest(Request, base.Properties, this);
      }
    }

    /// <summary>
    /// Finds the first column flagged other:xeroLineItemId and collects the request values whose
    /// path, once brackets are removed, ends with that column's xpath. If no column is flagged,
    /// nothing is collected.
    /// </summary>
    private void CollectLineItemIds(IRequestContext request)
    {
      String lineItemPath = "";
      int index = 0;
      while (index < ColumnMetadata.Count())
      {
        String lineItemFlag;
        lineItemFlag = ColumnMetadata.GetAttribute(index, "other:xeroLineItemId");
        if (!StringHelper2.ParseBool(lineItemFlag, false))
        {
          index++;
          continue;
        }

        lineItemPath = ColumnMetadata.GetAttribute(index, "other:xpath");
        LineItemIdPath = ColumnMetadata.GetName(index);
        break;
      }

      if (StringHelper2.IsNullOrEmpty(lineItemPath))
      {
        return;
      }

      // Only the first bracket pair is removed: "/A/LineItem[0]/LineItemID" is compared as
      // "/A/LineItem/LineItemID". Paths with no "[" are skipped.
      index = 0;
      while (index < request.GetCount("xmlRequestPath"))
      {
        String path;
        path = request.GetIndexedValue("xmlRequestPath", index);
        int open;
        open = path.IndexOf('[');
        if (open == -1)
        {
          index++;
          continue;
        }

        int close;
        close = path.IndexOf(']');
        String plainPath;
        plainPath = (path.Substring(0, +open) + path.Substring(close + 1));
        String value;
        value = request.GetIndexedValue("xmlRequestPathValue", index);
        if (plainPath.EndsWith(lineItemPath))
        {
          NodeValues.Put(value, value);
        }

        index++;
      }
    }

    /// <summary>
    /// Checks an insert into a contact group. Contact columns need the group id and must come
    /// alone; tenantid is ignored. When contacts are present, the path lists are replaced by one
    /// aggregate XML body.
    /// </summary>
    private void PrepareContactGroupInsert(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      bool hasGroupId = false;
      bool hasContacts = false;
      bool hasOtherFields = false;
      foreach (EvdeFen.Sql.SqlColumn column in columns)
      {
        String columnName;
        columnName = column.GetColumnName().ToLower();
        if (columnName.Equals("tenantid"))
        {
          continue;
        }

        if (columnName.Equals("contactgroupid"))
        {
          hasGroupId = true;
          continue;
        }

        if (columnName.StartsWith("contact_contactid") || columnName.StartsWith("contactaggregate"))
        {
          hasContacts = true;
          continue;
        }

        hasOtherFields = true;
      }

      if (hasContacts && !hasGroupId)
      {
        throw new XeroException("Xero", "ContactGroupID must be provided when inserting contacts into a group");
      }

      if (hasContacts && hasOtherFields)
      {
        throw new XeroException("Xero", "Xero does does not allow contacts to be inserted with other fields. Please insert just the fields starting with [Contact_].");
      }

      // Without contact columns this is a plain group insert, and the path lists from
      // BuildRequestPaths are sent unchanged.
      if (!hasContacts)
      {
        return;
      }

      String groupId;
      groupId = null;
      ChannelList<String> contactIds = new ChannelList<String>();
      int index = 0;
      while (index < request.GetCount("xmlRequestPath"))
      {
        String path;
        path = request.GetIndexedValue("xmlRequestPath", index);
        String value;
        value = request.GetIndexedValue("xmlRequestPathValue", index);
        // If several paths end with ContactGroupID, the last value wins. Every path ending in
        // ContactID adds one contact.
        if (path.EndsWith("ContactGroupID"))
        {
          groupId = value;
        }
        else if (path.EndsWith("ContactID"))
        {
          contactIds.Add(value);
        }

        index++;
      }

      if (StringHelper2.IsNullOrEmpty(groupId))
      {
        throw new XeroException("Xero", "ContactGroupID cannot be NULL or empty when inserting contacts.");
      }

      // The per-field paths are dropped, so only the aggregate body is sent. Contacts "a" and "b"
      // give
      // "<Contact><ContactID>a</ContactID></Contact><Contact><ContactID>b</ContactID></Contact>",
      // followed by any aggregate value already present.
      request.RemoveValue("xmlRequestPath");
      request.RemoveValue("xmlRequestPathValue");
      SegmentBuilder builder;
      builder = new SegmentBuilder();
      index = 0;
      while (index < contactIds.GetCount())
      {
        builder.AppendValue("<Contact><ContactID>");
        builder.AppendValue(StringHelper2.EscapeXml(contactIds.GetItem(index)));
        builder.AppendValue("</ContactID></Contact>");
        index++;
      }

      String aggregateValue;
      aggregateValue = request.GetValue("xmlRequestAggregateValue");
      if (!StringHelper2.IsNullOrEmpty(aggregateValue))
      {
        builder.AppendValue(aggregateValue);
      }

      request.SetValue("xmlRequestAggregateValue", builder.ToString());
      request.SetValue("xmlRequestAggregatePath", "/Contacts");
      request.SetValue("Operation", "INSERT");
      request.SetValue("Resource", "ContactGroup#Contacts");
      request.SetValue("ResourceId", groupId);
    }

    /// <summary>
    /// Rebuilds an update to a contact group so it sends only the group id, Name and Status.
    /// Contact columns are refused, because group members cannot be changed in place.
    /// </summary>
    private void PrepareContactGroupUpdate(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      foreach (EvdeFen.Sql.SqlColumn column in columns)
      {
        if (column.GetColumnName().ToLower().StartsWith("contact_contactid"))
        {
          throw new XeroException("Xero", "Contacts already within a group cannot be updated, please delete them and re-insert them");
        }
      }

      String groupId;
      groupId = null;
      String name;
      name = null;
      String status;
      status = null;
      int index = 0;
      // A path counts if it ends with the field name, and the last match of each wins. This picks
      // these three values out of the reloaded record and the statement values.
      while (index < request.GetCount("xmlRequestPath"))
      {
        String path;
        path = request.GetIndexedValue("xmlRequestPath", index);
        String value;
        value = request.GetIndexedValue("xmlRequestPathValue", index);
        if (path.EndsWith("ContactGroupID"))
        {
          groupId = value;
        }
        else if (path.EndsWith("Name"))
        {
          name = value;
        }
        else if (path.EndsWith("Status"))
        {
          status = value;
        }

        index++;
      }

      request.RemoveValue("xmlRequestPath");
      request.RemoveValue("xmlRequestPathValue");
      // The three fields are written back with consecutive indexes in a fixed order. If only Name
      // and Status are present, Name goes to index 0 and Status to index 1. The post-increment
      // puts each path and its value at the same index.
      index = 0;
      if (!StringHelper2.IsNullOrEmpty(groupId))
      {
        request.SetIndexedValue("xmlRequestPath", "/ContactGroups/ContactGroup/ContactGroupID", index);
        request.SetIndexedValue("xmlRequestPathValue", groupId, index++);
      }

      if (!StringHelper2.IsNullOrEmpty(name))
      {
        request.SetIndexedValue("xmlRequestPath", "/ContactGroups/ContactGroup/Name", index);
        request.SetIndexedValue("xmlRequestPathValue", name, index++);
      }

      if (!StringHelper2.IsNullOrEmpty(status))
      {
        request.SetIndexedValue("xmlRequestPath", "/ContactGroups/ContactGroup/Status", index);
        request.SetIndexedValue("xmlRequestPathValue", status, index++);
      }

      request.SetValue("ResourceId", ResourceId);
    }

    /// <summary>
    /// Looks up the single contact behind a group member. For position "2" and group "g" the query
    /// is WHERE Id = '2|g', and both parts are escaped first.
    /// </summary>
    private void LoadContactGroupContact(IRequestContext request, String groupId, String position)
    {
      String template = "SELECT Contact_ContactId FROM ContactGroups WHERE Id = '{0}|{1}'";
      String sql;
      sql = StringHelper2.FormatArgs(template, new String[] { EscapeLiteral(position), EscapeLiteral(groupId) });
      QueryResult result;
      result = Connection.GetStatementRunner().CreateQuery(Connection, 1, sql);
      EvdeFen.Sql.IResultSet rows;
      rows = result.ExecuteQuery(Parameters);
      String contactId;
      try
      {
        // A missing row and an empty contact id both fail the delete. The result set is closed in
        // every case, including these throws.
        if (!rows.Next())
        {
          throw new XeroException("Xero", "ContactGroup ID '" + position + "|" + groupId + "' does not exist");
        }

        contactId = (String)rows.GetValue(0);
        if (StringHelper2.IsNullOrEmpty(contactId))
        {
          throw new XeroException("Xero", "ContactGroup ID '" + position + "|" + groupId + "' does not refer to a contact");
        }

        request.SetValue("Resource", "ContactGroups#Contacts");
        request.SetValue("ResourceId", groupId);
        request.SetValue("DeleteContactId", contactId);
      }
      finally
      {
        rows.Close();
      }
    }

    /// <summary>
    /// Doubles single quotes so the value can sit inside a quoted SQL literal; O'Neil becomes
    /// O''Neil. Null passes through unchanged.
    /// </summary>
    private static String EscapeLiteral(String value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Applies the rule that an account's Status is changed alone. Paths are blanked in place
    /// rather than removed, so every remaining path keeps the same index as its value.
    /// </summary>
    private void ApplyAccountStatusRule(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      bool hasStatus = false;
      foreach (EvdeFen.Sql.SqlColumn column in columns)
      {
        if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "Status"))
        {
          hasStatus = true;
          break;
        }
      }

      // Without a Status column in the update, any Status path, such as one reloaded from the
      // existing record, is blanked so the current status is not sent.
      if (!hasStatus)
      {
        int index = 0;
        while (index < request.GetCount("xmlRequestPath"))
        {
          String path;
          path = request.GetIndexedValue("xmlRequestPath", index);
          if (path.EndsWith("/Status"))
          {
            request.SetIndexedValue("xmlRequestPath", "", index);
          }

          index++;
        }
      }
      else
      {
        // With Status present it must be the only column. Then only the AccountID and Status paths
        // are kept.
        if (columns.Size() > 1)
        {
          throw new XeroException("Xero", "Xero does not allow Accounts.Status to be set with other fields. Please update only the Status field.");
        }

        int index = 0;
        while (index < request.GetCount("xmlRequestPath"))
        {
          String path;
          path = request.GetIndexedValue("xmlRequestPath", index);
          if (!path.EndsWith("/AccountID") && !path.EndsWith("/Status"))
          {
            request.SetIndexedValue("xmlRequestPath", "", index);
          }

          index++;
        }
      }
    }

    /// <summary>
    /// Applies the same rule as for accounts to projects, matching the lower-case path endings
    /// "/status" and "/projectId".
    /// </summary>
    private void ApplyProjectStatusRule(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      bool hasStatus = false;
      foreach (EvdeFen.Sql.SqlColumn column in columns)
      {
        if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "Status"))
        {
          hasStatus = true;
          break;
        }
      }

      if (!hasStatus)
      {
        int index = 0;
        while (index < request.GetCount("xmlRequestPath"))
        {
          String path;
          path = request.GetIndexedValue("xmlRequestPath", index);
          if (path.EndsWith("/status"))
          {
            request.SetIndexedValue("xmlRequestPath", "", index);
          }

          index++;
        }
      }
      else
      {
        if (columns.Size() > 1)
        {
          throw new XeroException("Xero", "Xero does not allow Projects.Status to be set with other fields. Please update only the Status field.");
        }

        int index = 0;
        while (index < request.GetCount("xmlRequestPath"))
        {
          String path;
          path = request.GetIndexedValue("xmlRequestPath", index);
          if (!path.EndsWith("/projectId") && !path.EndsWith("/status"))
          {
            request.SetIndexedValue("xmlRequestPath", "", index);
          }

          index++;
        }
      }
    }

    /// <summary>
    /// Keeps the three line-amount fields of an invoice from conflicting. position is PageToken,
    /// the 1-based line being written, and -1 when it is missing or not a number. At most one
    /// amount column with a non-NULL value may appear in the statement.
    /// </summary>
    private void ApplyLineItemAmountRules(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, String position)
    {
      int targetLine = StringHelper2.ToInt(position, -1);
      int amountColumnCount = 0;
      bool hasDiscountRate = false;
      bool hasDiscountAmount = false;
      bool hasLineAmount = false;
      foreach (EvdeFen.Sql.SqlColumn column in columns)
      {
        EvdeFen.Sql.SqlValueType valueType;
        valueType = column.GetValueExpr().Evaluate().GetValueType();
        if (valueType == EvdeFen.Sql.SqlValueType.NULL)
        {
          continue;
        }

        if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "LineItem_DiscountRate"))
        {
          hasDiscountRate = true;
          amountColumnCount++;
        }
        else if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "LineItem_DiscountAmount"))
        {
          hasDiscountAmount = true;
          amountColumnCount++;
        }
        else if (StringHelper2.EqualsIgnoreCase(column.GetColumnName(), "LineItem_LineAmount"))
        {
          hasLineAmount = true;
          amountColumnCount++;
        }
      }

      if (amountColumnCount > 1)
      {
        throw new XeroException("Xero", "Can only set one of LineItem_DiscountAmount, LineItem_DiscountRate or LineItem_LineAmount");
      }

      // Indexes every request path under the line-item prefix and takes the highest bracket number
      // plus one as lineCount. With paths at [0] and [2], lineCount is 3.
      int lineCount = 0;
      StringIndexMap<String, int> pathIndexes;
      pathIndexes = new StringIndexMap<String, int>();
      String lineItemPrefix;
      lineItemPrefix = StringHelper.Substring(SubRepeatElement, 9);
      int index = 0;
      while (index < request.GetCount("xmlRequestPath"))
      {
        String path;
        path = request.GetIndexedValue("xmlRequestPath", index);
        if (!path.StartsWith(lineItemPrefix))
        {
          index++;
          continue;
        }

        int open, close;
        open = path.IndexOf('[');
        close = path.IndexOf(']');
        int lineIndex;
        lineIndex = StringHelper2.ToInt(StringHelper.Substring(path, open + 1, close), -1);
        if (lineIndex + 1 > lineCount)
        {
          lineCount = lineIndex + 1;
        }

        pathIndexes.Put(path, index);
        index++;
      }

      index = 0;
      while (index < lineCount)
      {
        String lineAmountPath;
        lineAmountPath = (lineItemPrefix + "[" + index + "]/LineAmount");
        String discountRatePath;
        discountRatePath = (lineItemPrefix + "[" + index + "]/DiscountRate");
        String discountAmountPath;
        discountAmountPath = (lineItemPrefix + "[" + index + "]/DiscountAmount");
        int lineAmountIndex;
        lineAmountIndex = pathIndexes.ContainsKey(lineAmountPath) ? pathIndexes.GetExisting(lineAmountPath) : -1;
        int discountRateIndex;
        discountRateIndex = pathIndexes.ContainsKey(discountRatePath) ? pathIndexes.GetExisting(discountRatePath) : -1;
        int discountAmountIndex;
        discountAmountIndex = pathIndexes.ContainsKey(discountAmountPath) ? pathIndexes.GetExisting(discountAmountPath) : -1;
        // The line being written keeps only the amount field the statement supplied and blanks the
        // other two. With targetLine 2, bracket index 1 is that line.
        if (index + 1 == targetLine)
        {
          if (hasLineAmount)
          {
            if (discountAmountIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", discountAmountIndex);
            }

            if (discountRateIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", discountRateIndex);
            }
          }
          else if (hasDiscountAmount)
          {
            if (lineAmountIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", lineAmountIndex);
            }

            if (discountRateIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", discountRateIndex);
            }
          }
          else if (hasDiscountRate)
          {
            if (lineAmountIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", lineAmountIndex);
            }

            if (discountAmountIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", discountAmountIndex);
            }
          }
        }
        else
        {
          // On every other line a DiscountAmount wins over the other two fields. Otherwise, when
          // both DiscountRate and LineAmount are present, LineAmount is blanked. Line [0] carrying
          // LineAmount and DiscountRate therefore keeps only DiscountRate.
          if (discountAmountIndex > -1)
          {
            if (lineAmountIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", lineAmountIndex);
            }

            if (discountRateIndex > -1)
            {
              request.SetIndexedValue("xmlRequestPath", "", discountRateIndex);
            }
          }
          else if (discountRateIndex > -1 && lineAmountIndex > -1)
          {
            request.SetIndexedValue("xmlRequestPath", "", lineAmountIndex);
          }
        }

        index++;
      }
    }

    /// <summary>
    /// Called once per reply row. It emits a row for a write's affected count, handles row-count
    /// paging and the next-page token, numbers sub-rows, and filters rows before calling EmitRow.
    /// </summary>
    public void HandleResponse(IRequestContext row)
    {
      XeroRequestContext context;
      context = (XeroRequestContext)row;
      // The reply envelope is marked as taken before any filtering, so this happens even for rows
      // that end up not emitted.
      context.GetEnvelope().MarkTaken();
      if (IsWriteOperation)
      {
        // The reply values are saved, and the current row is cleared and emitted with
        // @affectedrows 1. The saved values are then restored into the new current row. The flag
        // is cleared, so only the first reply gets this extra row.
        IRequestContext saved;
        saved = Context.NewContext();
        saved.ReplaceValues(row.GetValues());
        StringHelper2.CopyValues(row, saved, true);
        Context.CurrentRow().RemoveValue("*");
        Context.SetValue("@affectedrows", "1");
        Context.EmitRow();
        IsWriteOperation = false;
        row = Context.CurrentRow();
        row.ReplaceValues(saved.GetValues());
        StringHelper2.CopyValues(saved, row, true);
      }

      if (HasAssetStatusVariants)
      {
        // For the three Assets status runs, every reply starts a new output row and its values are
        // copied into it. Later steps then work on that row.
        Context.CurrentRow().StartRow(false);
        foreach (String key in row.GetNames())
        {
          Context.SetValue(key, row.GetValue(key));
        }

        row = Context.CurrentRow();
      }

      // Rows without a key value are dropped without counting towards PageNumber.
      if (!StringHelper2.IsNullOrEmpty(KeyColumn) && StringHelper2.IsNullOrEmpty(row.GetValue(KeyColumn)))
      {
        return;
      }

      // With no limit every row is handled. Otherwise handling stops once PageNumber reaches
      // PageLimit + PageOffset.
      if (PageLimit < 0 || PageNumber < PageLimit + PageOffset)
      {
        PageNumber++;
        String nextPage;
        nextPage = row.GetValue("nextPage");
        // A next-page token is offered only for list reads that are under the limit. "count|token"
        // lets a continued read resume with the same PageNumber.
        if (!StringHelper2.IsNullOrEmpty(nextPage) && !((PageNumber >= PageLimit + PageOffset && PageLimit >= 0) || HasResourceId))
        {
          row.SetValue("rows@next", PageNumber + "|" + nextPage);
        }

        if (!StringHelper2.IsNullOrEmpty(TenantIdValue))
        {
          row.SetValue("TenantId", TenantIdValue);
        }

        // Consecutive rows with key "abc" get Ids "1|abc", "2|abc", "3|abc". The counter restarts
        // at 1 on a new key, so a key that comes back after another one starts again at 1.
        if (!StringHelper2.IsNullOrEmpty(SubRepeatElement))
        {
          String keyValue;
          keyValue = StringHelper2.ValueOrDefault(row.GetValue(KeyColumn), "");
          if (keyValue.Equals(LastKeyValue))
          {
            IdCounter++;
          }
          else
          {
            IdCounter = 1;
            LastKeyValue = keyValue;
          }

          row.SetValue("Id", IdCounter + "|" + LastKeyValue);
        }

        if (!StringHelper2.IsNullOrEmpty(LineItemIdPath))
        {
          String lineItemId;
          lineItemId = row.GetValue(LineItemIdPath);
          // Skips read-back line items whose id was sent in the write request, as recorded by
          // CollectLineItemIds.
          if (NodeValues.ContainsKey(lineItemId))
          {
            return;
          }
        }

        // A Get on a composite Id such as "2|abc" emits only the sub-row whose counter equals 2.
        if (StringHelper.AreEqual(Action, "Get") && !StringHelper2.IsNullOrEmpty(PageToken) && StringHelper2.ToInt(PageToken, 1) != IdCounter)
        {
          return;
        }

        // The first PageOffset handled rows are counted but not emitted.
        if (PageNumber > PageOffset)
        {
          Context.EmitRow();
        }
      }
    }

    /// <summary>
    /// Registers a response path and attribute name for each column. Array columns use the separate
    /// array keys, and valueFormat is set with each pair so the entries stay in step.
    /// </summary>
    private void AddResponsePaths(IRequestContext request)
    {
      int index = 0;
      while (index < ColumnMetadata.Count())
      {
        String columnName;
        columnName = StringHelper2.ValueOrDefault(ColumnMetadata.GetName(index), "");
        String xpath;
        xpath = StringHelper2.ValueOrDefault(ColumnMetadata.GetAttribute(index, "other:xPath"), "");
        String valueFormat;
        valueFormat = StringHelper2.ValueOrDefault(ColumnMetadata.GetAttribute(index, "other:valueformat"), "");
        if (!StringHelper2.IsNullOrEmpty(xpath))
        {
          request.SetValue("valueFormat#", valueFormat);
          // Relative xpaths hang off RepeatElement: "Contact/Name" under
          // "/Response/Invoices/Invoice" becomes "/Response/Invoices/Invoice/Contact/Name".
          // Absolute xpaths are used as they are.
          if (!xpath.StartsWith("/"))
          {
            xpath = RepeatElement + "/" + xpath;
          }

          if (!ArrayPaths.Contains(columnName.ToLower()))
          {
            request.SetValue("xmlResponsePath#", xpath);
            request.SetValue("xmlResponseAttrName#", columnName);
          }
          else
          {
            request.SetValue("xmlArrayResponsePath#", xpath);
            request.SetValue("xmlArrayResponseAttrName#", columnName);
          }
        }
        else if (!StringHelper2.EqualsIgnoreCase(columnName, "Id"))
        {
          request.SetValue("valueFormat#", valueFormat);
          request.SetValue("xmlResponsePath#", RepeatElement + "/" + columnName);
          request.SetValue("xmlResponseAttrName#", columnName);
        }

        index++;
      }
    }

    /// <summary>
    /// The first column flagged other:xeroId wins, then the first key column. An empty string means
    /// the table has neither.
    /// </summary>
    private String FindKeyColumn()
    {
      int index = 0;
      while (index < ColumnMetadata.Count())
      {
        if (StringHelper2.ParseBool(ColumnMetadata.GetAttribute(index, "other:xeroId"), false))
        {
          return ColumnMetadata.GetName(index);
        }

        index++;
      }

      index = 0;
      while (index < ColumnMetadata.Count())
      {
        if (ColumnMetadata.IsKey(index))
        {
          return ColumnMetadata.GetName(index);
        }

        index++;
      }

      return "";
    }

    /// <summary>
    /// Builds the paired xmlRequestPath and xmlRequestPathValue entries for a write. When a record
    /// is addressed it starts from that record's current values, then lays the statement's values
    /// over them. Line-item values are keyed "name#position" and become indexed paths.
    /// </summary>
    private void BuildRequestPaths(IRequestContext request, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      String rootPath;
      rootPath = RootPath;
      if (Schema == SchemaType.Accounting && Action.Equals("Post"))
      {
        rootPath = rootPath + "/" + ObjectPath;
      }

      String idColumn = "";
      String nestedPrefix = "";
      bool renumber;
      // Renumbering applies when no line position was given and the write is a Post, or a Merge
      // converted from an INSERT. New line items are then numbered after the existing ones.
      renumber = StringHelper2.IsNullOrEmpty(PageToken) && (StringHelper.AreEqual(Action, "Post") || (StringHelper.AreEqual(Action, "Merge") && Parser.GetStatementType() == EvdeFen.Sql.StatementType.INSERT));
      StringIndexMap<String, int> columnIndexes;
      columnIndexes = new StringIndexMap<String, int>();
      int index = 0;
      // Builds a lower-case name to index map. idColumn ends up as the last column flagged
      // other:xeroId, because the loop does not stop at the first.
      while (index < ColumnMetadata.Count())
      {
        columnIndexes.Put(ColumnMetadata.GetName(index).ToLower(), index);
        if (StringHelper2.ParseBool(ColumnMetadata.GetAttribute(index, "other:xeroId"), false))
        {
          idColumn = ColumnMetadata.GetName(index);
        }

        index++;
      }

      ChannelList<String> names;
      names = new ChannelList<String>();
      ChannelList<String> values;
      values = new ChannelList<String>();
      String aggregateValue = null;
      String aggregatePath = null;
      String existingPosition = "1";
      int positionOffset = 0;
      // With a ResourceId the current record is reloaded through a SELECT on the same connection,
      // filtered by tenant when one is known. An update therefore resends the unchanged fields,
      // and nestedPrefix is SubRepeatElement with rootPath cut off.
      if (!StringHelper2.IsNullOrEmpty(ResourceId))
      {
        if (StringHelper2.IsNullOrEmpty(SubRepeatElement))
        {
          nestedPrefix = "";
        }
        else
        {
          nestedPrefix = SubRepeatElement.Substring(rootPath.Length);
        }

        String sql;
        sql = "SELECT * FROM {0} WHERE {1}='{2}'";
        sql = StringHelper2.FormatArgs(sql, new String[] { request.GetValue("resource"), idColumn, EscapeLiteral(ResourceId) });
        if (!StringHelper2.IsNullOrEmpty(TenantIdValue))
        {
          sql += " AND TenantId='" + EscapeLiteral(TenantIdValue) + "'";
        }

        QueryResult result;
        result = Connection.GetStatementRunner().CreateQuery(Connection, 1, sql);
        EvdeFen.Sql.IResultSet rows;
        rows = result.ExecuteQuery(Parameters);
        try
        {
          EvdeFen.Sql.ColumnInfo[] metadata;
          metadata = rows.GetMetadata();
          while (rows.Next())
          {
            // Each reloaded row's Id "n|key" sets existingPosition to n. After the loop it holds
            // the last row's position, and stays "1" when no Id has a "|".
            index = 0;
            while (index < rows.GetColumnCount())
            {
              if (StringHelper2.EqualsIgnoreCase(metadata[index].GetColumnName(), "Id"))
              {
                String idValue;
                idValue = rows.GetValue(index).ToString();
                if (idValue.Contains("|"))
                {
                  int separator = idValue.IndexOf("|");
                  existingPosition = idValue.Substring(0, +separator);
                }

                break;
              }

              index++;
            }

            index = 0;
            while (index < rows.GetColumnCount())
            {
              String columnName;
              columnName = metadata[index].GetColumnName();
              Object value;
              value = rows.GetValue(index);
              bool hasValue;
              hasValue = (value != null && !StringHelper2.IsNullOrEmpty(value + ""));
              if (hasValue && columnIndexes.ContainsKey(columnName.ToLower()))
              {
                int columnIndex;
                columnIndex = columnIndexes.GetExisting(columnName.ToLower());
                String path;
                path = GetColumnPath(columnIndex, rootPath);
                // Nested columns of each reloaded row are keyed "name#position", so every existing
                // line item keeps its own slot. Plain columns use the name alone.
                if (NestedColumnNames.Contains(columnName.ToLower()) && path.StartsWith(nestedPrefix))
                {
                  names.Add(columnName.ToLower() + "#" + existingPosition);
                }
                else
                {
                  names.Add(columnName.ToLower());
                }

                int dataType;
                dataType = ColumnMetadata.GetDataType(columnName);
                // Reloaded values are normalised like statement values: type code 3 is lowercased,
                // and codes 5 and 6 are reparsed and written as yyyy-MM-ddTHH:mm:ss.
                if (dataType == 3)
                {
                  values.Add(rows.GetValue(index).ToString().ToLower());
                }
                else if (dataType == 5 || dataType == 6)
                {
                  DateParser date;
                  date = DateParser.Parse(rows.GetValue(index).ToString(), false, true);
                  values.Add(date.Format("yyyy-MM-dd'T'HH:mm:ss"));
                }
                else
                {
                  values.Add(rows.GetValue(index) + "");
                }
              }

              index++;
            }
          }
        }
        finally
        {
          rows.Close();
        }

        // With existing lines "1|abc" and "2|abc", PageToken becomes "3" and positionOffset 2. A
        // statement column "LineItem_Quantity#1" is then keyed "lineitem_quantity#3".
        if (renumber)
        {
          PageToken = StringHelper2.FormatInt(StringHelper2.ToInt(existingPosition, 1) + 1);
          positionOffset = StringHelper2.ToInt(existingPosition, 0);
        }
      }

      index = 0;
      while (index < columns.Size())
      {
        EvdeFen.Sql.SqlColumn column;
        column = columns.Get(index);
        String columnName;
        columnName = column.GetColumnName();
        String key;
        key = columnName;
        if (StringHelper2.EqualsIgnoreCase(columnName, "tenantid"))
        {
          index++;
          continue;
        }

        if (columnIndexes.ContainsKey(key.ToLower()))
        {
          int columnIndex;
          columnIndex = columnIndexes.GetExisting(key.ToLower());
          bool isAggregate;
          isAggregate = StringHelper2.ParseBool(ColumnMetadata.GetAttribute(columnIndex, "other:insertAggregate"), false);
          // An insertAggregate column supplies a whole XML fragment and its target xpath instead
          // of a single path/value pair.
          if (isAggregate)
          {
            aggregateValue = column.EvaluateValue().GetValueAsString(null);
            aggregatePath = ColumnMetadata.GetAttribute(columnIndex, "other:xpath");
            index++;
            continue;
          }

          String path;
          path = GetColumnPath(columnIndex, rootPath);
          if (NestedColumnNames.Contains(key.ToLower()) && path.StartsWith(nestedPrefix))
          {
            key += "#" + StringHelper2.ValueOrDefault(PageToken, "1");
          }
        }

        String value;
        try
        {
          String baseName;
          baseName = columnName;
          // A column written as "name#n" is looked up by its base name. When renumbering, n is
          // shifted by positionOffset.
          if (baseName.Contains("#"))
          {
            int hashIndex;
            hashIndex = baseName.IndexOf('#');
            baseName = baseName.Substring(0, +hashIndex);
            if (renumber)
            {
              int position;
              position = StringHelper2.ToInt(columnName.Substring(hashIndex + 1), 0);
              key = baseName + "#" + (position + positionOffset);
            }
          }

          bool isDate;
          isDate = ColumnMetadata.GetDataType(baseName) == 5;
          bool dateAsDateTime;
          dateAsDateTime = StringHelper2.ParseBool(ColumnMetadata.GetAttribute(baseName, "other:dateasdatetime"), false);
          bool isArray;
          isArray = StringHelper2.ParseBool(ColumnMetadata.GetAttribute(baseName, "other:isarray"), false);
          EvdeFen.Sql.SqlValue sqlValue;
          sqlValue = column.EvaluateValue();
          // NULL stays null. Type code 5 with dateasdatetime becomes "yyyy-MM-ddT00:00:00", and
          // type code 5 without isarray becomes "yyyy-MM-dd". Anything else is sent as its string
          // form.
          if (sqlValue.GetValueType() == EvdeFen.Sql.SqlValueType.NULL)
          {
            value = null;
          }
          else if (isDate && dateAsDateTime)
          {
            value = sqlValue.GetValueAsDate(null, System.Globalization.CultureInfo.CurrentCulture).Format("yyyy-MM-dd");
            value += "T00:00:00";
          }
          else if (!isArray && isDate)
          {
            value = sqlValue.GetValueAsDate(null, System.Globalization.CultureInfo.CurrentCulture).Format("yyyy-MM-dd");
          }
          else
          {
            value = sqlValue.GetValueAsString(null);
          }
        }
        catch (Exception ex)
        {
          throw new XeroException("", ExceptionMessageHelper.GetMessage(ex));
        }

        // A Post leaves NULL columns out entirely.
        if (value == null && Action.Equals("Post"))
        {
          index++;
          continue;
        }

        // In a Merge on a non-collection table, a NULL for a column with type code 16 is sent as
        // an empty value and any other NULL is left out. On collection tables, and for columns not
        // in the metadata, the null is kept and later sent as "".
        if (value == null && Action.Equals("Merge"))
        {
          bool keepColumn = true;
          if (!IsCollectionEndpoint)
          {
            int metadataIndex = 0;
            while (metadataIndex < ColumnMetadata.Count())
            {
              if (ColumnMetadata.GetName(metadataIndex).ToLower().Equals(columnName.ToLower()))
              {
                if (ColumnMetadata.GetDataType(metadataIndex) == 16)
                {
                  value = "";
                }
                else
                {
                  keepColumn = false;
                }
              }

              metadataIndex++;
            }
          }

          if (!keepColumn)
          {
            index++;
            continue;
          }
        }

        // A statement value replaces the reloaded value with the same key, so supplied columns
        // override the current record.
        int existingIndex;
        existingIndex = names.IndexOf(key.ToLower());
        if (existingIndex >= 0)
        {
          values.ReplaceAt(existingIndex, value);
        }
        else
        {
          names.Add(key.ToLower());
          values.Add(value);
        }

        index++;
      }

      // Every required column must appear, either plain or as position 1. An aggregate insert
      // skips this check.
      if (StringHelper.AreEqual(Action, "Post") && aggregateValue == null)
      {
        foreach (String requiredColumn in RequiredColumns)
        {
          if (!names.Contains(requiredColumn.ToLower()) && !names.Contains(requiredColumn.ToLower() + "#" + 1))
          {
            throw new XeroException("XeroADO", "Missing required column: " + requiredColumn);
          }
        }
      }

      bool hasAggregate;
      hasAggregate = !StringHelper2.IsNullOrEmpty(aggregateValue);
      // Without an explicit aggregate xpath, the path is taken from SubRepeatElement, with any
      // trailing slash trimmed, from the end of rootPath up to its last slash.
      if (hasAggregate)
      {
        if (StringHelper2.IsNullOrEmpty(aggregatePath))
        {
          if (SubRepeatElement.EndsWith("/"))
          {
            SubRepeatElement = SubRepeatElement.Substring(0, +(SubRepeatElement.Length - 1));
          }

          aggregatePath = StringHelper.Substring(SubRepeatElement, rootPath.Length, SubRepeatElement.LastIndexOf('/'));
        }
      }

      if (!StringHelper2.IsNullOrEmpty(ResourceId) && hasAggregate)
      {
        // Existing and new line items are rebuilt as XML nodes, one buffer per position with paths
        // relative to aggregatePath, and placed before the supplied aggregate fragment. Their
        // name/value entries are removed.
        if (renumber)
        {
          ChannelList<XmlNodeBuffer> nodes;
          nodes = new ChannelList<XmlNodeBuffer>();
          SegmentBuilder builder;
          builder = new SegmentBuilder();
          int removed = 0;
          int count;
          count = names.GetCount();
          index = 0;
          // removed goes down by one per deletion, so index + removed always points at the next
          // unread entry. For [a, b#1, c], b#1 is taken and index 2 then reads c at slot 1.
          while (index < count)
          {
            String name;
            name = names.GetItem(index + removed);
            int hashIndex;
            hashIndex = name.IndexOf("#");
            if (hashIndex != -1)
            {
              int position;
              position = StringHelper2.ToInt(name.Substring(hashIndex + 1), 1) - 1;
              while (nodes.GetCount() <= position)
              {
                nodes.Add(null);
              }

              if (nodes.GetItem(position) == null)
              {
                nodes.ReplaceAt(position, new XmlNodeBuffer());
                nodes.GetItem(position).SetKeepEmptyValues(false);
              }

              String baseName;
              baseName = name.Substring(0, +hashIndex);
              if (columnIndexes.ContainsKey(baseName))
              {
                int columnIndex;
                columnIndex = columnIndexes.GetExisting(baseName);
                String path;
                path = GetColumnPath(columnIndex, rootPath).Replace(aggregatePath, "");
                if (!path.StartsWith("/"))
                {
                  path = "/" + path;
                }

                nodes.GetItem(position).Add(path, values.GetItem(index + removed));
                names.RemoveAt(index + removed);
                values.RemoveAt(index + removed);
                removed--;
              }
            }

            index++;
          }

          foreach (XmlNodeBuffer node in nodes)
          {
            if (node != null)
            {
              builder.AppendValue(node.ToString());
            }
          }

          builder.AppendValue(aggregateValue);
          aggregateValue = builder.ToString();
        }
        else
        {
          // Without renumbering, the aggregate fragment replaces all line items, so every
          // positioned entry is dropped.
          int removed = 0;
          int count;
          count = names.GetCount();
          index = 0;
          while (index < count)
          {
            String name;
            name = names.GetItem(index + removed);
            if (name.Contains("#"))
            {
              names.RemoveAt(index + removed);
              values.RemoveAt(index + removed);
              removed--;
            }

            index++;
          }
        }
      }

      // The key path and ResourceId are added before the other fields, so the record identifier
      // comes first in the lists.
      if (!StringHelper2.IsNullOrEmpty(ResourceId))
      {
        if (columnIndexes.ContainsKey(KeyColumn.ToLower()))
        {
          int columnIndex;
          columnIndex = columnIndexes.GetExisting(KeyColumn.ToLower());
          String path;
          path = GetColumnPath(columnIndex, rootPath);
          request.SetValue("xmlRequestPath#", path);
          request.SetValue("xmlRequestPathValue#", ResourceId);
        }
      }

      if (hasAggregate)
      {
        if (StringHelper2.IsNullOrEmpty(aggregatePath))
        {
          if (SubRepeatElement.EndsWith("/"))
          {
            SubRepeatElement = SubRepeatElement.Substring(0, +(SubRepeatElement.Length - 1));
          }

          aggregatePath = StringHelper.Substring(SubRepeatElement, rootPath.Length, SubRepeatElement.LastIndexOf('/'));
        }

        request.SetValue("xmlRequestAggregatePath", aggregatePath);
        request.SetValue("xmlRequestAggregateValue", aggregateValue);
      }

      // Values are fetched by each name's first index. Null becomes "", and read-only columns are
      // never sent.
      foreach (String name in names)
      {
        String baseName = name;
        String value = values.GetItem(names.IndexOf(name)) == null ? "" : values.GetItem(names.IndexOf(name));
        int position = 0;
        int hashIndex;
        hashIndex = baseName.IndexOf("#");
        if (hashIndex >= 0)
        {
          position = StringHelper2.ToInt(baseName.Substring(hashIndex + 1), 0);
          baseName = baseName.Substring(0, +hashIndex);
        }

        if (columnIndexes.ContainsKey(baseName.ToLower()))
        {
          int columnIndex;
          columnIndex = columnIndexes.GetExisting(baseName.ToLower());
          int dataType;
          dataType = ColumnMetadata.Get(columnIndex).GetDataType();
          bool isReadonly;
          isReadonly = ColumnMetadata.Get(columnIndex).GetIsReadonly();
          if (isReadonly)
          {
            continue;
          }

          String path;
          path = GetColumnPath(columnIndex, rootPath);
          String category;
          category = StringHelper2.ValueOrDefault(ColumnMetadata.GetAttribute(columnIndex, "other:Category"), "");
          // A Category attribute of the form "Kind=Main" adds a sibling pair. For column path
          // "/A/B/Value" this sends "/A/B/Kind" = "Main".
          if (!StringHelper2.IsNullOrEmpty(category))
          {
            String categoryPath;
            categoryPath = path.Substring(0, +path.LastIndexOf("/"));
            int equalsIndex;
            equalsIndex = category.LastIndexOf("=");
            String categoryValue;
            categoryValue = category.Substring(equalsIndex + 1);
            category = category.Substring(0, +equalsIndex);
            categoryPath = categoryPath + "/" + category;
            request.SetValue("xmlRequestPath#", categoryPath);
            request.SetValue("xmlRequestPathValue#", categoryValue);
          }

          // A positioned value goes under SubRepeatElement at a zero-based index: position 3 of
          // ".../LineItem/Quantity" becomes ".../LineItem[2]/Quantity". It cannot be combined with
          // an aggregate fragment, and paths outside the prefix are not sent.
          if (position > 0)
          {
            if (aggregateValue != null)
            {
              throw new XeroException("Xero", "Cannot provide both insert aggregate and line item values");
            }

            String linePrefix;
            linePrefix = SubRepeatElement.Substring(rootPath.Length);
            if (path.StartsWith(linePrefix))
            {
              String childPath;
              childPath = path.Substring(linePrefix.Length + 1);
              String linePath = linePrefix + "[" + (position - 1) + "]/" + childPath;
              request.SetValue("xmlRequestPath#", linePath);
              if (dataType == 3)
              {
                request.SetValue("xmlRequestPathValue#", value.ToLower());
              }
              else if (dataType == 6)
              {
                String dateValue;
                dateValue = DateParser.Parse(value, false, true).Format("yyyy-MM-dd'T'HH:mm:ss");
                request.SetValue("xmlRequestPathValue#", dateValue);
              }
              else
              {
                request.SetValue("xmlRequestPathValue#", value);
              }
            }
          }
          else if (ArrayPaths.Contains(name.ToLower()))
          {
            // An array column is split on commas into indexed siblings: "a,b" at "/X/Y/Z" becomes
            // "/X/Y[0]/Z" = "a" and "/X/Y[1]/Z" = "b".
            int slashIndex;
            slashIndex = path.LastIndexOf("/");
            String parentPath;
            parentPath = path.Substring(0, +slashIndex);
            String leafName;
            leafName = path.Substring(slashIndex + 1);
            String[] parts;
            parts = StringHelper2.SplitNonEmpty(value, true, ",");
            int partIndex = 0;
            while (partIndex < parts.Length)
            {
              String itemPath = parentPath + "[" + partIndex + "]/" + leafName;
              request.SetValue("xmlRequestPath#", itemPath);
              request.SetValue("xmlRequestPathValue#", parts[partIndex]);
              partIndex++;
            }
          }
          else
          {
            request.SetValue("xmlRequestPath#", path);
            if (dataType == 3)
            {
              request.SetValue("xmlRequestPathValue#", value.ToLower());
            }
            else if (dataType == 6)
            {
              String dateValue;
              dateValue = DateParser.Parse(value, false, true).Format("yyyy-MM-dd'T'HH:mm:ss");
              request.SetValue("xmlRequestPathValue#", dateValue);
            }
            else
            {
              request.SetValue("xmlRequestPathValue#", value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns a column's request path relative to rootPath. Take RepeatElement
    /// "/Response/Invoices/Invoice": a column "Total" with no xpath gives
    /// "/Invoices/Invoice/Total", and an absolute "/Response/X/Y" gives "/X/Y".
    /// </summary>
    private String GetColumnPath(int columnIndex, String rootPath)
    {
      String path = StringHelper2.ValueOrDefault(ColumnMetadata.GetAttribute(columnIndex, "other:xPath"), "");
      String columnName = StringHelper2.ValueOrDefault(ColumnMetadata.GetName(columnIndex), "");
      if (StringHelper2.IsNullOrEmpty(path))
      {
        path = RepeatElement.Substring(rootPath.Length) + "/" + columnName;
      }
      else
      {
        if (path.StartsWith("/"))
        {
          path = path.Substring(rootPath.Length);
        }
        else
        {
          path = RepeatElement.Substring(rootPath.Length) + "/" + path;
        }
      }

      String result;
      result = path;
      return result;
    }

    /// <summary>
    /// Collects required columns and sorts array columns that have an xpath into nested line-item
    /// columns and comma-list columns. It runs before the singular repeat elements are swapped in,
    /// so it compares against the elements read at the start.
    /// </summary>
    private void ClassifyColumns()
    {
      int index = 0;
      while (index < ColumnMetadata.Count())
      {
        bool isArray;
        isArray = StringHelper2.ParseBool(ColumnMetadata.GetAttribute(index, "other:isarray"), false);
        bool isRequired;
        isRequired = StringHelper2.ParseBool(ColumnMetadata.GetAttribute(index, "Required"), false);
        String columnName;
        columnName = ColumnMetadata.GetName(index);
        if (isRequired)
        {
          RequiredColumns.Add(columnName);
        }

        if (isArray)
        {
          if (!StringHelper2.IsNullOrEmpty(ColumnMetadata.GetAttribute(index, "other:xPath")))
          {
            String path;
            path = StringHelper2.ValueOrDefault(ColumnMetadata.GetAttribute(index, "other:xPath"), "");
            if (!path.StartsWith("/"))
            {
              path = RepeatElement + "/" + path;
            }

            if (!StringHelper2.IsNullOrEmpty(path) && !StringHelper2.IsNullOrEmpty(SubRepeatElement))
            {
              // An array column whose full path lies under SubRepeatElement is treated as a
              // per-line value, not a comma list. Array columns without an xpath fall into neither
              // list.
              if (path.StartsWith(SubRepeatElement))
              {
                NestedColumnNames.Add(columnName.ToLower());
                index++;
                continue;
              }
            }

            ArrayPaths.Add(columnName.ToLower());
          }
        }

        index++;
      }
    }

    public XeroQueryHandler()
    {
    }
  }
}
