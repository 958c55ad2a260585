/*
 * Lists index rows for one table from its column metadata: each column whose isindexed extra info
 * is true yields one row under the index name derived from that column. Key columns are always
 * reported unique, and other columns use their isunique flag, defaulting to false. IndexType 3 and
 * sort order "A" are fixed for every row.
 */
using System.Xml.XPath;
using System.Xml.Xsl;
using EvdeFen.Sql;

namespace SalesforceConnector
{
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
          ExecutionContext.AddColumn("CatalogName", colinfo.GetCatalogName());
          ExecutionContext.AddColumn("SchemaName", colinfo.GetSchemaName());
          ExecutionContext.AddColumn("TableName", colinfo.GetTableName());
          ExecutionContext.AddColumn("IndexName", lString);
          ExecutionContext.AddColumn("ColumnName", colinfo.GetColumnName());
          ExecutionContext.AddColumn("IsUnique", colinfo.GetIsKey() ? "true" : string.Concat(StringUtil.GetBoolean(colinfo.GetExtraInfo("isunique"), false)));
          ExecutionContext.AddColumn("IsKey", string.Concat(colinfo.GetIsKey()));
          ExecutionContext.AddColumn("IndexType", string.Concat(3));
          ExecutionContext.AddColumn("IndexSortOrder", "A");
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
