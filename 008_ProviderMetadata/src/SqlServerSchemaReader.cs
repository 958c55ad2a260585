/*
 * Reads SQL Server column and procedure metadata over ODBC and turns parsed statements into SQL
 * Server text. GetColumns picks one of two catalog queries by server version, runs it with
 * positional parameters and hands the reader to ReadColumns. BuildColumnInfo and GetSqlTypeCode
 * turn one row into a ColumnInfo. BuildSqlText makes table and column renames into sp_rename
 * calls. Other statements are built with SqlServerDialect, and then BuildWithLimit rewrites a
 * paged select into a ROW_NUMBER wrapper.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    internal class SqlServerSchemaReader : OdbcDialect {
  public SqlServerSchemaReader(EvdeFen.Sql.IDataConnection ah) : base(ah) {
  }
  public override EvdeFen.Sql.ColumnInfo[] GetColumns(string ah, string ap, string @as) {
    this.EnsureConnected();
    string cw = "Invoking getColumns({0}, {1}, {2})";
    LogMessage(ProviderMetadata.StringUtil.Format(cw, new string[] { ah, ap, @as }), RealDbDataAccess.InfoLevel);
    // ay is either empty or the encoded, quoted catalog plus a dot. It prefixes
    // INFORMATION_SCHEMA.COLUMNS in both queries and the sys views in the newer one.
    string ay = ProviderMetadata.StringUtil.BH(ah) ? "" : QuoteTableName(ah) + ".";
    // Each filter is bound twice because every condition in bo has two markers, "X=? or ? is
    // null", filled in order. A null value makes its condition true and drops that filter, so
    // GetColumns(null, "dbo", "Orders") ignores the catalog but matches schema and table.
    EvdeFen.Sql.QueryParameterCollection bh = new EvdeFen.Sql.QueryParameterCollection();
    bh.Add(new EvdeFen.Sql.QueryParameter("", ah));
    bh.Add(new EvdeFen.Sql.QueryParameter("", ah));
    bh.Add(new EvdeFen.Sql.QueryParameter("", ap));
    bh.Add(new EvdeFen.Sql.QueryParameter("", ap));
    bh.Add(new EvdeFen.Sql.QueryParameter("", @as));
    bh.Add(new EvdeFen.Sql.QueryParameter("", @as));
    string bo = "where (TABLE_CATALOG=? or ? is null) and (TABLE_SCHEMA=? or ? is null) and (TABLE_NAME=? or ? is null)";
    int bp = this.GetServerVersion().S;
    SqlTextBuilder bs = new SqlTextBuilder();
    // Versions 8 and below use the older sysconstraints, sysindexes, sysindexkeys and syscolumns tables; later
    // ones use the sys catalog views and also report IS_HIDDEN.
    bool cp = bp > 8;
    if (!cp) {
      // IS_IDENTITY comes from bit 128 of syscolumns.status. IS_KEY is 1 only when the constraint
      // status has bit 1 set and no earlier CASE arm matches: status 1 gives 1, while status 3 or
      // 5 gives 0. Only IS_KEY = 1 rows are kept, and identity is read inside that key subquery,
      // so a column outside the key gets a null IS_IDENTITY.
      bs.sK("SELECT ").sK("c.*, ").sK("pk.IS_IDENTITY AS IS_IDENTITY, ").sK("pk.IS_KEY AS IS_KEY, ").sK("cc.IS_COMPUTED AS IS_COMPUTED ").sK("FROM ").sK(ay + "INFORMATION_SCHEMA.COLUMNS c ").sK("WITH (NOLOCK) ").sK("LEFT JOIN ").sK("(SELECT * FROM ").sK("(SELECT c.id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("CASE WHEN c.status & 128 = 128 THEN 1 ").sK("ELSE null ").sK("END AS IS_IDENTITY, ").sK("CASE WHEN cs.status & 5 = 5 THEN 0 ").sK("WHEN cs.status & 4 = 4 THEN 0 ").sK("WHEN cs.status & 3 = 3 THEN 0 ").sK("WHEN cs.status & 2 = 2 THEN 0 ").sK("WHEN cs.status & 1 = 1 THEN 1 ").sK("END AS IS_KEY ").sK("FROM sysconstraints AS cs ").sK("WITH (NOLOCK) ").sK("INNER JOIN sysindexkeys AS ik ").sK("WITH (NOLOCK) ").sK("ON cs.id = ik.id ").sK("AND ik.indid = (SELECT i.indid FROM sysindexes AS i WITH (NOLOCK) WHERE i.id = cs.id AND i.name = OBJECT_NAME(cs.constid)) ").sK("INNER JOIN syscolumns AS c ").sK("WITH (NOLOCK) ").sK("ON ik.id = c.id ").sK("AND ik.colid = c.colid) AS ccs ").sK("WHERE ccs.IS_KEY = 1) AS pk ").sK("ON pk.COLUMN_NAME = c.COLUMN_NAME ").sK("AND pk.TABLE_ID = OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK("LEFT JOIN ").sK("(SELECT c.id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("c.iscomputed AS IS_COMPUTED ").sK("FROM syscolumns AS c ").sK("WITH (NOLOCK) ").sK("WHERE c.iscomputed = 1) AS cc ").sK("ON cc.COLUMN_NAME = c.COLUMN_NAME ").sK("AND cc.TABLE_ID = OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK(bo);
    } else {
      // Key columns come from the columns of the primary-key constraint's unique index, and
      // is_identity is again read only for them. IS_HIDDEN is the constant 0 and exists only
      // through the computed-column join, so other columns get null for both IS_COMPUTED and
      // IS_HIDDEN.
      bs.sK("SELECT ").sK("c.*, ").sK("pk.IS_IDENTITY AS IS_IDENTITY, ").sK("pk.IS_KEY AS IS_KEY, ").sK("cc.IS_COMPUTED AS IS_COMPUTED, ").sK("cc.IS_HIDDEN AS IS_HIDDEN ").sK("FROM ").sK(ay + "INFORMATION_SCHEMA.COLUMNS c ").sK("WITH (NOLOCK) ").sK("LEFT JOIN ").sK("(SELECT ").sK("c.object_id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("c.is_identity AS IS_IDENTITY, ").sK("1 AS IS_KEY ").sK("FROM ").sK(ay + "sys.key_constraints kc ").sK("WITH (NOLOCK) ").sK("INNER JOIN ").sK(ay + "sys.index_columns ic ").sK("WITH (NOLOCK) ").sK("ON ").sK("kc.parent_object_id = ic.object_id ").sK("AND kc.unique_index_id = ic.index_id ").sK("INNER JOIN ").sK(ay + "sys.columns AS c ").sK("WITH (NOLOCK) ").sK("ON ").sK("ic.object_id = c.object_id ").sK("AND ic.column_id = c.column_id ").sK("WHERE kc.type = 'PK') AS pk ").sK("ON ").sK("pk.COLUMN_NAME = c.COLUMN_NAME ").sK("AND pk.TABLE_ID = OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK("LEFT JOIN ").sK("(SELECT ").sK("c.object_id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("c.is_computed AS IS_COMPUTED, ").sK("0 AS IS_HIDDEN ").sK("FROM ").sK(ay).sK("sys.columns c ").sK("WITH (NOLOCK) ").sK("WHERE IS_COMPUTED = 1 ").sK(") AS cc ").sK("ON ").sK("cc.COLUMN_NAME = c.COLUMN_NAME ").sK("AND cc.TABLE_ID = OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK(bo);
    }
    ResultReader bu = ExecuteReaderQuery(bs.ToString(), bh);
    EvdeFen.Sql.ColumnInfo[] by = ReadColumns(bu, new ExpressionList<string>(), ah, ap, @as);
    return by;
  }
  /// <summary>
  /// Only ALTER TABLE renames skip the builder: a table rename becomes EXEC sp_rename with both
  /// names quote-escaped, and a column rename names table.column and adds 'COLUMN'. Every other
  /// statement, including other ALTER TABLE actions, goes through the parser, modifier and builder
  /// below.
  /// </summary>
  public override string BuildSqlText(EvdeFen.Sql.SqlStatement ah) {
    bool ch = ah == null || !(ah is EvdeFen.Sql.SqlAlterTableStatement);
    if (!ch) {
      EvdeFen.Sql.SqlAlterTableStatement ap = ((EvdeFen.Sql.SqlAlterTableStatement) ah);
      ch = !(ap.GetAlterTableAction() is EvdeFen.Sql.ReNameTableAction);
      if (!ch) {
        EvdeFen.Sql.ReNameTableAction @as = ((EvdeFen.Sql.ReNameTableAction) ap.GetAlterTableAction());
        string cw = "EXEC sp_rename N'{0}', N'{1}'";
        string[] cp = new string[2];
        cp[0] = this.EscapeQuotes(BuildTableName(ap.GetTable()));
        cp[1] = this.EscapeQuotes(this.NormalizeIdentifier(@as.GetNameToTable().GetName()));
        return ProviderMetadata.StringUtil.Format(cw, cp);
      }
      ch = !(ap.GetAlterTableAction() is EvdeFen.Sql.ReNameColumnAction);
      if (!ch) {
        EvdeFen.Sql.ReNameColumnAction ay = ((EvdeFen.Sql.ReNameColumnAction) ap.GetAlterTableAction());
        string bh = this.EscapeQuotes(BuildTableName(ap.GetTable()) + "." + rebuildOptions.QuoteIdentifierWithDot(EncodeIdentifier(ay.GetSrcColumn().GetColumnName())));
        string dh = "EXEC sp_rename N'{0}', N'{1}', 'COLUMN'";
        string[] cu = new string[2];
        cu[0] = bh;
        cu[1] = this.EscapeQuotes(this.NormalizeIdentifier(ay.GetNameToColumn().GetColumnName()));
        return ProviderMetadata.StringUtil.Format(dh, cu);
      }
    } else {
      ch = ah == null || !(ah is EvdeFen.Sql.SqlSelectStatement);
      if (!ch) {
        // A SELECT with an offset above zero is rejected when the server version value is below
        // 10.
        ch = ((EvdeFen.Sql.SqlSelectStatement) ah).GetOffset() <= 0 || !(this.GetServerVersion().S < 10);
        if (!ch) {
          throw CreateException("The SQLServer 2005 and below does not support OFFSET keyword.");
        }
      }
    }
    EvdeFen.Sql.SqlParser bo = new EvdeFen.Sql.SqlParser(ah);
    // CreateQueryModifier builds a new instance on each call, so the modifier that runs is not the
    // one that was null-checked.
    ch = CreateQueryModifier() == null;
    if (!ch) {
      CreateQueryModifier().Modify(bo);
    }
    EvdeFen.Sql.SqlBuilder bp = EvdeFen.Sql.SqlBuilder.CreateBuilder(SqlServerDialect.Instance);
    // The shared rebuildOptions are cloned, so turning on limit and offset here leaves them
    // unchanged; BuildWithLimit receives the originals after the text is parsed again.
    EvdeFen.Sql.RebuildOptions bs = rebuildOptions.Clone();
    bs.SetUseLimit(true);
    bs.SetUseOffset(true);
    bp.SetBuildOptions(bs);
    bp.SetStatement(bo.GetStatement());
    string bu = bp.Build();
    return BuildWithLimit(EvdeFen.Sql.SqlParser.Parse(bu), rebuildOptions, dialect.dN());
  }
  protected internal override QueryModifier CreateQueryModifier() {
    QueryModifier ah = new QueryModifier(this, true, true);
    return ah;
  }
  protected internal override EvdeFen.Sql.SpInfo BuildSpInfo(ResultReader ah, string ap, string @as) {
    string ay = ah.W("PROCEDURE_SCHEM", @as);
    // Rows whose schema passes StringUtil.EX against "sys" give null.
    bool bh = !ProviderMetadata.StringUtil.EX("sys", ay);
    if (!bh) {
      return null;
    }
    string bo = ah.J("PROCEDURE_NAME");
    string bp = null;
    // A final '1' marks a PROCEDURE, anything else a FUNCTION, and the last two characters are cut
    // off, so "GetOrders;1" becomes procedure GetOrders. An empty name throws at the character
    // lookup.
    bh = !ProviderMetadata.StringUtil.NameEquals("1", bo.ToCharArray()[bo.Length - 1].ToString());
    if (!bh) {
      bp = "PROCEDURE";
    } else {
      bp = "FUNCTION";
    }
    EvdeFen.Sql.SpInfo bs = new EvdeFen.Sql.SpInfo(ap, ay, bo.Trim().Substring(0, bo.Length - 2), bp, null, ((System.Collections.Generic.IList<string>) null));
    return bs;
  }
  protected internal override EvdeFen.Sql.ColumnInfo BuildColumnInfo(ResultReader ah, ExpressionList<string> ap, string @as, string ay, string bh) {
    string bo = ah.W("table_catalog", @as);
    string bp = ah.W("table_schema", ay);
    string bs = ah.W("table_name", bh);
    string bu = ah.J("column_name");
    string by = ah.J("data_type");
    bool ch = ah.V("is_identity", 0) > 0;
    bool cp = ah.Y("IS_COMPUTED") > 0;
    bool cu = ah.Y("IS_HIDDEN") > 0;
    int cw = ah.V("datetime_precision", ah.V("numeric_precision", ah.V("character_maximum_length", 2000)));
    int dh = GetSqlTypeCode(by);
    bool dw = ah.V("IS_KEY", 0) == 1;
    bool eh = false;
    // For code 16, which covers the character types and every unknown type name, a negative size
    // becomes int.MaxValue. SQL Server reports -1 as the length of (max) columns, so nvarchar(max)
    // gets 2147483647.
    bool ep = dh != 16 || !(cw < 0);
    if (!ep) {
      cw = 2147483647;
    }
    eh = ah.x("ISREADONLY");
    // Identity columns are always read-only, overriding the ISREADONLY value.
    ep = !ch;
    if (!ep) {
      eh = true;
    }
    string es = this.GetBooleanLiteral(-99, ah.J("data_type"));
    ArgumentDictionary eu = new ArgumentDictionary();
    // The extra properties form a flat name/value list: SystemDataType with the name for the type
    // code, then isSearchable with es.
    ExpressionList<string> ew = new ExpressionList<string>();
    ew.Add("SystemDataType");
    ew.Add(RealDbDataAccess.GetDataTypeName2(dh));
    ew.Add("isSearchable");
    ew.Add(es);
    // Code 3, which GetSqlTypeCode gives only to bit, always gets size 1.
    ep = !(dh == 3);
    if (!ep) {
      cw = 1;
    }
    EvdeFen.Sql.ColumnInfo ey = new EvdeFen.Sql.ColumnInfo(ah.Y("ordinal_position"), bo, bp, bs, bu, dh, 0, cw, PrecisionMapper.R(dh, cw), ah.Y("numeric_scale"), cp, true, cu, ProviderMetadata.StringUtil.ParseBoolean(ah.J("is_nullable"), false), eh, dw, ch, null, null, ((System.Collections.Generic.IList<string>) ew));
    return ey;
  }
  protected internal override string GetProviderName() {
    string ah = "SQLServerODBC";
    return ah;
  }
  protected internal override ProviderTypeInfo CreateDialect(string ah, string ap, ConnectionProperties<string, string> @as) {
    ProviderTypeInfo ay = new EmptyResultSetBuilder();
    return ay;
  }
  protected internal string QuoteTableName(string ah) {
    string ap = EncodeIdentifier(ah);
    string @as = rebuildOptions.QuoteIdentifierWithDot(ap);
    return @as;
  }
  /// <summary>
  /// False without comparing when StringUtil.BH(ah) is true; otherwise it needs a NameEquals match
  /// with "System.Data.Odbc:SQLServer".
  /// </summary>
  public static bool IsSqlServerOdbc(string ah) {
    bool ap = !ProviderMetadata.StringUtil.BH(ah) && ProviderMetadata.StringUtil.NameEquals(ah, "System.Data.Odbc:SQLServer");
    return ap;
  }
  /// <summary>
  /// A statement with no select, a limit of zero or less, or an offset of zero or less is built
  /// unchanged with the given dialect, so a limit alone never takes the wrapper path. A paged
  /// select needs an ORDER BY, which moves into ROW_NUMBER() OVER.
  /// </summary>
  private string BuildWithLimit(EvdeFen.Sql.SqlParser ah, EvdeFen.Sql.RebuildOptions ap, EvdeFen.Sql.Dialect @as) {
    EvdeFen.Sql.SqlQueryStatement ay = ah.GetSelect();
    EvdeFen.Sql.SqlBuilder bh = EvdeFen.Sql.SqlBuilder.CreateBuilder(@as);
    bh.SetBuildOptions(ap);
    bool bo = ay == null || ay.GetLimit() <= 0 || !(ay.GetOffset() > 0);
    if (bo) {
      return bh.Build(ah.GetStatement());
    }
    bo = ay.GetOrderBy().Size() > 0;
    if (!bo) {
      throw new System.Exception("SQL Server requires OrderBy clause to be set when Limit is used.");
    }
    int bp = ay.GetOffset();
    int bs = ay.GetLimit();
    ay.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, (ay.GetLimit() + bp).ToString()));
    ay.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, bs.ToString()));
    SqlTextBuilder bu = new SqlTextBuilder();
    EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> by = ay.GetColumns();
    // The outer and middle lists name each column as prefix.alias, so every selected column needs
    // an alias that the inner query exposes.
    bu.sK("SELECT ").sK(BuildColumnList(by, "RowConstrainedResult", ap)).sK(" FROM (SELECT ROW_NUMBER() OVER (").sK(this.BuildOrderBy(ay, ap)).sK(") AS RowNum, ");
    bu.sK(BuildColumnList(by, "InnerQueryResult", ap)).sK(" FROM ");
    // The inner query is a clone without ORDER BY, limit and offset, so it returns every matching
    // row, and clearing the clone leaves ay unchanged.
    EvdeFen.Sql.SqlQueryStatement ch = ((EvdeFen.Sql.SqlQueryStatement) ay.Clone());
    ch.SetOrderBy(null);
    ch.SetLimitExpr(null);
    ch.SetOffsetExpr(null);
    bu.sK("(").sK(bh.Build(ch)).sK(") AS InnerQueryResult");
    // With offset 20 and limit 10 the filter is RowNum >= 21 AND RowNum < 31, which gives rows 21
    // to 30 in RowNum order.
    bu.sK(") AS RowConstrainedResult WHERE RowNum >= ").sK(bp + 1).sK(" AND RowNum < ").sK(bs + bp + 1).sK(" ORDER BY RowNum");
    return bu.ToString();
  }
  /// <summary>
  /// When StringUtil.BH(ah) is true the input comes back unchanged. Otherwise every single quote is
  /// written twice, so O'Brien becomes O''Brien, fit for the N'...' literals of sp_rename.
  /// </summary>
  private string EscapeQuotes(string ah) {
    bool bo = !ProviderMetadata.StringUtil.BH(ah);
    if (!bo) {
      return ah;
    }
    SqlTextBuilder ap = new SqlTextBuilder();
    for (int @as = 0; @as < ah.Length; @as++) {
      char ay = ah[@as];
      bo = ay == '\'';
      if (bo) {
        ap.sK(ay);
      }
      ap.sK(ay);
    }
    return ap.ToString();
  }
  /// <summary>
  /// Any exception from the encoder is logged at warning level with the name and message, and the
  /// raw name is returned unencoded.
  /// </summary>
  private string EncodeIdentifier(string ah) {
    try {
      return dialect.dN().EncodeIdentifier(ah, "[", "]");
    } catch (System.Exception ap) {
      int bp = RealDbDataAccess.WarningLevel;
      string bs = "Unable to encode identity '{0}' string. Error: {1}";
      string[] ay = new string[2];
      ay[0] = ah;
      ay[1] = ap.Message;
      LogError(bp, bs, ay);
      return ah;
    }
  }
  /// <summary>
  /// Joins quoted prefix.alias pairs with ", ", giving for example InnerQueryResult.Id,
  /// InnerQueryResult.Name in quoted form. The enumerator is disposed even when quoting throws.
  /// </summary>
  private string BuildColumnList(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> ah, string ap, EvdeFen.Sql.RebuildOptions @as) {
    SqlTextBuilder ay = new SqlTextBuilder();
    EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> bh = ah.GetEnumerator();
    bool bo;
    try {
      while (bh.MoveNext()) {
        EvdeFen.Sql.SqlColumn bp = bh.Current;
        bo = ay.I() <= 0;
        if (!bo) {
          ay.sK(", ");
        }
        ay.sK(@as.QuoteIdentifier(ap)).sK(".").sK(@as.QuoteIdentifier(bp.GetAlias()));
      }
    } finally {
      bo = bh == null;
      if (!bo) {
        ((System.IDisposable) bh).Dispose();
      }
    }
    return ay.ToString();
  }
  /// <summary>
  /// The separator is a bare comma and each item ends in " ASC " or " DESC ", so Name ascending
  /// then Id descending gives "ORDER BY Name ASC ,Id DESC " with the names quoted. Any order other
  /// than Asc becomes DESC.
  /// </summary>
  private string BuildOrderBy(EvdeFen.Sql.SqlQueryStatement ah, EvdeFen.Sql.RebuildOptions ap) {
    string @as = "ORDER BY ";
    for (int ay = 0; ay < ah.GetOrderBy().Size(); ay++) {
      string bh = ",";
      EvdeFen.Sql.SqlOrderSpec bo = ah.GetOrderBy().Get(ay);
      string bp = ap.QuoteIdentifier(bo.GetResolvedColumnName());
      bool bs = bo.GetOrder() == EvdeFen.Sql.SortOrder.Asc;
      bool bu = ay == 0;
      if (bu) {
        bh = "";
      }
      @as = @as + bh + bp + (bs ? " ASC " : " DESC ");
    }
    return @as;
  }
  /// <summary>
  /// Names are compared with StringUtil.NameEquals. Names not listed, such as xml, fall through to
  /// 16, the same code as the character types.
  /// </summary>
  private int GetSqlTypeCode(string ah) {
    if (ProviderMetadata.StringUtil.NameEquals(ah, "bit")) {
      return 3;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "datetimeoffset") || ProviderMetadata.StringUtil.NameEquals(ah, "datetime2") || ProviderMetadata.StringUtil.NameEquals(ah, "datetime") || ProviderMetadata.StringUtil.NameEquals(ah, "smalldatetime")) {
      return 6;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "date")) {
      return 5;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "time")) {
      return 17;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "decimal") || ProviderMetadata.StringUtil.NameEquals(ah, "money") || ProviderMetadata.StringUtil.NameEquals(ah, "smallmoney") || ProviderMetadata.StringUtil.NameEquals(ah, "numeric")) {
      return 7;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "varbinary") || ProviderMetadata.StringUtil.NameEquals(ah, "binary") || ProviderMetadata.StringUtil.NameEquals(ah, "hierarchyid") || ProviderMetadata.StringUtil.NameEquals(ah, "image") || ProviderMetadata.StringUtil.NameEquals(ah, "geography") || ProviderMetadata.StringUtil.NameEquals(ah, "timestamp")) {
      return 1;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "bigint")) {
      return 12;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "int")) {
      return 11;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "smallint")) {
      return 10;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "tinyint")) {
      return 2;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "real")) {
      return 15;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "float")) {
      return 8;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "uniqueidentifier")) {
      return 9;
    }
    if (ProviderMetadata.StringUtil.NameEquals(ah, "char") || ProviderMetadata.StringUtil.NameEquals(ah, "nchar") || ProviderMetadata.StringUtil.NameEquals(ah, "varchar") || ProviderMetadata.StringUtil.NameEquals(ah, "nvarchar") || ProviderMetadata.StringUtil.NameEquals(ah, "text") || ProviderMetadata.StringUtil.NameEquals(ah, "ntext")) {
      return 16;
    }
    return 16;
  }
}
}
