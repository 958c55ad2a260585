/*
 * Updates one Salesforce record from a parsed UPDATE statement. The bulk API is tried when the
 * usebulkapi connection property is true, and the DML path otherwise. If neither reports that it
 * handled the statement, the columns are built into RequestParams and sent with UpdateOperation
 * for the id taken from the WHERE criteria. OnRecord gathers every response into ResultRows.
 * Results of the DML path go to ProcessBulkResults; all other outcomes go to ReportResult.
 */
using System;

using EvdeFen.Sql;

using SalesforceConnector;
namespace SalesforceConnector
{
  internal class UpdateRowOperation : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    public void Execute(CommandContext context)
    {
      this.Initialize(context);
      // The target object name is resolved from the statement's table name before either execution
      // path runs.
      RequestParams.SetValue("objectname", SalesforceStatementProcessor.ResolveTableName(StripCustomSuffix, Connection, ParsedStatement.GetStatement().GetTableName()));
      bool bulkHandled = false;
      bool dmlHandled = false;
      string operationName = "salesforceUpdateRow";
      // usebulkapi counts as false when the property is missing.
      bool useBulkApi = StringUtil.GetBoolean(Connection.GetConnectionProperty("usebulkapi"), false);
      if (useBulkApi)
      {
        bulkHandled = this.ExecuteBulkStatement(this);
      }
      else
      {
        dmlHandled = this.ExecuteDml(operationName, this);
      }
      string tableName = ParsedStatement.GetStatement().GetTableName();
      // The column-by-column update runs only when neither the bulk path nor the DML path handled
      // the statement.
      if (!bulkHandled && !dmlHandled)
      {
        DataRow2 queryParams = context.CreateRow();
        SessionConfigurator.ApplyConnectionProperties(context, queryParams);
        queryParams.SetValue("query:table", tableName);
        queryParams.SetValue("connectionobject", Connection.GetConnectionProperty("connectionobject"));
        // Both column lists are lowercased, because they are compared with lowercased column names
        // below.
        string nullColumns = this.BulkStatement.M(ParsedStatement.GetStatement()).ToLower();
        string emptyColumns = this.BulkStatement.c(ParsedStatement.GetStatement()).ToLower();
        ObjectList<string> nullColumnList = StringUtil.Af(StringHelper.M(nullColumns, ","));
        ObjectList<string> emptyColumnList = StringUtil.Af(StringHelper.M(emptyColumns, ","));
        EvdeFen.Sql.ColumnInfo[] columns = GetColumnInfos(tableName);
        NameDictionary<string, string> values = GetColumnValues(ParsedStatement.GetStatement());
        ItemList<string> ids = new ItemList<string>();
        CollectIdFilters(ids, tableName, (EvdeFen.Sql.SqlExpression)ParsedStatement.GetStatement().GetCriteria());
        foreach (EvdeFen.Sql.ColumnInfo column in columns)
        {
          // Pseudo columns and read-only columns are never sent.
          if (StringUtil.GetBoolean(column.GetExtraInfo("IsPseudoColumn"), false) || column.GetIsReadonly())
          {
            continue;
          }
          string columnName = column.GetColumnName().ToLower();
          string fieldName = SalesforceStatementProcessor.ResolveFieldName(StripCustomSuffix, column, columnName);
          EvdeFen.Sql.ColumnInfo definition = ConnectionStringParser2.V(ExecutionContext, ExecutionContext.GetInput("table")).W(columnName);
          // A non-nullable column whose definition has data type 3 is skipped when the statement
          // gives it no value, so no empty value is sent for it.
          if (!definition.GetIsNullable() && definition.GetDataType() == 3 && StringUtil.IsNullOrEmpty(values.U(columnName)))
          {
            continue;
          }
          // Columns listed for null are cleared with an empty value plus a null:<field> flag.
          // Columns listed as empty get the same treatment only when their data type is 6.
          if (nullColumnList.IndexOf(columnName) != -1 || (emptyColumnList.IndexOf(columnName) != -1 && column.GetDataType() == 6))
          {
            RequestParams.SetValue("new:" + fieldName, "");
            RequestParams.SetValue("null:" + fieldName, "true");
          }
          else if (values.U(columnName) != null)
          {
            string value = SalesforceStatementProcessor.FormatTimeValue(column, values.U(columnName), null);
            RequestParams.SetValue("new:" + fieldName, value);
          }
        }
        this.StoreInsertedKeys();
        this.StorePolymorphicFields();
        // The record id comes from the id filters collected from the statement's criteria.
        RequestParams.SetValue("id", ids.Bh(0));
        RequestParams.SetValue("connectionobject", ConnectionObject);
        ((IRequestExecutor)context).Execute(new UpdateOperation(), RequestParams, this);
      }
      // Only the DML path reports through ProcessBulkResults; the bulk path and the
      // UpdateOperation path both report through ReportResult.
      if (dmlHandled)
      {
        this.ProcessBulkResults(ResultRows, operationName);
      }
      else
      {
        ReportResult(ResultRows);
      }
    }
    public string GetLabel()
    {
      return null;
    }

    public void OnRecord(DataRow2 row)
    {
      IResponseRecord record = ((IResponseWrapper)row).L();
      ResultRows.Add(record);
    }
    private void ReportResult(IRecordList results)
    {
      if (results.n() > 0)
      {
        IResponseRecord record = (IResponseRecord)results.M(0);
        if (StringUtil.GetBoolean(record.o("success"), false))
        {
          ExecutionContext.AddColumn("@affectedrows", "1");
          ExecutionContext.EndRow();
          ExecutionContext.AddColumn("id", record.o("id"));
          ExecutionContext.EndRow();
        }
        else
        {
          ExecutionContext.AddColumn("@affectedrows", "0");
          ExecutionContext.EndRow();
        }
      }
    }
  }
}
