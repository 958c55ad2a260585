/*
 * Puts a cache in front of a metadata source so that catalogs, schemas, tables, columns, indexes,
 * procedures and procedure parameters are each either passed straight to phiDataSource, when that
 * kind's switch in phiMetaImpl is off, or answered from the MetaCache and, on a miss, fetched live
 * and stored. The switches are computed once in the constructor, but the cache and the table-type
 * extension are created only in Connect, so Connect must run before any cached query, and Close
 * calls sl on the cache. Every public getter climbs the same ladder. First comes an unlocked read,
 * made only when HasCacheFlag finds bit W, with a Fetch*Sync helper taking over if that read
 * throws MetaCacheException. Next comes a re-read under the per-key monitor object from Vs, then a
 * re-read under the ROOT monitor from Vs, and finally the live query and a store step under the
 * object from Vg, entered while ROOT is still held.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Threading;

using EvdeFen.Sql;

namespace DevOpsConnector {
  /// <summary>
  /// Overrides the metadata getters of ProxyIDataAccess; the connection and the source are also
  /// handed to the base constructor.
  /// </summary>
  class MetadataCacheContext : ProxyIDataAccess {
    /// <summary>
    /// Used to write every log line through e, to read connection properties and options, and as
    /// the argument when Connect creates the cache and resolves the table-type extension.
    /// </summary>
    DataConnection phiDataContext;
    /// <summary>
    /// Null until Connect assigns it; the getters reach it through GetMetaCache and the Fetch*Sync
    /// helpers read the field directly.
    /// </summary>
    MetaCache phiMetaCache;
    /// <summary>
    /// Answers every cache miss and every request for a kind whose caching is switched off; Connect
    /// throws when it is null.
    /// </summary>
    IDataAccess phiDataSource;
    /// <summary>
    /// Assigned in Connect from pV; while it is null, GetTableKind decides between "T" and "V" by
    /// calling yr with "TABLE".
    /// </summary>
    ITableTypeExtension phiTableTypeExtension;
    /// <summary>
    /// Per-kind switches filled once by CreateCacheSettings; each getter tests exactly one of them
    /// before touching the cache.
    /// </summary>
    CacheSettings phiMetaImpl;

    /// <summary>
    /// The settings are derived here, at construction, so connection properties or options changed
    /// later do not alter which kinds this instance caches.
    /// </summary>
    public MetadataCacheContext(DataConnection Connection, IDataAccess MetadataSource) : base(Connection, MetadataSource) {
      phiDataContext = Connection;
      phiDataSource = MetadataSource;
      phiMetaImpl = CreateCacheSettings(Connection);
    }

    //METADATA API IMPLEMENTATION

    public override CatalogInfo[] GetCatalogs() {
      // catalogAsyncCheck only mirrors the monitor object currently taken; the obj local is the
      // one that is entered and exited.
      object catalogAsyncCheck = null;
      object catalogRefresh = null;
      // GetMetaCache returns null until Connect has run, so with catalog caching on, the
      // HasCacheFlag call below needs Connect to have happened first.
      MetaCache oTempMeta = this.GetMetaCache();
      CatalogInfo[] catalogInfos = null;
      object catalogAsyncCheck2;
      object obj;

      //Check Meta
      if (!phiMetaImpl.O) return phiDataSource.GetCatalogs();
      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        // Unlocked first attempt, made only when HasCacheFlag finds bit W in the value sj returns;
        // a MetaCacheException from sD hands the work to FetchCatalogsSync, which can query the
        // source and store the answer itself.
        try {
          catalogInfos = oTempMeta.sD();
        } catch (MetaCacheException) {
          // The Vg object for CATALOG is kept so that, if the synchronous fetch still yields null
          // and the live path below runs, the store step reuses it.
          catalogRefresh = oTempMeta.Vg("CATALOG", null, null, null);
          catalogInfos = this.FetchCatalogsSync();
        }
      }
      // Null here covers three cases: W was clear, sD returned null, or FetchCatalogsSync returned
      // null; each one continues into the locked ladder.
      if (catalogInfos == null) {
        //Check for LOCK
        catalogAsyncCheck2 = oTempMeta.Vs("CATALOG", null, null, null);
        // Re-read under the CATALOG monitor from Vs, so a caller that waited while another thread
        // stored the catalogs can pick them up without a live query.
        try {
          obj = catalogAsyncCheck = catalogAsyncCheck2;
          try {
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              // A MetaCacheException at this step is swallowed and treated like a miss; it does
              // not set a refresh flag.
              catalogInfos = oTempMeta.sD();
            } catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (catalogInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved catalog from MetaCache Success: {0} results", catalogInfos.Length), 2, "META", "Schema");
          return catalogInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          catalogAsyncCheck2 = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = catalogAsyncCheck = catalogAsyncCheck2;
            try {
              // ROOT is entered with null keys by every getter before its live query; the cache is
              // read a third time under it before the source is asked.
              Monitor.Enter(obj);
              // Becomes true only when the read under ROOT throws rather than returns null, and
              // only then is Y called before storing.
              bool phcRefresh = false;
              {
                //Check cache for data
                try {
                  // Catches data stored by another thread between releasing the CATALOG monitor
                  // and acquiring ROOT.
                  catalogInfos = oTempMeta.sD();
                } catch (MetaCacheException) {
                  phcRefresh = true;
                }
                if (catalogInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved catalog from MetaCache Success: {0} results", catalogInfos.Length), 2, "META", "Schema");
                  return catalogInfos;
                }

                //Query              
                catalogInfos = phiDataSource.GetCatalogs();
                // The source may return null; the log then counts 0, and null is still passed to
                // Hi and returned.
                this.phiDataContext.e(MessageFormatter2.F("Retrieved catalog from LiveServer Success: {0} results", catalogInfos == null ? 0 : catalogInfos.Length), 2, "META", "Schema");

                //Store Query
                if (catalogRefresh == null) catalogRefresh = oTempMeta.Vg("CATALOG", null, null, null);
                // Reuses the Vg object from the first attempt when there was one; it is entered
                // while ROOT is held, so the order is always ROOT first and then this object.
                object refreshObj = catalogRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y receives ROOT and CATALOG as its last two arguments, and only after a
                  // MetaCacheException in the read under ROOT.
                  if (phcRefresh) oTempMeta.Y(null, null, null, "ROOT", "CATALOG");
                  oTempMeta.Hi(catalogInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted catalog into MetaCache Success: {0} results", catalogInfos == null ? 0 : catalogInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          // Both monitors are released by now; the result is whatever the source returned,
          // possibly null.
          return catalogInfos;
        }
      }
      else {
        // Reached on a non-null result from the unlocked first attempt, either straight from sD or
        // from FetchCatalogsSync.
        this.phiDataContext.e(MessageFormatter2.F("Retrieved catalog from MetaCache Success: {0} results", catalogInfos.Length), 2, "META", "Schema");
        return catalogInfos;
      }
    }

    /// <summary>
    /// Same ladder as GetCatalogs, keyed by catalog; a null catalog is passed unchanged to the
    /// cache and the source and appears as &lt;NULL&gt; in the logs.
    /// </summary>
    public override SchemaInfo[] GetSchemas(string catalog) {
      object schemaAsyncCheck = null, schemaRefresh = null;
      MetaCache oTempMeta = this.GetMetaCache();
      SchemaInfo[] schemaInfos = null;
      object schemaAsyncCheck2;
      object obj;

      //Check Meta
      if (!phiMetaImpl.N) return phiDataSource.GetSchemas(catalog);
      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          schemaInfos = oTempMeta.Hj(catalog);
        } catch (MetaCacheException) {
          // This Vg key includes the catalog; if FetchSchemasSync returns null, the store step
          // below reuses this object.
          schemaRefresh = oTempMeta.Vg("SCHEMA", catalog, null, null);
          schemaInfos = this.FetchSchemasSync(catalog);
        }
      }
      if (schemaInfos == null) {
        //Check for LOCK
        schemaAsyncCheck2 = oTempMeta.Vs("SCHEMA", catalog, null, null);
        try {
          obj = schemaAsyncCheck = schemaAsyncCheck2;
          try {
            // Per-catalog monitor from Vs; waiting here lets a concurrent store for the same
            // catalog finish before the cache is read again.
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              schemaInfos = oTempMeta.Hj(catalog);
            } catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (schemaInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved schema from MetaCache: [{0}] Success: {1} results", catalog == null ? "<NULL>" : catalog, schemaInfos.Length), 2, "META", "Schema");
          return schemaInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          schemaAsyncCheck2 = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = schemaAsyncCheck = schemaAsyncCheck2;
            try {
              Monitor.Enter(obj);
              bool phcRefresh = false;
              {
                //Check cache for data
                try {
                  schemaInfos = oTempMeta.Hj(catalog);
                } catch (MetaCacheException) {
                  // Only this read, the one under ROOT, decides whether Y is called before xm.
                  phcRefresh = true;
                }
                if (schemaInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved schema from MetaCache: [{0}] Success: {1} results", catalog == null ? "<NULL>" : catalog, schemaInfos.Length), 2, "META", "Schema");
                  return schemaInfos;
                }

                //Query              
                schemaInfos = phiDataSource.GetSchemas(catalog);
                this.phiDataContext.e(MessageFormatter2.F("Retrieved schema from LiveServer: [{0}] Success: {1} results", catalog == null ? "<NULL>" : catalog, schemaInfos == null ? 0 : schemaInfos.Length), 2, "META", "Schema");

                //Store Query
                if (schemaRefresh == null) schemaRefresh = oTempMeta.Vg("SCHEMA", catalog, null, null);
                object refreshObj = schemaRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y receives the catalog together with CATALOG and SCHEMA as its last two
                  // arguments, and runs only when the read under ROOT threw.
                  if (phcRefresh) oTempMeta.Y(catalog, null, null, "CATALOG", "SCHEMA");
                  oTempMeta.xm(catalog, schemaInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted schema into MetaCache: [{0}] Success: {1} results", catalog == null ? "<NULL>" : catalog, schemaInfos == null ? 0 : schemaInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          return schemaInfos;
        }
      }
      else {
        this.phiDataContext.e(MessageFormatter2.F("Retrieved schema from MetaCache: [{0}] Success: {1} results", catalog == null ? "<NULL>" : catalog, schemaInfos.Length), 2, "META", "Schema");
        return schemaInfos;
      }
    }

    /// <summary>
    /// Besides the common ladder, this getter may replace the caller's type list with null for the
    /// cache and source, and then filter the results back to the caller's types.
    /// </summary>
    public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
      object tablesAsyncCheck = null;
      string[] TableTypeForQuery;
      MetaCache oTempMeta = this.GetMetaCache();
      TableInfo[] tableInfos = null;
      object tableRefresh = null;
      object tableAsyncCheck;
      object obj;

      //Check Meta
      if (!phiMetaImpl.c) return phiDataSource.GetTables(catalog, schema, table, tableTypes);

      //If all we want is a combo of tables and views, don't specificy the type
      if (tableTypes != null && (!this.IsFullMetadataFor("Tables") || !this.IsFullMetadataFor("Views"))) {
        // Examples: tableTypes {"TABLE"} keeps that same array; {"TABLE","VIEW"} or an empty array
        // becomes null, so the cache and the source see no type filter; when both Tables and Views
        // are in QueryFullMetadata, every list becomes null.
        if (tableTypes.Length == 1) TableTypeForQuery = tableTypes;
        else TableTypeForQuery = null;
      }
      else TableTypeForQuery = null;

      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          // The cache is read with TableTypeForQuery, not with the caller's types.
          tableInfos = oTempMeta.m(catalog, schema, table, TableTypeForQuery);
        } catch (MetaCacheException) {
          tableRefresh = oTempMeta.Vg("TABLE", catalog, schema, table);
          tableInfos = this.FetchTablesSync(catalog, schema, table, TableTypeForQuery);
        }
        // Unlike catalogs and schemas, a hit here returns immediately. The reference test
        // TableTypeForQuery != tableTypes is true exactly when the list was replaced by null while
        // the caller passed types, e.g. {"TABLE","VIEW"} read as null and then cut back to those
        // two types.
        if (tableInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved table schema from MetaCache: Table: [{0}] TableType: [{1}] Success: {2} results", table == null ? "<NULL>" : table, TableTypeForQuery == null ? "<NULL>" : TableTypeForQuery[0], tableInfos.Length), 2, "META", "Schema");

          //Filter for Table __AND__ View.
          if (TableTypeForQuery != tableTypes)
            tableInfos = this.FilterByTableTypes(tableInfos, tableTypes);
          return tableInfos;
        }
      }
      if (tableInfos == null) {
        //Check for LOCK                
        tableAsyncCheck = oTempMeta.Vs("TABLE", catalog, schema, table);
        try {
          obj = tablesAsyncCheck = tableAsyncCheck;
          try {
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              // Same read as the first attempt, but inside the per-table monitor; an exception
              // leaves tableInfos null.
              tableInfos = oTempMeta.m(catalog, schema, table, TableTypeForQuery);
            } catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (tableInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved table schema from MetaCache: Table: [{0}] TableType: [{1}] Success: {2} results", table == null ? "<NULL>" : table, TableTypeForQuery == null ? "<NULL>" : TableTypeForQuery[0], tableInfos.Length), 2, "META", "Schema");

          //Filter for Table __AND__ View.
          if (TableTypeForQuery != tableTypes)
            tableInfos = this.FilterByTableTypes(tableInfos, tableTypes);
          return tableInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          tableAsyncCheck = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = tablesAsyncCheck = tableAsyncCheck;
            try {
              Monitor.Enter(obj);
              bool phcRefresh = false;
              {
                //Check cache for data
                try {
                  // A MetaCacheException here sets phcRefresh, which makes Y run before W below.
                  tableInfos = oTempMeta.m(catalog, schema, table, TableTypeForQuery);
                } catch (MetaCacheException) { phcRefresh = true; }

                if (tableInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved table schema from MetaCache: Table: [{0}] TableType: [{1}] Success: {2} results", table == null ? "<NULL>" : table, TableTypeForQuery == null ? "<NULL>" : TableTypeForQuery[0], tableInfos.Length), 2, "META", "Schema");
                  //Filter for Table __AND__ View.
                  if (TableTypeForQuery != tableTypes)
                    tableInfos = this.FilterByTableTypes(tableInfos, tableTypes);
                  return tableInfos;
                }

                //Query
                string qCatalog = catalog, qSchema = schema, qTable = null;
                // The table name goes to the source only when the shared options ask for exact
                // table filtering or a pseudo-table provider is set; otherwise every table in the
                // catalog and schema is fetched and stored with a null table.
                bool metadataTableExactFilter = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(DbOptions.SupportsMetadataTableExactFilter, false);
                bool pseudoTableProvider = AzureDevOpsSettings.sharedOptions.GetConfigAsObject(DbOptions.PseudoTableProvider) != null;
                if (metadataTableExactFilter || pseudoTableProvider)
                {
                    qTable = table;
                }
                // In full-metadata mode for the requested types, all three filters are dropped so
                // that one call loads the whole set; the read after the store step then narrows it
                // back to the caller's catalog, schema and table.
                if (this.IsFullMetadataForTypes(tableTypes))
                {
                    qCatalog = null;
                    qSchema = null;
                    qTable = null;
                }
                // The source receives TableTypeForQuery, so a request for several types reaches it
                // without a type filter.
                tableInfos = phiDataSource.GetTables(qCatalog, qSchema, qTable, TableTypeForQuery);

                //Store Query
                if (tableRefresh == null) tableRefresh = oTempMeta.Vg("TABLE", catalog, schema, table);
                object refreshObj = tableRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved table schema from LiveServer: Table: [{0}] TableType: [{1}] Success: {2} results", table == null ? "<NULL>" : table, TableTypeForQuery == null ? "<NULL>" : TableTypeForQuery[0], tableInfos == null ? 0 : tableInfos.Length), 2, "META", "Schema");
                  // Y and W receive the values actually sent to the source, so the stored entry
                  // matches what was fetched rather than the narrower request.
                  if (phcRefresh) oTempMeta.Y(qCatalog, qSchema, qTable, "SCHEMA", "TABLE");
                  oTempMeta.W(qCatalog, qSchema, qTable, TableTypeForQuery, tableInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted table schema into MetaCache: Table: [{0}] TableType: [{1}] Success: {2} results", table == null ? "<NULL>" : table, TableTypeForQuery == null ? "<NULL>" : TableTypeForQuery[0], tableInfos == null ? 0 : tableInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
                // After a full-metadata load, the array returned comes from m with the caller's
                // filters and TableTypeForQuery, not from the whole fetched set.
                if (this.IsFullMetadataForTypes(tableTypes))
                  tableInfos = oTempMeta.m(catalog, schema, table, TableTypeForQuery);
                //Just In case, filter for Table __AND__ View.
                if (TableTypeForQuery != tableTypes && tableInfos != null)
                  tableInfos = this.FilterByTableTypes(tableInfos, tableTypes);

              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          
          // The filter step calls t.Length, so it is skipped when the result is null.
          return tableInfos;
        }
      }
      return null;
    }

    /// <summary>
    /// Same ladder as GetTables without type handling; in full-metadata mode for Columns, all
    /// filters are widened before the live query.
    /// </summary>
    public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      object columnsAsyncCheck = null;
      MetaCache oTempMeta = this.GetMetaCache();
      ColumnInfo[] columnInfos = null;
      object columnRefresh = null;
      object columnAsyncCheck;
      object obj;

      //Check Meta
      if (!phiMetaImpl.v) return phiDataSource.GetColumns(catalog, schema, table);

      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          columnInfos = oTempMeta.xt(catalog, schema, table);
        } catch (MetaCacheException) {
          columnRefresh = oTempMeta.Vg("COLUMNS", catalog, schema, table);
          columnInfos = this.FetchColumnsSync(catalog, schema, table);
        }
        if (columnInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved column schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, columnInfos.Length), 2, "META", "Schema");
          return columnInfos;
        }
      }
      if (columnInfos == null) {
        //Check for LOCK
        columnAsyncCheck = oTempMeta.Vs("COLUMNS", catalog, schema, table);
        try {
          obj = columnsAsyncCheck = columnAsyncCheck;
          try {
            // Here the catch belongs to the try that also holds Monitor.Enter; a
            // MetaCacheException from xt is swallowed, and the finally still releases the monitor.
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            columnInfos = oTempMeta.xt(catalog, schema, table);
          } catch (MetaCacheException) { } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (columnInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved column schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, columnInfos.Length), 2, "META", "Schema");
          return columnInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          columnAsyncCheck = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = columnsAsyncCheck = columnAsyncCheck;
            try {
              Monitor.Enter(obj);
              {
                //Check cache for data
                bool phcRefresh = false;
                try {
                  columnInfos = oTempMeta.xt(catalog, schema, table);
                } catch (MetaCacheException) { phcRefresh = true; }
                if (columnInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved column schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, columnInfos.Length), 2, "META", "Schema");
                  return columnInfos;
                }

                //Query
                string qCatalog = catalog;
                string qSchema = schema;
                string qTable = table;
                // Example: GetColumns("c","s","t") with Columns in QueryFullMetadata calls
                // GetColumns(null,null,null) on the source, passes null keys to Y and VV, and then
                // reads only c, s, t back through xt.
                if (this.IsFullMetadataFor("Columns"))
                {
                    qCatalog = null;
                    qSchema = null;
                    qTable = null;
                }
                columnInfos = phiDataSource.GetColumns(qCatalog, qSchema, qTable);
                this.phiDataContext.e(MessageFormatter2.F("Retrieved column schema from LiveServer: [{0}] Success: {1} results", table == null ? "<NULL>" : table, columnInfos == null ? 0 : columnInfos.Length), 2, "META", "Schema");

                //Store Query
                if (columnRefresh == null) columnRefresh = oTempMeta.Vg("COLUMNS", catalog, schema, table);
                object refreshObj = columnRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y gets TABLE and COLUMNS as its last two arguments, and runs only when the
                  // read under ROOT threw.
                  if (phcRefresh) oTempMeta.Y(qCatalog, qSchema, qTable, "TABLE", "COLUMNS");
                  oTempMeta.VV(qCatalog, qSchema, qTable, columnInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted column schema into MetaCache: [{0}] Success: {1} results", qCatalog == null ? "<NULL>" : qCatalog, columnInfos == null ? 0 : columnInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }

                if (this.IsFullMetadataFor("Columns"))
                {
                    columnInfos = oTempMeta.xt(catalog, schema, table);
                }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          return columnInfos;
        }
      }
      return null;
    }

    /// <summary>
    /// Same ladder as GetColumns without widening: the source, Y and Vp all receive the caller's
    /// catalog, schema and table unchanged.
    /// </summary>
    public override IndexInfo[] GetIndexes(string catalog, string schema, string table) {
      object indexAsyncCheck = null;
      MetaCache oTempMeta = this.GetMetaCache();
      IndexInfo[] indexInfos = null;
      object indexRefresh = null;
      object indexAsyncCheck2;
      object obj;

      //Check Meta
      if (!phiMetaImpl.H) return phiDataSource.GetIndexes(catalog, schema, table);

      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          indexInfos = oTempMeta.xx(catalog, schema, table);
        } catch (MetaCacheException) {
          indexRefresh = oTempMeta.Vg("INDEXES", catalog, schema, table);
          indexInfos = this.FetchIndexesSync(catalog, schema, table);
        }
        if (indexInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved indexes schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, indexInfos.Length), 2, "META", "Schema");
          return indexInfos;
        }
      }
      if (indexInfos == null) {
        //Check for LOCK
        indexAsyncCheck2 = oTempMeta.Vs("INDEXES", catalog, schema, table);
        try {
          obj = indexAsyncCheck = indexAsyncCheck2;
          try {
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              indexInfos = oTempMeta.xx(catalog, schema, table);
            } catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (indexInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved indexes schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, indexInfos.Length), 2, "META", "Schema");
          return indexInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          indexAsyncCheck2 = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = indexAsyncCheck = indexAsyncCheck2;
            try {
              Monitor.Enter(obj);
              {
                //Check cache for data
                bool phcRefresh = false;
                try {
                  indexInfos = oTempMeta.xx(catalog, schema, table);
                } catch (MetaCacheException) { phcRefresh = true; }
                if (indexInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved indexes schema from MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, indexInfos.Length), 2, "META", "Schema");
                  return indexInfos;
                }

                //Query
                indexInfos = phiDataSource.GetIndexes(catalog, schema, table);
                this.phiDataContext.e(MessageFormatter2.F("Retrieved indexes schema from LiveServer: [{0}] Success: {1} results", table == null ? "<NULL>" : table, indexInfos == null ? 0 : indexInfos.Length), 2, "META", "Schema");

                //Store Query
                if (indexRefresh == null) indexRefresh = oTempMeta.Vg("INDEXES", catalog, schema, table);
                object refreshObj = indexRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y gets TABLE and INDEXES as its last two arguments, and runs only after a
                  // MetaCacheException under ROOT.
                  if (phcRefresh) oTempMeta.Y(catalog, schema, table, "TABLE", "INDEXES");
                  oTempMeta.Vp(catalog, schema, table, indexInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted indexes schema into MetaCache: [{0}] Success: {1} results", table == null ? "<NULL>" : table, indexInfos == null ? 0 : indexInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          return indexInfos;
        }
      }
      return null;
    }

    /// <summary>
    /// Same ladder as GetIndexes, keyed by procedure; a null procedure name is passed through and
    /// logged as &lt;NULL&gt;.
    /// </summary>
    public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      object procedureAsyncCheck = null;
      MetaCache oTempMeta = this.GetMetaCache();
      SpInfo[] procedureInfos = null;
      object procedureRefresh = null;
      object procedureAsyncCheck2;
      object obj;

      //Check Meta
      if (!phiMetaImpl.F) return phiDataSource.GetProcedures(catalog, schema, procedure);

      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          procedureInfos = oTempMeta.Vz(catalog, schema, procedure);
        } catch (MetaCacheException) {
          procedureRefresh = oTempMeta.Vg("PROCEDURE", catalog, schema, procedure);
          procedureInfos = this.FetchProceduresSync(catalog, schema, procedure);
        }
        if (procedureInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
          return procedureInfos;
        }
      }
      if (procedureInfos == null) {
        //Check for LOCK
        procedureAsyncCheck2 = oTempMeta.Vs("PROCEDURE", catalog, schema, procedure);
        try {
          obj = procedureAsyncCheck = procedureAsyncCheck2;
          try {
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              procedureInfos = oTempMeta.Vz(catalog, schema, procedure);
            } catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (procedureInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
          return procedureInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          procedureAsyncCheck2 = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = procedureAsyncCheck = procedureAsyncCheck2;
            try {
              Monitor.Enter(obj);
              {
                //Check cache for data
                bool phcRefresh = false;
                try {
                  procedureInfos = oTempMeta.Vz(catalog, schema, procedure);
                } catch (MetaCacheException) { phcRefresh = true; }
                if (procedureInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
                  return procedureInfos;
                }

                //Query
                procedureInfos = phiDataSource.GetProcedures(catalog, schema, procedure);
                this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure schema from LiveServer: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos == null ? 0 : procedureInfos.Length), 2, "META", "Schema");

                //Store Query
                if (procedureRefresh == null) procedureRefresh = oTempMeta.Vg("PROCEDURE", catalog, schema, procedure);
                object refreshObj = procedureRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y gets SCHEMA and PROCEDURE as its last two arguments, and runs only after a
                  // MetaCacheException under ROOT.
                  if (phcRefresh) oTempMeta.Y(catalog, schema, procedure, "SCHEMA", "PROCEDURE");
                  oTempMeta.Vt(catalog, schema, procedure, procedureInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted procedure schema into MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos == null ? 0 : procedureInfos.Length), 2, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          return procedureInfos;
        }
      }
      return null;
    }

    /// <summary>
    /// Same ladder as GetProcedures; its fallback FetchProcedureParametersSync takes no monitors of
    /// its own.
    /// </summary>
    public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      object procedureAsyncCheck = null;
      MetaCache oTempMeta = this.GetMetaCache();
      SpParameterInfo[] procedureInfos = null;
      object procedureRefresh = null;
      object parameterAsyncCheck;
      object obj;

      //Check Meta
      if (!phiMetaImpl.r) return phiDataSource.GetProcedureParameters(catalog, schema, procedure);

      //try CACHE
      if (HasCacheFlag(oTempMeta, MetaCacheFlags.W)) {
        try {
          procedureInfos = oTempMeta.xV(catalog, schema, procedure);
        } catch (MetaCacheException) {
          procedureRefresh = oTempMeta.Vg("PARAMETERS", catalog, schema, procedure);
          procedureInfos = this.FetchProcedureParametersSync(catalog, schema, procedure);
        }
        if (procedureInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure parameters schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
          return procedureInfos;
        }
      }
      if (procedureInfos == null) {
        //Check for LOCK
        parameterAsyncCheck = oTempMeta.Vs("PARAMETERS", catalog, schema, procedure);
        try {
          obj = procedureAsyncCheck = parameterAsyncCheck;
          try {
            Monitor.Enter(obj);
            //Lock Success, Get data again;
            try {
              procedureInfos = oTempMeta.xV(catalog, schema, procedure);
            }
            catch (MetaCacheException) { }
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
        if (procedureInfos != null) {
          this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure parameters schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
          return procedureInfos;
        }
        else {
          //Get lock on ROOT for query and refresh
          parameterAsyncCheck = oTempMeta.Vs("ROOT", null, null, null);
          try {
            obj = procedureAsyncCheck = parameterAsyncCheck;
            try {
              Monitor.Enter(obj);
              {
                //Check cache for data
                bool phcRefresh = false;
                try {
                  procedureInfos = oTempMeta.xV(catalog, schema, procedure);
                } catch (MetaCacheException) { phcRefresh = true; }
                if (procedureInfos != null) {
                  this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure parameters schema from MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos.Length), 2, "META", "Schema");
                  return procedureInfos;
                }

                //Query
                procedureInfos = phiDataSource.GetProcedureParameters(catalog, schema, procedure);
                this.phiDataContext.e(MessageFormatter2.F("Retrieved procedure parameters schema from LiveServer: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos == null ? 0 : procedureInfos.Length), 2, "META", "Schema");

                //Store Query
                if (procedureRefresh == null) procedureRefresh = oTempMeta.Vg("PARAMETERS", catalog, schema, procedure);
                object refreshObj = procedureRefresh;
                try {
                  Monitor.Enter(refreshObj);
                  // Y gets PROCEDURE and PARAMETERS as its last two arguments, and runs only after
                  // a MetaCacheException under ROOT.
                  if (phcRefresh) oTempMeta.Y(catalog, schema, procedure, "PROCEDURE", "PARAMETERS");
                  oTempMeta.Vx(catalog, schema, procedure, procedureInfos);
                  this.phiDataContext.e(MessageFormatter2.F("Inserted procedure parameters schema into MetaCache: [{0}] Success: {1} results", procedure == null ? "<NULL>" : procedure, procedureInfos == null ? 0 : procedureInfos.Length), 1, "META", "Schema");
                } finally { if (refreshObj != null) Monitor.Exit(refreshObj); }
              }
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
          return procedureInfos;
        }
      }
      return null;
    }

    public override void Connect() {
      // Checked before anything else, so a missing source fails with DataAccessException and
      // leaves both the extension and the cache unset.
      if (this.phiDataSource == null) throw new DataAccessException("MetadataCacheContext", "There is no source DataContext!");
      try {
        //Initialize Table Type Handler
        this.phiTableTypeExtension = (ITableTypeExtension)phiDataContext.pV(typeof(ITableTypeExtension));

        //Setup Meta Context
        this.phiMetaCache = new MetaCacheFactory().y(this.phiDataContext);
        //Setup Meta Store
        phiMetaCache.sN();
      } catch (Exception ex) {
        // A failure is logged at level 1 when a logger exists and then rethrown as a plain
        // Exception whose message is LD's text and whose inner exception is the original.
        ILogger logger = phiDataContext.GetLogger();
        if (logger != null) {
          logger.Log(1, "MetadataCacheContex", StringUtil.LD(ex));
        }
        throw new Exception(StringUtil.LD(ex), ex);
      }
    }

    /// <summary>
    /// Does nothing when Connect never assigned the cache; otherwise it calls sl on it.
    /// </summary>
    public override void Close() {
      //Close Meta Store
      if (this.phiMetaCache != null) this.phiMetaCache.sl();
    }

    /// <summary>
    /// Flags are filled in pairs from a single result each: O and N, read by GetCatalogs and
    /// GetSchemas, both come from the Schemas setting, and G and c come from Tables, with c read by
    /// GetTables. So switching schema caching off also sends catalog requests straight to the
    /// source.
    /// </summary>
    public static CacheSettings CreateCacheSettings(DataConnection connection) {
      CacheSettings metaImplSettings = new CacheSettings();

      metaImplSettings.O = metaImplSettings.N = IsCacheEnabled(CacheKind.Schemas, connection);
      metaImplSettings.G = metaImplSettings.c = IsCacheEnabled(CacheKind.Tables, connection);

      metaImplSettings.v = IsCacheEnabled(CacheKind.Columns, connection);
      metaImplSettings.F = IsCacheEnabled(CacheKind.Procedures, connection);
      metaImplSettings.r = IsCacheEnabled(CacheKind.ProcedureParameters, connection);
      metaImplSettings.H = IsCacheEnabled(CacheKind.Indexes, connection);

      return metaImplSettings;
    }

    /// <summary>
    /// Returns the field as it stands, null before Connect.
    /// </summary>
    internal MetaCache GetMetaCache() {
      return this.phiMetaCache;
    }

    /// <summary>
    /// Looks s up in the string array stored under QueryFullMetadata; a missing or empty array
    /// gives false, otherwise the answer is whether ys returns more than -1. Callers ask about
    /// "Tables", "Views" and "Columns".
    /// </summary>
    protected internal bool IsFullMetadataFor(string s) {
      // The option must hold a string array or null; any other value makes this cast throw.
      string[] TableSupported = (string[])phiDataContext.GetDbOption(DbOptions.QueryFullMetadata);
      if (TableSupported == null || TableSupported.Length <= 0) return false;
      else return StringUtil.ys(TableSupported, s) > -1;
    }

    /// <summary>
    /// Returns only "T" or "V". With the extension, a type that ys finds in GetTableTypes is "T"
    /// and any other is "V"; without it, yr against "TABLE" decides.
    /// </summary>
    protected internal string GetTableKind(string s) {
      string resultType;
      //Use the ITableTypeExtension if supported on the DataProvider
      if (this.phiTableTypeExtension != null) {
        string[] tableTypes = this.phiTableTypeExtension.GetTableTypes();
        resultType = StringUtil.ys(tableTypes, s) > -1 ? "T" : "V";
      }
      else {
        //if the provider is not overriding the post-fetch TableType parse, use the default implementation
        resultType = StringUtil.yr("TABLE", s) ? "T" : "V";
      }

      return resultType;
    }

    /// <summary>
    /// Catalogs and Schemas share one pair of properties, and Tables and Indexes each have their
    /// own pair. In each pair the singular name is tried first: the first value for which QL is
    /// false goes to yc with the option value as fallback. If both values are QL-true, or if yc
    /// throws, the option value is returned.
    /// </summary>
    private static bool IsCacheEnabled(CacheKind CacheTimeType, DataConnection d) {
      string cacheCreateTime, cacheUpdateTime;

      switch (CacheTimeType) {
        case CacheKind.Catalogs:
        case CacheKind.Schemas:
          cacheCreateTime = d.GetConnectionProperty("cachemetadataschema");
          cacheUpdateTime = d.GetConnectionProperty("cachemetadataschemas");
          // The option value is read through xV with true as its default.
          bool metaCacheSchemas = d.xV(DbOptions.CacheMetadataSchemas, true);
          try {
            if (!StringUtil.QL(cacheCreateTime)) return StringUtil.yc(cacheCreateTime, metaCacheSchemas);
            else if (!StringUtil.QL(cacheUpdateTime)) return StringUtil.yc(cacheUpdateTime, metaCacheSchemas);
            else return metaCacheSchemas;
          } catch (Exception) {
            return metaCacheSchemas;
          }
        case CacheKind.Tables:
          cacheCreateTime = d.GetConnectionProperty("cachemetadatatable");
          cacheUpdateTime = d.GetConnectionProperty("cachemetadatatables");
          bool metaCacheTables = d.xV(DbOptions.CacheMetadataTables, true);
          try {
            if (!StringUtil.QL(cacheCreateTime)) return StringUtil.yc(cacheCreateTime, metaCacheTables);
            else if (!StringUtil.QL(cacheUpdateTime)) return StringUtil.yc(cacheUpdateTime, metaCacheTables);
            else return metaCacheTables;
          } catch (Exception) {
            return metaCacheTables;
          }
        case CacheKind.Columns:
          // Columns, Procedures and ProcedureParameters go through Vf with one property name and
          // the option value, without the exception guard used for the paired kinds.
          return d.Vf("cachemetadatatablecolumns", d.xV(DbOptions.CacheMetadataTableColumns, true));
        case CacheKind.Procedures:
          return d.Vf("cachemetadataprocedures", d.xV(DbOptions.CacheMetadataProcedures, true));
        case CacheKind.ProcedureParameters:
          return d.Vf("cachemetadataprocedureparameters", d.xV(DbOptions.CacheMetadataProcedureParameters, true));
        case CacheKind.Indexes:
          cacheCreateTime = d.GetConnectionProperty("cachemetadataindex");
          cacheUpdateTime = d.GetConnectionProperty("cachemetadataindexes");
          bool metaCacheIndexes = d.xV(DbOptions.CacheMetadataIndex, true);
          try {
            if (!StringUtil.QL(cacheCreateTime)) return StringUtil.yc(cacheCreateTime, metaCacheIndexes);
            else if (!StringUtil.QL(cacheUpdateTime)) return StringUtil.yc(cacheUpdateTime, metaCacheIndexes);
            else return metaCacheIndexes;
          } catch (Exception) {
            return metaCacheIndexes;
          }
        // Any other kind reports false.
        default:
          return false;
      }
    }

    /// <summary>
    /// True when any bit of D is also set in sj's value; e.g. with D = 4 and sj returning 6, 6
    /// &amp; 4 = 4, which is nonzero, so true, while sj returning 3 gives 0 and false.
    /// </summary>
    private static bool HasCacheFlag(MetaCache cZ, long D) {
      if ((cZ.sj() & D) != 0) return true;
      else return false;
    }

    // SyncDataAccess

    //METADATA API IMPLEMENTATION
    private CatalogInfo[] FetchCatalogsSync() {
      // Called from GetCatalogs after sD threw. It re-reads under the CATALOG monitor; a non-null
      // result returns at once, and a null result falls through to the final null so the caller
      // goes on to its own locked ladder. A MetaCacheException leads to a live query under ROOT.
      object catalogAsyncCheck = null;
      MetaCache oMeta = this.phiMetaCache;
      CatalogInfo[] catalogInfos;
      object catalogAsyncCheck2;
      object obj;    
      try {
        catalogAsyncCheck2 = oMeta.Vs("CATALOG", null, null, null);                
        try {
          obj = catalogAsyncCheck = catalogAsyncCheck2;
          try {
            Monitor.Enter(obj);
            catalogInfos = oMeta.sD();
            if (catalogInfos != null)
              return catalogInfos;
          }
          finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
      }
      catch (MetaCacheException) {
        // By the time this catch runs, the inner finally has already released the CATALOG monitor,
        // so it is never held together with ROOT.
        object catalogRootAsyncCheck = null;
        catalogAsyncCheck2 = oMeta.Vs("ROOT", null, null, null);
        try {
          obj = catalogRootAsyncCheck = catalogAsyncCheck2;
          try {
            Monitor.Enter(obj);
            catalogInfos = phiDataSource.GetCatalogs();            
            {
              object sync = oMeta.Vg("CATALOG", null, null, null);
              try {
                Monitor.Enter(sync);
                // Y runs unconditionally here, because this path is reached only after an
                // exception.
                oMeta.Y(null, null, null, "ROOT", "CATALOG");                
                oMeta.Hi(catalogInfos);                
              }
              finally { if (sync != null) Monitor.Exit(sync); }
              // Returns the source's result, possibly null, after releasing both monitors.
              return catalogInfos;
            }
          } finally { if (obj != null) { Monitor.Exit(obj); } }
        } finally { }        
      }
      return null;
    }

    /// <summary>
    /// Same shape as FetchCatalogsSync, keyed by catalog: a non-null read returns, a null read
    /// yields null to GetSchemas, and an exception leads to the live query, Y and xm under ROOT and
    /// then the Vg SCHEMA object.
    /// </summary>
    private SchemaInfo[] FetchSchemasSync(string catalog) {
      object schemaAsyncCheck = null;
      MetaCache oMeta = this.phiMetaCache;
      SchemaInfo[] schemaInfos;
      object obj;
      object schemaAsyncCheck2;
      try {
        schemaAsyncCheck2 = oMeta.Vs("SCHEMA", catalog, null, null);        
        try {
          obj = schemaAsyncCheck = schemaAsyncCheck2;
          try {
            Monitor.Enter(obj);
            schemaInfos = oMeta.Hj(catalog);
            if (schemaInfos != null) return schemaInfos;
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
      }
      catch (MetaCacheException) {
        object schemaRootAsyncCheck = null;
        schemaAsyncCheck2 = oMeta.Vs("ROOT", null, null, null);        
        try {
          obj = schemaRootAsyncCheck = schemaAsyncCheck2;
          try {
            Monitor.Enter(obj);
            schemaInfos = phiDataSource.GetSchemas(catalog);

            object sync = oMeta.Vg("SCHEMA", null, null, null);
            try {
              Monitor.Enter(sync);
              oMeta.Y(catalog, null, null, "CATALOG", "SCHEMA");                
              oMeta.xm(catalog, schemaInfos);              
            }
            finally { if (sync != null) Monitor.Exit(sync); }
            return schemaInfos;
          } finally { if (obj != null) { Monitor.Exit(obj); } }
        } finally { }        
      }
      return null;
    }

    /// <summary>
    /// Same shape, with the full-metadata widening of GetColumns applied only on the exception
    /// path.
    /// </summary>
    private ColumnInfo[] FetchColumnsSync(string catalog, string schema, string table) {
      object columnsAsyncCheck = null;
      MetaCache oMeta = this.phiMetaCache;
      ColumnInfo[] ColumnsInfos;
      try {
        object obj;
        object columnAsyncCheck = oMeta.Vs("COLUMNS", catalog, schema, table);       
        try {
          obj = columnsAsyncCheck = columnAsyncCheck;
          try {
            Monitor.Enter(obj);
            ColumnsInfos = oMeta.xt(catalog, schema, table);
            if (ColumnsInfos != null) return ColumnsInfos;
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
      }
      catch (MetaCacheException) {
        // In full-metadata mode the parameters themselves are set to null, and the req* copies
        // keep the request for the read-back after storing.
        bool bypassCacheColumnsCatalogSchemaTable = this.IsFullMetadataFor("Columns");        
        string reqCatalog = catalog, reqSchema = schema, reqTable = table;
        if (bypassCacheColumnsCatalogSchemaTable) { catalog = schema = table = null; }
        object columnRootAsyncCheck = null;
        var columnAsyncCheck = oMeta.Vs("ROOT", null, null, null);        
        try {
          object obj = columnRootAsyncCheck = columnAsyncCheck;
          try {
            Monitor.Enter(obj);
            ColumnsInfos = phiDataSource.GetColumns(catalog, schema, table);
            {
              // This store step is guarded by the Vg object for TABLE with null keys, entered
              // while ROOT is held.
              object sync = oMeta.Vg("TABLE", null, null, null);
              try {
                Monitor.Enter(sync);
                oMeta.Y(catalog, schema, table, "TABLE", "COLUMNS");
                oMeta.VV(catalog, schema, table, ColumnsInfos);                
              }
              finally { if (sync != null) Monitor.Exit(sync); }
              // After a widened load, the caller receives only the rows xt returns for the
              // original catalog, schema and table.
              if (bypassCacheColumnsCatalogSchemaTable) ColumnsInfos = oMeta.xt(reqCatalog, reqSchema, reqTable);
              return ColumnsInfos;
            }
          } finally { if (obj != null) { Monitor.Exit(obj); } }
        } finally { }        
      }      
      return null;
    }

    /// <summary>
    /// Same shape as FetchColumnsSync without widening; the source, Y and Vp receive the caller's
    /// values as given.
    /// </summary>
    private IndexInfo[] FetchIndexesSync(string catalog, string schema, string table) {
      object indexAsyncCheck = null;
      MetaCache oMeta = this.phiMetaCache;
      IndexInfo[] IndexInfos;
      object  indexAsyncCheck2;
      object obj;
      try {
        indexAsyncCheck2 = oMeta.Vs("INDEXES", catalog, schema, table);
        try {
          obj = indexAsyncCheck = indexAsyncCheck2;
          try {
            Monitor.Enter(obj);
            IndexInfos = oMeta.xx(catalog, schema, table);
            if (IndexInfos != null) return IndexInfos;
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
      }
      catch (MetaCacheException) {
        object indexRootAsyncCheck = null;
        indexAsyncCheck2 = oMeta.Vs("ROOT", null, null, null);
        try {
          obj = indexRootAsyncCheck = indexAsyncCheck2;
          try {
            Monitor.Enter(obj);
            IndexInfos = phiDataSource.GetIndexes(catalog, schema, table);
            {
              object sync = oMeta.Vg("TABLE", null, null, null);
              try {
                Monitor.Enter(sync);
                oMeta.Y(catalog, schema, table, "TABLE", "INDEXES");
                oMeta.Vp(catalog, schema, table, IndexInfos);
              }
              finally { if (sync != null) Monitor.Exit(sync); }
              return IndexInfos;
            }
          } finally { if (obj != null) { Monitor.Exit(obj); } }
        } finally { }        
      }
      return null;
    }

    private TableInfo[] FetchTablesSync(string catalog, string schema, string table, string[] tableTypes)
    {
        // GetTables passes TableTypeForQuery in as tableTypes, so results come back unfiltered by
        // the caller's types and GetTables filters them afterwards.
        object tablesAsyncCheck = null;
        MetaCache oMeta = this.phiMetaCache;
        TableInfo[] tableInfos;
        object tableAsyncCheck;
        object obj;
        try {
          tableAsyncCheck = oMeta.Vs("TABLE", catalog, schema, table);
          try {
            obj = tablesAsyncCheck = tableAsyncCheck;
            try {
              Monitor.Enter(obj);
              tableInfos = oMeta.m(catalog, schema, table, tableTypes);
              if (tableInfos != null) return tableInfos;
            } finally { if (obj != null) Monitor.Exit(obj); }
          } finally { }
        }
        catch (MetaCacheException) {
          // Same table-name and full-metadata widening as in GetTables, computed before ROOT is
          // taken.
          string qCatalog = catalog, qSchema = schema, qTable = null;
          bool metadataTableExactFilter = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(DbOptions.SupportsMetadataTableExactFilter, false);
          bool pseudoTableProvider = AzureDevOpsSettings.sharedOptions.GetConfigAsObject(DbOptions.PseudoTableProvider) != null;
          if (metadataTableExactFilter || pseudoTableProvider)
          {
              qTable = table;
          }
          if (this.IsFullMetadataForTypes(tableTypes))
          {
              qCatalog = null;
              qSchema = null;
              qTable = null;
          }

          object tableRootAsyncCheck = null;            
          var tableAsyncCheck2 = oMeta.Vs("ROOT", null, null, null);
          try {
            obj = tableRootAsyncCheck = tableAsyncCheck2;
            try {
              Monitor.Enter(obj);
              {
                // Unlike the other helpers, the live query itself runs inside the Vg TABLE monitor
                // as well as inside ROOT.
                object sync = oMeta.Vg("TABLE", null, null, null);
                try {
                  Monitor.Enter(sync);
                  tableInfos = phiDataSource.GetTables(qCatalog, qSchema, qTable, tableTypes);

                  //Store Query
                  oMeta.Y(qCatalog, qSchema, qTable, "SCHEMA", "TABLE");                    
                  // Y and W receive the widened query values, matching what the source was asked
                  // for.
                  oMeta.W(qCatalog, qSchema, qTable, tableTypes, tableInfos);                    
                }
                finally { if (sync != null) Monitor.Exit(sync); }
                // After a full-metadata load, m is read with the original catalog, schema and
                // table outside the Vg monitor but still under ROOT.
                if (this.IsFullMetadataForTypes(tableTypes))
                  tableInfos = oMeta.m(catalog, schema, table, tableTypes);
              }
            } finally { if (obj != null) { Monitor.Exit(obj); } }
          } finally { }          
          return tableInfos;
        }
      return null;
    }

    /// <summary>
    /// Same shape as FetchIndexesSync, keyed by procedure; Y and Vt get SCHEMA and PROCEDURE as
    /// their level arguments.
    /// </summary>
    private SpInfo[] FetchProceduresSync(string catalog, string schema, string procedure) {
      object procedureAsyncCheck = null;
      MetaCache oMeta = this.phiMetaCache;
      SpInfo[] procedureInfos;
      object  procedureAsyncCheck2;
      object obj;
      try {
        procedureAsyncCheck2 = oMeta.Vs("PROCEDURE", catalog, schema, procedure);
        try {
          obj = procedureAsyncCheck = procedureAsyncCheck2;
          try {
            Monitor.Enter(obj);
            procedureInfos = oMeta.Vz(catalog, schema, procedure);
            if (procedureInfos != null) return procedureInfos;
          } finally { if (obj != null) Monitor.Exit(obj); }
        } finally { }
      }
      catch (MetaCacheException) {
        object procedureRootAsyncCheck = null;            
        procedureAsyncCheck2 = oMeta.Vs("ROOT", null, null, null);
        try {
          obj = procedureRootAsyncCheck = procedureAsyncCheck2;
          try {
            Monitor.Enter(obj);
            {
              procedureInfos = phiDataSource.GetProcedures(catalog, schema, procedure);
              object sync = oMeta.Vg("PROCEDURE", null, null, null);
              try {
                Monitor.Enter(sync);
                oMeta.Y(catalog, schema, procedure, "SCHEMA", "PROCEDURE");
                oMeta.Vt(catalog, schema, procedure, procedureInfos);
              }
              finally { if (sync != null) Monitor.Exit(sync); }
            }
          } finally { if (obj != null) { Monitor.Exit(obj); } }
        } finally { }        
        // Returned after both monitors are released, holding whatever the source produced.
        return procedureInfos;
      }
      return null;
    }

    /// <summary>
    /// Takes no monitors at all: the read, the live query, Y and Vx all run on the calling thread
    /// without a per-key or ROOT monitor held.
    /// </summary>
    private SpParameterInfo[] FetchProcedureParametersSync(string catalog, string schema, string procedure) {
      MetaCache oMeta = this.phiMetaCache;
      SpParameterInfo[] procedureInfos;
      try {
        procedureInfos = oMeta.xV(catalog, schema, procedure);
        // A null read falls through to the final null, which sends GetProcedureParameters on to
        // its locked ladder.
        if (procedureInfos != null) return procedureInfos;
      }
      catch (MetaCacheException) {
        // Reached only when xV threw, so Y always runs before Vx on this path.
        procedureInfos = phiDataSource.GetProcedureParameters(catalog, schema, procedure);

        //Store Query                    
        oMeta.Y(catalog, schema, procedure, "PROCEDURE", "PARAMETERS");                
        oMeta.Vx(catalog, schema, procedure, procedureInfos);          
        return procedureInfos;
      }      
      return null;
    }

    //Helper
    private TableInfo[] FilterByTableTypes(TableInfo[] t, string[] s) {
      // Keeps each entry of t whose GetTableType passes yk against s, adding matches through h and
      // returning GetAllTables.
      TableInfoCollection tableResultList = new TableInfoCollection();
      for (int i = 0; i < t.Length; i++) {
        TableInfo tableCheck = t[i];
        if (StringUtil.yk(s, tableCheck.GetTableType()))
          tableResultList.h(tableCheck);
      }
      return tableResultList.GetAllTables();
    }

    //Helper
    private bool IsFullMetadataForTypes(string[] s) {            
        // When both Tables and Views are in QueryFullMetadata, any s gives true, e.g. {"SYSTEM
        // TABLE"}, without consulting GetTableKind. With only one of them, s must be null, empty,
        // or have every entry's GetTableKind accepted by yr for that letter ("T" for Tables, "V"
        // for Views); an empty array skips the loop and gives true. With neither, the answer is
        // false.
        bool isTablesSupported = this.IsFullMetadataFor("Tables");
        bool isViewsSupported = this.IsFullMetadataFor("Views");
        if (isTablesSupported && isViewsSupported) return true;
        else if (isTablesSupported)            
            if (s == null)
                return true;
            else
            {
                for (int i = 0; i < s.Length; i++)
                {
                    if (!StringUtil.yr("T", GetTableKind(s[i]))) return false;
                }
                return true;
            }
        else if (isViewsSupported)            
            if (s == null)
                return true;
            else
            {
                for (int i = 0; i < s.Length; i++)
                {
                    if (!StringUtil.yr("V", GetTableKind(s[i]))) return false;
                }
                return true;
            }
        else return false;
    }
  }
}
