using System;
using EvdeFen.Sql;

namespace Cluster.Failover
{
  /// <summary>
  /// A proxy layer which adds the slice conditions of sliced tables to
  /// select queries before they are executed
  /// </summary>
  internal class XeroDataAccess : ProxyIDataAccess
  {
    private bool autoExpand;
    private bool shouldSlice;
    private IDataConnection underlyingConn;

    public XeroDataAccess(IDataConnection conn, IDataAccess access, bool shouldSlice) : base(conn, access)
    {
      this.underlyingConn = conn;

      this.shouldSlice = shouldSlice;
      try
      {
        // If the property cannot be read, auto slicing for joins stays off instead of failing the
        // query.
        this.autoExpand = StringHelper2.ParseBool(conn.GetConnectionProperty("AutoExpandDetails"), false);
      }
      catch (XeroException)
      {
        this.autoExpand = false;
      }
    }

    /// <summary>
    /// Processes a statement for specific optimizations
    /// </summary>
    public override IResultSet ExecuteQuery(IDataStatement stmt, QueryParameterCollection para, int limit)
    {
      SqlParser parser = stmt.GetQuery().GetQuery();
      // Only select statements are changed, and the parsed statement is altered in place before
      // the base class runs it.
      if (shouldSlice && parser.GetStatementType() == StatementType.SELECT)
      {
        SqlQueryStatement select = parser.GetSelect();
        SliceQueryHelper.ApplySliceConditions(this.underlyingConn, select, this.autoExpand);
      }
      return base.ExecuteQuery(stmt, para, limit);
    }
  }


  /// <summary>
  /// Utilities that read the slice metadata of tables, restrict queries on sliced
  /// tables to the values of their slice template and split queries per slice value.
  /// </summary>
  internal class SliceQueryHelper : SliceHelperBase
  {
    private static readonly string SliceColumnKey = "other:sliceColumn";
    private static readonly string SliceTemplateKey = "other:sliceTemplate";
    private static readonly string AlwaysSliceKey = "other:alwaysSlice";
    private static readonly string AutoSliceKey = "other:autoSlice";

    /// <summary>
    /// Each of these metadata lookups gives a neutral value when the table metadata cannot be
    /// loaded, so unknown tables are never sliced.
    /// </summary>
    public static bool HasSliceColumn(IDataConnection conn, string table)
    {
      try
      {
        TableInfo info = SqlExpressionHelper.GetTable(conn, null, null, table, true, true);
        return !StringHelper2.IsNullOrEmpty(info.GetExtraInfo(SliceColumnKey));
      }
      catch (XeroException)
      {
        return false;
      }
    }

    public static string GetSliceColumn(IDataConnection conn, string table)
    {
      try
      {
        TableInfo info = SqlExpressionHelper.GetTable(conn, null, null, table, true, true);
        return info.GetExtraInfo(SliceColumnKey);
      }
      catch (XeroException)
      {
        return null;
      }
    }

    public static string GetSliceTemplate(IDataConnection conn, string table)
    {
      try
      {
        TableInfo info = SqlExpressionHelper.GetTable(conn, null, null, table, true, true);
        return info.GetExtraInfo(SliceTemplateKey);
      }
      catch (XeroException)
      {
        return null;
      }
    }

    public static bool IsAlwaysSliced(IDataConnection conn, string table)
    {
      try
      {
        TableInfo info = SqlExpressionHelper.GetTable(conn, null, null, table, true, true);
        return StringHelper2.ParseBool(info.GetExtraInfo(AlwaysSliceKey), false);
      }
      catch (XeroException)
      {
        return false;
      }
    }

    public static bool IsAutoSliced(IDataConnection conn, string table)
    {
      try
      {
        TableInfo info = SqlExpressionHelper.GetTable(conn, null, null, table, true, true);
        return StringHelper2.ParseBool(info.GetExtraInfo(AutoSliceKey), false);
      }
      catch (XeroException)
      {
        return false;
      }
    }
    
