/*
 * Wraps inner result sets and a data-access object to add behaviour on top of them.
 * StatementResultSet maps each column of a parsed statement to an ordinal in the inner result set,
 * or computes it locally from a formula; its setters must run before Initialize, and Initialize
 * must run before rows are read. BatchResultSet reads pages of rows from a page reader and splits
 * them into successive result sets at schema marker rows; Open must be called before Next or
 * NextResult. The forwarding wrappers pass calls to the inner set and fire the event sink on row
 * advances and output-value reads. RetryingDataAccess reruns an inner data-access call with sleeps
 * between attempts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Text;
using EvdeFen.Sql;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.Transactions;


namespace DevOpsConnector
{
  /// <summary>
  /// Presents the statement's column list over an inner result set, whose columns may be ordered or
  /// named differently. Each outer column is either read from an inner ordinal or evaluated locally
  /// from a formula against the current inner row.
  /// </summary>
  internal sealed class StatementResultSet : WrapperResultSetBase, IStatementAware, IStreamingReader
  {

    // Public

    public StatementResultSet(DataConnection adoNetConnection, EvdeFen.Sql.SqlStatement sqlStatement, EvdeFen.Sql.IResultSet innerRS) : base(adoNetConnection, innerRS)
    {
      statement = sqlStatement;

      // With no statement, table and columns stay null, so Initialize builds zero columns and
      // every column lookup is out of range.
      if (statement != null)
      {
        table = statement.GetTable();
        columns = statement.GetColumns();
      }

      useAliases = false;
      // Minus one means the cursor is before the first row; only successful moves change it.
      rowIndex = -1;
    }

    public void SetFormulaBuilder(FormulaBuilder funcWrapper)
    {
      formulaBuilder = funcWrapper;
    }

    public void SetColumnResolver(ColumnResolver2 schemaManager)
    {
      columnResolver = schemaManager;
    }

    public void SetRowState(ContextSettings provider)
    {
      rowState = provider;
    }
    
    public void SetUseAliases(bool fullColumnNames)
    {
      useAliases = fullColumnNames;
    }

    /// <summary>
    /// The order of the steps matters. rowState must exist before BuildColumnInfos, because
    /// building formulas and their result types reads it. BuildColumnInfos fills formulas, and
    /// BuildColumnMap reads formulas to decide which columns bypass the inner set. columnResolver
    /// must already be set whenever a column needs CreateColumnInfo, because it is used without a
    /// null check.
    /// </summary>
    public void Initialize()
    {
      if (rowState == null)
      {
        // A row state supplied through SetRowState is kept; otherwise one is built from the
        // connection, the statement and the inner metadata.
        rowState = new ContextSettings(connection, statement, _innerRS.GetMetadata());
      }

      rowState.Attach(this);

      if (formulaBuilder == null)
      {
        formulaBuilder = new FormulaBuilder();
      }

      BuildColumnInfos(columns);

      BuildColumnMap();
    }

    public int GetRowIndex()
    {
      return rowIndex;
    }

    /// <summary>
    /// rowState is cleared before every move attempt, even one that fails, so per-row state never
    /// outlives the row it was built for. rowIndex changes only when the inner set actually moves,
    /// and any inner failure is rethrown wrapped in DataAccessException.
    /// </summary>
    public override bool Previous()
    {
      bool res;
      if (closed)
      {
        res = false;
      }
      else
      {
        try
        {
          rowState.ClearRowState();

          if (_innerRS.Previous())
          {
            rowIndex--;
            res = true;
          }
          else
          {
            res = false;
          }
        }
        catch (Exception e)
        {
          throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
        }
      }
      return res;
    }
    
    public override bool Next()
    {
      bool res;
      if (closed)
      {
        res = false;
      }
      else
      {
        try
        {
          rowState.ClearRowState();

          if (_innerRS.Next())
          {
            rowIndex++;
            res = true;
          }
          else
          {
            res = false;
          }
        }
        catch (Exception e)
        {
          throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
        }
      }
      return res;
    }

    /// <summary>
    /// rowIndex takes the requested row exactly as given, so it stays in step with the inner set
    /// only when the inner Absolute uses the same numbering.
    /// </summary>
    public override bool Absolute(int row)
    {
      bool res;
      if (closed)
      {
        res = false;
      }
      else
      {
        try
        {
          rowState.ClearRowState();

          if (_innerRS.Absolute(row))
          {
            rowIndex = row;
            res = true;
          }
          else
          {
            res = false;
          }
        }
        catch (Exception e)
        {
          throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
        }
      }
      return res;
    }

    /// <summary>
    /// The closed flag makes repeated calls do nothing. rowState is cleared and dropped here, so it
    /// must be non-null, which holds once Initialize or SetRowState has run.
    /// </summary>
    public override void Close()
    {
      if (!closed)
      {
        table = null;
        columns = null;
        columnInfos = null;
        columnLookup = null;
        columnSlots = null;

        rowState.ClearRowState();
        rowState = null;

        rowIndex = -1;

        base.Close();
      }
    }

    /// <summary>
    /// Minus ninety-nine tells GetColumnValue to use the data type from this column's ColumnInfo,
    /// or the inner default when there is none.
    /// </summary>
    public override object GetValue(int column)
    {
      return GetColumnValue(column, -99, -1);
    }

    public override object GetValue(int column, int dataType)
    {
      return GetColumnValue(column, dataType, -1);
    }

    /// <summary>
    /// The outer column index is translated to an inner ordinal through columnSlots. The result is
    /// false for formula columns (ordinal -1), before Initialize has built the slots, and when the
    /// inner set cannot stream.
    /// </summary>
    public bool IsNullAt(int column, int dataType)
    {
      bool res = false;
      if (columnSlots != null && columnSlots[column].Ordinal > -1)
      {
        if (_innerRS is IStreamingReader)
        {
          if (((IStreamingReader)_innerRS).IsNullAt(columnSlots[column].Ordinal, dataType))
          {
            res = true;
          }
        }
      }

      return res;
    }
    /// <summary>
    /// The column number goes to the inner reader unchanged, so here it is an inner ordinal. The
    /// cast throws InvalidCastException when the inner set does not implement IStreamingReader.
    /// </summary>
    public bool ReadBytes(int column, out byte[] val, out int index, out int length, out System.Text.Encoding encoding)
    {
      return ((IStreamingReader)_innerRS).ReadBytes(column, out val, out index, out length, out encoding);
    }



    // Private

    private sealed class ColumnSlot
    {
      public readonly int Ordinal;
      public readonly string ColumnName;

      public ColumnSlot(int colIdx, string colName)
      {
        Ordinal = colIdx;
        ColumnName = colName;
      }
    }

    private EvdeFen.Sql.SqlStatement statement;
    private EvdeFen.Sql.SqlTable table;
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns;
    /// <summary>
    /// columnSlots, columnInfos and formulas are parallel arrays indexed by outer column position.
    /// </summary>
    private ColumnSlot[] columnSlots;
    private EvdeFen.Sql.IFormula[] formulas;
    private ContextSettings rowState;
    private FormulaBuilder formulaBuilder;
    private ColumnResolver2 columnResolver;
    private bool useAliases;
    private int rowIndex = -1;

    /// <summary>
    /// Builds metadata for each statement column and records a formula for each column computed
    /// locally. A formula column whose function reports IsServerSideFunction gets no entry in
    /// formulas, so its value is read from the inner set like a plain column. A constant column for
    /// which the builder returns null is handled the same way.
    /// </summary>
    private void BuildColumnInfos(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columnList)
    {
      int colCount = columnList == null ? 0 : columnList.Size();

      columnInfos = new EvdeFen.Sql.ColumnInfo[colCount];
      formulas = new EvdeFen.Sql.IFormula[colCount];
      
      for (int index = 0; index < colCount; index++)
      {
        EvdeFen.Sql.SqlColumn col = columnList.Get(index);
        
        EvdeFen.Sql.SqlTable colTable = col.GetTable();
        EvdeFen.Sql.ColumnInfo colInfo = null;
        string colTableName = colTable == null ? null : colTable.GetAlias();

        if (col is EvdeFen.Sql.SqlFormulaColumn)
        {
          EvdeFen.Sql.IFormula formula = formulaBuilder.Build(col);
          
          EvdeFen.Sql.IFunction function = null;
          if (formula is FunctionFormula)
          {
            function = ((FunctionFormula)formula).GetFunction(rowState);
          }

          // A formula without a function (function == null) is always evaluated locally.
          if (function == null || !function.IsServerSideFunction())
          {
            colInfo = CreateFormulaColumnInfo(index, colTableName, col, formula);
            formulas[index] = formula;
          }
        }
        else if (col is EvdeFen.Sql.SqlConstantColumn)
        {
          formulas[index] = formulaBuilder.Build(col);
          
          if (formulas[index] != null)
          {
            colInfo = CreateFormulaColumnInfo(index, colTableName, col, formulas[index]);
          }
        }

        // Covers plain columns and the formula or constant columns that fell through above.
        // colInfo can still end up null when CreateColumnInfo cannot resolve the column.
        if (colInfo == null)
        {
          colInfo = CreateColumnInfo(index, colTableName, col);
        }

        columnInfos[index] = colInfo;
      }
    }

    /// <summary>
    /// Columns with an inner ordinal are read from _innerRS, using the requested type or, for -99,
    /// the type from columnInfos. Other columns evaluate their formula against rowState and the
    /// inner row. For formula values, -99 or a type equal to the formula's result type returns the
    /// raw value; any other type goes through the client converter.
    /// </summary>
    private object GetColumnValue(int columnIndex, int desiredDataType, int desiredDbDataType)
    {
      object res;
      if (_innerRS == null)
      {
        res = null;
      }
      else
      {
        ColumnSlot tmp = columnSlots[columnIndex];
        int innerIdx = tmp.Ordinal;

        if (innerIdx > -1)
        {
          try
          {
            if (desiredDataType == -99)
            {
              EvdeFen.Sql.ColumnInfo colInfo = columnInfos[columnIndex];
              
              if (colInfo != null)
              {
                res = _innerRS.GetValue(innerIdx, colInfo.GetDataType());
              }
              else
              {
                res = _innerRS.GetValue(innerIdx);
              }
            }
            else
            {
              res = _innerRS.GetValue(innerIdx, desiredDataType);
            }
          }
          catch (Exception e)
          {
            throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
          }
        }
        else
        {
          EvdeFen.Sql.IFormula formula = formulas[columnIndex];
          object valueObj;

          try
          {
            valueObj = formula.Evaluate(rowState, _innerRS);
          }
          catch (Exception e)
          {
            if (logger != null)
            {
              logger.LogException(0, "", e);
            }
            throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
          }
          
          // No type requested, so the evaluated value is returned without asking the formula for
          // its result type.
          if (desiredDataType == -99)
          {
            res = valueObj;
            return res;
          }

          EvdeFen.Sql.ResultDataType resType;
          try
          {
            resType = formula.GetResultDataType(rowState);
          }
          catch (Exception e)
          {
            if (logger != null)
            {
              logger.LogException(0, "", e);
            }
            throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
          }

          // Example: a formula whose result type equals desiredDataType returns its value
          // unchanged, and any other requested type is converted below.
          if (desiredDataType == resType.DataType)
          {
            res = valueObj;
            return res;
          }


          try
          {
            EvdeFen.Sql.IValueConverter converter = rowState.GetClientConverter();
            res = converter.GetValueAsObject(valueObj, desiredDataType, desiredDbDataType, null);
            
          }
          catch (Exception e)
          {

            // For types that IsLenientConversion accepts, a failed conversion is logged and the
            // column reads as null instead of throwing.
            if (IsLenientConversion(desiredDataType))
            {
              if (logger != null)
              {
                logger.LogException(0, "", e);
              }

              res = null;
              return res;
            }
            
            // When reportConversionErrors is set, the failure is replaced by a message naming the
            // function and both type names. Otherwise the converter's exception is rethrown with
            // its stack intact.
            if (reportConversionErrors == true)
            {
              SqlTextBuilder errorMessage = new SqlTextBuilder();
              errorMessage.Append("Error obtaining value for column '" + formula.GetFunction(rowState).GetName() + "'. ");
              errorMessage.Append("Failed to convert  to datatype: '" + TypeNameMapper.GetTypeName(desiredDataType) + "'. The original datatype of the column is: '" + TypeNameMapper.GetTypeName(resType.DataType) + "'.");
              throw new DataAccessException("", errorMessage.ToString());
            }

            throw;
          }

        }

      }

      return res;
    }


    /// <summary>
    /// Builds a lower-case name-to-ordinal map from the inner metadata, then looks up each
    /// statement column in it. Lower-casing both sides makes the match case-insensitive. For join
    /// queries both keys carry a "tablealias." prefix, so identical column names from different
    /// tables stay apart.
    /// </summary>
    private void BuildColumnMap()
    {
      bool isJoinedQuery = statement != null && statement.IsJoinQuery();

      ObjectDictionary map = null;

      if (_innerRS != null)
      {
        try
        {
          EvdeFen.Sql.ColumnInfo[] info = _innerRS.GetMetadata();

          if (info != null && (info.Length > 0))
          {
            map = new ObjectDictionary();

            int innerIdx = 0;
            foreach (EvdeFen.Sql.ColumnInfo colInfo in info)
            {
              // The inner alias is preferred over the column name.
              string alias = colInfo.GetColumnAlias() == null ? colInfo.GetColumnName().ToLower() : colInfo.GetColumnAlias().ToLower();
              
              if (isJoinedQuery)
              {
                string tableName = colInfo.GetTableAlias();
                // An inner column without a table alias is credited to the statement's main table.
                // Example: column "Id" with no alias in a join on main table alias "W" becomes key
                // "w.id".
                if (StringUtil.IsNullOrEmpty(tableName))
                {
                  EvdeFen.Sql.SqlTable sqlTable;
                  
                  sqlTable = table;
                  tableName = sqlTable == null ? null : sqlTable.GetAlias();
                }
                if (!StringUtil.IsNullOrEmpty(tableName))
                {
                  alias = tableName.ToLower() + "." + alias;
                }

                // On duplicate keys the first inner ordinal wins, in both branches.
                if (!map.ContainsKey(alias))
                {
                  map.Put(alias,
                    innerIdx);
                }
              }
              else
              {
                if (!map.ContainsKey(alias))
                {
                  map.Put(alias, innerIdx);
                }
              }

              innerIdx++;
            }
          }
        }
        catch (Exception e)
        {
          throw new DataAccessException("WrapperResultSet", ErrorFormatter.GetMessage(e), e);
        }
      }

      EvdeFen.Sql.SqlTable defaultTable = table;

      int colCount = columns == null ? 0 : columns.Size();

      columnSlots = new ColumnSlot[colCount];

      for (int index = 0; index < colCount; index++)
      {
        EvdeFen.Sql.SqlColumn col = columns.Get(index);

        string colName = col.GetColumnName();

        // Locally computed columns never read the inner set, so they get ordinal -1 whatever the
        // map holds.
        if (formulas[index] != null)
        {
          columnSlots[index] = new ColumnSlot(-1, colName);
          continue;

        }

        object tmp = null;
        if (map != null)
        {
          if (col is EvdeFen.Sql.SqlGeneralColumn)
          {
            // useAliases chooses whether a plain column is matched by its select alias or by its
            // base column name.
            string alias = useAliases ? col.GetAlias() : col.GetColumnName();

            if (isJoinedQuery)
            {
              EvdeFen.Sql.SqlTable aTable = col.GetTable();
              if (aTable == null)
              {
                aTable = defaultTable;
              }
              if (aTable != null)
              {
                string tableAlias = aTable.GetAlias();
                if (!StringUtil.IsNullOrEmpty(tableAlias))
                {
                  alias = tableAlias.ToLower() + "." + alias;
                }
              }
            }

            if (alias != null)
            {
              tmp = map.Get(alias.ToLower());
            }
          }
          else if (col is EvdeFen.Sql.SqlFormulaColumn)
          {
            // Only formula columns without a formula entry reach here, that is server-side
            // functions. They are matched by alias, prefixed in joins with the main table's alias,
            // not with their own table's.
            string alias = col.GetAlias();
            if (isJoinedQuery)
            {
              if (defaultTable != null)
              {
                string tableAlias = defaultTable.GetAlias();
                if (!StringUtil.IsNullOrEmpty(tableAlias))
                {
                  alias = tableAlias.ToLower() + "." + alias;
                }
              }
            }

            tmp = map.Get(alias.ToLower());
          }
          else
          {
            // Other column kinds use their own table or the main table. When they have no alias,
            // the alias comes from columnResolver.
            EvdeFen.Sql.SqlTable aTable = col.GetTable();
            if (aTable == null)
            {
              aTable = defaultTable;
            }
            string alias = col.GetAlias();
            if (alias == null)
            {
              alias = columnResolver.ResolveColumn(aTable, col).GetColumnAlias();
            }

            if (isJoinedQuery)
            {
              string tableAlias = aTable.GetAlias();
              if (!StringUtil.IsNullOrEmpty(tableAlias))
              {
                alias = tableAlias.ToLower() + "." + alias;
              }
            }

            tmp = map.Get(alias.ToLower());
          }
        }

        // A column with no match in the inner metadata keeps ordinal -1.
        int idx = -1;
        if (tmp != null)
        {
          idx = (int)tmp;
        }

        columnSlots[index] = new ColumnSlot(idx, colName);
      }
    }
    
    /// <summary>
    /// Metadata for a local column comes from the formula's result type (type, size, precision,
    /// scale), with the select alias used as both name and alias.
    /// </summary>
    private EvdeFen.Sql.ColumnInfo CreateFormulaColumnInfo(int fieldIdx, string tableName, SqlColumn col, IFormula formula)
    {
      EvdeFen.Sql.ResultDataType rdt = formula.GetResultDataType(rowState);
      return new EvdeFen.Sql.MetaInfo(fieldIdx, "", "", null, null, col.GetAlias(), col.GetAlias(), rdt.DataType, 0, rdt.ColumnSize, rdt.Precision, rdt.Scale, false, false, false, true, true, false, false, null, null, null);
    }

    /// <summary>
    /// Resolves the column first without a table and then against the statement's main table.
    /// Returns null when neither lookup finds it, and BuildColumnInfos stores that null. Plain
    /// columns keep their column name; other kinds use their alias as the name.
    /// </summary>
    private EvdeFen.Sql.ColumnInfo CreateColumnInfo(int fieldIdx, string tableName, SqlColumn col)
    {
      EvdeFen.Sql.ColumnInfo innerColInfo = columnResolver.ResolveColumn(null, col);
      if (innerColInfo == null)
      {
        innerColInfo = columnResolver.ResolveColumn(table, col);
      }

      string colName = col is EvdeFen.Sql.SqlGeneralColumn ? col.GetColumnName() : col.GetAlias();
      string colAlias = col.GetAlias();

      // Names come from the resolved column only when the statement column has neither a name nor
      // an alias.
      if (colName == null && colAlias == null)
      {
        colName = innerColInfo.GetColumnName();
        colAlias = innerColInfo.GetColumnAlias();
      }

      if (innerColInfo != null)
      {

        EvdeFen.Sql.ColumnInfo colInfo;
        // For join queries the column is always reported as nullable and never as key or
        // auto-increment. Single-table queries copy these flags from the resolved column.
        if (statement.IsJoinQuery())
        {
          colInfo = new EvdeFen.Sql.MetaInfo(fieldIdx, innerColInfo.GetCatalogName(), innerColInfo.GetSchemaName(), innerColInfo.GetTableName(), tableName, colName, colAlias, innerColInfo.GetDataType(), innerColInfo.GetBinaryDataType(), innerColInfo.GetColumnSize(), innerColInfo.GetPrecision(), innerColInfo.GetScale(), innerColInfo.GetIsDbGenerated(), innerColInfo.GetIsOwnedByDB(), innerColInfo.GetIsHidden(), true, innerColInfo.GetIsReadonly(), false, false, innerColInfo.GetDescription(), innerColInfo.GetReference(), EvdeFen.Sql.InfoUtilities.CloneExtraInfo(innerColInfo));
        }
        else
        {
          colInfo = new EvdeFen.Sql.MetaInfo(fieldIdx, innerColInfo.GetCatalogName(), innerColInfo.GetSchemaName(), innerColInfo.GetTableName(), tableName, colName, colAlias, innerColInfo.GetDataType(), innerColInfo.GetBinaryDataType(), innerColInfo.GetColumnSize(), innerColInfo.GetPrecision(), innerColInfo.GetScale(), innerColInfo.GetIsDbGenerated(), innerColInfo.GetIsOwnedByDB(), innerColInfo.GetIsHidden(), innerColInfo.GetIsNullable(), innerColInfo.GetIsReadonly(), innerColInfo.GetIsKey(), innerColInfo.GetIsAutoIncrement(), innerColInfo.GetDescription(), innerColInfo.GetReference(), EvdeFen.Sql.InfoUtilities.CloneExtraInfo(innerColInfo));
        }
        return colInfo;

      }
      else
      {
        return null;
      }
    }
  }



  /// <summary>
  /// Passes every call to the inner set except metadata, which is the supplied ColumnInfo array.
  /// </summary>
  internal sealed class ColumnOverrideResultSet : WrapperResultSetBase
  {

    // Public

    public ColumnOverrideResultSet(DataConnection adoNetConnection, EvdeFen.Sql.IResultSet innerRS, EvdeFen.Sql.ColumnInfo[] columnInfo) : base(adoNetConnection, innerRS)
    {
      columnInfos = columnInfo;
    }
	}

  // A wrapper class for multiple result sets
  internal sealed class BatchResultSet : WrapperResultSetBase, EvdeFen.Sql.IMultipleResultSet
  {

    // Public

    public BatchResultSet(DataConnection adoNetConnection, IPageReader services, EvdeFen.Sql.SqlParser sql) : base(adoNetConnection, null)
    {
      // The inner result set stays null until Open builds the first one.
      source = services;
      parser = sql;
    }

    /// <summary>
    /// Reads the first page and the target table before CreateResultSet, because CreateResultSet
    /// reads rows from the page and passes the table to the builder.
    /// </summary>
    public void Open()
    {
      AdvancePage();
      table = GetTable(parser);
      _innerRS = CreateResultSet();

      if (_innerRS != null)
      {
        columnInfos = _innerRS.GetMetadata();
      }
    }

    /// <summary>
    /// Drops the current result set, then builds the next one from the rows left in the current
    /// page. A new page is read only once the current page is used up. Returns false once the
    /// source has no more pages.
    /// </summary>
    public bool NextResult()
    {
      bool res;

      if (_innerRS != null)
      {
        _innerRS.Close();
        _innerRS = null;
        columnInfos = null;
      }

      AdvancePage();

      // AdvancePage sets page to null only when the current page is used up and the source has no
      // more pages.
      if (page == null)
      {
        res = false;
        return res;
      }


      _innerRS = CreateResultSet();
      columnInfos = _innerRS.GetMetadata();

      res = true;
      return res;

    }

    /// <summary>
    /// True only when the current inner set implements ISPResultSet; false before Open and after
    /// the last result.
    /// </summary>
    public bool IsSPResult()
    {
      bool res;
      if (_innerRS != null && _innerRS is EvdeFen.Sql.ISPResultSet)
      {
        res = true;
      }
      else
      {
        res = false;
      }

      return res;
    }


    public override bool Previous()
    {
      bool res;
      res = base.Previous();
      return res;
    }

    /// <summary>
    /// When the current inner set runs out, further pages are read. A page of data rows continues
    /// the same result, reusing columnGroup and table. A page whose first row is a schema row
    /// belongs to the next result, so Next returns false and leaves that page for NextResult.
    /// </summary>
    public override bool Next()
    {
      bool res;

      if (_innerRS == null)
      {
        res = false;

        return res;
      }

      if (_innerRS.Next())
      {
        res = true;
        return res;
      }
      else
      {
        // The loop runs only while the current page is used up and the source has more. A page
        // with no rows is skipped and the next one is read.
        while (pageIndex >= page.GetCount() && source.HasMore())
        {
          ItemList<DataRow2> rr = source.ReadPage();

          if (rr.GetCount() > 0)
          {
            SetPage(rr);

            if (rr.ItemAt(0).GetField("@isschema") != null)
            {
              res = false;
              return res;
            }

            // Rows read here share the columns and table of the result that CreateResultSet built
            // last.
            _innerRS = new ResultSetBuilder(connection, null).Build(columnGroup, ReadDataRows(), table);

            if (_innerRS.Next())
            {
              res = true;
              return res;
            }
          }
        }

        // Once no rows remain, the inner set is closed and dropped, and later calls to Next return
        // false at once.
        if (_innerRS != null)
        {
          _innerRS.Close();
          _innerRS = null;
        }

        res = false;
      }

      return res;
    }

    public override bool Absolute(int row)
    {
      bool res;
      res = base.Absolute(row);

      return res;
    }

    public override void Close()
    {
      base.Close();
    }

    // Private

    private IPageReader source;
    /// <summary>
    /// page is the current block of rows and pageIndex the cursor into it. Both are shared by
    /// AdvancePage, SetPage, ReadSchemaRows and ReadDataRows.
    /// </summary>
    private ItemList<DataRow2> page;
    private int pageIndex = -1;
    private EvdeFen.Sql.SqlParser parser;
    private ColumnGroup columnGroup;
    private EvdeFen.Sql.SqlTable table;

    /// <summary>
    /// Three cases: no page yet reads the first one; a page used up is replaced by the next page,
    /// or by null when the source has none left; a page with unread rows is kept. Example: 5 rows,
    /// pageIndex 5, HasMore false gives page null.
    /// </summary>
    private void AdvancePage()
    {
      if (page == null)
      {
        page = source.ReadPage();
        pageIndex = 0;
      }
      else
      {
        if (pageIndex >= page.GetCount())
        {
          if (!source.HasMore())
          {
            page = null;
          }
          else
          {
            page = source.ReadPage();
            pageIndex = 0;
          }
        }
      }
    }

    /// <summary>
    /// Consumes the schema rows at the cursor and then the data rows after them. Despite the names,
    /// selectResults holds the schema rows and metadataResults the data rows.
    /// </summary>
    private EvdeFen.Sql.IResultSet CreateResultSet()
    {
      ItemList<DataRow2> selectResults = ReadSchemaRows();
      ItemList<DataRow2> metadataResults = ReadDataRows();

      ResultSetBuilder bufferedDataSource = new ResultSetBuilder(connection, null);

      EvdeFen.Sql.IResultSet res;
      // Without schema rows the column layout comes from the source. A schema-only group becomes a
      // ConstantResultSet over the rows, with its row count set to -1.
      if (selectResults == null)
      {
        columnGroup = source.GetColumnGroup();

        if (columnGroup.IsSchemaOnly())
        {
          ConstantResultSet columnInfoRS;
          columnInfoRS = new ConstantResultSet(connection, null, metadataResults);
          columnInfoRS.SetRowCount(-1);

          res = columnInfoRS;
        }
        else
        {
          res = bufferedDataSource.Build(columnGroup, metadataResults, table);
        }
      }
      else 
      {
        // Schema rows at the start of the result describe its columns, so the column group is
        // built from them and the table name.
        EvdeFen.Sql.ColumnInfo[] colInfo;
        colInfo = ColumnInfoFactory.Create(connection, table.GetName(), selectResults);
          
        columnGroup = new ColumnGroup(colInfo);
          
        res = bufferedDataSource.BuildFromStatement(parser, columnGroup, metadataResults, table);
      }

      return res;
    }

    /// <summary>
    /// Any error while closing the old inner set is ignored, and the reference is cleared either
    /// way.
    /// </summary>
    private void SetPage(ItemList<DataRow2> results)
    {
      page = results;
      pageIndex = 0;

      if (_innerRS != null)
      {
        try
        {
          _innerRS.Close();
        }
        catch (Exception)
        {
        }
        finally
        {
          _innerRS = null;
        }
      }
    }

    private ItemList<DataRow2> ReadSchemaRows()
    {
      ItemList<DataRow2> results = null;

      while (pageIndex < page.GetCount())
      {
        DataRow2 aResult = page.ItemAt(pageIndex);
        
        if (aResult.GetField("@isschema") != null)
        {
          if (results == null)
          {
            results = new ItemList<DataRow2>();
          }

          if (aResult.GetField("@start") != null && results.GetCount() > 0)
          {
            break;
          }
          else
          {
            results.Add(aResult);
          }
        }
        else
        {
          break;
        }

        pageIndex++;
      }

      return results;
    }

    /// <summary>
    /// Collects rows up to the next schema row or the end of the page. The result is never null and
    /// may be empty.
    /// </summary>
    private ItemList<DataRow2> ReadDataRows()
    {
      ItemList<DataRow2> results = new ItemList<DataRow2>();

      while (pageIndex < page.GetCount())
      {
        DataRow2 aResult = page.ItemAt(pageIndex);

        if (aResult.GetField("@isschema") != null)
        {
          break;
        }
        else
        {
          results.Add(aResult);
        }

        pageIndex++;
      }

      return results;
    }

    /// <summary>
    /// Uses the table of a callable or exec statement when present. Otherwise the table is parsed
    /// from the original SQL text, and a failed parse yields a table named "DUMMY". The parsed
    /// table is copied with only catalog, schema and name.
    /// </summary>
    private static EvdeFen.Sql.SqlTable GetTable(EvdeFen.Sql.SqlParser parsedSql)
    {
      EvdeFen.Sql.SqlTable table;
      if (parsedSql.GetCallable() != null)
      {
        table = parsedSql.GetCallable().GetTable();
      }
      else if (parsedSql.GetExec() != null)
      {
        table = parsedSql.GetExec().GetTable();
      }
      else
      {
        EvdeFen.Sql.SqlTable tmpTable;
        try
        {
          tmpTable = ReservedNames.ParseTable(new EvdeFen.Sql.SqlTokenizer(parsedSql.GetOriginal()), EvdeFen.Sql.Dialect.Default);
        }
        catch (System.Exception)
        {
          return new EvdeFen.Sql.SqlTable("DUMMY");
        }
        
        table = new EvdeFen.Sql.SqlTable(tmpTable.GetCatalog(), tmpTable.GetSchema(), tmpTable.GetName());
      }

      return table;
    }
  }

  /// <summary>
  /// Passes everything to the inner result set and fires the event sink once for each row that Next
  /// moves onto.
  /// </summary>
  internal class ForwardingResultSet : EvdeFen.Sql.ResultSetBase, IStreamingReader
  {

    // Public

    protected internal ForwardingResultSet(DataConnection adoNetConnection, EvdeFen.Sql.IResultSet innerRS, LicenseInfo eventManager) : base(innerRS)
    {
      context = adoNetConnection;
      eventSink = eventManager;
    }

    public override bool Next()
    {
      bool res;
      if (base.Next())
      {
        if (eventSink != null)
        {
          // Fires only when the move succeeds, so reaching the end fires nothing.
          eventSink.Fire(context, 3, 1);
        }
        res = true;
      }
      else
      {
        res = false;
      }

      return res;
    }

    /// <summary>
    /// The base closes the inner set first; the references are dropped after.
    /// </summary>
    public override void Close()
    {
      base.Close();
      context = null;
      eventSink = null;
    }

    /// <summary>
    /// Without an IStreamingReader inner set every column reports not-null.
    /// </summary>
    public bool IsNullAt(int column, int dataType)
    {
      bool res;
      if (_innerRS is IStreamingReader)
      {
        res = ((IStreamingReader)_innerRS).IsNullAt(column, dataType);
      }
      else
      {
        res = false;
      }

      return res;
    }
    /// <summary>
    /// The cast throws InvalidCastException when the inner set does not implement IStreamingReader.
    /// </summary>
    public bool ReadBytes(int column, out byte[] val, out int index, out int length, out System.Text.Encoding encoding)
    {
      return ((IStreamingReader)_innerRS).ReadBytes(column, out val, out index, out length, out encoding);
    }

    // Private
    protected internal DataConnection context;
    protected internal LicenseInfo eventSink;
  }



  internal sealed class StoredProcResultSet : ForwardingResultSet, EvdeFen.Sql.ISPResultSet
  {

    // Public

    protected internal StoredProcResultSet(DataConnection adoNetConnection, EvdeFen.Sql.IResultSet innerRS, LicenseInfo eventManager) : base(adoNetConnection, innerRS, eventManager)
    {

    }
    /// <summary>
    /// When the inner set has no stored-procedure results, this returns an empty array rather than
    /// null.
    /// </summary>
    public EvdeFen.Sql.SpParameterInfo[] GetOutputParameters()
    {
      EvdeFen.Sql.SpParameterInfo[] res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetOutputParameters();
      }
      else
      {
        res = new EvdeFen.Sql.SpParameterInfo[0];
      }

      return res;
    }

    /// <summary>
    /// The event fires only when the inner set can supply output values, and it fires before the
    /// value is read.
    /// </summary>
    public object GetOutputValue(string name, int dataType)
    {
      object res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        if (eventSink != null)
        {
          eventSink.Fire(context, 3, 1);
        }
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetOutputValue(name, dataType);
      }
      else
      {
        res = null;
      }

      return res;
    }

    public object GetReturnValue(int dataType)
    {
      object res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        if (eventSink != null)
        {
          eventSink.Fire(context, 3, 1);
        }
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetReturnValue(dataType);
      }
      else
      {
        res = null;
      }

      return res;
    }
	}

  // Result set wrapper with base support for multiple results
  internal sealed class MultipleResultSetWrapper : ForwardingResultSet, EvdeFen.Sql.IMultipleResultSet
  {

    // Public

    protected internal MultipleResultSetWrapper(DataConnection adoNetConnection, EvdeFen.Sql.IResultSet innerRS, LicenseInfo eventManager) : base(adoNetConnection, innerRS, eventManager)
    {

    }

    /// <summary>
    /// NextResult and IsSPResult are forwarded to the inner set; when it does not support multiple
    /// results, both return false.
    /// </summary>
    public bool NextResult()
    {
      bool res;
      if (_innerRS is EvdeFen.Sql.IMultipleResultSet)
      {
        res = ((EvdeFen.Sql.IMultipleResultSet)_innerRS).NextResult();
      }
      else
      {
        res = false;
      }

      return res;
    }
    public bool IsSPResult()
    {
      bool res;
      if (_innerRS is EvdeFen.Sql.IMultipleResultSet)
      {
        res = ((EvdeFen.Sql.IMultipleResultSet)_innerRS).IsSPResult();
      }
      else
      {
        res = false;
      }

      return res;
    }
  }

  // Result set wrapper over multiple result sets with out parameter event trigger
  internal sealed class MultipleStoredProcResultSet : ForwardingResultSet, EvdeFen.Sql.IMultipleResultSet, EvdeFen.Sql.ISPResultSet
  {

    // Public

    protected internal MultipleStoredProcResultSet(DataConnection adoNetConnection, EvdeFen.Sql.IResultSet innerRS, LicenseInfo eventManager) : base(adoNetConnection, innerRS, eventManager)
    {

    }
    /// <summary>
    /// Moves to the next result and fires the event sink only when the new result is a
    /// stored-procedure result.
    /// </summary>
    public bool NextResult()
    {
      bool res;
      if (_innerRS is EvdeFen.Sql.IMultipleResultSet)
      {
        if (((EvdeFen.Sql.IMultipleResultSet)_innerRS).NextResult())
        {
          if (((EvdeFen.Sql.IMultipleResultSet)_innerRS).IsSPResult())
          {
            if (eventSink != null)
            {
              eventSink.Fire(context, 3, 1);
            }
          }

          res = true;
          return res;
        }
      }

      res = false;

      return res;
    }

    public bool IsSPResult()
    {
      bool res;
      if (_innerRS is EvdeFen.Sql.IMultipleResultSet)
      {
        res = ((EvdeFen.Sql.IMultipleResultSet)_innerRS).IsSPResult();
      }
      else
      {
        res = false;
      }

      return res;
    }

    public EvdeFen.Sql.SpParameterInfo[] GetOutputParameters()
    {
      EvdeFen.Sql.SpParameterInfo[] res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetOutputParameters();
      }
      else
      {
        res = new EvdeFen.Sql.SpParameterInfo[0];
      }

      return res;
    }

    public object GetOutputValue(string name, int dataType)
    {
      object res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        if (eventSink != null)
        {
          eventSink.Fire(context, 3, 1);
        }
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetOutputValue(name, dataType);
      }
      else
      {
        res = null;
      }

      return res;
    }

    public object GetReturnValue(int dataType)
    {
      object res;
      if (_innerRS is EvdeFen.Sql.ISPResultSet)
      {
        if (eventSink != null)
        {
          eventSink.Fire(context, 3, 1);
        }
        res = ((EvdeFen.Sql.ISPResultSet)_innerRS).GetReturnValue(dataType);
      }
      else
      {
        res = null;
      }

      return res;
    }
  }



  /// <summary>
  /// Runs calls of an inner DataAccessBase in a retry loop. Delays and the attempt limit come from
  /// the connection, then shared options, then built-in defaults.
  /// </summary>
  internal class RetryingDataAccess : global::DataAccessBase
  {

    // Public

    public RetryingDataAccess(EvdeFen.Sql.IDataConnection conn, global::DataAccessBase service)
    {
      connection = conn;

      inner = service;

      this.errors = new ItemList<EmptyIteratorException>();

      retryAttempt = 0;

      // Both limits are read once here and never re-read from the properties afterwards; a success
      // resets the delay with a fresh read.
      retryWaitTime = RetryingDataAccess.GetRetryWaitTime(conn);

      maxRetries = RetryingDataAccess.GetMaxRetries(conn);

      connectionErrors = 0;
    }

    /// <summary>
    /// An EmptyIteratorException, thrown directly or found in a DataAccessException's inner chain,
    /// causes a sleep and a retry. A cause of type ConnectionAttributeType counts as a connection
    /// error and retries at once without sleeping. On success the counters, the delay and the error
    /// list are reset. When retries run out, it returns without throwing and GetErrors keeps the
    /// recorded exceptions.
    /// </summary>
    public void ExecuteWithRetry()
    {
      bool success = false;

      while (!RetriesExhausted())
      {
        EmptyIteratorException retry = null;

        try
        {
          inner.ExecuteWithRetry();

          success = true;

          retryAttempt = 0;

          retryWaitTime = RetryingDataAccess.GetRetryWaitTime(connection);

          connectionErrors = 0;

          break;
        }
        catch (EmptyIteratorException ex)
        {
          retry = ex;
        }
        catch (DataAccessException ex)
        {
          Exception tmp = StringUtil.FindCause(ex, typeof(ConnectionAttributeType));
          if (tmp != null)
          {
            // For recoverable errors, the resilient layer in the connection's data-access chain is
            // reset and flagged to reconnect before the next attempt.
            if (tmp is RecoverableError)
            {
              ResilientDataAccess tb = FindResilientDataAccess(connection);
              if (tb != null)
              {
                tb.Reset();
                tb.SetFlag(ConnectionFlag.Reconnect);
              }
            }

            connectionErrors++;

            // The second connection error rethrows the original DataAccessException.
            if (connectionErrors >= 2)
            {
              throw;
            }
          }
          else
          {
            retry = FindRetryException(ex);

            if (retry == null)
            {
              throw;
            }
          }
        }

        if (retry != null)
        {
          // A positive delay from the exception replaces the current wait, and it stays in place
          // for later retries. A delay of zero keeps the current wait. Example with default
          // settings and negative delays: sleeps of 2000, 4000, 8000 and 16000 ms, then the loop
          // stops after the fourth attempt.
          if (retry.GetRetryDelay() > 0)
          {
            retryWaitTime = retry.GetRetryDelay();
          }

          System.Threading.Thread.Sleep(retryWaitTime);

          RecordRetry(retry);
        }
      }

      if (success)
      {
        this.errors.Clear();
      }
    }

    /// <summary>
    /// Calls the inner ExecuteWithRetry once, with none of this class's retry handling.
    /// </summary>
    public void ExecuteUnderlying()
    {
      inner.ExecuteWithRetry();
    }

    /// <summary>
    /// Works like ExecuteWithRetry but returns the query rows, or null when retries run out. After
    /// a connection error, and after each retry sleep, the inner execute runs again before the next
    /// query attempt.
    /// </summary>
    public ItemList<DataRow2> QueryWithRetry()
    {
      bool success = false;

      ItemList<DataRow2> res = null;

      while (!RetriesExhausted())
      {
        EmptyIteratorException retry = null;

        try
        {
          res = inner.QueryWithRetry();

          success = true;

          retryAttempt = 0;

          connectionErrors = 0;

          retryWaitTime = RetryingDataAccess.GetRetryWaitTime(connection);

          break;
        }
        catch (EmptyIteratorException ex)
        {
          retry = ex;
        }
        catch (DataAccessException ex)
        {
          Exception tmp = StringUtil.FindCause(ex, typeof(ConnectionAttributeType));
          if (tmp != null)
          {
            if (tmp is RecoverableError)
            {
              ResilientDataAccess tb = FindResilientDataAccess(connection);

              if (tb != null)
              {
                tb.Reset();
                tb.SetFlag(ConnectionFlag.Reconnect);
              }

            }

            // This call sits outside the try block, so any exception it throws leaves the loop at
            // once.
            ExecuteUnderlying();

            connectionErrors++;

            if (connectionErrors >= 2)
            {
              throw;
            }
          }
          else
          {
            retry = FindRetryException(ex);

            if (retry == null)
            {
              throw;
            }
          }
        }

        if (retry != null)
        {
          if (retry.GetRetryDelay() > 0)
          {
            retryWaitTime = retry.GetRetryDelay();
          }

          System.Threading.Thread.Sleep(retryWaitTime);

          RecordRetry(retry);

          ExecuteUnderlying();
        }
      }

      if (success)
      {
        this.errors.Clear();
      }

      return res;
    }

    public ItemList<EmptyIteratorException> GetErrors()
    {
      return this.errors;
    }



    // Private

    private IDataConnection connection;
    private int retryWaitTime;    // Retry delay
    private int retryAttempt;      // Current retry attempt
    private int maxRetries;    // Max retry attempts, this value indicates how many times a retry will be done when DataAccess 
                        // fails somehow
    private int connectionErrors;
    private global::DataAccessBase inner;
    private ItemList<EmptyIteratorException> errors; // list of exceptions

    /// <summary>
    /// The loop stops after two connection errors or once the retry count reaches maxRetries.
    /// </summary>
    private bool RetriesExhausted()
    {
      bool res;
      if (connectionErrors >= 2)
      {
        res = true;
        return res;
      }

      if (retryAttempt >= maxRetries)
      {
        res = true;
        return res;
      }

      res = false;
      return res;
    }
    /// <summary>
    /// A negative delay on the exception doubles the wait for the next retry. Every retry is added
    /// to errors and, on a DevOpsConnection, logged with its attempt number.
    /// </summary>
    private void RecordRetry(EmptyIteratorException thisRetry)
    {
      ++retryAttempt;

      bool negative = thisRetry.GetRetryDelay() < 0;

      if (negative)
      {
        retryWaitTime = retryWaitTime * 2;
      }


      this.errors.Add(thisRetry);

      if (connection is DevOpsConnection)
      {
        DevOpsConnection tb = (DevOpsConnection)connection;
        tb.LogMessage(MessageFormatter2.Format("Retrying the request attempt number [{0}] after finding error: {1}", new object[] { retryAttempt, StringUtil.DescribeException(thisRetry) }), 2, "INFO", "Connec");
      }
    }

    /// <summary>
    /// Only inner exceptions are searched, never e itself; the nearest EmptyIteratorException in
    /// the chain is returned.
    /// </summary>
    private EmptyIteratorException FindRetryException(DataAccessException e)
    {
      Exception innerEx;
      EmptyIteratorException vEx;

      innerEx = e.InnerException;
      while (innerEx != null)
      {
        if (innerEx is EmptyIteratorException)
        {
          vEx = (EmptyIteratorException)innerEx;
          return vEx;
        }
        else
        {
          innerEx = innerEx.InnerException;
        }
      }

      vEx = null;
      return vEx;
    }

    /// <summary>
    /// Walks the connection's data-access chain through GetNext and returns the first
    /// ResilientDataAccess. Any other connection type gives null.
    /// </summary>
    private ResilientDataAccess FindResilientDataAccess(IDataConnection tb)
    {
      DevOpsConnection conn;
      EvdeFen.Sql.IDataAccess da;
      ResilientDataAccess result;

      if (tb is DevOpsConnection)
      {
        conn = (DevOpsConnection)tb;

        da = conn.GetDataAccess();

        while (da != null)
        {
          if (da is ResilientDataAccess)
          {
            result = (ResilientDataAccess)da;
            return result;
          }

          da = da.GetNext();
        }

        result = null;
      }
      else
      {
        result = null;
      }

      return result;
    }


    /// <summary>
    /// Order of precedence: the "RetryWaitTime" connection property when it is zero or more, then
    /// the shared option when it is zero or more, else 2000. The value is passed to Thread.Sleep,
    /// so it is in milliseconds. A failed property read counts as -1.
    /// </summary>
    public static int GetRetryWaitTime(IDataConnection conn)
    {
      int res;
      int tmp = 0;
      try
      {
        tmp = StringUtil.ToInt(conn.GetConnectionProperty("RetryWaitTime"), -1);
      }
      catch (DataAccessException)
      {
        tmp = -1;
      }

      if (tmp > -1)
      {
        res = tmp;
        return res;
      }

      if (AzureDevOpsSettings.sharedOptions.GetConfigAsInteger(EvdeFen.Sql.DbOptions.RetryWaitTime) > -1)
      {
        res = AzureDevOpsSettings.sharedOptions.GetConfigAsInteger(EvdeFen.Sql.DbOptions.RetryWaitTime);
      }
      else
      {
        res = 2000;
      }

      return res;
    }

    /// <summary>
    /// Order of precedence: the "MaximumRequestRetries" property, then the shared option, else 4.
    /// The result is raised to at least 1, so a property of "0" still allows one attempt.
    /// </summary>
    public static int GetMaxRetries(IDataConnection conn)
    {

      int res;
      int tmp = 0;
      try
      {
        tmp = StringUtil.ToInt(conn.GetConnectionProperty("MaximumRequestRetries"), -1);
      }
      catch (DataAccessException)
      {
        tmp = -1;
      }

      if (tmp > -1)
      {
        res = tmp;
      }
      else
      {
        if (AzureDevOpsSettings.sharedOptions.GetConfigAsInteger(EvdeFen.Sql.DbOptions.MaximumRequestRetries) > -1)
        {
          res = AzureDevOpsSettings.sharedOptions.GetConfigAsInteger(EvdeFen.Sql.DbOptions.MaximumRequestRetries);
        }
        else
        {
          res = 4;
        }
      }

      if (res <= 0)
      {
        res = 1;
      }

      return res;
    }

  }
}
