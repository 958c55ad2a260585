using System.Xml.XPath;
using System.Xml.Xsl;
using EvdeFen.Sql;

namespace SalesforceConnector
{
  /// <summary>
  /// Lists one index row for each column marked isindexed in the table's column metadata.
  /// </summary>
  internal class IndexMetadataReader : SalesforceStatementProcessor, ICommand
  {
    public void Execute(CommandContext a)
    {
      this.Initialize(a);
      foreach (ColumnInfo colinfo in ConnectionStringParser2.M(Connection, (string) null, (string) null, a.GetInput("tablename")))
      {
        if (StringUtil.GetBoolean(colinfo.GetExtraInfo("isindexed"), false))
        {
          string lString = ConnectionStringParser2.KC(colinfo);
          ExecutionContext.BC("CatalogName", colinfo.GetCatalogName());
          ExecutionContext.BC("SchemaName", colinfo.GetSchemaName());
          ExecutionContext.BC("TableName", colinfo.GetTableName());
          ExecutionContext.BC("IndexName", lString);
          ExecutionContext.BC("ColumnName", colinfo.GetColumnName());
          // Key columns are always reported unique; others follow their isunique flag, false when
          // absent.
          ExecutionContext.BC("IsUnique", colinfo.GetIsKey() ? "true" : string.Concat(StringUtil.GetBoolean(colinfo.GetExtraInfo("isunique"), false)));
          ExecutionContext.BC("IsKey", string.Concat(colinfo.GetIsKey()));
          ExecutionContext.BC("IndexType", string.Concat(3));
          ExecutionContext.BC("IndexSortOrder", "A");
          ExecutionContext.EndRow();
        }
      }
    }

    public string GetDisplayName()
    {
      return (string) null;
    }
  }
}
