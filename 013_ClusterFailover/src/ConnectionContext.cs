using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The connection as the data-access chain and the cluster see it: its properties and options,
  /// its data access, logger and services, and the status it is told of.
  /// </summary>
  internal interface ConnectionContext : IDataConnection {
    IDataAccess GetDataAccess();
    IDataAccess GetRawDataAccess();
    ConnectionOptions GetOptions();
    DataAccessOptions2 GetAccessOptions(bool flag);
    CommandOptions GetCommandOptions();
    object GetOptionValue(DbOptions option);
    bool GetBoolOption(string name, bool defaultValue);
    int GetIntOption(string name, int defaultValue);
    string GetStringOption(DbOptions option, string defaultValue);
    bool GetBoolOptionByDb(DbOptions option, bool defaultValue);
    int GetIntOptionByDb(DbOptions option, int defaultValue);
    bool IsOptionSet(string name);
    string GetDatabaseName();
    string[] GetOptionValues(DbOptions option, string[] defaultValues);
    SourceDataTimeFormats GetDateTimeFormats();
    TypeMapping GetCatalogTypeMapping();
    TypeMapping GetSchemaTypeMapping();
    FormulaEvaluationContext GetFormulaContext();
    IFormulaBuilder GetFormulaBuilder();
    IQueryEvaluation GetQueryEvaluation();
    EventSink GetEventSink();
    object GetService(Type serviceType);
    void ReportEvent(string source, int code, string message, string detail);
    StringIndexMap<string, ColumnMetadataCollection> GetStatementResults(SqlStatement statement);
    TransactionInfo GetTransactionInfo();
    IDataSource GetEndpoint();
    ChannelList<string> GetPropertyValues(string name);
    void OnStatus(string message, int code);
  }
}
