/*
 * ProcedureTag is an empty class with only a constructor. ColumnMetaReader wraps a ColumnBinder
 * and turns a statement's columns into MetaInfo records. It passes each column, with a
 * MetaInfoCollector as the sink, to the binder's Bind. The collector appends one MetaInfo per
 * CollectColumn call and ignores CollectError calls. The records returned are whatever the
 * collector gathered across those calls.
 */
using EvdeFen.Sql;
using System;

namespace Cluster.Failover
{
  internal class ProcedureTag
  {
    public ProcedureTag
    (
    )
    {
    }
  }

  internal sealed class ColumnMetaReader
  {
    private ColumnBinder binder;
    public ColumnMetaReader(ColumnBinder columnBinder)
    {
      binder = columnBinder;
    }
    public
      ColumnMetaReader(IDataConnection connection, SqlStatement statement)
    {
      binder = new ColumnBinder(connection, statement);
    }
    public SqlStatement GetStatement()
    {
      SqlStatement s = binder.GetStatement();
      return s;
    }

    /// <summary>
    /// One collector is shared by every column of the statement, so the index passed for each
    /// record continues across columns.
    /// </summary>
    public ExpressionList<MetaInfo> GetColumnMetaInfos()
    {
      SqlCollection<SqlColumn>
        columns = GetStatement().GetColumns();

      ColumnMetaReader.MetaInfoCollector
        c = new MetaInfoCollector();
      for (int i = 0; i < columns.Size(); ++i)
      {
        binder.Bind(columns.Get(i), c);
      }
      return c.
        Results
        ;
    }

    /// <summary>
    /// A fresh collector per call: it returns Results.KR(0) when Results.LJ() is above zero,
    /// otherwise null.
    /// </summary>
    public MetaInfo GetColumnMetaInfo
    (
      SqlColumn column
    )
    {
      ColumnMetaReader.MetaInfoCollector
        oVisitor = new MetaInfoCollector();
      binder.Bind(column, oVisitor);
      MetaInfo ret = oVisitor.
        Results
        .
        LJ
        (
        ) > 0 ? oVisitor.
        Results
        .
        KR
        (
        0
        ) : null;
      return ret;
    }

    internal sealed class MetaInfoCollector : IColumnSink
    {
      public
        readonly ExpressionList<MetaInfo> Results = new ExpressionList<MetaInfo>();
      /// <summary>
      /// The index passed is Results.LJ() at call time. A wildcard takes the table argument's alias
      /// only when the column has its own table. A general column uses the nested join's alias when
      /// present, else the table's alias. Other columns pass only their column alias.
      /// </summary>
      public
        void CollectColumn(
      ColumnMetaReader reader, SqlTable table, SqlColumn column, ColumnInfo columnInfo)
      {
        MetaInfo info;
        if (column is SqlWildcardColumn)
        {
          SqlTable oTable = column.GetTable();
          if (oTable == null)
          {
            info = CreateMetaInfo(Results.LJ(
            ), columnInfo
            , null
            , null
            );
          }
          else
          {
            info = CreateMetaInfo(Results.LJ(
            ), columnInfo
            , table.GetAlias(
            )
            , null
            );
          }
        }
        else if (column is SqlGeneralColumn)
        {
          String oTableAlias = null;
          if (table != null)
          {
            oTableAlias = table.GetNestedJoin(
            ) == null ? table.GetAlias(
            ) : table.GetNestedJoin(
            ).GetAlias(
            );
          }
          info = CreateMetaInfo(Results.LJ(
          ), columnInfo
          , oTableAlias
          , column.GetAlias(
          )
          );
        }
        else
        {
          info = CreateMetaInfo(Results.LJ(
          ), columnInfo
          , null
          , column.GetAlias(
          )
          );
        }
        Results.Add(
        info
        );
      }
      /// <summary>
      /// Errors are neither recorded nor marked handled.
      /// </summary>
      public
        void CollectError(ColumnMetaReader reader, SqlTable table, SqlColumn column, DataAccessException error, bool[
        ] handled)
      {
      }
      /// <summary>
      /// Null aliases fall back to the table and column names from the column info. The original
      /// names are kept alongside the aliases, and extra info is cloned.
      /// </summary>
      private
        MetaInfo CreateMetaInfo(int index, ColumnInfo columnInfo, String tableAlias, String columnAlias)
      {
        if (null == tableAlias)
        {
          tableAlias = columnInfo.GetTableName(
          );
        }
        if (null == columnAlias)
        {
          columnAlias = columnInfo.GetColumnName(
          );
        }
        MetaInfo
          meta = new MetaInfo(
        index, columnInfo.GetCatalogName(
        ), columnInfo.GetSchemaName(
        ), columnInfo.GetTableName(
        ), tableAlias, columnInfo.GetColumnName(
        ), columnAlias, columnInfo.GetDataType(
        ), columnInfo.GetBinaryDataType(
        ), columnInfo.GetColumnSize(
        ), columnInfo.GetPrecision(
        ), columnInfo.GetScale(
        ), columnInfo.GetIsDbGenerated(
        ), columnInfo.GetIsOwnedByDB(
        ), columnInfo.GetIsHidden(
        ), columnInfo.GetIsNullable(
        ), columnInfo.GetIsReadonly(
        ), columnInfo.GetIsKey(
        ), columnInfo.GetIsAutoIncrement(
        ), columnInfo.GetDescription(
        ), columnInfo.GetReference(
        ), InfoUtilities.CloneExtraInfo(columnInfo)
          );
        return meta;
      }
    }
  }
}
