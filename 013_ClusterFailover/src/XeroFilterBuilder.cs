/*
 * Turns the WHERE criteria of a parsed statement into a filter expression string and request
 * parameters by walking the expression tree recursively. BuildRequestFilter calls Visit, which
 * handles each comparison in one of three ways: it stores it as a request parameter, appends it as
 * a parenthesized clause, or records that it needs local filtering by setting qualified or
 * clientSideFiltering. These instance fields build up during the walk and are then read by
 * BuildRequestFilter, CanUseRemoteFilter and HasOrCondition, so the getters only mean something
 * after BuildRequestFilter has run. GetColumnValueFromStatement is a separate static helper that
 * pulls one column's value out of an insert or an equality filter.
 */
using System;
using EvdeFen.Sql;

namespace Cluster.Failover
{
  /// <summary>
  /// Translates the criteria of a query into a Xero API filter expression and
  /// request parameters. Criteria that the API cannot handle are left for
  /// client side filtering when SupportEnhancedSQL is enabled.
  /// </summary>
  internal class XeroFilterBuilder : FilterBuilderBase 
  {
    /// <summary>
    /// Type codes compared with columns.GetDataType to choose how a comparison operand is written
    /// into the filter.
    /// </summary>
    private const int StringColumnType = 16;
    private const int DateColumnType = 6;
    private const int DateTimeColumnType = 5;
    private const int BoolColumnType = 3;

    /// <summary>
    /// When false, filters that cannot be sent throw XeroException instead of falling back to
    /// client side filtering; Visit reads it, so it must be set before BuildRequestFilter.
    /// </summary>
    private bool supportEnhancedSQL = true;
    private bool canHandle = true;
    /// <summary>
    /// Set by Visit whenever a criterion is left out of the filter or cannot be fully expressed:
    /// column against column, Id or xeroId columns, line item paths, listed table:column pairs and
    /// unwritable operators.
    /// </summary>
    private bool qualified = false;
    /// <summary>
    /// Set once an OR node is visited and never cleared during the walk; the Parse helpers refuse
    /// to turn criteria into request parameters while it is set.
    /// </summary>
    private bool inCriteria = false;
    /// <summary>
    /// Set when a criterion on a nested path, or a string value that cannot be quoted or pattern
    /// matched, must be checked after the rows are fetched.
    /// </summary>
    private bool clientSideFiltering = false;
    private bool assumeUtc = false;
    /// <summary>
    /// Table:column pairs, matched case-insensitively, whose EQUAL filters go out as a request
    /// parameter named after the xPath plus "Value" rather than in the filter text; any filter on
    /// them sets qualified.
    /// </summary>
    private static readonly string[] amibiousCols = new string[]{
        "Invoices:InvoiceNumber", "Invoices:ContactId", "Invoices:Status", "Invoices:InvoiceId", "Contacts:ContactId",
        "PurchaseOrders:Status", "PurchaseOrders:Date",
        "Assets:AssetStatus",
        "Quotes:ContactId", "Quotes:Status",
        "BudgetLines:DateFrom", "BudgetLines:DateTo"
        };

    /// <summary>
    /// Gets whether the whole filter could be handled by the Xero API
    /// </summary>
    public bool CanUseRemoteFilter() { return canHandle; }

    /// <summary>
    /// Gets whether the criteria contained an OR condition
    /// </summary>
    public bool HasOrCondition() { return inCriteria; }

    /// <summary>
    /// Read by Visit, so call this before BuildRequestFilter.
    /// </summary>
    public void SetSupportsEnhancedSql(bool val) { this.supportEnhancedSQL = val; }

    public void SetAssumeUtc(bool c)
    {
        this.assumeUtc = c;
    }

