/*
 * Rewrites parsed SQL by removing catalog and/or schema qualifiers from tables, and maps DDL
 * column types through the data access's type table. Table-bearing nodes pass through
 * RewriteTable, while column definitions pass through MapDataType and BuildTypeParameters.
 * DataAccess must be set before any column definition with a data type is visited.
 */
using System;
using EvdeFen.Sql;
namespace DevOpsConnector
{
internal class MetadataOptions : EvdeFen.Sql.SqlModifier {
  protected internal RealDbDataAccess DataAccess = null;
  private bool includeCatalog = false;
  private bool includeSchema = false;
  public MetadataOptions(RealDbDataAccess dataAccess, bool keepCatalog, bool keepSchema) : base() {
    this.DataAccess = dataAccess;
    this.includeCatalog = keepCatalog;
    includeSchema = keepSchema;
  }

  protected override EvdeFen.Sql.SqlColumn Visit(EvdeFen.Sql.SqlColumn column)  {
    EvdeFen.Sql.SqlGeneralColumn general;
    EvdeFen.Sql.SqlColumn result;
    bool e = !(column is EvdeFen.Sql.SqlWildcardColumn);
    if (!e) {
      // A wildcard such as t.* stays a wildcard, with its table rewritten.
      result = new EvdeFen.Sql.SqlWildcardColumn(RewriteTable(((EvdeFen.Sql.SqlWildcardColumn)column).GetTable()));
    } else {
      e = !(column is EvdeFen.Sql.SqlGeneralColumn);
      if (!e) {
        general = (EvdeFen.Sql.SqlGeneralColumn)column;
        e = !general.HasAlias();
        if (!e) {
          result = new EvdeFen.Sql.SqlGeneralColumn(RewriteTable(general.GetTable()), general.GetColumnName(), general.GetAlias(), general.GetValueExpr());
        } else {
          // Without an alias, null is passed; columns of other kinds go to the base visitor
          // unchanged.
          result = new EvdeFen.Sql.SqlGeneralColumn(RewriteTable(general.GetTable()), general.GetColumnName(), null, general.GetValueExpr());
        }
      } else {
        result = base.Visit(column);
      }
    }
    return result;
  }

  protected override EvdeFen.Sql.SqlTable Visit(EvdeFen.Sql.SqlTable table)  {
    // The table is rewritten before the base visitor descends into it.
    return base.Visit(RewriteTable(table));
  }

  protected override EvdeFen.Sql.SqlColumnDefinition Visit(EvdeFen.Sql.SqlColumnDefinition definition)  {
    string[] b;
    EvdeFen.Sql.SqlColumnDefinition d;
    bool e = StringUtil.IsNullOrEmpty(definition.DataType);
    if (!e) {
      b = MapDataType(definition.DataType, definition.ColumnSize, definition.Scale, definition.IsKey);
      // The definition is mutated in place from the result, which is {type, size, scale}.
      definition.DataType = b[0];
      definition.ColumnSize = b[1];
      definition.Scale = b[2];
    }

    d = base.Visit(definition);
    return d;
  }

  protected virtual string[] MapDataType(string dataType, string columnSize, string scale, bool isKey)  {
    ChangeList f = this.DataAccess.FindTypeInfosByName(dataType);
    int g;
    ColumnTypeMap i;
    int j;
    ColumnTypeMap l;
    string[] m;
    bool o = f != null && f.Count() != 0;
    // With no matching type infos, the type cannot be used in DDL and an exception is thrown.
    if (!o) {
      string r = "SQLServerDataAccess";
      string t = "The data type {0} is not supported in DDL statement.";
      object[] p = new object[1];
      p[0] = dataType;
      throw ExceptionFactory.Create(r, t, p);
    }

    // An unparseable size becomes -2, while -1 means unbounded and becomes int.MaxValue.
    g = StringUtil.ToInt(columnSize, -2);
    o = g != -1;
    if (!o) {
      g = int.MaxValue;
    }

    i = null;
    // The loop keeps the smallest type whose MaxSize holds g, or the first entry if none does. For
    // g=100 and sizes 50, 8000, 4000: start at 50, switch to 8000 because 50 is too small, then to
    // 4000 because it fits and is smaller.
    for (j = 0; j < f.Count(); j++) {
      o = i != null;
      if (!o) {
        i = (ColumnTypeMap)f.GetItem(j);
      } else {
        l = (ColumnTypeMap)f.GetItem(j);
        o = g > l.MaxSize;
        if (!o) {
          o = g <= i.MaxSize && !(l.MaxSize < i.MaxSize);
          if (!o) {
            i = l;
          }
        }
      }
    }

    m = RealDbDataAccess.BuildTypeParameters(i, columnSize, scale);
    return m;
  }

  private EvdeFen.Sql.SqlTable RewriteTable(EvdeFen.Sql.SqlTable a)  {
    string b, d;
    EvdeFen.Sql.SqlTable e;
    // A null table is returned as is.
    bool f = a == null;
    if (!f) {
      b = a.GetCatalog();
      d = a.GetSchema();
      f = this.includeCatalog;
      if (!f) {
        b = null;
      }

      f = this.includeSchema;
      if (!f) {
        d = null;
      }

      // A new SqlTable, with every other part copied, is built only when a qualifier was dropped;
      // otherwise the same instance is returned.
      f = StringUtil.AreEqual(b, a.GetCatalog()) && StringUtil.AreEqual(d, a.GetSchema());
      if (!f) {
        e = new EvdeFen.Sql.SqlTable(b, d, a.GetName(), a.GetAlias(), a.GetJoin(), a.GetNestedJoin(), a.GetQuery(), a.GetTableValueFunction(), a.GetCrossApply(), a.GetPivot());
      } else {
        e = a;
      }
    } else {
      e = a;
    }

    return e;
  }
}
}
