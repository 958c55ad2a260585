using EvdeFen.Sql;

namespace DevOpsConnector {
 internal abstract class AutoCacheQueryBase : StatementBase {
  protected internal override void InitializeStatement() {
   // The context checks run only when bit value 2 is set in the fetch size: with 6, 6 & 2 = 2 and
   // both checks run; with 4, 4 & 2 = 0 and they are skipped.
   bool e =(GetFetchSize() & 2) <= 0; if (!e) {
    e = !(requestContext == null); if (!e) { throw ErrorBuilder.R(240); }
    e = requestContext.IsOpen(); if (!e) { throw ErrorBuilder.R(201); }
   }
  }
  protected internal abstract EvdeFen.Sql.IResultSet ExecuteWithCache();
  /// <summary>
  /// The catalog and schema filter is applied only when query passthrough is disabled for the
  /// request context.
  /// </summary>
  protected internal override void InitializeParameters() { bool e = requestContext.IsQueryPassthroughEnabled(); if (!e) { ApplyCatalogSchemaFilter(); } }
  public void SetCacheMode(int mode) { CacheMode = mode; }
  /// <summary>
  /// Zero means no mode has been chosen yet; a nonzero value set earlier through SetCacheMode is
  /// kept by PrepareForExecution.
  /// </summary>
  protected internal int CacheMode = 0; protected internal override void PrepareForExecution() {
   bool e = !(CacheMode == 0); if (!e) {
    // Mode 2, the cache route in CreateResultSet, is picked only when the statement has no
    // GetDeleted part and the "autocache" connection property is true; otherwise mode 1 is used.
    e = parser.GetGetDeleted() != null || !provider.GetBoolConnectionProperty("autocache", false); if (!e) {
     CacheMode = 2;
    } else { CacheMode = 1; }
   }
   e = parser.GetSelect() == null || parser.GetSelect().GetColumns() == null; if (!e) { TraceSettings.F(parser.GetSelect().GetColumns()); }
   // The base preparation is skipped whenever base.options.O() returns true.
   e = base.options.O(); if (!e) { base.PrepareForExecution(); }
  } protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
   // Schema-only requests are handled first; any of these branches that does not return falls
   // through to the routes below.
   bool schemaOnly = FetchOptions.b(executionMode);
   bool e = !schemaOnly;
   if (!e) {
    e = !IsFunctionTableQuery(parser.GetSelect());
    if (!e) {
     // A function-table query returns early only when the top-level table is named as matched
     // against "ExecSp"; other function tables continue to the later routes.
     e = parser.GetSelect() == null || parser.GetSelect().GetTable() == null || !StringUtil.yr("ExecSp", parser.GetSelect().GetTable().GetName()); if (!e) { return ExecuteStoredProcedure(); }
    } else {
     // This block runs only when the provider does not report support for schema-only queries;
     // otherwise the request continues as a normal query.
     e = provider.GetBoolOption(EvdeFen.Sql.DbOptions.SupportSchemaOnlyQuery, false); if (!e) {
      e = parser.GetSelect() ==null || !parser.GetSelect().GetTableName().Equals("");
      if (!e) {
       EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlColumn =parser.GetSelect().GetColumns();
       foreach (EvdeFen.Sql.SqlColumn column in sqlColumn) {
        // Any column that is not a constant stops the request with an error, because there is no
        // table to describe it.
        e = EvdeFen.Sql.SqlUtilities.IsConstantColumn(column); if (!e) { throw MessageFormatter.I("Core", MessageFormatter.F("The table name is not specified."));}
       }
       // An empty row set with no columns is built so the constant select can be evaluated over
       // it, with function resolution by the source disabled.
       EvdeFen.Sql.IResultSet rs1 = new ResultSetBuilder(provider, null).E(new EvdeFen.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
       ContextSettings prp =new ContextSettings(provider, null, new EvdeFen.Sql.ColumnInfo[0]);
       prp.k(EvdeFen.Sql.DbOptions.SourceResolvesFunctions, "Disable");
       StatementResultSet r1= new StatementResultSet(provider, parser.GetStatement(), rs1);
       r1.SetColumnResolver(new ColumnInfoFactory(rs1.GetMetadata()));
       r1.SetRowState(prp);
       r1.SetUseAliases(false);
       r1.Initialize(); return r1;
      }
 EvdeFen.Sql.SqlParser info = parser;
       ColumnMetaCollector builder=new ColumnMetaCollector(provider.GetBoolOption(EvdeFen.Sql.DbOptions.FlexibleSchema, false));
       builder.P(info.GetStatement().IsJoinQuery());
       builder.b(provider.GetConnectionProperty("PseudoColumns"));
       EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = info.GetStatement().GetColumns();
       StatementAnalyzer fa = new StatementAnalyzer(provider, info.GetStatement());
       // The loop throws as soon as builder.O() returns non-null after a column is visited, so
       // later columns are not visited.
       for (int i =0; i < columns.Size(); i++) {
        fa.VisitColumn(columns.Get(i), builder); e = builder.O() == null;
        if (!e) { throw builder.O(); }
       }
       // Only metadata is produced here; the collector's result together with cacheTable describes
       // the columns without running the query.
       return new ResultSetBuilder(provider, null).F(parser, builder.X(), null, cacheTable);
     }
    }
   } e = base.options.O() || !HasFunctionValueTable(parser); if (!e) {
    // A top-level function-valued table goes through a passthrough wrapper around the request
    // context and a filtered data access, and the statement it creates is kept in the statement
    // field.
    EvdeFen.Sql.IDataAccess da = new PassthroughDataAccess(requestContext, provider.CreateFilteredDataAccess());
    statement = da.CreateStatement(new EvdeFen.Sql.SQLQuery(parser, GetResultType()));
    return da.ExecuteQuery(statement, parameters, this.GetExecutionMode());
   } e = !this.hasResults;
   if (!e) {
    // With hasResults set, a result set with no rows is built over the column cache and shaped by
    // the statement's own columns.
    EvdeFen.Sql.SqlParser df =  GetParser2();
    ConstantResultSet yd = new ConstantResultSet(provider, df.GetStatement(), new ItemList<DataRow2>());
    yd.gU(columnCache);
    return new ResultSetBuilder(provider, yd).R(new FormulaBuilder(), df.GetStatement(), true).n();
   }
   var v = requestContext.GetConnectionProperty("UserViewsSchemaName");
   // When StringUtil.QL holds for the connection's "UserViewsSchemaName" value, the schema name
   // falls back to "UserViews".
   e = !StringUtil.QL(v); if (!e) { v = "UserViews"; }
   var ts = new TableSchemaMatcher(v);
   // Walking the parser only records whether any table uses that schema; a match later keeps the
   // query off the auto-cache route.
   ts.Modify(parser);
   // The no-table runner is used only when options.O() is false, the provider lacks no-table
   // support, a select exists, and its table is absent or is a no-table name.
   e = base.options.O() || provider.GetBoolOption(EvdeFen.Sql.DbOptions.SupportNoTableQuery, false) || parser.GetSelect() == null || parser.GetSelect().GetTable() != null && !EvdeFen.Sql.SqlUtilities.IsNoTable(parser.GetSelect().GetTable().GetName());
   if (!e) {
    // A union without a table skips both routes and reaches ExecuteWithCache.
    e = parser.GetStatement() is EvdeFen.Sql.SqlSelectUnionStatement; if (!e) { return new NoTableQueryRunner(provider, null).O(parser); }
   } else {
    // The cache route needs all three: a full execution rather than schema-only, no table in the
    // user-views schema, and CacheMode 2.
    e = schemaOnly || ts.WasMatched() || !(CacheMode == 2);
    if (!e) {
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> tables = EvdeFen.Sql.SqlUtilities.GetSourceTables(parser.GetStatement());
      try {
       for (int j= 0; j < tables.Size(); j++) {
        // Every source table is replicated into the cache before the cache is queried; any failure
        // is wrapped in one error that suggests deleting the cache or disabling AutoCache.
        RefreshTableCache(tables.Get(j));
       }
      }
      catch (System.Exception exception) { throw MessageFormatter.J("QueryStatement", "AutoCache execution failed. Please delete the cache data or disable AutoCache and try again. Error:{0}", exception,StringUtil.LD(exception)); }
      CacheSelectExecutor select = new CacheSelectExecutor();
      // The cache query runs against a clone, so parser keeps the statement as written for naming
      // the result columns afterwards.
      EvdeFen.Sql.SqlParser info = (EvdeFen.Sql.SqlParser)parser.Clone();
      AliasContext pattern = AliasContext.h(provider.GetFullConnectionString(), null, null);
      int s = tables.Size();
      CacheDictionary<string, string> dic = new CacheDictionary<string, string>();
      CacheDictionary<string, EvdeFen.Sql.ColumnInfo> dic2 = new CacheDictionary<string, EvdeFen.Sql.ColumnInfo>();
      ColumnTracker set = new ColumnTracker();
      for (int j = 0; j < s; j++) {
       EvdeFen.Sql.SqlTable ta = tables.Get(j);
       var mi = ColumnLister.h(provider, ta.GetCatalog(), ta.GetSchema(), ta.GetName());
       var size = mi.y();
       for (int k = 0; k < size; k++) {
        // dic maps each "table[column]" key to the alias picked for it, and dic2 maps that alias
        // back to the source column's metadata so result columns can be traced to their tables.
        var col = mi.R(k); var alias = AliasAssigner.A(dic, ta, col.GetColumnName(), pattern.bxc, !pattern.bwz);
        var original = StringUtil.Tj(ta.GetFullName() + "[" + col.GetColumnName() + "]");
        dic.c(original, alias);
        dic2.c(alias, col);
        set.Vl(ta.GetCatalog(), ta.GetSchema(), ta.GetName(), col.GetColumnName());
        set.y(ta.GetCatalog(), ta.GetSchema(), ta.GetName(), col.GetColumnName(), alias);
       }
      }
      // The tracker now holds every column of every source table with its alias and rewrites the
      // clone's column references to them.
      set.Modify(info);
      var cw = new OrderingClause();
      cw.X(1);
      cw.Modify(info);
      select.SetContext(requestContext);
      select.SetParser(info);
      select.SetResultType(1);
      select.ResolveCacheTable();
      select.P(provider.CreateCacheDataAccess(false));
      var rs = select.ExecuteQuery2(parameters);
      var md = rs.GetMetadata();
      var mc = new EvdeFen.Sql.ColumnInfo[md.Length];
      info = parser;
      // For a SELECT * the column list comes from the statement returned by
      // QueryRewriter.BindConnection; otherwise the parser's own columns are used.
      if (!(null == parser.GetSelect() || parser.GetSelect().IsAsteriskQuery() == false)) {
       info = QueryRewriter.BindConnection(parser, this);
      }
      var cols = info.GetStatement().GetColumns();
      // Result columns and statement columns are paired by position, so cols must have at least
      // md.Length entries.
      for (int j = 0; j < md.Length; j++) {
       var col = cols.Get(j);
       var cur = md[j];
       var changed = dic2.P(cur.GetColumnName());
       // A result column whose name is not a tracked alias keeps the cache's metadata under the
       // statement's name and alias; a tracked one takes the source table's metadata and table
       // name, or the statement's table alias if the column names a table.
       if (null == changed) {
        var alias = col.HasAlias() ? col.GetAlias() : col.GetColumnName();
        mc[j] = EvdeFen.Sql.MetaInfo.CreateFrom(j, null, null, col.GetColumnName(), alias, cur);
       } else {
        var alias = col.HasAlias() ? col.GetAlias() : col.GetColumnName();
        var columnAlias = null == col.GetTable() ? changed.GetTableName() : col.GetTable().GetAlias();
        mc[j] = EvdeFen.Sql.MetaInfo.CreateFrom(j, changed.GetTableName(), columnAlias, col.GetColumnName(), alias, changed);
       }
      }
      // The cache rows are returned unchanged; only the reported metadata is replaced.
      return new ColumnOverrideResultSet(provider, rs, mc);
     }
   }
   return ExecuteWithCache();
  }
  public override void NormalizeQuery(EvdeFen.Sql.SqlParser e) { base.NormalizeQuery(e); }
  private void RefreshTableCache(EvdeFen.Sql.SqlTable table) { EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
   EvdeFen.Sql.SqlReplicateStatement rep = new EvdeFen.Sql.SqlReplicateStatement(builder.GetDialectProcessor());
   rep.SetTable(table);
   builder.SetStatement(rep);
   CacheRefreshExecutor xd = new CacheRefreshExecutor(false);
   xd.SetContext(requestContext);
   xd.SetParser(EvdeFen.Sql.SqlParser.Parse(builder.Build()));
   xd.SetResultType(1);
   xd.ResolveCacheTable();
   // Keys are looked up so that the flag on xd.bqj is set only for tables with no primary key.
   EvdeFen.Sql.PrimaryKeyInfo[] keys = requestContext.X(table.GetCatalog(), table.GetSchema(), table.GetName());
   if (keys.Length == 0 && xd.bqj != null) {
    xd.bqj.s = true;
   }
   // CacheTolerance defaults to 600 when the connection does not set it.
   xd.bqk = provider.GetIntConnectionProperty("CacheTolerance", 600);
   // The two values on xd.bqj are filled from the cache provider only where StringUtil.QL holds
   // for their current values.
   if (null != xd.bqj && StringUtil.QL(xd.bqj.bww))xd.bqj.bww = provider.GetCacheProvider().v();
   if (null != xd.bqj && StringUtil.QL(xd.bqj.bwx))xd.bqj.bwx = provider.GetCacheProvider().E();
   xd.ExecuteQuery2(new EvdeFen.Sql.QueryParameterCollection());
  } protected internal EvdeFen.Sql.SqlParser GetParser2( ) {return GetNamedParser(null);}
  /// <summary>
  /// The name argument is not used; the column cache is loaded first, and only an asterisk select
  /// is replaced by the statement that QueryRewriter.BindConnection returns.
  /// </summary>
  protected internal EvdeFen.Sql.SqlParser GetNamedParser(string name) { GetColumnCache(); if (null == parser.GetSelect() || false == parser.GetSelect().IsAsteriskQuery()) {return parser; } return QueryRewriter.BindConnection(parser, this); }
  /// <summary>
  /// For an "ExecSp" function table, cacheTable is resolved from its first argument, and a call
  /// with no arguments is rejected with an error.
  /// </summary>
  private EvdeFen.Sql.IResultSet ExecuteStoredProcedure() { if (parser.GetSelect() != null) { var sl = parser.GetSelect(); var nm = sl.GetTable(); if (null != nm) { if (nm.IsFunctionValueTable()) { if (StringUtil.yr("ExecSp", nm.GetName())) { var exp = nm.GetTableValueFunction().GetValues(); if (null != exp && 0 < exp.Size()) { cacheTable = ParamResolver.L(exp.Get(0)); } else { throw MessageFormatter.I("ExecSP", "There are no parameters specified in the ExecSP TableValueFunction."); } } } } }
    // The result carries only column metadata built from the procedure's parameters and no rows.
    var sql = parser.GetSelect(); var cols = sql.GetColumns(); var meta = BuildProcedureColumns(cols); return new ResultSetBuilder(requestContext, null).G(meta, null, cacheTable); } private ColumnGroup BuildProcedureColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
    // For a wildcard, only OUT parameters become columns, renumbered from 0 in parameter order.
    // For a named column, the column name is matched against the OUT parameter names, and the index used
    // is that parameter's position in the full parameter list.
    var pp = requestContext.QueryProcedureParameters(cacheTable.GetCatalog(), cacheTable.GetSchema(), cacheTable.GetName()); ColumnGroup zz = new ColumnGroup(); foreach (var ii in columns) { if (ii is EvdeFen.Sql.SqlWildcardColumn) { int xx = 0; foreach (var zp in pp.ToArray() ) { if (zp.GetParamType() == EvdeFen.Sql.DbParameterType.OUT) { zz.h(new EvdeFen.Sql.MetaInfo(xx++, zp.GetCatalogName(), zp.GetSchemaName(), zp.GetProcedureName(), zp.GetProcedureName(), zp.GetParameterName(), zp.GetParameterName(), zp.GetDataType(), 0, zp.GetColumnSize(), zp.GetPrecision(), zp.GetScale(), false, false, false, true, true, false, false, (System.Type)null, (EvdeFen.Sql.IDataComplexType)null, (EvdeFen.Sql.SqlParser)null)); } } } else {
      var mm = ii.GetColumnName();
      var aa = ii.GetAlias();
      bool over = false;
      // With parameters IN a, OUT b, OUT c, a wildcard yields b at 0 and c at 1, while a named
      // column "c" gets index 2.
      for (int x = 0; x < pp.y(); x++) { var jj = pp.R(x); if (jj.GetParamType() == EvdeFen.Sql.DbParameterType.OUT && StringUtil.yr(jj.GetParameterName(), mm)) {
        zz.h(new EvdeFen.Sql.MetaInfo(x, jj.GetCatalogName(), jj.GetSchemaName(), jj.GetProcedureName(), jj.GetProcedureName(), mm, aa, jj.GetDataType(), 0, jj.GetColumnSize(), jj.GetPrecision(), jj.GetScale(), false, false, false, true, true, false, false, (System.Type)null, (EvdeFen.Sql.IDataComplexType)null, (EvdeFen.Sql.SqlParser)null));
        over = true; break; } }
       // A named column that matches no OUT parameter aborts the whole metadata build.
       if (!over) { throw MessageFormatter.I("", "The column [{0}] does not exist.", mm); }
     }
   }
   // Nested query tables are followed down to their innermost FROM, so a function table inside a
   // subquery also counts.
   return zz; } private static bool IsFunctionTableQuery(EvdeFen.Sql.SqlQueryStatement statement) {
    if (null != statement) { var ft = statement.GetTable();
     if (null != ft) { if (ft.IsNestedQueryTable()) { return IsFunctionTableQuery(ft.GetQuery()); } if (ft.IsFunctionValueTable()) { return true; } }
    }
    return false;
   }
   /// <summary>
   /// Unlike IsFunctionTableQuery, only the top-level table is checked here, so subqueries are not
   /// followed.
   /// </summary>
   private static bool HasFunctionValueTable(EvdeFen.Sql.SqlParser query) { if (null != query.GetSelect()) { var sq=query.GetSelect(); var ta=sq.GetTable(); if (null != ta && ta.IsFunctionValueTable()) { return true; } } return false; }
  internal sealed class TableSchemaMatcher : EvdeFen.Sql.SqlModifier {
   public TableSchemaMatcher(string schema) { this.schemaName = schema; matched = false; } public bool WasMatched( ) {return matched;} protected override EvdeFen.Sql.SqlTable Visit(EvdeFen.Sql.SqlTable body) {
    // The flag is set while the visit continues into the table, and whatever base.Visit returns is
    // passed on.
    var and = body; if (StringUtil.yr(body.GetSchema(), this.schemaName)) { matched = true; } and = base.Visit(and); return and; }
    private bool matched; private string schemaName;
  } } internal class CriteriaAwareQuery : AutoCacheQueryBase {
  protected internal override void PrepareForExecution() {
   // Parser rewrites run only when options.O() is false and the statement is a select, insert,
   // update, delete, upsert or GetDeleted.
   base.PrepareForExecution(); if (!this.options.O()) {
    if (null != this.parser.GetSelect() || null != this.parser.GetInsert() || null != this.parser.GetUpdate() || null != this.parser.GetDelete() || null != this.parser.GetUpsert() || null != this.parser.GetGetDeleted()) {
     var b = new BitColumnNormalizer(this.provider); b.Modify(this.parser);
     EvdeFen.Sql.IDataAccess da =this.GetDataAccess(); CacheDictionary<string, ColumnGroup> dea = new CacheDictionary<string, ColumnGroup>();
     // The data access chain is walked until the first ColumnMetadataReader; without one, the
     // rewriter below gets an empty column map.
     while (null != da) {
      if (da is ColumnMetadataReader) {
       try {
        // A new reader is built instead of using the one found, and any exception just ends
        // collection, leaving whatever tables were read before it.
        ColumnMetadataReader fc =new ColumnMetadataReader(this.provider, null);
        var source = EvdeFen.Sql.SqlUtilities.GetSourceTables(this.parser.GetStatement()); if (null != source) {
         foreach (var table in source) {
          var columns = fc.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
          // Column groups are keyed by table name alone, without catalog or schema.
          if (null != columns)dea.c(table.GetName(), new ColumnGroup(columns));
         }
        }
       }catch (System.Exception){} break;
      }
      da = da.GetNext();
     }
     var ad = new CacheColumnRewriter(this.provider, dea); ad.Modify(this.parser); 
    }
   }
  }
  /// <summary>
  /// After the base wrapping, the schema cache receives the cache table, the parser and the result.
  /// </summary>
  protected internal override EvdeFen.Sql.IResultSet WrapResultSet(EvdeFen.Sql.IResultSet result) { result = base.WrapResultSet(result);IMetadataProvider uu = provider.GetSchemaCache();uu.R(cacheTable, parser, result); return result; }
  /// <summary>
  /// An existing statement is reused only when a prepared result exists and its original query text
  /// matches the current parser's under StringUtil.yr; otherwise a new statement replaces the
  /// field.
  /// </summary>
  protected internal override EvdeFen.Sql.IResultSet ExecuteWithCache() { var br = this.GetExecutionMode();  EvdeFen.Sql.IDataAccess da =this.GetDataAccess(); if (statement != null && preparedResult != null && StringUtil.yr(statement.GetQuery().GetQuery().GetOriginal(), parser.GetOriginal())) { return da.ExecuteQuery(statement, parameters, br); }var sm =new EvdeFen.Sql.SQLQuery(parser, GetResultType()); statement =  CreateStatement2(da, sm); return da.ExecuteQuery(statement, parameters, br); }
  public override bool ApplyRewrites() {  bool ch = false;  EvdeFen.Sql.SqlStatement y10=parser.GetStatement(); if (null != parser.GetSelect()) {EvdeFen.Sql.SqlUtilities.CheckQuerySemantic(parser.GetSelect());}  NormalizeQuery(parser);
   // The asterisk is rewritten only when cacheTable has a name for which StringUtil.QL is false,
   // is not a function table, ExpandAsteriskColumn is enabled and options.O() is false.
   if (null!=this.cacheTable && false == StringUtil.QL(this.cacheTable.GetName()) &&  !this.cacheTable.IsFunctionValueTable() && this.provider.GetBoolOption(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, false) && !this.options.O()) {
    var x = QueryRewriter.BindConnection(parser, this); if (!Equals(x, parser)) { ch = true; ReplaceParser(x); }
   }
   if (CanEvaluateCriteria()) {EvdeFen.Sql.SqlValue value =parser.GetSelect().GetCriteria().Evaluate();
    if (value.GetValueType() == EvdeFen.Sql.SqlValueType.BOOLEAN) {
     // A WHERE that evaluates to constant false sets executionMode to 2 without running the query;
     // a constant true WHERE is removed and the parser is re-applied.
     if (!value.GetValueAsBool(true)) {
      this.executionMode = 2;
     } else {
      parser.GetSelect().SetCriteria(null);
      this.ReplaceParser(parser); ch = true;
     }
    }
   }if (parser.GetSelect() != null) { if (parser.GetSelect().GetLimit() == 0) { executionMode = 2; } }
   // Bindings are prepared again only when the statement object itself was replaced, compared by
   // reference, not when it was only changed in place.
   if (!ReferenceEquals(y10, parser.GetStatement())) { ch = true; this.PrepareBindings(); } ch |= base.ApplyRewrites(); return ch;
  }
  /// <summary>
  /// Normalization is declined for the same no-table selects that CreateResultSet sends to the
  /// no-table runner.
  /// </summary>
  public override bool ShouldNormalize() {var desk = provider.GetBoolOption(EvdeFen.Sql.DbOptions.SupportNoTableQuery, false); if (!this.options.O() && !desk && null != parser.GetSelect() && (parser.GetSelect().GetTable() == null || EvdeFen.Sql.SqlUtilities.IsNoTable(parser.GetSelect().GetTable().GetName()))) { return false; } return true; }
  private bool CanEvaluateCriteria() {
    EvdeFen.Sql.SqlQueryStatement b;
    // Evaluation is allowed by default and is turned off only when the provider sets
    // AllowEvaluateCriteria to false.
    if (!provider.GetBoolOption(EvdeFen.Sql.DbOptions.AllowEvaluateCriteria,true)) { return false; }
    b = parser.GetSelect(); if (null == b || null == b.GetCriteria()) { return false; }
    // Criteria over a table that resolves to a function-valued table are not evaluated.
    if (null != b.GetTable() && null != b.GetTable().Resolve() && b.GetTable().Resolve().IsFunctionValueTable()) { return false;}
    if (b.GetCriteria().IsEvaluatable()) { return true; }
    return false;
  }
 }
 internal sealed class SelectIntoQuery : CriteriaAwareQuery {
  private EvdeFen.Sql.SqlTable targetTable; private string targetDatabase; private string exportScheme; private string exportSettings; protected internal override void PrepareForExecution() {
   EvdeFen.Sql.SqlSelectIntoStatement anws = parser.GetSelectInto();
   targetTable = anws.GetSelectIntoTable();  targetDatabase = anws.GetSelectIntoDatabase();
   string z = targetDatabase; var sectop = targetTable;
   // The export target is taken from the first of database, catalog, schema and name for which
   // StringUtil.QL does not hold.
   if (StringUtil.QL(z)) { z = sectop.GetCatalog(); }
   if (StringUtil.QL(z)) { z = sectop.GetSchema(); }
   if (StringUtil.QL(z)) { z = sectop.GetName(); }
   var v = SplitUrl(z);
   if (null != v && v.Length == 2) { exportScheme = v[0]; exportSettings = v[1]; }
   // With an export scheme, the parser becomes just the inner SELECT rebuilt in the request's
   // dialect, or in "Sqlite" when none is set, so the base steps run a plain select.
   if (!StringUtil.QL(exportScheme)) { var dialect = requestContext.GetRawOption(EvdeFen.Sql.DbOptions.Dialect); if (null == dialect) { parser = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite").Build(anws.GetSelectStatement())); } else if (dialect is EvdeFen.Sql.Dialect) { parser = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder((EvdeFen.Sql.Dialect)dialect).Build(anws.GetSelectStatement()), (EvdeFen.Sql.Dialect)dialect); } else { parser = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder((string)dialect).Build(anws.GetSelectStatement())); } } base.PrepareForExecution(); }
  /// <summary>
  /// The "SELECT INTO" operation is rejected while tracking is on unless the request context
  /// reports ProviderFeature.C.
  /// </summary>
  protected internal override void InitializeParameters() { base.InitializeParameters(); if (isTracking && !requestContext.HasCapability(ProviderFeature.C)) { throw MessageFormatter.I("SelectIntoStatement", "The provider does not allow the \"{0}\" operation.", "SELECT INTO"); } } protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
   EvdeFen.Sql.IResultSet ll = base.CreateResultSet();
   // Without an export scheme the inner select result is returned unchanged.
   if (StringUtil.QL(exportScheme)) { return ll; }
   try {
     ConnectionStringPair s = null; ConnectionStringWriter sb = new ConnectionStringWriter(); ConnectionStringReader file = new ConnectionStringReader(exportSettings); while (null != (s = file.d())) { sb.R(s.y, s.e); }
     // The settings are rewritten pair by pair, and "OutputBom" is appended from the connection
     // property, which defaults to true.
     sb.R("OutputBom", StringUtil.TY(this.requestContext.GetBoolConnectionProperty("OutputBom", true)));
     exportSettings = sb.h();
     EvdeFen.Sql.IDataAccess vv = CreateExportAccess(exportScheme, exportSettings);
     vv.Connect();
     var infos = ll.GetMetadata();
     // The target table is created from the result's metadata before any row is written.
     var stmt0 = EvdeFen.Sql.SqlParser.Parse(BuildCreateTableSql(targetTable, infos)); statement = CreateStatement2(vv, new EvdeFen.Sql.SQLQuery(stmt0, 1));
     vv.ExecuteQuery(statement, null, 0).Close();
     var stmt1 = EvdeFen.Sql.SqlParser.Parse(BuildInsertSql(targetTable, infos));
     var sq1 = new EvdeFen.Sql.SQLQuery(stmt1, 1);
     var bs = vv.CreateStatement(sq1);
     vv.PrepareQuery(bs);
     var b0 = CreateParameters(infos);
     int db = 0;
     while (ll.Next())
     { for (int j = 0; j < b0.Size(); j++) { b0.Get(j).SetValue(ll.GetValue(j)); }
      var inserted = vv.ExecuteQuery(bs, b0, 0);
      db += inserted.GetRowsAffected();
      inserted.Close();
     } vv.Disconnect(); return new ResultSetBuilder(this.requestContext, null).S(db).n();
   } finally {ll.Close();}
  } private static string BuildCreateTableSql(EvdeFen.Sql.SqlTable e, EvdeFen.Sql.ColumnInfo[] f) { EvdeFen.Sql.SqlBuilder ld = EvdeFen.Sql.SqlBuilder.CreateBuilder();ld.SetCreateStatement(new EvdeFen.Sql.SqlCreateTableStatement()); ld.SetTable(e); EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> hp =new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();
   for (int j = 0; j < f.Length; j++) {
    var b0 = f[j];
    EvdeFen.Sql.SqlColumnDefinition df =new EvdeFen.Sql.SqlColumnDefinition();
    // Each column is named by its alias, and size and scale are passed on as text.
    df.ColumnName = b0.GetColumnAlias();
    df.ColumnSize = b0.GetColumnSize().ToString();
    df.Scale = b0.GetScale().ToString();
    df.DataType =MapTypeName((EvdeFen.Sql.ColumnType)b0.GetDataType());
    df.IsKey = b0.GetIsKey();
    hp.Add(df);
   }
   ld.SetCreateColumns(hp);
   return ld.Build();
  } private static string MapTypeName(EvdeFen.Sql.ColumnType type) { switch (type) { case EvdeFen.Sql.ColumnType.TEXT: return "VARCHAR"; case EvdeFen.Sql.ColumnType.INT: return "INT"; case EvdeFen.Sql.ColumnType.LONG: return "BIGINT"; case EvdeFen.Sql.ColumnType.SHORT: return "SMALLINT"; case EvdeFen.Sql.ColumnType.BOOLEAN: return "BIT"; case EvdeFen.Sql.ColumnType.SINGLE: return "FLOAT"; case EvdeFen.Sql.ColumnType.DOUBLE: return "DOUBLE"; case EvdeFen.Sql.ColumnType.DECIMAL: return "DECIMAL"; case EvdeFen.Sql.ColumnType.TIMESTAMP: return "TIMESTAMP"; case EvdeFen.Sql.ColumnType.DATE: return "DATE"; case EvdeFen.Sql.ColumnType.TIME: return "TIME"; case EvdeFen.Sql.ColumnType.BYTEARRAY: return "BINARY"; default: return "VARCHAR";} }
   private static string BuildInsertSql(EvdeFen.Sql.SqlTable e, EvdeFen.Sql.ColumnInfo[] f) { EvdeFen.Sql.SqlBuilder ld =EvdeFen.Sql.SqlBuilder.CreateBuilder();ld.SetStatement(new EvdeFen.Sql.SqlInsertStatement(ld.GetDialectProcessor())); ld.SetTable(e); EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> rs =new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
     // One collection serves as both the column list and the value list, each entry being the
     // alias paired with a "?" placeholder.
     for (int j = 0; j < f.Length; j++) { var b0 = f[j]; rs.Add(new EvdeFen.Sql.SqlGeneralColumn(b0.GetColumnAlias(),new EvdeFen.Sql.SqlValueExpression("?"))); }
     ld.SetColumns(rs);  ld.SetValues(rs);  return ld.Build(); } private static EvdeFen.Sql.QueryParameterCollection CreateParameters(EvdeFen.Sql.ColumnInfo[] columns) {
      EvdeFen.Sql.QueryParameterCollection rs = new EvdeFen.Sql.QueryParameterCollection();
      // Each parameter takes the column's alias and data type and starts with a null value, filled
      // in per row.
      for (var j = 0; j < columns.Length; j++) { var col = columns[j]; rs.Add(new EvdeFen.Sql.QueryParameter(col.GetColumnAlias(), col.GetDataType(), (System.Object)null)); }
      return rs;
  } private static EvdeFen.Sql.IDataAccess CreateExportAccess(string scheme, string setting) {
   DevOpsConnection prop = new DataExportProperties("Data Export Provider"); prop.SetConnectionProperty("_connection", setting);
   // The whole settings string is also stored under "_connection"; a parse error stops reading but
   // keeps the pairs already set.
   ConnectionStringReader file = new ConnectionStringReader(setting); while (true) { ConnectionStringPair reader;  try {reader = file.d(); if (null == reader) break; prop.SetConnectionProperty(reader.s, reader.e); } catch (System.Exception){break;}}
   // Only a scheme for which StringHelper.n(scheme, "csv") holds yields an export access; any
   // other scheme throws DataAccessException.
   if (StringHelper.n(scheme, "csv")) { return new DataExportAccess(prop, null); } throw new DataAccessException("",MessageFormatter.F("Invalid database URL: '{0}'", scheme)); } private static string[] SplitUrl(string value) {
    // "://" is searched for in a lower-cased copy, while the parts before and after that
    // three-character separator come from the original value; null or a value without "://" yields
    // null.
    string dict;  int count;  if (null != value) { dict = value.ToLower(); count = dict.IndexOf("://"); if (count > -1) { string[] rs = new string[2]; rs[0] = StringHelper.u(value, 0, count);
     rs[1] = StringHelper.u(value, count + 3, value.Length); return rs;}}
    return null;
  }
 }
}
