/*
 * Shared base for SharePoint insert, update and delete. Initialize builds a request item from the
 * context input, connection settings and the WHERE clause's equality criteria. ExecuteBatch
 * expands a bulk statement's temporary table into indexed field attributes on that item and sends
 * one list operation. Returned items come back through the callback into PendingItems.
 * ProcessBatchResults parses the SOAP response in PendingItems into LastResultInfo rows.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Data;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Policy;
using System.Management;
using EvdeFen.Sql;
using System.Windows;
using RSSBus;

namespace SharePointConnector {
  internal class SharePointBatchUtil {
    /// <summary>
    /// Receives callback items. ExecuteBatch clears it before sending and throws if it is still
    /// empty afterwards; ProcessBatchResults reads its first item and clears it again.
    /// </summary>
    protected internal ItemList PendingItems = new ItemList();

    protected internal RSBContext Context = null;
    protected internal RSBItem RequestItem = null;

    protected internal ConnectionInfo Connection = null;
    protected internal SqlParser Query = null;
    
    // SQL Command properties
    protected internal QueryParameterCollection Parameters;

    protected internal SharePointQueryDefaults Batch;

    /// <summary>
    /// Must run before ExecuteBatch or any lookup, since it sets Connection, Query and RequestItem.
    /// SharePointSettingsMapper may fetch and persist an auth cookie here. ApplyQueryCriteria then
    /// copies any column = value conditions onto the request item.
    /// </summary>
    protected internal void Initialize(RSBContext c) {
      this.Context = c;
      RequestItem = c.CreateItem();
      StringUtil.wK(c.GetInputItem(), RequestItem, false);
      Connection = (ConnectionInfo)c.GetObject("connection");
      Query = (SqlParser)c.GetObject("query");
      Parameters = (QueryParameterCollection)c.GetObject("parameters");

      Batch = new SharePointQueryDefaults();

      SharePointSettingsMapper.ApplySettings(c, this.RequestItem, this.Connection);
      ApplyQueryCriteria(this.Query, this.RequestItem);
      RequestItem.SetAttr("preauthenticate", "true");
    }

    /// <summary>
    /// Returns false, sending nothing, when the operation name is not one of the three or the
    /// statement has no selection command. The callback is cast to the type matching the operation
    /// to read its continueonerror, so it has to be that type.
    /// </summary>
    protected internal bool ExecuteBatch(string operation, RSBCallback cb) {
      bool fastMode = false;

      SqlQueryStatement replacementCmd = null;
      String supportOp = ""; {
        if (operation.Equals("spsUpdate")) {
          supportOp = "update";
          if (!String.IsNullOrEmpty(((SharePointUpdateOperation)cb).RequestItem.GetAttr("continueonerror"))) {
            RequestItem.SetAttr("continueonerror", ((SharePointUpdateOperation)cb).RequestItem.GetAttr("continueonerror"));
          }
          replacementCmd = Query.GetUpdate().GetSelect(); // get the sql query for the user.
        } else if (operation.Equals("spsDelete")) {
          supportOp = "delete";
          if (!String.IsNullOrEmpty(((ListItemDeleter)cb).RequestItem.GetAttr("continueonerror"))) {
            RequestItem.SetAttr("continueonerror", ((ListItemDeleter)cb).RequestItem.GetAttr("continueonerror"));
          }
          replacementCmd = Query.GetDelete().GetSelect();
        } else if (operation.Equals("spsInsert")) {
          supportOp = "insert";
          if (!String.IsNullOrEmpty(((SharePointInsertOperation)cb).RequestItem.GetAttr("continueonerror"))) {
            RequestItem.SetAttr("continueonerror", ((SharePointInsertOperation)cb).RequestItem.GetAttr("continueonerror"));
          }
          replacementCmd = Query.GetInsert().GetSelect();
        }
      }
      // From here on the call counts as a batch; every failure below throws instead of falling
      // back to the single-item path.
      if (replacementCmd != null) {
        fastMode = true;
        bool UseDisplayNames = StringUtil.ToBool(Connection.GetConnectionProperty("UseDisplayNames"),false);

        String sTempTable = "";
        sTempTable = replacementCmd.GetTableName();
        
        if (sTempTable.Equals("")) {
          
          throw new AzureConfigException("Unable to determine the name of the temporary table used to perform the bulk operation!");
        }

        // Target table attributes
        string sTargetTable = Query.GetStatement().GetTableName();
        SqlTable targetMst = Query.GetStatement().GetTable();
        // Keyed by lowercased user column name, so matching temp-table attribute names does not
        // depend on case.
        HeaderMap ColDefsByName = BuildColumnMap(targetMst);

        // Get Connection Object
        ListService GenCon = Connection.AE();

        RSBItem[] RD;
        try {
          RD = GenCon.P(sTempTable);
        } catch (Exception ex) {
          throw new RSBException("", ExceptionFormatter.e(ex));
        }
        try {
          // If the catalog knows the target table, its name is replaced by the internal name;
          // otherwise it is sent as written in the SQL.
          TableCatalog dmd = new TableCatalog(Connection.GetTables(null, null, null));
          if (dmd.D(sTargetTable)) {
            sTargetTable = dmd.dp(sTargetTable, "internaltablename");
          }

        } catch (Exception ex) {
          throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(ex));
        }
        RequestItem.SetAttr("List", sTargetTable);
        RequestItem.SetAttr("ItemCount", "" + RD.Length);
        ItemList blockCreatedCols = new ItemList();
        // loop through each current column and prepare all batches for the query
        for (int c = 0; c < RD.Length; c++) {
          RSBItem rb = RD[c];
          for (int cCol = 0; cCol < rb.ListAttrs("*").Length; cCol++) {
            String rName = rb.ListAttrs("*")[cCol].ToString().ToLower();

            ColumnMapping cd = (ColumnMapping)ColDefsByName.w(rName);
            
            if (cd == null) {
              throw new AzureConfigException("The '" + rName + "' column is not found in table.");
            }

            // block newly created columns if they are not created using the cached columns yet.
            if (!blockCreatedCols.Contains(cd.InternalName.ToLower())) {
              RequestItem.SetAttr("fieldname", cd.InternalName, blockCreatedCols.mB());
              RequestItem.SetAttr("format", "" + cd.DataType, blockCreatedCols.mB());
              blockCreatedCols.Add(cd.InternalName.ToLower());
            }

            String bVarName = cd.InternalName.ToLower();

            // With UseDisplayNames the value is read under the row's attribute name; otherwise it
            // is read under the column's internal name.
            String v = rb.GetAttr(UseDisplayNames ? rName : cd.InternalName);
            // The check is by reference, so only that exact marker instance is sent as an empty
            // string. Any other string, including an equal one, is sent as is.
            if (object.ReferenceEquals(EmptyValueMarker.T, v)) {
              RequestItem.SetAttr(bVarName, "", c);
            } else {
              RequestItem.SetAttr(bVarName, v, c);
            }
          }
        }
        PendingItems.Clear(); // Remove all built query caches
        if (supportOp.Equals("insert")) {
          ((IOperationCaller)Context).Call(new AddListItemsOperation(), RequestItem, cb);
        } else if (supportOp.Equals("update")) {
          // Update and delete carry a fixed placeholder item id, so the per-row attributes
          // identify the items.
          RequestItem.SetAttr("itemid", "placeholder");
          ((IOperationCaller)Context).Call(new UpdateListItemsOperation(), RequestItem, cb);
        } else if (supportOp.Equals("delete")) {
          RequestItem.SetAttr("itemid", "placeholder");
          ((IOperationCaller)Context).Call(new UpdateListItems(), RequestItem, cb);
        }
        // The callback must add at least one item during the call, or the batch counts as failed.
        if (PendingItems.mB() == 0) { // No results were returned.
          throw new AzureConfigException("Unable to process the batch operation!");
        }
      }

      return fastMode;
    }

    /* Process the result and create the result set */
    protected internal void ProcessBatchResults(ItemList ins) {

      // Prepares LastResultInfo with a single string Id column. Errors from the first call are
      // ignored, while the second call's errors are wrapped and rethrown.
      ListService GC = Connection.AE();
      ColumnInfo[] cols = { new ColumnInfo("Id", (int)DbType.String, 30) };
      try {
        GC.jh("LastResultInfo");
      } catch (Exception e1) {
      }
      try {
        GC.s(cols);
      } catch (Exception ex) {
        throw new RSBException("", ExceptionFormatter.e(ex));
      }
      // Only the first item's SOAP response is read. Callers pass PendingItems, so this read has
      // to come before the Clear below, which empties the same list.
      String responseSoap = ((ResultItem)ins.F(0)).O("soapresponse");

      PendingItems.Clear();
      HeaderMap dcd = new HeaderMap();

      DatabaseWriter XmlParser;
      XmlParser = new DatabaseWriter(Context);
      XmlParser.X(true);

      // Maps each Result element's ID attribute, ErrorCode and ErrorText to the item attributes
      // methodid, errorcode and errortext; one parsed item is produced per Result.
      dcd.D("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result@ID", "methodid");
      dcd.D("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result/ErrorCode", "errorcode");
      dcd.D("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result/ErrorText", "errortext");
      XmlParser.X(dcd, "/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result", false);

      XmlParser.c(responseSoap);
      XmlParser.L();

      StringList<RSBItem> items = XmlParser.F();

      HeaderMap cd = null;
      for (int fxc = 0; fxc < items.QG(); fxc++) {     // loop through each "object" within the result
        RSBItem item = items.Cf(fxc);
        string methodId = item.GetAttr("methodid");
        string cCode = item.GetAttr("errorcode");
        Boolean success = false;
        // Only the exact code string 0x00000000 counts as success.
        if (cCode.Equals("0x00000000")) {
          success = true;
        }
        string errorMessage = item.GetAttr("errortext");

        // The row id is the part of the ID before its first comma; for example, "3,Update" gives
        // "3".
        string cRowId = methodId.Substring(0, methodId.IndexOf(","));

        // generate a dynamic result object to be returned
        RSBItem dr = ItemFactory.q();
        dr.UseVectorItem(true);
        ItemList results = new ItemList();

        // generate a dynamic result schema based on the rowid

        if (cd == null) {
          int ctr = 0;
          cd = new HeaderMap();
          cd.D("Success", ctr++);
          cd.D("ErrorStatusCode", ctr++);
          cd.D("ErrorMessage", ctr++);
          cd.D("ErrorDescription", ctr++);
          cd.D("AffectedRows", ctr++);
          cd.D("ID", ctr++);
        }
        // ErrorMessage and ErrorDescription both carry the error text, and AffectedRows is always
        // 1 for each Result.
        results.Add("" + success);
        results.Add("" + (cCode != null ? cCode : ""));
        results.Add(errorMessage);
        results.Add(errorMessage);
        results.Add("" + 1);
        results.Add("" + cRowId);

        dr.SetKeyIndex(cd);
        dr.SetValues(results);

        try {
          GC.U("LastResultInfo", dr);
        } catch (Exception ex) {
          throw new RSBException("", ExceptionFormatter.e(ex));
        }
      }
    }

    /*
     * Load Column Definitions for SharePoint entity table
     * returns a data structure mapping column names objects with Column Definitions
     */
    protected internal HeaderMap BuildColumnMap(SqlTable t) {

      // Maps lowercased user column names to their SharePoint internal name and data type. Any
      // lookup failure is rethrown as a SharePoint exception.
      HeaderMap colDefsByName = new HeaderMap();
      string table = t.GetName();
      string catalog = t.GetCatalog();
      string schema = t.GetSchema();
      try {
        ColumnInfo[] cols = TableLookup.l(Connection, catalog, schema, table);

        foreach (ColumnInfo c in cols) {
          string userColumnName = c.GetColumnName();
          ColumnMapping cd = new ColumnMapping(c.GetExtraInfo("internalcolumnname"), c.GetDataType());
          colDefsByName.D(userColumnName.ToLower(), cd);
        }

      } catch (Exception e2) {
        throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(e2));
      }
      return colDefsByName;
    }

    /// <summary>
    /// Pairs a column's internal SharePoint name with the data type from its column info.
    /// </summary>
    internal sealed class ColumnMapping {

      public String InternalName;
      public int DataType;
      public ColumnMapping(String name, int sqlType) {
        InternalName = name;
        DataType = sqlType;
      }
    };

    /// <summary>
    ///   Copies the equality criteria of the statement into the item.
    /// </summary>
    /// <param name="cs"></param>
    /// <param name="item"></param>
    public static void ApplyQueryCriteria(SqlParser cs, RSBItem item) {
      // A missing parser or statement leaves the item unchanged.
      if (cs == null) {
        return;
      }

      SqlStatement st = cs.GetStatement();

      if (st != null) {
        SqlConditionNode cn = st.GetCriteria();

        SetQCParameters(cn, item);
      }
    }

    /// <summary>
    ///   Recursive version.
    /// </summary>
    /// <param name="cn"></param>
    /// <param name="item"></param>
    private static void SetQCParameters(SqlConditionNode cn, RSBItem item) {
      // Only column = literal pairs are copied, and only through chains of AND. For example, WHERE
      // ID = 5 AND Title = 'x' sets ID to 5 and Title to x. WHERE ID = 5 OR ID = 6 sets nothing,
      // and 5 = ID is not matched because the column must be on the left.
      if (cn is SqlCriteria) {
        SqlCriteria sqlCriteria = (SqlCriteria)cn;
        if (sqlCriteria.GetOperator() == ComparisonType.EQUAL) {
          if (sqlCriteria.GetLeft() is SqlGeneralColumn
             && sqlCriteria.GetRight() is SqlValueExpression) {
            SqlGeneralColumn col = (SqlGeneralColumn)sqlCriteria.GetLeft();
            SqlValueExpression value = (SqlValueExpression)sqlCriteria.GetRight();

            String v = value.Evaluate().GetValueAsString("");
            item.SetAttr(col.GetColumnName(), v);
          }
        }
      } else if (cn is SqlCondition) {
        SqlCondition sqlCondition = (SqlCondition)cn;
        if (sqlCondition.GetLogicOp() == SqlLogicalOperator.And) {
          if (sqlCondition.GetLeft() is SqlConditionNode) {
            SetQCParameters((SqlConditionNode)sqlCondition.GetLeft(), item);
          }
          if (sqlCondition.GetRight() is SqlConditionNode) {
            SetQCParameters((SqlConditionNode)sqlCondition.GetRight(), item);
          }
        }
      }
    }
  }
}
