/*
 * Handles a SQL DELETE against a Salesforce object. Execute tries the bulk path when usebulkapi is
 * set, or the DML path otherwise. If neither reports handling the statement, it gathers Id values
 * from the WHERE criteria and sends them through DeleteRowHandler. OnRecord gathers responses into
 * ResultRows, which are reported either as bulk results or as an affected-row count. Initialize is
 * called first because RequestParams, Connection and ParsedStatement are used throughout.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class RowDeleteCommand:SalesforceStatementProcessor,ICommand,IExecutionContext {
  public void Execute(CommandContext context) {
    Initialize(context);
    var isDeleteFromUpsert=false;
    var usedDmlOperation=false;
    var operationName="salesforceDeleteRow";
    RequestParams.SetValue("objectname",ResolveTableName(StripCustomSuffix,Connection,ParsedStatement.GetStatement().GetTableName()));
    var useBulkApi=StringUtil.GetBoolean(Connection.GetConnectionProperty("usebulkapi"),false);
    if (useBulkApi) {
      isDeleteFromUpsert=ExecuteBulkStatement(this);
    } else {
      usedDmlOperation=ExecuteDml(operationName,this);
    }
    if (!(isDeleteFromUpsert||usedDmlOperation)) {
      var idKey="id";
      // Every Id collected from the criteria is added under the key id#, after the plain id key is
      // passed to RequestParams.dr.
      RequestParams.dr(idKey);
      var ids=new ItemList<String>();
      CollectIdFilters(ids,ParsedStatement.GetStatement().GetTableName(),ParsedStatement.GetDelete().GetCriteria());
      // A delete whose criteria yield no Id is rejected before any request is sent.
      if (ids.Ih()<1) {
        throw new ApiException("delete","The ID of the record must be specified to delete it.");
      }
      using (var enumerator=ids.o()) {
        while (enumerator.MoveNext()) {
          RequestParams.SetValue(idKey+"#",enumerator.Current);
        }
      }
      RequestParams.SetValue("connectionobject",ConnectionObject);
      // Cleared so that only this delete request's responses are reported below.
      ResultRows.Clear();
      ((IRequestExecutor)context).Execute(new DeleteRowHandler(),RequestParams,this);
    }
    // Only DML results go to ProcessBulkResults; bulk-API and direct deletes both go through
    // WriteDeleteResult.
    if (usedDmlOperation) {
      ProcessBulkResults(ResultRows,operationName);
    } else {
      WriteDeleteResult(ResultRows);
    }
  }
  public String GetRequestPath() {
    String path=null;
    return path;
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    ResultRows.Add(row2);
  }
  private void WriteDeleteResult(IRecordList results) {
    if (results.n()>0) {
      var row=(IResponseRecord)results.M(0);
      if (StringUtil.GetBoolean(row.o("success"),false)) {
        ExecutionContext.AddColumn("@affectedrows","1");
        ExecutionContext.EndRow();
        ExecutionContext.AddColumn("id",row.o("id"));
        ExecutionContext.EndRow();
      } else {
        ExecutionContext.AddColumn("@affectedrows","0");
        ExecutionContext.EndRow();
      }
    }
  }
}
}