   /// <summary>
   /// Given a query, if it joins to any table whose sliced
   /// and does not supply the designated filter, it will be added.
   /// </summary>
   public static void ApplySliceConditions(IDataConnection conn, SqlQueryStatement query, bool always)
   {
     // Queries on the slice template itself are skipped, otherwise the added subquery would be
     // sliced again without end.
     if (query.GetTable() != null && query.GetTable().GetAlias().Equals("@slicetemplate"))
       return;


      SqlCollection<SqlJoin> joins = query.GetJoins();
      SqlTable[] tables = new SqlTable[1 + joins.Size()];
      tables[0] = query.GetTable();
      for (int i = 0; i < joins.Size(); i++)
        tables[i + 1] = joins.Get(i).GetTable();

      // determine if this is a sliced table, and what column it is sliced per
      for (int i = 0; i < tables.Length; i++)
      {
        String table = tables[i].GetName();
        bool isFiles = StringHelper2.EqualsIgnoreCase(conn.GetConnectionProperty("Schema"), "Files") && StringHelper2.EqualsIgnoreCase(table, "Associations");

        if(!(HasSliceColumn(conn, table)))
          continue;

        // May need to always slice, or maybe slice automatically for joins
        if(!(IsAlwaysSliced(conn, table) || ((IsAutoSliced(conn, table) && always))))
          continue;

        string sliceKey = GetSliceColumn(conn, table);
        SqlExpression expr = query.GetCriteria();
        if (expr != null)
        {
          // if the expression tree is using the sliceKey
          if (ContainsKey(expr, tables[i].GetAlias(), sliceKey))
            continue;

          // if expression tree uses ID, that's also OK
          if (ContainsKey(expr, tables[i].GetAlias(), "Id"))
            continue;

          if (isFiles && ContainsKey(expr, tables[i].GetAlias(), "ObjectId"))
            continue;
        }

        // restrict the slice column to the values of the slice template, optionally for one tenant
        String tenantId = SqlExpressionHelper.GetEqualValue(query.GetCriteria(), "TenantId");
        String queryString = GetSliceTemplate(conn, table);
        SegmentBuilder sb = new SegmentBuilder();
        sb.AppendValue("SELECT * FROM [").AppendValue(table).AppendValue("]");
        sb.AppendValue(" WHERE [").AppendValue(tables[i].GetAlias()).AppendValue("]");
        sb.AppendValue(".[").AppendValue(sliceKey).AppendValue("]");
        sb.AppendValue(" IN (").AppendValue(queryString);
        if (!StringHelper2.IsNullOrEmpty(tenantId))
        {
            // The tenant id is put into SQL text, so anything that is not a GUID is rejected
            // before it is inserted.
            if (!XeroConnectionHelper.IsValidGuid(tenantId))
              throw new XeroException("Xero", "Provided TenantId value '" + tenantId + "' is not valid, check the Tenants view.");
            if (queryString.Contains("WHERE"))
                sb.AppendValue(" AND ");
            else
                sb.AppendValue(" WHERE ");
            sb.AppendValue(" TenantId = '").AppendValue(tenantId).AppendValue("'");
        }
        sb.AppendValue(")");
        // now merge in criteria here.
        SqlParser key = SqlParser.Parse(sb.ToString());
        query.AddCondition(key.GetSelect().GetCriteria());
      }
    }