    /// <summary>
    /// Gets the value that the statement assigns to <code> columnName </code>,
    /// either as an inserted value or as an equality filter.
    /// </summary>
    /// <example>
    /// "SELECT * FROM X WHERE column1 = 'test' AND column2 = 5"
    /// if passed into this parameter with columnName = 'column2' will return
    /// 5
    /// </example>
    public static string GetColumnValueFromStatement(SqlStatement stmt, string columnName)
    {
        // Static and independent of the instance fields; null is also returned when the column is
        // missing.
        string val = null;
        // for inserts, the value comes from the inserted columns
        if (stmt is SqlInsertStatement)
        {
            // The first column whose name matches case-insensitively supplies the value, and a SQL
            // NULL becomes null.
            foreach (SqlColumn col in stmt.GetColumns())
            {
                if (StringHelper2.EqualsIgnoreCase(col.GetColumnName(), columnName))
                {
                    SqlValue val2 = col.GetValueExpr().Evaluate();
                    val = (val2.GetValueType() == SqlValueType.NULL ? null : val2.GetValueAsString(""));
                    break;
                }
            }
        }
        else 
          val = GetColumnValueFromExpression(stmt.GetCriteria(), columnName);
        // An empty string from the criteria search means the column is present but not pinned to
        // one value, so it is treated like a missing column. For example, "col2 > 5" yields "" and
        // then null.
        return (val == null || val.Equals("")) ? null : val;
    }

    /// <summary>
    /// Returns the operand of an EQUAL on the column, "" when the column appears but its value is
    /// not fixed, and null when the column does not appear at all.
    /// </summary>
    private static string GetColumnValueFromExpression(SqlExpression expr, string columnName)
    {
      string ret = null;
      if (expr != null && expr is SqlCondition)
      {
        string left = GetColumnValueFromExpression(((SqlCondition)expr).GetLeft(), columnName);
        string right = GetColumnValueFromExpression(((SqlCondition)expr).GetRight(), columnName);

        // Under AND, a side that mentions the column wins over one that does not; when both sides
        // mention it, the result is "". For example, "a = 1 AND a = 2" gives "".
        if (((SqlCondition) expr).GetLogicOp() == SqlLogicalOperator.And) {
          if (left == null)
            ret = right;
          else {
            if (right == null)
              ret = left;
            else
            {
              if (left.Equals("") && right.Equals(""))
                ret = "";
              else
                ret = "";
            }
          }
        }
        else
        {
          // Under OR, any mention gives "", because neither branch alone fixes the value. For
          // example, "a = 1 OR b = 2" searched for a gives "".
          if (left != null || right != null)
            ret = "";
          else
            ret = null;
        }
      }
      else 
      {
        if (expr is SqlCriteria)
        {
          SqlCriteria crit = (SqlCriteria)expr;
          SqlExpression left = crit.GetLeft(), right = crit.GetRight();
          SqlGeneralColumn gen;
          SqlExpression otherEval;
          // The column may stand on either side of the comparison; criteria with no column on
          // either side count as not mentioning it.
          if (left is SqlGeneralColumn)
          {
            gen = (SqlGeneralColumn)left;
            otherEval = right;
          }
          else
          {
            if (right is SqlGeneralColumn)
            {
              gen = (SqlGeneralColumn)right;
              otherEval = left;
            }
            else
            {
              return null;
            }
          }
          string columnStr = gen.GetColumnName();
          bool columnMatch = StringHelper2.EqualsIgnoreCase(columnStr, columnName);
          bool evaluate = otherEval.IsEvaluatable();

          // Only EQUAL with an evaluatable operand yields a value; "a > 5" or "a = b" gives "".
          if (columnMatch && evaluate && crit.GetOperator() == ComparisonType.EQUAL)
            ret = otherEval.Evaluate().GetValueAsString("");
          else
          {
            if (columnMatch)
              ret = "";
            else
              ret = null;
          }
        }
        else
        {
          ret = null;
        }
      }

      return ret;
    }

    #region SqlModifications

