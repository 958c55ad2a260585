/*
 * Turns a parsed SQL statement into a request for the objects API. vo picks the URL by statement
 * type, V() writes the JSON body for inserts and updates, and V(parser, useIds) writes the search
 * body with paging, sort, filters and selected properties. During pushdown, ej walks the WHERE
 * tree through p. p puts each supported comparison into filterGroups: the two sides of an OR land
 * in separate groups and AND-ed comparisons share one. Every piece p does not push goes to base.I
 * for local evaluation. Columns the query touches are collected per table in maxColumnBucket, and
 * the flags ej sets decide whether hy accepts a sort.
 */
using System.Linq;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace dho210N {
  // Class representing a request to the objects API that will be converted into a service-specific request
  class HubSpotObjectsRequestBuilder: RequestBuilderBase {

    // Internal properties

    // This property is set to 'true' if the WHERE clause can be pushed down completely
    private bool whereClauseCompletelySupported = false;

    // This property is set to 'true' when filters cannot be sent to the service
    private bool hasUnqueryableField = false;

    // This property is set to 'true' when the query joins tables
    private bool customOpertorUsed = false;

    // Sort order that is sent with the request
    private SqlOrderSpec  originalSort;

    /// <summary>
    /// Set through A and appended by GetCommonUrl to every URL that vo returns.
    /// </summary>
    private string apikey;
    /// <summary>
    /// Maps a computed relation name such as "deal_to_contact" to the name used instead; H replaces
    /// the whole table and may store null, which the lookup in getAssociationEndpointSingular
    /// checks for.
    /// </summary>
    private KeyValueTable tableNameMappingbyName=new KeyValueTable();
    /// <summary>
    /// Set by t; when true, vo skips the statement-type switch and targets the batch endpoint with
    /// the action word from GetEndpointCode.
    /// </summary>
    private bool hasAggregates=false;
    /// <summary>
    /// Set by ResolveField when an association cursor was split; makes L return "/json" as the only
    /// select path instead of the table's configured paths.
    /// </summary>
    private bool expandPathParams=false;
    /// <summary>
    /// Cleared through p(bool); when false, ej runs p without the schema check, so no comparison is
    /// pushed and every one stays in the WHERE list.
    /// </summary>
    private bool filterableFields=true;
    /// <summary>
    /// Set through F; for association tables it makes V() write each value at its column's insert
    /// path instead of the fixed from/to/type layout.
    /// </summary>
    private bool setColumnProperty=false;

    /// <summary>
    /// Value compared with the key column in an equality, recorded by xd and null until one is
    /// seen; read back by q and passed to the SELECT URL builder.
    /// </summary>
    private string vidXPath=null;

    // This property is set to 'true' when the only filter is an equality on the key
    private bool singleKeyFilter=false;

    // Class overrides and implemented interfaces

    public override string vo() {
      string url = "";
      bool useCustomBaseUrl = ax.fM(base.L.GetExtraInfo("other:useCustomBaseURL"), false);
      // Batch mode builds the base URL, then the table's common batch endpoint, then the action
      // word, for example "read" for SELECT.
      if (hasAggregates) {
        url = HubSpotV3Urls.N(useCustomBaseUrl) + base.L.GetExtraInfo("other:commonBatchEndpoint") + GetEndpointCode();
      } else {
      switch (h) {
          case EvdeFen.Sql.StatementType.UPDATE:
            url = HubSpotV3Urls.t(base.L, cjf, useCustomBaseUrl);
            break;

          case EvdeFen.Sql.StatementType.SELECT:
                      // ResolveField may shorten R before the URL is built from it, so it has to
                      // run first.
                      ResolveField();
                        url = HubSpotV3Urls.J(base.L, cjf, whereClauseCompletelySupported, useCustomBaseUrl, c, R, hasUnqueryableField, cje, T, vidXPath);
            break;
          case EvdeFen.Sql.StatementType.INSERT:
                        url = HubSpotV3Urls.E(base.L, cjf, "insert", useCustomBaseUrl, setColumnProperty);
            break;
          case EvdeFen.Sql.StatementType.DELETE:
                        url = HubSpotV3Urls.E(base.L, cjf, "delete", useCustomBaseUrl, setColumnProperty);
            break;
          default: // Any other operation throws an exception
              throw ErrorFactory.jn("500", "Operation is not supported.");
        }
       }
      // Every non-throwing branch passes through here, so the API key is added once at the end.
      return GetCommonUrl(url);
    }

 public override void vi()
 {
     this.r(true);
     base.vi();

 }
 /// <summary>
 /// Leaves the URL unchanged when ax.LZ holds for the key; otherwise adds hapikey, joined with
 /// '&amp;' or '?' depending on the ax.US check on the URL.
 /// </summary>
 private string GetCommonUrl(string url) {
       if (ax.LZ(apikey)){
         return url;
       }
       url+= ax.US(url, "?", false) != false ? "&" : "?";
       url+= "hapikey=" + apikey;
  return url;
    }
    /// <summary>
    /// Projection reaches the base class only when the table's 'other:supportsProjection' setting
    /// allows it; otherwise the columns are not handed on.
    /// </summary>
    public override void hm(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
     if (ax.fM(base.L.GetExtraInfo("other:supportsProjection"), true)) {
      base.hm(columns);
     }
   }
    /// <summary>
    /// Accepts a sort only when the whole WHERE clause was pushed down and the table allows
    /// sorting. Only the first ORDER BY item is taken: once sortCount reaches 2, later items are
    /// refused, so the service sorts by the first one alone.
    /// </summary>
    public override bool hy(SqlOrderSpec orderSpec) {
     if (!whereClauseCompletelySupported || !ax.fM(base.L.GetExtraInfo("other:supportsSorting"), true)) {
         return false;
     }
     sortCount++;
     if (sortCount > 1) {
       return false;
     }
     // Save the original order to send it with the request
     this.originalSort = (SqlOrderSpec)orderSpec.Clone();

     return true;
   }
   /// <summary>
   /// he and hf refuse every expression; both always return false.
   /// </summary>
   public override bool he(SqlExpression exp) {
     return false;
   }
   public override bool hf(SqlExpression exp) {
     return false;
    }

   /// <summary>
   /// Runs p over the whole WHERE tree from group 0, with the schema check only when no custom
   /// operator was flagged and fields are filterable. A single filter in a single group while
   /// vidXPath holds a key value marks singleKeyFilter. That also clears
   /// whereClauseCompletelySupported, which in turn blocks sort pushdown in hy. Returns true only
   /// when nothing was left in base.I.
   /// </summary>
   public override bool ej(SqlExpression topLevelExpr, JavaStyleList<RequestValue> searchInputFields, bool isBatch) {
     bool criteriaSupported = p(topLevelExpr, 0, !customOpertorUsed && filterableFields, true, true);
     singleKeyFilter = !ax.LZ(vidXPath) && filterGroups.Size() == 1 && filterGroups.Get(0).Size() == 1;
     whereClauseCompletelySupported = whereClauseCompletelySupported && criteriaSupported && !singleKeyFilter;

     return base.I.Size() == 0;
   }

   // Criteria methods

   public bool p(SqlExpression expr, int subTree, bool checkExpAgainstSchema, bool changeArrangement, bool commit) {
     // subTree is the filter group a comparison joins. checkExpAgainstSchema allows pushdown at
     // all, changeArrangement lets comparisons be added to filterGroups, and commit lets kept
     // expressions and used columns be recorded. Returns true when the expression, or under AND at
     // least one side, went to the service.
     SqlCondition condition;
     SqlLogicalOperator logicOperator;
     bool status;
     bool leftOperationStatus;
     bool rightOperationStatus;
     SqlCriteria filter;
     ComparisonType op;
     ComparisonOperand leftInputField=null;
     ComparisonOperand rightInputField=null;

     // This function can be called recursively for sub-statements
     // Check if the first argument is of type SqlCondition
     if ((expr is SqlCondition)) {
       // Get the condition
       condition = (SqlCondition)expr;

       // Get the condition's logical operator
       logicOperator = condition.GetLogicOp();

       // Reset the flags
       status = false;

       // Each side of an OR is collected in a new filter group
       if ((logicOperator == SqlLogicalOperator.Or)) {
         // Process the sub-statements (left and right hand side) of the condition
         leftOperationStatus = p(condition.GetLeft(), filterGroups.Size(), checkExpAgainstSchema, changeArrangement, false);
         // Each side reads filterGroups.Size() at call time, so once the left side opens a group
         // the right side opens the next. Example: (a = 1 AND b = 2) OR c = 3 from an empty list
         // gives groups {a, b} and {c} when every comparison is accepted.
         rightOperationStatus = p(condition.GetRight(), filterGroups.Size(), checkExpAgainstSchema, changeArrangement, false);

         // If both of the condition return true then the condition is returning true as well
         status = (rightOperationStatus && leftOperationStatus);

         // Record both sides; they are checked against the schema only if both can be pushed down
         if (commit) {
           // This pass has changeArrangement off, so it adds no filters; it only records kept
           // expressions and used columns. When either side failed, the schema check is off for
           // both sides, so both are kept for local evaluation.
           p(condition.GetLeft(), filterGroups.Size(), (status && checkExpAgainstSchema), false, true);
           p(condition.GetRight(), filterGroups.Size(), (status && checkExpAgainstSchema), false, true);
         }
       } else if ((logicOperator == SqlLogicalOperator.And)) {
         SqlExpression rightExpr=condition.GetRight(),leftExpr=condition.GetLeft();
         // An OR under an AND is run without the schema check, so it is never pushed down and
         // stays in the WHERE list, while AND-ed comparisons share the caller's group.
         bool nestedOr =(rightExpr is SqlCondition && ((SqlCondition)rightExpr).GetLogicOp() == SqlLogicalOperator.Or );
         bool nestedOrInLeft=(leftExpr is SqlCondition && ((SqlCondition)leftExpr).GetLogicOp() == SqlLogicalOperator.Or );
         leftOperationStatus = p(condition.GetLeft(), subTree, !nestedOrInLeft && checkExpAgainstSchema, changeArrangement, commit);

         rightOperationStatus = p(condition.GetRight(), subTree, !nestedOr && checkExpAgainstSchema, changeArrangement, commit);
         // AND can be partly pushed: one supported side is enough, because the unsupported side
         // was already kept by its own call.
         status = (leftOperationStatus || rightOperationStatus);
       }

       // A failed condition falls through to the end and is kept whole.
       if (status) {
         return true;
       }
     } else if ((expr is SqlCriteria)) {
       // This is the lowest level of an operation between two entities/columns
       // Base operation that verifies whether a column can be compared to a filter or if the math is straightforward
       filter = (SqlCriteria)expr;

       // A formula on the left side is never pushed; it goes straight to column tracking and is
       // kept.
       if (!(filter.GetLeft() is SqlFormulaColumn )) {
       op = filter.GetOperator();

       leftInputField = new ComparisonOperand();
       rightInputField = new ComparisonOperand();

       // If the ComparisonType is set to custom don't include the expression into the search criteria
       // Otherwise, collect the input fields that has been provided and translate it into a meaningful input criteria
       if (checkExpAgainstSchema && op != ComparisonType.CUSTOM && gg.o(filter, leftInputField, rightInputField, T, op, "other:internalname")) {
         // A full group keeps the comparison locally and returns false even if the service could
         // take it; the check only applies when changeArrangement is set, so commit-only passes
         // skip it.
         if (!CheckMaxUsedOrCount(subTree) && changeArrangement) {
           // The filter group is full, so the whole expression stays in the WHERE clause
           KeepWhereExpression(new FKx(expr, OperationRank.Where), commit);
           TrackMaxUsedOrCount(filter, commit);

           return false;
         }

         // On true, the comparison joins group subTree only if changeArrangement allows it; on
         // false, its columns are tracked and it is kept.
         status = t(op, leftInputField, rightInputField, false, filter);

         if (status) {
           if (changeArrangement) {
             AddFilter(filter, subTree);
           }
         }
         else {
           TrackMaxUsedOrCount(filter, commit);
           KeepWhereExpression(new FKx(expr, OperationRank.Where), commit);
         }

         return status;
       }
       }
       // Reached for formulas, CUSTOM operators, a disabled schema check or a false gg.o result;
       // the columns are recorded and the comparison falls through to be kept.
       TrackMaxUsedOrCount(filter, commit);
     }

     // This is the default action if the logic so far has not generated a return statement
     KeepWhereExpression(new FKx(expr, OperationRank.Where), commit);
     return false;
   }

   /// <summary>
   /// Caps groups at 3 comparisons each and at 3 groups in all. An existing group accepts while it
   /// holds fewer than 3, and a new group is allowed only at index 0 to 2. Example: group 0 holding
   /// a, b and c refuses a fourth AND-ed comparison, and subTree 3 is refused as a fourth group.
   /// </summary>
   bool CheckMaxUsedOrCount(int subTree) {
     JavaStyleList<SqlCriteria> mostUsedORCountSubTree;
     bool status;

     if (subTree < filterGroups.Size()) {
       mostUsedORCountSubTree = filterGroups.Get(subTree);
       status = mostUsedORCountSubTree.Size() < 3;
     }
     else {
       status = subTree <= 2;
     }
     return status;
   }

   /// <summary>
   /// The new group lands at index Size(), which matches subTree because callers open groups by
   /// passing filterGroups.Size().
   /// </summary>
   void AddFilter(SqlCriteria expression, int subTree) {
     JavaStyleList<SqlCriteria> subTreeItem;

     if (subTree >= filterGroups.Size()) {
       subTreeItem = new JavaStyleList<SqlCriteria>();
       subTreeItem.Add(expression);
       filterGroups.Add(subTreeItem);
     }
     else {
         JavaStyleList<SqlCriteria> existingSubTree = filterGroups.Get(subTree);
                  existingSubTree.Add(expression);
     }
   }

   /// <summary>
   /// Decides whether one comparison can go to the service, storing its value in cjf under the
   /// lowercased column name. Path parameters on UPDATE, DELETE and INSERT, and URL parameters on
   /// tables that support them, take only equality, because their value goes into the URL.
   /// </summary>
   public override bool xd(ComparisonType op, ComparisonOperand f1, ComparisonOperand f2, bool melissadatafilter) {
     bool status;

     // If the field is embedded in the URL, we cannot rely on WHERE filters, unless the filter is a " = " operator
     // In this case, we can push "eq" down the stream to the provider
     if (((h == EvdeFen.Sql.StatementType.UPDATE || h == EvdeFen.Sql.StatementType.DELETE || h == EvdeFen.Sql.StatementType.INSERT) && ax.fM(f1.I.GetExtraInfo("other:isPathParameter"), false))
         || (ax.fM(base.L.GetExtraInfo("other:supportsUrlParameters"), false) && ax.fM(f1.cm().GetExtraInfo("other:isURLParameter"), false))) {
       if (op == ComparisonType.EQUAL) {
         cjf.V(f1.I.GetColumnName().ToLower(), new RequestValue(f1.l, f2.l, op, f1.I));
         status = true;
       }  else {
         status = false;
       }
     }  else {
       // Refused outright when hasUnqueryableField or customOpertorUsed is set, or when the field
       // lacks its 'other:filterable' flag.
       if (hasUnqueryableField || !ax.fM(f1.I.GetExtraInfo("other:filterable"), false) || customOpertorUsed) {
         return false;
       }

       string f1operators =ax.fJ(f1.I.GetExtraInfo("other:supportedoperators"), null);
       string tableoperators =ax.fJ(base.L.GetExtraInfo("other:supportedoperators"), null);
       // The field's own 'other:supportedoperators' list decides when it has one; the table's list
       // is consulted only when the field has none, and with neither list the operator is refused.
       bool conditionMatchType = (!ax.LZ(f1operators) && gg.Yh(f1operators, op))
                                              || (ax.LZ(f1operators) && !ax.LZ(tableoperators) && gg.Yh(tableoperators, op));

       // Add the filter only if the operator is supported by the field or by the table
       if (conditionMatchType== true) {
         cjf.V(f1.I.GetColumnName().ToLower(), new RequestValue(f1.l, f2.l, op, f1.I));
       }
       // A key equality stores its value in vidXPath even when the operator lists refused the
       // filter.
       if (f1.I.GetIsKey() && op == ComparisonType.EQUAL) {
         vidXPath = f2.l;
       }
       status = conditionMatchType;
     }

     return status;
   }
   /// <summary>
   /// Only in commit passes, each plain column on either side of the comparison is recorded for its
   /// table through I.
   /// </summary>
   void TrackMaxUsedOrCount(SqlCriteria filters, bool commit) {
     if (commit) {
       if (filters.GetLeft() is SqlColumn)   {
         I((SqlColumn)filters.GetLeft());
       }  if (filters.GetRight() is SqlColumn) {
         I((SqlColumn)filters.GetRight());
       }
     }
   }

   /// <summary>
   /// Only commit passes add to base.I, which ej counts to decide whether the whole WHERE was
   /// handled; the trial passes of an OR leave it untouched.
   /// </summary>
   void KeepWhereExpression(FKx info, bool commit) {
     if (commit) {
       base.I.Add(info);
     }
   }

   protected internal string V() {
     JsonBodyBuilder sb = new JsonBodyBuilder();
     int addquotes;
     string valuestr;
     RequestValue controls;
     ColumnInfo targetColumn;


// Association tables: with setColumnProperty, each value goes to inputs[0] at its column's insert
// path, plus a type from InternalTableName. Otherwise a single link is written from 'id' to
// 'associationid', with its type named by getAssociationEndpointSingular.
if (ax.fc(base.L.GetExtraInfo("other:hubspottabletype"), "associations")){
              if (setColumnProperty){
                            string[] columnPickList = GetColumnProperties(cjf);
              foreach (string key in columnPickList){
                sb.q("/json/inputs[0]"+cjf.V(key).M().GetExtraInfo("other:insertXPath"), cjf.V(key).b(), JsonValueKinds<FO>.T);
              }
                                                  sb.q("/json/inputs[0]/type", base.L.GetExtraInfo("InternalTableName"), JsonValueKinds<FO>.T);
              }
              else {
            sb.q("/json/inputs[0]/from/id", cjf.V("id").b(), JsonValueKinds<FO>.T);
            sb.q("/json/inputs[0]/to/id", cjf.V("associationid").b(), JsonValueKinds<FO>.T);
            sb.q("/json/inputs[0]/type", getAssociationEndpointSingular(base.L, cjf.V("type").b()), JsonValueKinds<FO>.T);
          }
     } else {
       // Other tables write every collected value under the table's insert path; for
       // CustomObjectAssociations, columns marked as path parameters are skipped because they
       // belong in the URL.
       bool isCustomAssociation = ax.fc(base.e, "CustomObjectAssociations");
       string insertXPath = base.L.GetExtraInfo("other:insertXPath");
       string tag;
       string[] columnPickList = GetColumnProperties(cjf);
       foreach (string key in columnPickList) {
           controls=cjf.V(key);
           targetColumn=controls.M();

           if (!(isCustomAssociation && ax.fM(targetColumn.GetExtraInfo("other:isPathParameter"), false))) // Exclude properties picked from URL
           {

                int dataType=targetColumn.GetDataType();
                valuestr = controls.b();
                // Empty values are sent as empty strings, aggregate columns with a different value
                // kind, the listed date types converted through ParsedDateTime.H(...).jE(), and
                // anything else as given.
                if (ax.LZ(valuestr)) {
                    valuestr="";
                    addquotes=JsonValueKinds<FO>.T;
                } else if (!ax.LZ(targetColumn.GetExtraInfo("other:aggregate"))) {
                    addquotes = JsonValueKinds<FO>.l;
                } else if (dataType == 6 || dataType == 5  || dataType== 17) {
                    valuestr = "" + ParsedDateTime.H(valuestr).jE();
                    addquotes=JsonValueKinds<FO>.T;
                } else {
                    addquotes=JsonValueKinds<FO>.T;
                }
                string pname =targetColumn.GetExtraInfo("other:internalname");

                // For custom associations, the tag is the text after the last dot, so "a.b.c"
                // gives "c"; a name without a dot stays whole, because LastIndexOf gives -1.
                tag=isCustomAssociation ? JavaStrings.Substring(pname,pname.LastIndexOf(".")+1) : ax.Ux(pname,".","/");

            sb.q(insertXPath+tag, valuestr, addquotes);
        }
      }
     }
     return sb.ToString();
   }

   /// <summary>
   /// Search body for SELECT: page size c and cursor R, at most one sort, the groups built by p,
   /// and the selected properties; with useIds only 'id' is requested.
   /// </summary>
   protected internal string V(SqlParser parser, bool useIds) {
     JsonBodyBuilder sb = new JsonBodyBuilder();
     setPager(sb, c, R);
     setSorting(sb, originalSort);
     setFilter(sb, filterGroups);
     this.setSelectedColumns(sb, parser.GetSelect().GetColumns(), useIds);
     return sb.ToString();
   }
   void setPager(JsonBodyBuilder sb, int limit, string after) {
       sb.q("/json/limit", limit+"", JsonValueKinds<FO>.m);
       // A null cursor is sent as an empty string.
       sb.q("/json/after", after??"", JsonValueKinds<FO>.m);
   }
   /// <summary>
   /// Groups and filters are written in order, and each loop stops at the first null entry.
   /// </summary>
   void setFilter(JsonBodyBuilder sb, JavaStyleList<JavaStyleList<SqlCriteria>> filterlist) {
     int subFilterGroupIdx = 0;

     // Loop through filter groups
     while (subFilterGroupIdx < filterlist.Size() && filterlist.Get(subFilterGroupIdx) != null) {
       // Get filter group
       JavaStyleList<SqlCriteria> subFilters = filterlist.Get(subFilterGroupIdx);
       int subFilterIdx = 0;

       // Loop through filters
       while (subFilterIdx < subFilters.Size() && subFilters.Get(subFilterIdx) != null) {
         // Set filter
         setFilter(sb, subFilters.Get(subFilterIdx), subFilterGroupIdx, subFilterIdx);
         subFilterIdx++;
       }
       subFilterGroupIdx++;
     }
   }

   void setFilter(JsonBodyBuilder sb, SqlCriteria filter, int subFilterGroupIdx, int subFilterIdx) {
     string valuestr;
     // Reads column-op-value when the left name resolves; when it is empty, the comparison is read
     // as value-op-column, with the name from the right and the value from the left. The value
     // side must be a SqlValueExpression or the cast throws.
     string targetKey = filter.GetResolvedLeftName();

     // Flip parameters
     if (!ax.LZ(targetKey)) {
       valuestr = ((SqlValueExpression)filter.GetRight()).GetParameterValueAsString();
     }  else   {
       targetKey=filter.GetResolvedRightName();
       valuestr = ((SqlValueExpression)filter.GetLeft()).GetParameterValueAsString();
     }

     string op = this.GetFilterOperator(filter.GetOperator());

     ColumnInfo targetColumn = T.I(targetKey);
     if (targetColumn.GetDataType() == 6 || targetColumn.GetDataType() == 5 || targetColumn.GetDataType() == 17) {
       valuestr = "" + ParsedDateTime.H(valuestr).jE();
     }


     // Example: the second filter of the first group is written under
     // /json/filterGroups[0]/filters[1]/, with propertyName taken from the column's internal name.
     sb.q("/json/filterGroups[" + subFilterGroupIdx + "]/filters["+subFilterIdx+"]/propertyName", targetColumn.GetExtraInfo("other:internalname"), JsonValueKinds<FO>.T);
     sb.q("/json/filterGroups[" + subFilterGroupIdx + "]/filters["+subFilterIdx+"]/operator", op,  JsonValueKinds<FO>.T);
     sb.q("/json/filterGroups[" + subFilterGroupIdx + "]/filters["+subFilterIdx+"]/value", valuestr,  JsonValueKinds<FO>.T);

   }

   /// <summary>
   /// Writes only when hy kept a sort; order value 0 becomes ASCENDING and any other value
   /// DESCENDING, and sorts[0] is created before its members.
   /// </summary>
   void setSorting(JsonBodyBuilder sb, SqlOrderSpec orderSpec) {
     if (orderSpec != null) {
       string sortDirection = (int)orderSpec.GetOrder() == 0 ? "ASCENDING": "DESCENDING";

     ColumnInfo sortColumn = T.I(orderSpec.GetResolvedColumnName());
         sb.q("/json/sorts[0]", null, JsonValueKinds<FO>.d);
     sb.q("/json/sorts[0]/propertyName",sortColumn.GetExtraInfo("other:internalname") , JsonValueKinds<FO>.T);
     sb.q("/json/sorts[0]/direction", sortDirection,  JsonValueKinds<FO>.T);
     }
   }

   /// <summary>
   /// Duplicates are skipped without regard to case, and each JSON index follows the column's
   /// position in the select list.
   /// </summary>
   void setSelectedColumns(JsonBodyBuilder sb, SqlCollection<SqlColumn> columns, bool useIds) {
     JavaStyleList<string> dups;
     int i;
     string colName;

     // Only the id is requested when ids are used
     if (useIds) {
       sb.q("/json/properties[0]", "id",  JsonValueKinds<FO>.T);
     } else {
       dups = new JavaStyleList<string>();
       for (i=0; i<columns.Size(); i++) {
       colName = columns.Get(i).GetColumnName();

       if (!dups.Contains(colName.ToLower()))
       {
         ColumnInfo sortColumn = T.I(columns.Get(i).GetColumnName());
          sb.q("/json/properties["+i+"]", sortColumn.GetExtraInfo("other:internalname"),  JsonValueKinds<FO>.T);
         dups.Add(colName.ToLower());
       }
       }
     }
   }

   /// <summary>
   /// Builds "&lt;parent&gt;_to_&lt;child&gt;" in lower case, with the parent from
   /// 'other:objectTypeSingular' or else the table name. For example, "deal" and "Contact" give
   /// "deal_to_contact", which a matching entry in tableNameMappingbyName then replaces.
   /// </summary>
   private string getAssociationEndpointSingular(TableInfo m, string childtype) {
     string parentType = (m.GetExtraInfo("other:objectTypeSingular") ?? "").ToLower();
     if (ax.LZ(parentType)){
       parentType= m.GetTableName().ToLower();
     }
     string relationName = parentType  + "_to_" + childtype.ToLower();

     if (tableNameMappingbyName != null && tableNameMappingbyName.ContainsKey(relationName)){
       relationName = (string) tableNameMappingbyName.C(relationName);
     }
     return relationName;
   }

   /// <summary>
   /// Any comparison not listed here yields an empty operator string.
   /// </summary>
   string GetFilterOperator(ComparisonType op) {
     if (op == ComparisonType.EQUAL ) {
       return "EQ";
     } else if (op == ComparisonType.NOT_EQUAL) {
       return "NEQ";
     } else if (op == ComparisonType.BIGGER) {
       return "GT";
     } else if (op == ComparisonType.SMALLER) {
       return "LT";
     } else if (op == ComparisonType.BIGGER_EQUAL) {
       return "GTE";
     } else if (op == ComparisonType.SMALLER_EQUAL) {
       return "LTE";
     }

     return "";
   }
   /// <summary>
   /// Action word appended to the batch endpoint in vo; other statement types get an empty suffix.
   /// </summary>
   private string GetEndpointCode() {
       if (h == EvdeFen.Sql.StatementType.SELECT) {
         return "read";
       } else if (h == EvdeFen.Sql.StatementType.INSERT) {
      return "create";

       } else if (h == EvdeFen.Sql.StatementType.UPDATE) {
      return "update";
       } else if (h == EvdeFen.Sql.StatementType.DELETE) {
      return "archive";
       } else {
      return "";
       }
   }
   /// <summary>
   /// Copies the keys of the collected values into an array sized by values.H() and returns that
   /// array through ax.ko.
   /// </summary>
   private string[] GetColumnProperties(wQJ<string,RequestValue> values) {
     string[] columnPickList = new string[values.H()];
     ItemEnumeration columnpick= values.b();
     int i=0;
     while (columnpick.vy()) {
       string key = (string) columnpick.vx();
       columnPickList[i++]=key;
     }
     return ax.ko(columnPickList);
   }

   /// <summary>
   /// For association reads whose cursor R passes the ax.US check against the base URL, only the
   /// part before the first '|' is kept, and expandPathParams is set so that L returns "/json".
   /// </summary>
   private void ResolveField() {
    string [] fields = null;
    if (ax.fc(base.L.GetExtraInfo("other:hubspottabletype"), "associations") && ax.US(R, HubSpotV3Urls.N(false), true)) {
      fields=ax.Vf(R,"|");
      R=fields[0];
      expandPathParams=true;
    }


   }
   /// <summary>
   /// Every column is accepted after being recorded for its table.
   /// </summary>
   public override bool hx(SqlColumn exp) {
     this.I(exp);
     return true;
   }

   /// <summary>
   /// Formula columns are unpacked to the plain columns among their parameters, recursively. Plain
   /// columns are stored under the lowercased table name from ax.fJ with base.e, and each
   /// lowercased column name is stored once.
   /// </summary>
   public void I(SqlColumn field) {
     string name;
     JavaStyleList<string> useMaxColumnBucket ;

     if (field is EvdeFen.Sql.SqlFormulaColumn) {
       TrackFormulaColumns((SqlFormulaColumn)field);
     } else {
       name = field.GetColumnName().ToLower();
       string tableName =ax.fJ(field.GetTableName(),  base.e).ToLower();

       if (maxColumnBucket.ContainsKey(tableName)) {
         useMaxColumnBucket = (JavaStyleList<string>) maxColumnBucket.V(tableName);
         if (!useMaxColumnBucket.Contains(name)) {
           useMaxColumnBucket.Add(name);
         }
       }
       else {
         useMaxColumnBucket = new JavaStyleList<string>();
         useMaxColumnBucket.Add(name);
         maxColumnBucket.V(tableName, useMaxColumnBucket);
       }
     }
   }

   private void TrackFormulaColumns(SqlFormulaColumn funcExp) {
     foreach (SqlExpression paraExp in funcExp.GetParameters()) {
       if (paraExp is SqlColumn) {
         SqlColumn paraColumn = (SqlColumn) paraExp;
         if (paraColumn is SqlFormulaColumn) {
           TrackFormulaColumns((SqlFormulaColumn)paraColumn);
         }
         else {
           I(paraColumn);
         }
       }
     }
   }
   protected internal void t(bool useBatch){
     hasAggregates=useBatch;
   }
   /// <summary>
   /// ej can only narrow this flag, so w presets it before pushdown and LtO reads the result back
   /// through D.
   /// </summary>
   public bool D() { bool returnValue=whereClauseCompletelySupported; return returnValue;}
   public void w(bool x) {whereClauseCompletelySupported=x; }

   /// <summary>
   /// Select paths for the response: "/json" alone when an association cursor was split, otherwise
   /// the table's 'other:selectXPaths' split on commas.
   /// </summary>
   protected internal string[] L() {
       string[] cols = null;
       if (expandPathParams) {
           cols =new string[] {"/json"};
       }  else cols = ax.Vf(base.L.GetExtraInfo("other:selectXPaths"),",");
      return cols;

   }
   public void g(bool x) {this.hasUnqueryableField=x; }

   public void A(string key) {
         apikey=key;
       }

   public void H(KeyValueTable resourceMap) {
           this.tableNameMappingbyName=resourceMap;
         }
   public void F(bool x) {this.setColumnProperty=x; }

   public string q() { string RV=vidXPath;return RV;}

   public bool E() { bool returnValue=this.singleKeyFilter; return returnValue; }

   public JavaStyleList<string> M(string table) {
     table = table.ToLower();
     JavaStyleList<string> cols;
     if (maxColumnBucket.ContainsKey(table)) {
       cols = (JavaStyleList<string>)maxColumnBucket.V(table);
     }
     else {
       cols = null;
     }
     return cols;
   }
   /// <summary>
   /// LtO sets X from its join flag; p(false) turns off the schema check that ej passes to p.
   /// </summary>
   public void X(bool x) { this.customOpertorUsed=x; }
   public void p(bool x) { this.filterableFields=x; }
   // Instance members

   // Columns used per table
   wQJ<string, JavaStyleList<string>> maxColumnBucket = new wQJ<string, JavaStyleList<string>>();

   // Filter groups that are sent to the service
   JavaStyleList<JavaStyleList<SqlCriteria>> filterGroups = new JavaStyleList<JavaStyleList<SqlCriteria>>();

   // This field keeps track of how many sort (order by) clauses we have added
   int sortCount = 0;
 }
}