    /// <summary>
    /// Returns true if the expression filters the specified column of the specified table
    /// with an equality or IN comparison, taking AND conditions into account
    /// </summary>
    private static bool ContainsKey(SqlExpression expr, string table, string column)
    {
      if (expr is SqlCondition)
      {
        SqlCondition cond = (SqlCondition)expr;
        
        // if the condition is an AND and either side has the key, we're OK
        SqlLogicalOperator op = cond.GetLogicOp();
        // Only AND branches are searched; a key under OR does not restrict every row.
        if (op == SqlLogicalOperator.And)
        {
          if (ContainsKey(cond.GetLeft(), table, column))
            return true;
          return ContainsKey(cond.GetRight(), table, column);
        }
      }
      else if (expr is SqlCriteria)
      {
        SqlCriteria crit = (SqlCriteria)expr;
        
        ComparisonType op = crit.GetOperator();
        SqlGeneralColumn sqlGen = null;
        string colName = null;
        if (crit.GetLeft() is SqlGeneralColumn)
        {
          sqlGen = (SqlGeneralColumn) crit.GetLeft();
          colName = crit.GetResolvedLeftName();
        }
        else if (crit.GetRight() is SqlGeneralColumn)
        {
          sqlGen = (SqlGeneralColumn)crit.GetRight();
          colName = crit.GetResolvedRightName();
        }

        if (sqlGen == null)
          return false;

        // only perform filter restrictions for same table
        String column_table;
        // An unqualified column is taken to belong to the table being checked.
        if (sqlGen.GetTable() == null) 
          column_table = table;
        else
          column_table = sqlGen.GetTable().GetAlias();

        bool IsFilter = op == ComparisonType.IN || op == ComparisonType.EQUAL;
        if (StringHelper2.EqualsIgnoreCase(column_table, table) && StringHelper2.EqualsIgnoreCase(colName, column) && IsFilter)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Splits a select on a sliced table into one query per slice value found in its
    /// criteria. Returns null when the query cannot be split.
    /// </summary>
    public SQLQuery[] SplitSliceQueries(IDataSource source, SQLQuery query)
    {
      SqlParser parser = query.GetQuery();
      if (parser.GetStatementType() != StatementType.SELECT)
        return null;

      SqlQueryStatement select = parser.GetSelect();
      string table = select.GetTableName();
      if (!HasSliceColumn(source, table))
        return null;

      string sliceColumn = GetSliceColumn(source, table);
      ChannelList<string> values = new ChannelList<string>();
      // Collects the slice values from the criteria; without any, the query stays one query.
      SqlExpressionHelper.CollectValues(select.GetCriteria(), values, sliceColumn);
      if (values.GetCount() == 0)
        return null;

      SQLQuery[] queries = new SQLQuery[values.GetCount()];
      for (int i = 0; i < values.GetCount(); i++)
      {
        ColumnEqualityModifier modifier = new ColumnEqualityModifier(sliceColumn, values.GetItem(i));
        // Each split query works on its own clone, so changing one does not affect the others.
        SqlParser sliced = new SqlParser((SqlSelectStatement)select.Clone());
        try
        {
          modifier.Modify(sliced);
          queries[i] = new SQLQuery(sliced, 1);
        }
        catch (XeroException)
        {
          throw;
        }
        catch (Exception ex)
        {
          throw new XeroException("Xero", StringHelper2.GetMessage(ex), ex);
        }
      }
      return queries;
    }
  }

  /// <summary>
  /// Replaces equality and IN filters on a column with an equality filter on a single value
  /// </summary>
  internal sealed class ColumnEqualityModifier : SqlModifier
  {
    private string columnName;
    private string value;

    public ColumnEqualityModifier(string column, string value)
    {
      this.columnName = column;
      this.value = value;
    }

    protected override SqlConditionNode Visit(SqlConditionNode cond)
    {
      if (cond is SqlCriteria)
      {
        SqlCriteria crit = (SqlCriteria)cond;
        ComparisonType op = crit.GetOperator();
        bool remove = false;
        if (op == ComparisonType.EQUAL)
        {
          SqlValue val;
          if (crit.GetLeft() is SqlGeneralColumn)
          {
            val = crit.GetRight().Evaluate();
            if (val != null && val.GetValueType() != SqlValueType.NULL)
            {
              string name = ((SqlGeneralColumn)crit.GetLeft()).GetColumnName();
              remove = StringHelper2.EqualsIgnoreCase(name, columnName);
            }
          }
          else if (crit.GetRight() is SqlGeneralColumn)
          {
            val = crit.GetLeft().Evaluate();
            if (val != null && val.GetValueType() != SqlValueType.NULL)
            {
              string name = ((SqlGeneralColumn)crit.GetRight()).GetColumnName();
              remove = StringHelper2.EqualsIgnoreCase(name, columnName);
            }
          }
        }
        else if (op == ComparisonType.IN)
        {
          if (crit.GetLeft() is SqlGeneralColumn && crit.GetRight() is SqlExpressionList)
          {
            // Despite its name, this flag is true only while no element of the IN list is null;
            // one null value leaves the IN criterion as it is.
            bool anyNull = true;
            SqlExpressionList list = (SqlExpressionList)crit.GetRight();
            foreach (SqlExpression expr in list.GetExprList())
            {
              SqlValue val = expr.Evaluate();
              if (val == null || val.GetValueType() == SqlValueType.NULL)
              {
                anyNull = false;
                break;
              }
            }
            if (anyNull)
            {
              string name = ((SqlGeneralColumn)crit.GetLeft()).GetColumnName();
              remove = StringHelper2.EqualsIgnoreCase(name, columnName);
            }
          }
        }
        if (remove)
        {
          // filter the column on the single value only
          return new SqlCriteria(new SqlGeneralColumn(columnName), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, value));
        }
      }
      return base.Visit(cond);
    }
  }
}
