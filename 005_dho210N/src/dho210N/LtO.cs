/*
 * Drives pushdown for a query on the objects API through a HubSpotObjectsRequestBuilder. vB
 * creates the builder, and J configures it from the statement and connection: joins, the Archived
 * property, whether a WHERE exists, and the API key. cf hands the criteria to the builder, but
 * first turns filtering off when a separate count request reports more than 10000 rows. cc pushes
 * a sort or keeps its column. When the WHERE is not pushed, cj collects the columns of joins and
 * unpushed sorts and works out, per table, how many columns fit in one URL.
 */
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
 namespace dho210N {
  class LtO: FHz {

    /// <summary>
    /// Becomes true once any table in the statement, joined ones included, is marked as an
    /// objects-API table, and stays true.
    /// </summary>
    bool hasObjectsApiTable;

    bool isArchived;
    bool whereClauseSupported;
    bool hasJoins;
    /// <summary>
    /// Filled in cj from xG("MaxUrlLength", 16000); getSizeUrlExeeded compares URL lengths against
    /// it.
    /// </summary>
    int maxUrlLength;
    public override void vB() {
        try {
          // A VC thrown while configuring is stored in B instead of propagating.
          this.f = new HubSpotObjectsRequestBuilder();
          J(this.f, true);
        } catch (VC e) {
          this.B = e;
        }
    }
  public void J(RequestBuilderBase request, bool isFirstPass) {
     SqlStatement stmt = this.bgm.GetQuery().GetStatement();
     // verifyTable runs only on the first pass, so configuring the count request in
     // queriesStillRequired does not add the tables again.
     if (isFirstPass) {
       verifyTable(stmt.GetTable(), true);
     }
    request.q(this.i);
    request.X(gg.L(this.bgl, this.bgl.GetCatalogName(), this.bgl.GetSchemaName(), stmt.GetTableName(), true, false));
    ((HubSpotObjectsRequestBuilder) request).X(this.hasJoins);
    this.isArchived = ax.fM(this.bgl.GetConnectionProperty("Archived"), false);
    ((HubSpotObjectsRequestBuilder) request).g(this.isArchived);
    // WHERE pushdown needs an objects-API table, no Archived flag and criteria present; the
    // builder can narrow this further in ej.
    this.whereClauseSupported = this.hasObjectsApiTable && !this.isArchived && this.bgm.GetQuery().GetStatement().GetCriteria() != null;
    ((HubSpotObjectsRequestBuilder) request).w(this.whereClauseSupported);
    ((HubSpotObjectsRequestBuilder) request).A(this.bgl.GetConnectionProperty("apiKey"));


  }
  /// <summary>
  /// Walks the table and its joins recursively, and any join sets hasJoins. Nested query tables are
  /// skipped. Joined tables also have their columns added to this.i through gg.k, while the top
  /// table does not. Each table visited lands in tables, and its info in tableInfos.
  /// </summary>
  void verifyTable(SqlTable sqlTable, bool includeInTables) {
            if (sqlTable.IsNestedJoinTable()) {
              this.hasJoins = true;
              verifyTable(sqlTable.GetNestedJoin(), false);
            } else {
              if (sqlTable.HasJoin()) {
                this.hasJoins = true;
                verifyTable(sqlTable.GetJoin().GetTable(), false);
              }
              if (sqlTable.IsNestedQueryTable() == false) {
                EvdeFen.Sql.TableInfo tableInfo = gg.L(this.bgl, this.bgl.GetCatalogName(), this.bgl.GetSchemaName(), sqlTable.GetName(), true, false);
                if (!this.hasObjectsApiTable) {
                  this.hasObjectsApiTable = ax.fM(tableInfo.GetExtraInfo("other:isObjectsApiTable"), false);
                }
      tableInfos.I(tableInfo);
                if (!includeInTables) {
        this.i.V(gg.k(this.bgl, this.bgl.GetCatalogName(), this.bgl.GetSchemaName(), sqlTable.GetName()));
                }
                this.tables.Add(sqlTable);
              }
            }
          }

  protected internal override bool cf(SqlExpression expr) {
          bool result;
          try {
            // The count request runs only for a join-free, unarchived objects-API query; if it
            // reports too many rows, filtering and full WHERE support are switched off before
            // pushdown.
            if (!this.hasJoins && this.hasObjectsApiTable && !this.isArchived && queriesStillRequired()) {
              ((HubSpotObjectsRequestBuilder) this.f).p(false);
              ((HubSpotObjectsRequestBuilder) this.f).w(false);
            }
            result = base.cf(expr);


            // The builder's verdict after pushdown replaces the earlier value, and any exception
            // means nothing is pushed.
            this.whereClauseSupported = ((HubSpotObjectsRequestBuilder) this.f).D();
          } catch (System.Exception) {
            result = false;
            this.whereClauseSupported = false;
          }


          return result;
        }
        /// <summary>
        /// Builds a separate SELECT request for the same statement with limit 1 and cursor "0". It
        /// answers false without a call when that request cannot push the whole WHERE or has a
        /// single key filter.
        /// </summary>
        private bool queriesStillRequired() {
          HubSpotObjectsRequestBuilder countRequest = new HubSpotObjectsRequestBuilder();
      SqlStatement sqlStatement = this.bgm.GetQuery().GetStatement();
            countRequest.V(EvdeFen.Sql.StatementType.SELECT);
        countRequest.S(sqlStatement.GetTableName());
          countRequest.O(sqlStatement);
          J(countRequest, false);
          countRequest.UU(1);
          countRequest.UJ("0");
          countRequest.w();

          if (countRequest.D() == false || countRequest.E()) {
            return false;
          }
          string endpointUrl = countRequest.p();

          string requestBody = countRequest.V(this.bgm.GetQuery(), true);
              // Both values sit inside single-quoted literals, so EscapeLiteral doubles their
              // quotes: it's becomes it''s.
              string getTotalCountCall = "EXEC [hubspotv3].[GetTotalCountForQuery] EndpointUrl='" + EscapeLiteral(endpointUrl) + "', RequestBody = '" + EscapeLiteral(requestBody) + "'";

          HubSpotScriptItem[] rows = StatementRunner.N(getTotalCountCall, (CC) this.bgl);
          // Stores when this request was sent in the connection property _timeSentLastRequest.
          this.bgl.SetConnectionProperty("_timeSentLastRequest", (Fdw.L()+"")
                    );

          // True only when a row came back and its totalcount exceeds 10000.
          return rows.Length > 0 && ax.ff(rows[0].GetValue("totalcount"), 0) > 10000;
        }
        private static string EscapeLiteral(string value) {
          return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// he always returns false, so this is false as well.
        /// </summary>
        protected internal override bool cQ(SqlExpression expr) {
          try {
      return this.f.he(expr);
          } catch (VC) {
            return false;
          }
        }
        protected internal override bool cc(SqlOrderSpec orderSpec) {

          bool result;
          try {
            result = this.f.hy(orderSpec);

            // A refused sort column is kept so that cj can record it for its table.
            if (!result) {
              if (orderSpec.GetExpr() is SqlColumn) {
        columns.Add((SqlColumn)orderSpec.GetExpr());
              }
            }
          } catch (System.Exception) {
            result = false;
          }


          return result;
        }
  protected internal override void cj(SqlQueryStatement statement) {
     this.maxUrlLength = ((CC) this.bgl).xG("MaxUrlLength", 16000);
     // Join conditions go through p with the schema check and arrangement off and commit on, which
     // records their columns and keeps them locally; a VC is ignored.
     if (this.whereClauseSupported == false) {
       int joinTableIdx = 0;
       // Collect the columns used by join conditions
       while (joinTableIdx < this.tables.Size()) {
         SqlTable tableInJoin = this.tables.Get(joinTableIdx);
         if (tableInJoin.HasJoin()) {
           try {
       ((HubSpotObjectsRequestBuilder) this.f).p(tableInJoin.GetJoin().GetCondition(), 0, false, false, true);
           }
           catch (VC)  {
           }
         }
         joinTableIdx++;
       }
       int filterIdx = 0;
       while (filterIdx < this.columns.Size()) {
         ((HubSpotObjectsRequestBuilder) this.f).I(this.columns.Get(filterIdx));
         filterIdx++;
       }
       removeIdColumnsUrlExeeded();
     }
   }
   /// <summary>
   /// A table whose scan gives a positive count passes that count to k and marks the result
   /// Partial.
   /// </summary>
   private void removeIdColumnsUrlExeeded() {
       int i=0;
       while (i < this.tables.Size()) {
         SqlTable table = this.tables.Get(i);
         if (this.isObjectsApiTable(table.GetName()) && this.whereClauseSupported != true) {
           int size=this.getSizeUrlExeeded(table.GetName());
           if (size > 0) {
             this.k(table, new FFU(FFU.JF.FUN_COUNT, size));
             this.t(EvdeFen.Sql.ResultInfo.Partial);
           }
         }
         i ++;
       }
     }
     private bool isObjectsApiTable(string tableName) {
       try {
         return ax.fM(tableInfos.yv(tableName, "other:isObjectsApiTable"), false);
       }
       catch (System.Exception) {
         return false;
       }
  }
     /// <summary>
     /// Returns how many columns fit into one request URL: 0 when all fit, -1 when the scan throws.
     /// The base length is the default endpoint plus the ax.VI result over the key names. On the
     /// first overflow, upb becomes the count that fit and the scan restarts; later overflows
     /// shrink upb by one. Example: with base 80, limit 100 and 8 per column, the third column
     /// reaches 104, so upb is 2 and the rest are checked in runs of 2.
     /// </summary>
     private int getSizeUrlExeeded(string tableName) {
       int upb=0;
       JavaStyleList<string> idnames=((HubSpotObjectsRequestBuilder) this.f).M(tableName);
       JavaStyleList<string> keyColIdx=getKeyColumns(tableName);
       try {
         int defaultURLlength=ax.VI(",", ax.kS(keyColIdx)).Length;
         int actualLength =getDefaultEndpointLength(tableName)+defaultURLlength;
         int initalLength=actualLength;
         int numIds=0;
         try {
           for (int idx=0; idx <idnames.Size(); idx++) {
             string idValue=idnames.Get(idx);
             ColumnInfo colinfo = HubSpotV3Urls.F(this.i, tableName, idValue);

             // Key columns add no length; every other column adds a comma and its internal name,
             // or the recorded name when ax.fJ gets none.
             int isKey= colinfo.GetIsKey()?0:("," + ax.fJ( colinfo.GetExtraInfo("other:internalname"),idValue)).Length;


             actualLength=actualLength+isKey;
             numIds++;
             bool needsSplit= actualLength> maxUrlLength;
             bool idsPerRequestExeeded = upb > 0 && numIds >= upb;
             if (needsSplit || idsPerRequestExeeded) {
               if (needsSplit) {
                 if (upb == 0) {

                   upb = numIds-1;
                   actualLength=initalLength+isKey;
                   numIds=1;
                   if (upb <= 0){
                     break;
                   }
                   idx=upb-1;

                 } else {
                   upb--;
                   if (upb <= 0){
                     break;
                   }
                   idx=upb-1;

                   numIds=0;
                   actualLength=initalLength;
                 }
               } else if (idsPerRequestExeeded) {

                 numIds=0;
                 actualLength=initalLength;

               }
             }
           }
         } catch (System.Exception)  {
           upb=-1;
         }
       } catch (VC) {
         return 0;
       }
       return upb;
     }
     /// <summary>
     /// Lowercased key column names of the table from this.i; null when reading them throws.
     /// </summary>
     private JavaStyleList<string> getKeyColumns(string tableName) {
       JavaStyleList<string> keys=new JavaStyleList<string>();
       try {


         foreach (ColumnInfo tableColumn in this.i.I()) {
           if (tableColumn.GetIsKey() && ax.fc(tableName,tableColumn.GetTableName())){
           keys.Add(tableColumn.GetColumnName().ToLower());
           }
         }
       }catch (System.Exception) {
           keys=null;
       }
       return keys;
     }

     /// <summary>
     /// Length of the table's filter-free SELECT URL, built with the PageSize setting and with
     /// "&amp;properties=" appended; this is the fixed part before the column names, and the result
     /// is -1 on failure.
     /// </summary>
     private int getDefaultEndpointLength(string tableName) {
       TableInfo table_t = this.tableInfos.b(tableName);
       bool useCustomBaseUrl = ax.fp(table_t.GetExtraInfo("other:useCustomBaseURL"), false);
       string vidFilter = ((HubSpotObjectsRequestBuilder) this.f).q();
       try {
         int pageSize = ax.ff(this.bgl.GetConnectionProperty("PageSize"), 100);
         string commonEndpoint = HubSpotV3Urls.J(table_t, new wQJ<string,RequestValue>(), false, useCustomBaseUrl, pageSize, ax.LZ(vidFilter)?"XXXXXXXXXX":"", this.isArchived, null, this.i, vidFilter)+"&properties=";

         return commonEndpoint.Length;
       } catch (System.Exception) {
         return -1;
       }
     }

     /// <summary>
     /// Table metadata gathered by verifyTable and read by isObjectsApiTable and
     /// getDefaultEndpointLength.
     /// </summary>
     waV tableInfos = new waV();
  JavaStyleList<SqlTable> tables = new JavaStyleList<SqlTable>();
  /// <summary>
  /// ORDER BY columns the builder refused; cj passes each of them to the builder's I.
  /// </summary>
  JavaStyleList<SqlColumn> columns = new JavaStyleList<SqlColumn>();
    }
}