    /// <summary>
    /// Besides returning the filter text, this writes request parameters into request during the
    /// walk. Only canHandle is reset here; qualified, inCriteria and clientSideFiltering keep
    /// whatever an earlier call on the same instance left in them.
    /// </summary>
    public string BuildRequestFilter(SqlStatement stmt, ColumnMetadataCollection columns, IRequestContext request)
    {
      canHandle = true;
      SegmentBuilder builder = new SegmentBuilder();
      this.Visit(stmt.GetCriteria(), builder, columns, stmt.GetTableName(), request);
      // Any criterion left out of the filter or marked for local checking means the API result
      // alone is not the final answer.
      this.canHandle = !this.qualified && !this.clientSideFiltering;
      string filter;
      // Under OR, a filter missing one branch would exclude rows that only the missing branch
      // matches. So no filter is sent and all rows are fetched for local filtering. Under AND
      // only, dropping a term just widens the result, so the partial filter is still used.
      if (this.qualified && this.inCriteria)
      {
        if (supportEnhancedSQL)
          filter = "";
        else
          throw new XeroException("XeroQueryItemImpl", "The Xero API does not support this filter. To perform client side filtering, enable the SupportEnhancedSQL property");
      }
      else if (this.clientSideFiltering && this.inCriteria)
        filter = "";
      else
        filter = builder.ToString();
      return filter;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true for ModifiedAfter with EQUAL, or for any
    /// column with &gt; or &gt;=. For example, "UpdatedDateUTC &gt;= X" sets updateddateutc to X,
    /// and &gt; and &gt;= send the same value.
    /// </summary>
    private bool ParseUpdateDate(SqlGeneralColumn gen, SqlExpression eval, ComparisonType opType, string table, IRequestContext request)
    {
      string colName = gen.GetColumnName();
      bool isModifiedColumn = StringHelper2.EqualsIgnoreCase(colName, "UpdatedDateUTC") || StringHelper2.EqualsIgnoreCase(colName, "ModifiedAfter") || StringHelper2.EqualsIgnoreCase(colName, "CreatedDateUTC");
      bool nonInclusiveFilter = StringHelper2.EqualsIgnoreCase(colName, "ModifiedAfter") && opType == ComparisonType.EQUAL || opType == ComparisonType.BIGGER || opType == ComparisonType.BIGGER_EQUAL;
      SqlValue val = eval.Evaluate();
      string strVal = (val.GetValueType() == SqlValueType.NULL ? null : val.GetValueAsString(""));
      // Returns true so Visit drops the criterion from the filter text; the Journals table takes
      // the value under modifiedafter instead.
      if (isModifiedColumn && !inCriteria && nonInclusiveFilter)
      {
        if (StringHelper2.EqualsIgnoreCase(table, "Journals"))
          request.SetValue("modifiedafter", strVal);
        else
          request.SetValue("updateddateutc", strVal);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Only the PaymentsOnly column of Journals. A NULL operand falls through to the generic path.
    /// The boolean conversion runs before the operator and OR checks, so a value that cannot be
    /// converted throws even when no parameter would be set.
    /// </summary>
    private bool ParsePaymentsOnly(SqlGeneralColumn gen, SqlExpression eval, ComparisonType opType, string table, IRequestContext request)
    {
      string colName = gen.GetColumnName();
      bool IsPaymentFilter = StringHelper2.EqualsIgnoreCase(table, "Journals") && StringHelper2.EqualsIgnoreCase(colName, "PaymentsOnly");
      if (IsPaymentFilter)
      {
        bool IsFilter = opType == ComparisonType.EQUAL;
        SqlValue isPayment = eval.Evaluate();
        if (isPayment.GetValueType() == SqlValueType.NULL)
          return false;

        string value;
        try
        {
          value = isPayment.GetValueAsBool(false) ? "true" : "false";
        }
        catch (Exception ex)
        {
          throw new XeroException("Xero", "Could not convert PaymentsOnly filter to boolean: " + StringHelper2.GetMessage(ex), ex);
        }
        if (!inCriteria)
        {
          if (IsFilter)
          {
            request.SetValue("PaymentsOnly", value);
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Handles offset on Journals with =, &gt; or &gt;=. An offset already present in request is
    /// kept, yet the criterion is still consumed. For example, "offset &gt; 100 AND offset = 200"
    /// visits the left side first and leaves offset at 100.
    /// </summary>
    private bool ParseOffset(SqlGeneralColumn gen, SqlExpression eval, ComparisonType opType, string table, IRequestContext request)
    {
      string colName = gen.GetColumnName();
      bool IsPaymentFilter = StringHelper2.EqualsIgnoreCase(table, "Journals") && StringHelper2.EqualsIgnoreCase(colName, "offset");

      bool IsFilter = opType == ComparisonType.EQUAL || opType == ComparisonType.BIGGER || opType == ComparisonType.BIGGER_EQUAL;
      SqlValue isPayment = eval.Evaluate();
      string value = (isPayment.GetValueType() == SqlValueType.NULL ? null : isPayment.GetValueAsString(""));
      if (IsPaymentFilter && !inCriteria && IsFilter)
      {
        if (StringHelper2.IsNullOrEmpty(request.GetValue("offset")))
          request.SetValue("offset", value);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Appends the API filter for the expression to the builder and records
    /// request parameters and whether client side filtering is needed.
    /// </summary>
    private void Visit(SqlExpression expr, SegmentBuilder builder, ColumnMetadataCollection columns, string table, IRequestContext request)
    {
      if (expr == null)
        return;

      if (expr is SqlCondition)
      {
        SqlCondition c = (SqlCondition)expr;
        // The flag is raised before the children are visited, so only criteria visited after it
        // see it. In "A AND (B OR C)", A can still become a request parameter; in "(B OR C) AND
        // A", A cannot.
        inCriteria |= c.GetLogicOp() == SqlLogicalOperator.Or;
        // Each side is built separately so that the AND or OR joiner is written only when both
        // sides produced text. A side that became request parameters or was dropped leaves no
        // dangling joiner.
        SegmentBuilder left = new SegmentBuilder();
        this.Visit(c.GetLeft(), left, columns, table, request);

        SegmentBuilder right = new SegmentBuilder();
        this.Visit(c.GetRight(), right, columns, table, request);
        
        if (left.GetLength() > 0)
          builder.AppendValue(left.ToString());
        if (left.GetLength() > 0 && right.GetLength() > 0)
        {
          switch (c.GetLogicOp())
          {
            case SqlLogicalOperator.And:
              builder.AppendValue(" AND ");
              break;
            case SqlLogicalOperator.Or:
              builder.AppendValue(" OR ");
              break;
          }
        }
        if (right.GetLength() > 0)
          builder.AppendValue(right.ToString());
      }
      else if (expr is SqlCriteria)
      {
        SqlCriteria crit = (SqlCriteria)expr;
        SqlExpression left = crit.GetLeft(), right = crit.GetRight();
        SqlGeneralColumn gen;
        SqlExpression otherEval;
        if (left is SqlGeneralColumn)
        {
          gen = (SqlGeneralColumn)left;
          otherEval = right;
        }
        else if (right is SqlGeneralColumn)
        {
          gen = (SqlGeneralColumn)right;
          otherEval = left;
        }
        else
        {
          return;
        }

        // Column to column comparisons and operands that cannot be evaluated cannot be sent.
        if (otherEval is SqlGeneralColumn || !otherEval.IsEvaluatable())
        {
          qualified = true;
          return;
        }

        string columnStr = gen.GetColumnName();      
        bool isAmbigruousFilter = false;

        /* metadata determines optimal filter */
        int col = columns.IndexOf(columnStr);
        int colType = columns.GetDataType(col);

        // Missing attributes mean not required, not an id, and an xPath equal to the column name.
        // Slashes become dots, so "Contact/Name" turns into "Contact.Name", which sends it to the
        // nested-path branch below.
        bool required = StringHelper2.ParseBool(columns.GetAttribute(col, "info:Required"), false);
        bool xeroId = StringHelper2.ParseBool(columns.GetAttribute(col, "other:xeroId"), false);
        string xPath = StringHelper2.ValueOrDefault(columns.GetAttribute(col, "other:xPath"), columnStr).Replace(@"/", ".");

        // TenantId criteria add nothing to the filter and leave qualified unchanged.
        if (StringHelper2.EqualsIgnoreCase(columnStr, "TenantId"))
          return;

        if (StringHelper2.EqualsIgnoreCase(columnStr, "Id"))
        {
          qualified = true;
          return;
        }

        if (xeroId)
        {
          qualified = true;
          return;
        }
        
        // Flagged here but not returned, because an EQUAL on these columns is turned into a
        // request parameter further down.
        if (StringHelper2.IndexOfIgnoreCase(amibiousCols, table + ":" + columnStr) >= 0)
        {
          qualified = true;
          isAmbigruousFilter = true;
        }

        if (xPath.Contains("LineItems") || xPath.Contains("JournalLines"))
        {
          qualified = true;
          return;
        }

        // These run in order, and the first that returns true consumes the criterion before any
        // filter text is built.
        ComparisonType opType = crit.GetOperator();
        if (ParseUpdateDate(gen, otherEval, opType, table, request))
          return;

        if (ParsePaymentsOnly(gen, otherEval, opType, table, request))
          return;

        if (ParseOffset(gen, otherEval, opType, table, request))
          return;

        SqlValue val =  otherEval.Evaluate();
        string strVal = (val.GetValueType() == SqlValueType.NULL ? null : val.GetValueAsString(""));
        // IS NULL and IS NOT NULL come as IS and IS NOT with a NULL value, which the filter cannot
        // write after an operator, so they take the IS_NULL way below.
        if (strVal == null)
          opType = ComparisonType.IS_NULL;

        SegmentBuilder sb = new SegmentBuilder();
        // Optional columns get a null guard that is closed at the end. For example, optional Name
        // = 'a' becomes ((Name!=null) AND (Name=="a")).
        if(!required)
            sb.AppendValue("(").AppendValue(xPath).AppendValue("!=null) AND (");
        sb.AppendValue(xPath);
        // Marks operators with no filter symbol; of these, only LIKE on a string column still gets
        // written.
        bool unsupInteger = false;
        switch(opType)
        {
          case ComparisonType.LIKE:
          case ComparisonType.IN:
          case ComparisonType.NOT_IN:
          case ComparisonType.IS_NULL:
          case ComparisonType.IS_NOT_NULL:
              qualified = true;
              unsupInteger = true;
              break;
          case ComparisonType.EQUAL:
          case ComparisonType.IS:
              sb.AppendValue("==");
              break;
          case ComparisonType.NOT_EQUAL:
          case ComparisonType.IS_NOT:
              sb.AppendValue("!=");
              break;
          case ComparisonType.BIGGER:
              sb.AppendValue(">");
              break;
          case ComparisonType.SMALLER:
              sb.AppendValue("<");
              break;
          case ComparisonType.BIGGER_EQUAL:
              sb.AppendValue(">=");
              break;
          case ComparisonType.SMALLER_EQUAL:
              sb.AppendValue("<=");
              break;
          default:
              qualified = true;
              unsupInteger = true;
              break;
        }

        if (isAmbigruousFilter)
        {
          // Under OR or with an unwritable operator, nothing is sent for these columns.
          if (inCriteria || unsupInteger)
          {
            if (supportEnhancedSQL)
              return;
            throw new XeroException("XeroQueryItemImpl", "The Xero API does support not this filter. To perform client side filtering, enable the SupportEnhancedSQL property");
          }

          // equality filters on these columns are sent as request parameters.
          if (opType == ComparisonType.EQUAL)
          {
            // For example, Invoices Status = 'PAID' with xPath Status sets StatusValue to PAID.
            // Dates are reformatted to yyyy-MM-dd, and other types return without setting
            // anything.
            if (colType == StringColumnType)
              request.SetValue(xPath + "Value", strVal);
            else if (colType == DateColumnType)
              request.SetValue(xPath + "Value", StringHelper2.FormatDate(strVal, "yyyy-MM-dd"));
            return;
          }
        }

        // Nested paths are never written into the filter text, so they always need local
        // filtering.
        if (xPath.Contains("."))
        {
          if (supportEnhancedSQL)
            clientSideFiltering = true;
          else
            throw new XeroException("XeroQueryItemImpl", "The Xero API does not this filter. To perform client side filtering, enable the SupportEnhancedSQL property");
        }
        else
        {
          // Unwritable operators, including IS NULL from the NULL rewrite above, append nothing
          // here; qualified is already set, so the rows are checked locally.
          if (unsupInteger && !(opType == ComparisonType.LIKE && colType == StringColumnType))
            return;
          if (colType == StringColumnType)
          {
            // translate SQL LIKE to LINQ syntax
            string trimmedVal = LikeToContains(strVal, opType);
            // Null here means a quote in the value or a pattern using inner %, _ or [.
            if (trimmedVal == null)
            {
              if (supportEnhancedSQL)
              {
                clientSideFiltering = true;
                return;
              }
              else
                throw new XeroException("XeroQueryItemImpl", "The Xero API does not this filter. To perform client side filtering, enable the SupportEnhancedSQL property");
            }
            sb.AppendValue(trimmedVal);
          }
          else if (colType == DateColumnType || colType == DateTimeColumnType)
          {
            // we have a column that is of type datetime.
            // extract the clause value into a format string.
            sb.AppendValue(DateToISO8601String(strVal));
          }
          else if (colType == BoolColumnType)
          {
            // A value that cannot be parsed is written as false.
            bool val2 = StringHelper2.ParseBool(strVal, false);
            sb.AppendValue(val2 ? "true" : "false");
          }
          else
          {
            // Other types are written as their literal text from the query.
            sb.AppendValue(val.GetOriginalValue());
          }

          if (!required)
            sb.AppendValue(")");
          // Each criterion is wrapped in parentheses before being added to the caller's builder.
          builder.AppendValue("(").AppendValue(sb.ToString()).AppendValue(")");
        }
      }
      else
      {
        // Any other expression kind cannot be translated.
        qualified = true;
      }
    }

    /// <summary>
    /// Converts a string value into the operand of a Xero filter. LIKE patterns
    /// become contains, startsWith or endsWith calls; null is returned when the
    /// value or pattern cannot be expressed.
    /// </summary>
    private static string LikeToContains(string value, ComparisonType opType)
    {
      // A double quote would end the quoted operand early, so such a value is not sent either.
      if (value == null || value.Contains("\""))
        return null;

      // For LIKE, nothing has been appended after the path yet, so the returned text must supply
      // the operator or method call itself.
      if (opType == ComparisonType.LIKE)
      {
        bool leadingWildcard = value.StartsWith("%");
        bool trailingWildcard = value.EndsWith("%");
        // The search starts at index 1 so a leading % is skipped, and a % at the last index counts
        // as trailing. For example, "%ab%" finds index 3, which equals Length-1, so it becomes
        // .contains("ab"); "a%b" finds index 1, so it returns null.
        int innerIndex = value.IndexOf("%", 1);
        bool innerWildcard = innerIndex >= 1 && innerIndex < value.Length - 1;
        bool otherWildcards = value.Contains("_") || value.Contains("[");
        // Removes every %, so "%" alone becomes .contains(""), which matches any string.
        value = StringHelper2.Replace(value, "%", "");
        if (innerWildcard || otherWildcards)
          value = null;
        else if (leadingWildcard && trailingWildcard)
          value = ".contains(\"" + value + "\")";
        else if (leadingWildcard)
          value = ".endsWith(\"" + value + "\")";
        else if (trailingWildcard)
          value = ".startsWith(\"" + value + "\")";
        else
          value = "==\"" + value + "\"";
      }
      else
      {
        // Values compared with =, <, >, != and similar operators are simply quoted after the
        // operator already appended.
        value = "\"" + value + "\"";
      }
      return value;
    }

    /// <summary>
    /// provides a string for dates that are in Iso format.
    /// </summary>
    private string DateToISO8601String(string date)
    {
      DateParser date_Obj = null;
      try
      {
        // Only XeroException is rewrapped with the offending text; any other exception propagates
        // unchanged.
        date_Obj = DateParser.Parse(date, assumeUtc, true);
      }
      catch (XeroException)
      {
        throw new XeroException("XeroQueryItemImpl", "Invalid Datetime format specified in WHERE clause (" + date + ")");
      }
      // Writes the parsed date as a DateTime.Parse call with millisecond precision and a Z suffix.
      string val = "DateTime.Parse(\"" + date_Obj.Format("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", true) + "\")";
      return val;
    }

    #endregion
  }
}
