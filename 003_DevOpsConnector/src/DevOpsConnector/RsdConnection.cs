/*
 * Implements catalog, schema, table, column, index, procedure, transaction and statement
 * operations by running named .rsd scripts, and falls back to the optional inner data access,
 * innerAccess, where a script is not found. Most operations follow one path: GetScriptPath
 * resolves a script name, an ObjectDictionary is filled from the caller's filters, q runs the
 * script, and the returned DataRow2 rows are mapped to metadata objects. The merge order differs
 * per operation. Catalogs and schemas put inner results before script rows, procedures put them
 * after, and tables, columns and parameters consult the inner access only when their script is
 * absent. GetColumns and Connect can also write per-table schema files through CreateSchema.rsb,
 * guarded by the generatingSchemaFiles flag. CREATE, DROP and ALTER statements reaching
 * ExecuteQuery are routed to handlers that drive sys_tables.rsd.
 */
using EvdeFen.Sql;
using System;
using System.Data;
using System.Collections.Generic;

namespace DevOpsConnector{
  internal class RsdConnection : DataAccessBase{
    /// <summary>
    /// Lazily filled list of the 18 column attribute names handed to the PropertyCollector in
    /// BuildColumns; shared by all instances because it is static, and built at most once, by
    /// InitColumnPropertyNames.
    /// </summary>
    private static string[] columnPropertyNames;
    /// <summary>
    /// Re-entrancy flag for schema file generation in GetColumns and Connect. It is set before any
    /// generation work and cleared in a finally block, so a call on this instance that reaches
    /// either method while generation is running skips the generation block.
    /// </summary>
    private bool generatingSchemaFiles = false;

    /// <summary>
    /// The IDataConnection is cast through object to DataConnection for the base constructor, so
    /// passing any other implementation fails with an InvalidCastException at construction.
    /// </summary>
    public RsdConnection(EvdeFen.Sql.IDataConnection dataConnection, EvdeFen.Sql.IDataAccess dataAccess) : base((DataConnection)(object)dataConnection, dataAccess) {
    }
    /// <summary>
    /// Resolves a script by appending ".rsd" to the name and asking the request factory's k for a
    /// cache entry. It returns null when there is no entry, otherwise the path combined from
    /// entry.W and the file name. Every caller branches on this result to choose between the script
    /// and innerAccess.
    /// </summary>
    private string GetScriptPath(string name){
      string fileName = name + ".rsd";
      CacheEntry entry = GetRequestFactory().k(fileName);
      return (entry == null ? null : StringUtil.yG(entry.W, fileName));
    }
    /// <summary>
    /// The script path is preferred; innerAccess is used only in the other branch, and with neither
    /// available autocommit is reported as true.
    /// </summary>
    public override bool GetAutoCommit(){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","GETAUTOCOMMIT");
        // Runs the transaction script with only the GETAUTOCOMMIT verb; the same sys_transaction
        // script serves every transaction method, distinguished solely by the Verb argument.
        ItemList<DataRow2> rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
        // A null or empty result means autocommit is on. Otherwise the first row's autocommit
        // column decides, with true passed as the default for that value.
        return (rows == null || !(rows.GetCount() > 0) ? true : StringUtil.yc(rows.ItemAt(0).Dz("autocommit"), true));
      }else{
        return (innerAccess != null ? innerAccess.GetAutoCommit() : true);
      }
    }
    public override void SetAutoCommit(bool autoCommit){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","SETAUTOCOMMIT");
        // The flag is sent as the literal text "true" or "false" rather than a boolean object.
        args.G("AutoCommit", autoCommit ? "true" : "false");
        q(null,null,null,0,script,args,0,(ConnectionFlag)1);
      }else if (innerAccess != null){
        innerAccess.SetAutoCommit(autoCommit);
      }
    }
    /// <summary>
    /// Like SetAutoCommit, Commit and Rollback, this sends its verb to the transaction script,
    /// delegates to innerAccess otherwise, and is a no-op when neither exists.
    /// </summary>
    public override void BeginTransaction(){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","BEGIN");
        q(null,null,null,0,script,args,0,(ConnectionFlag)1);
      }else if (innerAccess != null){
        innerAccess.BeginTransaction();
      }
    }
    public override void CommitTransaction(){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","COMMIT");
        q(null,null,null,0,script,args,0,(ConnectionFlag)1);
      }else if (innerAccess != null){
        innerAccess.CommitTransaction();
      }
    }
    public override void RollbackTransaction(){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","ROLLBACK");
        q(null,null,null,0,script,args,0,(ConnectionFlag)1);
      }else if (innerAccess != null){
        innerAccess.RollbackTransaction();
      }
    }
    
    /// <summary>
    /// The isolation level is never read from a script: only innerAccess can report it, and -1 is
    /// returned without one, even if SetIsolationLevel previously sent a level through the script.
    /// </summary>
    public override int GetIsolationLevel(){
      return (innerAccess != null ? innerAccess.GetIsolationLevel() : -1);
    }
    public override void SetIsolationLevel(int level){
      string script = GetScriptPath("sys_transaction");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        args.G("Verb","SETISOLATIONLEVEL");
        // Maps System.Data.IsolationLevel values, compared as ints, to the SQL keyword text the
        // script receives. Unspecified is sent as REPEATABLE READ. Any other value, such as
        // Snapshot or Chaos, throws before the script runs.
        switch (level){
          case (int)System.Data.IsolationLevel.ReadUncommitted:args.G("IsolationLevel","READ UNCOMMITTED");break;
          case (int)System.Data.IsolationLevel.ReadCommitted:args.G("IsolationLevel","READ COMMITTED");break;
          case (int)System.Data.IsolationLevel.Unspecified:
          case (int)System.Data.IsolationLevel.RepeatableRead:args.G("IsolationLevel","REPEATABLE READ");break;
          case (int)System.Data.IsolationLevel.Serializable:args.G("IsolationLevel","SERIALIZABLE");break;
          default:{
              throw new DataAccessException("ConnectionException", MessageFormatter.F("Feature is not supported."));
          }
        }
        q(null,null,null,0,script,args,0,(ConnectionFlag)1);
      }else if (innerAccess != null){
        innerAccess.SetIsolationLevel(level);
      }
    }
    /// <summary>
    /// Overridden with an empty body, so a reset changes no state in this instance, including
    /// generatingSchemaFiles.
    /// </summary>
    public override void Reset(){
    }

    /// <summary>
    /// Inner catalogs come first and script rows are appended after them. A missing sys_catalogs
    /// script throws even when innerAccess has already returned catalogs.
    /// </summary>
    public override EvdeFen.Sql.CatalogInfo[] GetCatalogs(){
      List<EvdeFen.Sql.CatalogInfo> catalogs = new List<EvdeFen.Sql.CatalogInfo>();
      if (innerAccess != null){
        EvdeFen.Sql.CatalogInfo[] innerCatalogs = innerAccess.GetCatalogs();
        if (innerCatalogs != null){
          foreach (EvdeFen.Sql.CatalogInfo catalog in innerCatalogs){
            catalogs.Add(catalog);
          }
        }
      }
      string script = GetScriptPath("sys_catalogs");
      if (!StringUtil.QL(script)){
        // Runs the catalog script with no arguments and flag value 4, the same flag used for the
        // connect scripts.
        ItemList<DataRow2> rows = q(null,null,null,0,script,(ObjectDictionary)null,0,(ConnectionFlag)4);
        if (rows != null){
          PropertyCollector collector = new PropertyCollector(null);
          for (int index = 0; index < rows.GetCount(); index++){
            DataRow2 row = rows.ItemAt(index);
            string catalogName = row.Dz("BaseCatalogName");
            // Each row's extra attributes are gathered by a PropertyCollector built with a null
            // name list, unlike BuildColumns, which passes columnPropertyNames.
            ItemList<string> properties = (ItemList<string>)collector.X(row);
            catalogs.Add(new EvdeFen.Sql.CatalogInfo(catalogName,properties));
          }
        }
      }else{
        throw MessageFormatter.I("ConnectionException", "Invalid object name \'{0}\'.", "sys_catalogs.rsd");
      }
      return catalogs.ToArray();
    }
    /// <summary>
    /// Same merge order as GetCatalogs: inner schemas first, then script rows, and the call throws
    /// when sys_schemas is missing.
    /// </summary>
    public override EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog){
      List<EvdeFen.Sql.SchemaInfo> schemas = new List<EvdeFen.Sql.SchemaInfo>();
      if (innerAccess != null){
        EvdeFen.Sql.SchemaInfo[] innerSchemas = innerAccess.GetSchemas(catalog);
        if (innerSchemas != null){
          foreach (EvdeFen.Sql.SchemaInfo schema in innerSchemas){
            schemas.Add(schema);
          }
        }
      }
      string script = GetScriptPath("sys_schemas");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        // A null catalog adds no CatalogName argument at all, so the script receives no catalog
        // filter rather than a null one.
        if (catalog != null){
          args.G("CatalogName",catalog);
        }
        ItemList<DataRow2> rows = q(null,null,null,0,script,args,0,(ConnectionFlag)4);
        if (rows != null){
          for (int index = 0; index < rows.GetCount(); index++){
            DataRow2 row = rows.ItemAt(index);
            // Schema properties are flattened by GetRowProperties instead of a PropertyCollector,
            // so every non-null row value is included.
            ItemList<string> properties = GetRowProperties(row);
            schemas.Add(new EvdeFen.Sql.SchemaInfo(row.Dz("BaseCatalogName"), row.Dz("BaseSchemaName"), properties));
          }
        }
      }else{
        throw MessageFormatter.I("ConnectionException", "Invalid object name \'{0}\'.", "sys_schemas.rsd");
      }
      return schemas.ToArray();
    }
    /// <summary>
    /// GetTablesFromScript returns null only when sys_tables is missing. An empty array from an
    /// existing script is returned as is, and innerAccess is not consulted.
    /// </summary>
    public override EvdeFen.Sql.TableInfo[] GetTables(string catalog,string schema,string table,string[] tableTypes){
      EvdeFen.Sql.TableInfo[] scriptTables = GetTablesFromScript(catalog,schema,table,tableTypes);
      return (scriptTables != null ? scriptTables : (innerAccess != null ? innerAccess.GetTables(catalog,schema,table,tableTypes) : new EvdeFen.Sql.TableInfo[0]));
    }
    public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog,string schema,string table){
      // A null result means no sys_tablecolumns script, and only then is innerAccess asked.
      EvdeFen.Sql.ColumnInfo[] columns = GetColumnsFromScript(catalog,schema,table);
      if (null == columns){
        if (innerAccess != null){
          columns = innerAccess.GetColumns(catalog,schema,table);
        }
      }
      // Schema file generation runs after the columns are fetched and never changes the returned
      // array. It is skipped when this instance is already generating, for example when generation
      // itself leads back into GetColumns.
      if (!generatingSchemaFiles){
        bool locked = false;
        try{
          generatingSchemaFiles = true;
          string generateMode = base.connection.GetConnectionProperty("GenerateSchemaFiles");
          bool ignoreGenerate = base.connection.Vf("_ignore_generateschemafiles",false);
          // Generation happens here only when the GenerateSchemaFiles property is checked against
          // "OnUse" and the _ignore_generateschemafiles setting, default false, is not set.
          // Connect handles the "OnStart" mode.
          if (StringUtil.yF("OnUse",generateMode) && !ignoreGenerate){
            // C() is called only when a() returned non-null, and the locked flag records that so
            // the finally block calls L() exactly when C() ran.
            if (GetSchemaFileSource().a() != null){
              GetSchemaFileSource().C();
              locked = true;
            }
            // With no table filter the columns span several tables, so files are generated per
            // table instead of for a single name.
            if (table == null){
              string lastCatalog = null;
              string lastSchema = null;
              string lastTable = null;
              foreach (EvdeFen.Sql.ColumnInfo column in (columns != null ? columns : new EvdeFen.Sql.ColumnInfo[0])){
                // The catalog, schema and table of the previous column are kept in lastCatalog,
                // lastSchema and lastTable. GenerateSchemaFile runs only when the check against
                // the current column's names fails, and then the triple is updated, so runs of
                // columns from one table produce one call.
                if (!(StringUtil.yr(lastTable, column.GetTableName()) && StringUtil.yr(lastSchema, column.GetSchemaName()) && StringUtil.yr(lastCatalog, column.GetCatalogName()))){
                  this.GenerateSchemaFile(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName());
                  lastCatalog = column.GetCatalogName();
                  lastSchema = column.GetSchemaName();
                  lastTable = column.GetTableName();
                }
              }
            }else{
              // With an explicit table, one file is generated for the requested names, even if no
              // columns were found for it.
              this.GenerateSchemaFile(catalog,schema,table);
            }
          }
        }finally{
          // The finally block releases only what was acquired, and always clears the re-entrancy
          // flag, even when GenerateSchemaFile throws.
          if (locked){
            GetSchemaFileSource().L();
          }
          generatingSchemaFiles = false;
        }
      }
     
      // Never returns null: an empty array stands in when neither the script nor innerAccess
      // supplied columns.
      return (columns != null ? columns : new EvdeFen.Sql.ColumnInfo[0]);
    }
    public override EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog,string schema,string table){
      // Primary keys come only from innerAccess, and the result is null, not an empty array, when
      // there is none.
      return (innerAccess != null ? innerAccess.GetPrimaryKeys(catalog,schema,table) : (EvdeFen.Sql.PrimaryKeyInfo[])null);
    }
    /// <summary>
    /// Foreign keys, like primary keys, come only from innerAccess, and the result is null without
    /// it.
    /// </summary>
    public override EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog,string schema,string table,int keyType){
      EvdeFen.Sql.ForeignKeyInfo[] keys = null;
      if (innerAccess != null){
        keys = innerAccess.GetForeignKeys(catalog,schema,table,keyType);
      }
      return keys;
    }
    /// <summary>
    /// Index metadata comes only from sys_indexes; innerAccess is never consulted, and a missing
    /// script throws UnsupportedOperationError.
    /// </summary>
    public override EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog,string schema,string table){
      List<EvdeFen.Sql.IndexInfo> indexes = new List<EvdeFen.Sql.IndexInfo>();
      string script = GetScriptPath("sys_indexes");
      if (!StringUtil.QL(script)){
        ItemList<DataRow2> rows = null;
        ObjectDictionary args = new ObjectDictionary();
        if (catalog != null){
          args.G("CatalogName",catalog);
        }
        if (schema != null){
          args.G("SchemaName",schema);
        }
        if (table != null){
          args.G("TableName",table);
        }      
        // For a failure whose c() value passes the "404" check while the CaseSensitive option is
        // on, the exception is rethrown through MessageFormatter.J with a hint about identifier
        // case, naming the data source. Every other DataAccessException propagates unchanged
        // through throw;, which keeps its original stack trace.
        try{
          rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
        }catch (DataAccessException ex){
          bool caseSensitive = base.connection.xV(EvdeFen.Sql.DbOptions.CaseSensitive, false);
          if (caseSensitive && StringUtil.yr("404",ex.c())){
            throw MessageFormatter.J(ex.c(), ex.P() + "\r\nHint: {0} identifiers are case-sensitive. Please make sure that the catalog, schema, table and procedure names are spelled in the correct case.", ex, new object[]{ConnectionSettings2.DatasourceName});
          }
          throw;
        }
        bool multipleSchemas = base.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas);
        bool multipleCatalogs = base.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs);
        // Tracks, per index name, the position last assigned to a column, so the columns of a
        // multi-column index are numbered in row order.
        CacheDictionary<string, int> lastPositions = new CacheDictionary<string, int>();
        int position = 0;       
        for (int index = 0; index < rows.GetCount(); index++){
          DataRow2 row = rows.ItemAt(index);
          // Catalog and schema start from the connection defaults on every row. They are replaced
          // by row values only when the provider supports multiple catalogs or schemas, and the
          // schema only when multiple schemas are supported.
          string catalogName = base.connection.GetCatalogName();
          string schemaName = base.connection.GetSchemaName();
          if (multipleSchemas || multipleCatalogs){
            if (row.Dz("BaseCatalogName") != null){
              catalogName = row.Dz("BaseCatalogName");
            }
            if (multipleSchemas && (row.Dz("BaseSchemaName") != null)){
              schemaName = row.Dz("BaseSchemaName");
            }
          }
          // The table parameter is reused as the current table. A row without TableName keeps the
          // table from the previous row, or the caller's argument for the first row.
          if (row.Dz("TableName") != null){
            table = row.Dz("TableName");
          }
          string columnName = row.Dz("ColumnName");
          string indexName = row.Dz("IndexName");
          // IndexType falls back to 3 when the row's value is not usable, and a key column is
          // always reported as unique.
          int indexType = StringUtil.P(row.Dz("IndexType"), 3);
          bool isKey = StringUtil.yc(row.Dz("IsKey"), false);
          bool isUnique = (isKey || StringUtil.yc(row.Dz("IsUnique"), false));
          // A row without an index name gets one from ColumnLister.y built from catalog, schema,
          // table and either "PRIMARYKEY" for key columns or the column name. All key columns of a
          // table therefore share one generated index name.
          if (StringUtil.QL(indexName)){
            indexName = ColumnLister.y(catalogName,schemaName,table, (isKey ? "PRIMARYKEY" : columnName));
          }
          // Example: rows (A, col1), (A, col2), (B, col3) get positions 0, 1 and 0, because each
          // index name continues from its own last position.
          if (lastPositions.ContainsKey(indexName)){
           position = (lastPositions.P(indexName) + 1);
          }else{
           position = 0;
          }
          string sortOrder = row.Dz("IndexSortOrder");
          // A missing sort order is reported as "A".
          if (sortOrder == null){
           sortOrder = "A";
          }
          lastPositions.c(indexName,position);
          indexes.Add(new EvdeFen.Sql.IndexInfo(GetCatalogOrDefault(catalogName), GetSchemaOrDefault(schemaName), table, indexName, columnName, isUnique, isKey, indexType, sortOrder, position, null));
        }
      }else{
        throw new UnsupportedOperationError("Get_indexes is not supported.");
      }
      return indexes.ToArray();
    }
    /// <summary>
    /// Script procedures come first and inner procedures are appended. Unlike catalogs and schemas,
    /// a missing sys_sps script does not throw.
    /// </summary>
    public override EvdeFen.Sql.SpInfo[] GetProcedures(string catalog,string schema,string procedure){
      List<EvdeFen.Sql.SpInfo> procedures = new List<EvdeFen.Sql.SpInfo>();
      string script = GetScriptPath("sys_sps");
      if (!StringUtil.QL(script)){
        ItemList<DataRow2> rows = null;
        ObjectDictionary args = new ObjectDictionary();
        if (catalog != null){
          args.G("CatalogName",catalog);
        }
        if (schema != null){
          args.G("SchemaName",schema);
        }
        if (procedure != null){
          args.G("ProcedureName",procedure);
        }
        try{
          rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
        }catch (DataAccessException ex){
          bool caseSensitive = base.connection.xV(EvdeFen.Sql.DbOptions.CaseSensitive, false);
          if (caseSensitive && StringUtil.yr("404",ex.c())){
            throw MessageFormatter.J(ex.c(), ex.P() + "\r\nHint: {0} identifiers are case-sensitive. Please make sure that the catalog, schema, table and procedure names are spelled in the correct case.", ex, new object[]{ConnectionSettings2.DatasourceName});
          }
          throw;
        }
        PropertyCollector collector = new PropertyCollector(null);
        for (int index = 0; index < rows.GetCount(); index++){
          DataRow2 row = rows.ItemAt(index);
          string catalogName = row.Dz("BaseCatalogName");
          string schemaName = row.Dz("BaseSchemaName");
          string procedureName = row.Dz("ProcedureName");
          string procedureType = row.Dz("ProcedureType");
          // Rows whose ProcedureType takes the StringUtil.QL branch are reported with type
          // "PROCEDURE".
          if (StringUtil.QL(procedureType)){
            procedureType = "PROCEDURE";
          }
          string description = row.Dz("Description");
          // A row passes a filter when the filter is null, the row's own value is null, or
          // StringHelper.n accepts the pair, so rows without catalog or schema names are never
          // filtered out.
          bool catalogMatches = catalog == null || catalogName == null || StringHelper.n(catalog,catalogName);
          bool schemaMatches = schema == null || schemaName == null || StringHelper.n(schema,schemaName);
          if (catalogMatches && schemaMatches){
            ItemList<string> properties = (ItemList<string>)collector.X(row);
            procedures.Add(new EvdeFen.Sql.SpInfo(GetCatalogOrDefault(catalogName), GetSchemaOrDefault(schemaName), procedureName, procedureType, description, (IList<string>)properties));
          }
        }
      }
      if (innerAccess != null){
        EvdeFen.Sql.SpInfo[] innerProcedures = innerAccess.GetProcedures(catalog,schema,procedure);
        if (innerProcedures != null){
          foreach (EvdeFen.Sql.SpInfo innerProcedure in innerProcedures){
            procedures.Add(innerProcedure);
          }
        }
      }
      return procedures.ToArray();
    }
    /// <summary>
    /// Parameters come from the script when sys_spparams exists, otherwise from innerAccess,
    /// otherwise an empty array. The two sources are never merged.
    /// </summary>
    public override EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog,string schema,string procedure){
      string script = GetScriptPath("sys_spparams");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        if (procedure != null){
          args.G("ProcedureName",procedure);
        }
        if (catalog != null){
          args.G("CatalogName",catalog);
        }
        if (schema != null){
          args.G("SchemaName",schema);
        }
        ItemList<DataRow2> rows = null;
        try{
          rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
        }catch (DataAccessException ex){
          bool caseSensitive = base.connection.xV(EvdeFen.Sql.DbOptions.CaseSensitive, false);
          if (caseSensitive && StringUtil.yr("404",ex.c())){
            throw MessageFormatter.J(ex.c(), ex.P() + "\r\nHint: {0} identifiers are case-sensitive. Please make sure that the catalog, schema, table and procedure names are spelled in the correct case.", ex, new object[]{ConnectionSettings2.DatasourceName});
          }
          throw;
        }
        // The ordinal counts only rows that are kept, so skipped rows leave no gaps in parameter
        // ordinals.
        int ordinal = 0;
        List<EvdeFen.Sql.SpParameterInfo> parameters = new List<EvdeFen.Sql.SpParameterInfo>();
        PropertyCollector collector = new PropertyCollector(null);
        for (int index = 0; index < rows.GetCount(); index++){
          DataRow2 row = rows.ItemAt(index);
          string catalogName = row.Dz("BaseCatalogName");
          string schemaName = row.Dz("BaseSchemaName");
          string procedureName = row.Dz("ProcedureName");
          // Rows whose ProcedureName takes the StringUtil.QL branch are skipped entirely and do
          // not consume an ordinal.
          if (!StringUtil.QL(procedureName)){
            string parameterName = row.Dz("ParameterName");
            string direction = row.Dz("Direction");
            string dataTypeName = row.Dz("DataTypeName");
            string columnSize = row.Dz("ColumnSize");
            // When the row's ColumnSize takes the StringUtil.QL branch, the text "2000" is used
            // instead.
            if (StringUtil.QL(columnSize)){
             columnSize = "2000";
            }
            string numericScale = row.Dz("NumericScale");
            string description = row.Dz("Description");
            // Parameters default to nullable and not required when the row leaves those values
            // out.
            bool isNullable = StringUtil.yc(row.Dz("IsNullable"), true);
            bool isRequired = StringUtil.yc(row.Dz("IsRequired"), false);
            ItemList<string> properties = (ItemList<string>)collector.X(row);
            parameters.Add(TypeNameMapper.Y(GetCatalogOrDefault(catalogName), GetSchemaOrDefault(schemaName), procedureName, parameterName, direction, isNullable, isRequired, dataTypeName, columnSize, numericScale, description, ordinal++, properties));
          }
        }
        return parameters.ToArray();
      }else if (innerAccess != null){
        return innerAccess.GetProcedureParameters(catalog,schema,procedure);
      }
      return new EvdeFen.Sql.SpParameterInfo[0];
    }
    /// <summary>
    /// Routes CREATE, DROP and ALTER statements to their handlers and every other statement to
    /// sys_data.rsd or sys_call.rsd. Whenever the chosen path yields null, innerAccess executes the
    /// statement instead.
    /// </summary>
    public override EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement,EvdeFen.Sql.QueryParameterCollection parameters,int mode){
      EvdeFen.Sql.IResultSet result = null;
      EvdeFen.Sql.SQLQuery query = statement.GetQuery();
      EvdeFen.Sql.SqlParser parser = query.GetQuery();
      // ColumnLister.P runs only when FetchOptions.b rejects the mode.
      if (!FetchOptions.b(mode)){
        ColumnLister.P(parser,parameters,this.connection.pV());
      }
      // DDL is detected from the parsed query in the order create, drop, alter. Each handler
      // returns null when it finds no sys_tables script, which sends the statement on to
      // innerAccess.
      if (parser.GetCreateTable() != null){
        result = this.CreateTable(query);
      }else if (parser.GetDrop() != null){
        result = this.DropTable(query);
      }else if (parser.GetAlterTable() != null){
        result = this.AlterTable(query);
      }else{
        int commandType = query.GetCommandType();
        string tableName = DataAccessBase.GetProcedureName(parser,commandType);
        // Table names flagged by SqlUtilities.IsDeletedTable are passed through TypeNameMapper.G
        // before they go into the Table argument.
        if (EvdeFen.Sql.SqlUtilities.IsDeletedTable(tableName)){
          tableName = TypeNameMapper.G(tableName);
        }
        // Command type 1 that is not a stored procedure call uses the data script; everything
        // else, including stored procedures and non-select commands, uses the call script.
        bool isSelect = commandType == 1 && !parser.IsStoredProcedure();
        string script = null;
        if (isSelect){
          script = StringUtil.X(this.connection.PW(),"sys_data.rsd");
        }else{
          script = StringUtil.X(this.connection.PW(),"sys_call.rsd");
        }
        ObjectDictionary args = null;
        // Argument building has four cases, checked in order. If ColumnLister.QY accepts the
        // query, an empty dictionary is used. Command type 4 or a stored procedure call gets
        // procedure parameters, using the statement's parameter list when it is a DataStatement2.
        // The RequiresInputArgs option enables ParameterBuilder. Otherwise the dictionary is
        // empty.
        if (ColumnLister.QY(this.connection,query)){
          args = new ObjectDictionary();
        }else if (query.GetCommandType() == 4 || parser.IsStoredProcedure()){
          ParameterInfoList procedureParameters = null;
          if (statement is DataStatement2)
            procedureParameters = ((DataStatement2)statement).P();
          args = this.BuildProcedureParameters(query,parameters,procedureParameters);
        }else if (this.connection.xV(EvdeFen.Sql.DbOptions.RequiresInputArgs,false)){
          args = new ParameterBuilder(this.connection).P(query,parameters);
        }else{
          args = new ObjectDictionary();
        }
        // The Table entry is added only when the chosen branch produced a dictionary.
        if (args != null){
          args.G("Table", tableName);
        }
        result = base.ExecuteStatement(statement,query,parameters,mode,script,args);
      }
      if (result == null){
        if (innerAccess != null){
          result = innerAccess.ExecuteQuery(statement,parameters,mode);
        }
      }
      return result;
    }
    /// <summary>
    /// innerAccess is tested first, so its failure stops the test before the script-level checks
    /// run.
    /// </summary>
    public override void TestConnection(){
      if (innerAccess != null){
        innerAccess.TestConnection();
      }
      // A provider can supply a TestConnectionOp type. An instance of it is run through a request
      // context built with no settings or rows, and then sys_connect is not used.
      Type operationType = (Type)connection.xz(EvdeFen.Sql.DbOptions.TestConnectionOp);
      IOperation operation = operationType == null ? null : (IOperation)StringUtil.KH(operationType);
      if (operation != null){
        IRequestContext context = GetRequestFactory().k((global::ConnectionSettings2)null,(RowCollection)null);
        context.DN(operation);
      }else{
        string script = GetScriptPath("sys_connect");
        if (!StringUtil.QL(script)){
          q(null, null, null, 0, script, (ObjectDictionary)null, 0, (ConnectionFlag)4);
        }else{
          // With no test operation and no sys_connect script the test throws with code "600"
          // instead of passing.
          throw MessageFormatter.I("600", "This provider does not support testing connections.");
        }
      }
    }
    /// <summary>
    /// innerAccess connects first. With connection pooling, sys_connect.rsd runs when either the
    /// file-path check or the schema provider's check on the file name holds. Schema file
    /// generation in "OnStart" mode runs last.
    /// </summary>
    public override void Connect(){
      if (innerAccess != null){
        innerAccess.Connect();
      }
      if (base.connection.XX(EvdeFen.Sql.DbOptions.UseConnectionPooling)){
        string fileName = "sys_connect.rsd";
        if (StringUtil.TT(StringUtil.X(this.connection.PW(), fileName)) || GetSchemaProvider().w(fileName)){
          string script = StringUtil.X(this.connection.PW(), fileName);
          q(null, null, null, 0, script, (ObjectDictionary)null, 0, (ConnectionFlag)4);
        }
      }
      if (!this.generatingSchemaFiles){
        bool locked = false;
        try{
          this.generatingSchemaFiles = true;
          string generateMode = base.connection.GetConnectionProperty("GenerateSchemaFiles");
          bool ignoreGenerate = base.connection.Vf("_ignore_generateschemafiles", false);
          if (StringUtil.yF("OnStart", generateMode) && !ignoreGenerate){
            if (GetSchemaFileSource().a() != null){
              GetSchemaFileSource().C();
              locked = true;
            }
            // With null catalog and schema, GenerateSchemaFiles covers every table and view the
            // connection lists.
            this.GenerateSchemaFiles(null, null);
          }
        }finally{
          if (locked){
            GetSchemaFileSource().L();
          }
          this.generatingSchemaFiles = false;
        }
      }
    }
    /// <summary>
    /// Errors from the disconnect script are not rethrown; they are logged at INFO, so a failing
    /// script cannot stop Disconnect after innerAccess has already disconnected.
    /// </summary>
    public override void Disconnect(){
      if (innerAccess != null){
        innerAccess.Disconnect();
      }
      try{
        string script = GetScriptPath("sys_disconnect");
        if (!StringUtil.QL(script)){
          ObjectDictionary args = new ObjectDictionary();
          // Flag value 3 is passed here, unlike the 1 or 4 used by the metadata and connect
          // scripts.
          q(null,null,null,0,script,args,0,(ConnectionFlag)3);
        }
      }catch (System.Exception ex){
        base.connection.e(ErrorFormatter.y(ex), 0, "INFO", "Connec");
      }
    }

    /// <summary>
    /// Delegates to the base implementation unchanged; ExecuteQuery calls base.ExecuteStatement
    /// directly.
    /// </summary>
    protected override EvdeFen.Sql.IResultSet ExecuteStatement(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.SQLQuery query, EvdeFen.Sql.QueryParameterCollection parameters, int mode, string script, ObjectDictionary args){
      return base.ExecuteStatement(statement, query, parameters, mode, script, args);
    }

    /// <summary>
    /// Maps script rows to ColumnInfo objects. Visible columns keep row order and come first, and
    /// hidden ones are appended after them. Hidden rows are dropped entirely when includeHidden is
    /// false.
    /// </summary>
    internal EvdeFen.Sql.ColumnInfo[] BuildColumns(string tableName,ItemList<DataRow2> rows,bool includeHidden){
      List<EvdeFen.Sql.ColumnInfo> columns = new List<EvdeFen.Sql.ColumnInfo>();
      List<EvdeFen.Sql.ColumnInfo> hiddenColumns = new List<EvdeFen.Sql.ColumnInfo>();
      int ordinal = 0;
      bool multipleSchemas = base.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas);
      bool multipleCatalogs = base.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs);
      bool normalizeSchema = base.connection.Vf("Normalizeschema", false);
      // catalogName and schemaName live outside the loop. A row that supplies BaseCatalogName or
      // BaseSchemaName changes them for all later rows that do not supply their own.
      string catalogName = base.connection.GetCatalogName();
      string schemaName = base.connection.GetSchemaName();
      bool upperCase = base.connection.bP();     
      InitColumnPropertyNames();
      PropertyCollector collector = new PropertyCollector(RsdConnection.columnPropertyNames);
      ColumnTypeResolver resolver = base.connection.Pr();
      for (int index = 0; index < rows.GetCount(); index++){
        DataRow2 row = rows.ItemAt(index);
        string dataTypeName = row.Dz("DataTypeName");
        // The type name comes from DataTypeName, or from SystemDataType when DataTypeName takes
        // the StringUtil.QL branch.
        string typeName = StringUtil.QL(dataTypeName) ? row.Dz("SystemDataType") : dataTypeName;
        string references = row.Dz("References");
        bool hasReference = !StringUtil.QL(references);
        bool isKey = StringUtil.yc(row.Dz("IsKey"), false);
        bool isReadOnly = StringUtil.yc(row.Dz("IsReadOnly"), false);
        bool isDbGenerated = StringUtil.yc(row.Dz("IsDBGenerated"), false);
        bool isAutoIncrement = StringUtil.yc(row.Dz("IsAutoIncrement"), false);
        string scale = row.Dz("NumericScale");
        if (scale == null){
         scale = row.Dz("NumericScale");
        }
        // Scale is taken from NumericScale, then decimal_digits, then scale, the first non-null
        // value winning. Precision is taken from NumericPrecision, then precision.
        if (scale == null){
         scale = row.Dz("decimal_digits");
        }
        if (scale == null){
         scale = row.Dz("scale");
        }
        string precision = row.Dz("NumericPrecision");
        if (precision == null){
         precision = row.Dz("precision");
        }
        string resolvedType = this.FilterIgnoredType(typeName);
        string sizeText = row.Dz("ColumnSize");
        // A "longvarchar" type takes defaultLongVarcharSize regardless of ColumnSize. Otherwise a
        // missing size becomes -1, and the size text is passed to StringUtil.P with -1 as its
        // fallback.
        int columnSize = StringUtil.yr("longvarchar",typeName) ? defaultLongVarcharSize : (sizeText != null ? StringUtil.P(sizeText, -1) : -1);
        int dataType;int columnPrecision;int columnScale;
        // When FilterIgnoredType returns null, the column is still sized by the resolver but is
        // then forced to a "string" column with data type 16 and zero precision and scale.
        if (resolvedType == null){
          dataType = TypeNameMapper.n(typeName);
          EvdeFen.Sql.ResultDataType resolved;
          try{
              // The last argument is true for key columns and otherwise tells whether the row has
              // a References value. Any resolver failure is rewrapped as a DataTypeDescriptor
              // DataAccessException carrying the original exception.
              resolved = resolver.ConvertAndResolve(dataType, columnSize, precision, scale, (isKey ? true : hasReference));
            }catch (System.Exception ex){
              throw new DataAccessException("DataTypeDescriptor", StringUtil.LD(ex), ex);
            }
            columnSize = resolved.ColumnSize;
            columnPrecision = 0;columnScale = 0;
            resolvedType = "string";
            dataType = 16;
        }else{
          dataType = TypeNameMapper.n(resolvedType);
          EvdeFen.Sql.ResultDataType resolved;
          try{
              resolved = resolver.ConvertAndResolve(dataType, columnSize, precision, scale, (isKey ? true : hasReference));
            }catch (System.Exception ex){
              throw new DataAccessException("DataTypeDescriptor", StringUtil.LD(ex), ex);
            }
            columnSize = resolved.ColumnSize;
            columnPrecision = resolved.Precision;
            columnScale = resolved.Scale;
        }
        string nullable = row.Dz("IsNullable");
        if (nullable == null){
          nullable = row.Dz("is_nullable");
        }
        // Nullability defaults to the opposite of IsKey, so key columns are non-nullable unless
        // the row says otherwise.
        bool isNullable = StringUtil.yc(nullable, (!isKey));
        // IsOwnedByDB defaults to false for non-key columns and to IsReadOnly for key columns.
        bool isOwnedByDb = StringUtil.yc(row.Dz("IsOwnedByDB"), (!isKey ? false : isReadOnly));
        bool isHidden = StringUtil.yc(row.Dz("IsHidden"), false);
        // With Normalizeschema set, a row with a non-empty Normalized value that is not true is
        // treated as hidden.
        if ((!isHidden && normalizeSchema)){
          string normalized = row.Dz("Normalized");
          if (!(StringUtil.QL(normalized) || StringUtil.yc(normalized, true))){
             isHidden = true;
          }
        }
        if (!includeHidden && isHidden){
          continue;
        }
        // The multiple-catalog and multiple-schema handling follows GetIndexes, but the values
        // persist across rows instead of being reset per row.
        if (multipleSchemas || multipleCatalogs){
          if (row.Dz("BaseCatalogName") != null){
            catalogName = row.Dz("BaseCatalogName");
          }
          if ((multipleSchemas && row.Dz("BaseSchemaName") != null)){
            schemaName = row.Dz("BaseSchemaName");
          }
        }
        string columnTable = row.Dz("TableName");
        if (columnTable == null){
          columnTable = tableName;
        }
        string columnName = row.Dz("ColumnName");
        // With the connection's upper-case setting, all four names are upper-cased. Because
        // catalogName and schemaName persist, later rows also keep the upper-cased values.
        if (upperCase){
          if (catalogName != null){
            catalogName = catalogName.ToUpper();
          }
          if (schemaName != null){
            schemaName = schemaName.ToUpper();
          }
          if (columnTable != null){
            columnTable = columnTable.ToUpper();
          }
          if (columnName != null){
            columnName = columnName.ToUpper();
          }
        }
        // Hidden columns take no ordinal here. The final loop numbers them after all visible
        // columns. Example: rows V, H, V give the visible columns ordinals 0 and 1 and the hidden
        // column ordinal 2.
        int columnOrdinal = (isHidden ? 0 : ordinal++);
        int binaryDataType = TypeNameMapper.O(resolvedType);
        string description = row.Dz("Description");
        // The collector was built with columnPropertyNames, which names the attributes this method
        // reads itself.
        ItemList<string> properties = (ItemList<string>)collector.X(row);
        if ((isHidden)){
          EvdeFen.Sql.ColumnInfo hiddenColumn = new EvdeFen.Sql.ColumnInfo(0, catalogName, schemaName, columnTable, columnName, dataType, binaryDataType, columnSize, columnPrecision, columnScale, isDbGenerated, isOwnedByDb, isHidden, isNullable, isReadOnly, isKey, isAutoIncrement, description, references, (IList<string>)properties);
          hiddenColumns.Add(hiddenColumn);
          continue;
        }
        EvdeFen.Sql.ColumnInfo column = new EvdeFen.Sql.ColumnInfo(columnOrdinal++, catalogName, schemaName, columnTable, columnName, dataType, binaryDataType, columnSize, columnPrecision, columnScale, isDbGenerated, isOwnedByDb, isHidden, isNullable, isReadOnly, isKey, isAutoIncrement, description, references, (IList<string>)properties);
        columns.Add(column);
      }
      // Each hidden column is rebuilt through ColumnInfo.CreateFrom with the next ordinal, copying
      // every other attribute from the provisional object.
      foreach (EvdeFen.Sql.ColumnInfo hidden in hiddenColumns){
        EvdeFen.Sql.ColumnInfo column = EvdeFen.Sql.ColumnInfo.CreateFrom(hidden, ordinal++, hidden.GetCatalogName(), hidden.GetSchemaName(), hidden.GetTableName(), hidden.GetTableAlias(), hidden.GetColumnName(), hidden.GetColumnAlias(), hidden.GetDataType(), hidden.GetBinaryDataType(), hidden.GetColumnSize(), hidden.GetPrecision(), hidden.GetScale(), hidden.GetIsDbGenerated(), hidden.GetIsOwnedByDB(), hidden.GetIsHidden(), hidden.GetIsNullable(), hidden.GetIsReadonly(), hidden.GetIsKey(), hidden.GetIsAutoIncrement(), hidden.GetDescription(), hidden.GetReference());
        columns.Add(column);
      }
      return columns.ToArray();
    }
    /// <summary>
    /// Returns null only when sys_tablecolumns is missing, which is GetColumns' signal to ask
    /// innerAccess. With a script it always returns an array, and hidden columns are included.
    /// </summary>
    private EvdeFen.Sql.ColumnInfo[] GetColumnsFromScript(string catalog, string schema, string table) {
      ItemList<DataRow2> rows = new ItemList<DataRow2>();
      string script = GetScriptPath("sys_tablecolumns");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        if (table != null) {
          args.G("TableName", table);
        }
        if (catalog != null) {
          args.G("CatalogName", catalog);
        }
        if (schema != null) {
          args.G("SchemaName", schema);
        }
        // The script is not run when base.connection.Pv() holds. The empty row list then yields an
        // empty array, not null, so innerAccess is not consulted either.
        if (rows.GetCount() == 0 && !base.connection.Pv()) {
          try{
            rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
          }catch (DataAccessException ex){
            bool caseSensitive = base.connection.xV(EvdeFen.Sql.DbOptions.CaseSensitive, false);
            if (caseSensitive && StringUtil.yr("404",ex.c())){
              throw MessageFormatter.J(ex.c(), ex.P() + "\r\nHint: {0} identifiers are case-sensitive. Please make sure that the catalog, schema, table and procedure names are spelled in the correct case.", ex, new object[]{ConnectionSettings2.DatasourceName});
            }
            throw;
          }
        }
        return BuildColumns(table,rows,true);
      } else {
        return null;
      }
    } 
    /// <summary>
    /// Returns null only when sys_tables is missing. Otherwise the script's rows are filtered by
    /// table type, catalog and schema, and each table's SupportGetDeleted flag is finalised.
    /// </summary>
    private EvdeFen.Sql.TableInfo[] GetTablesFromScript(string catalog,string schema,string table,string[] tableTypes){
      string script = GetScriptPath("sys_tables");
      if (!StringUtil.QL(script)){
        ObjectDictionary args = new ObjectDictionary();
        if (catalog != null){
          args.G("CatalogName",catalog);
        }
        if (schema != null){
          args.G("SchemaName",schema);
        }
        if (table != null){
          args.G("TableName",table);
        }
        if (tableTypes != null){
          // Table types are sent to the script as a List<string>, and the rows are filtered
          // against the same array again below.
          args.G("TableType",new List<string>(tableTypes));
        }
        ItemList<DataRow2> rows = null;
        List<EvdeFen.Sql.TableInfo> tables = new List<EvdeFen.Sql.TableInfo>();
        if (rows == null || rows.GetCount() < 1){
          try{
            rows = q(null,null,null,0,script,args,0,(ConnectionFlag)1);
          }catch (DataAccessException ex){
            bool caseSensitive = base.connection.xV(EvdeFen.Sql.DbOptions.CaseSensitive, false);
            if (caseSensitive && StringUtil.yr("404",ex.c())){
              throw MessageFormatter.J(ex.c(), ex.P() + "\r\nHint: {0} identifiers are case-sensitive. Please make sure that the catalog, schema, table and procedure names are spelled in the correct case.", ex, new object[]{ConnectionSettings2.DatasourceName});
            }
            throw;
          }
        }
        // Names from the ReplicationSkipGetDeleted option are stored lower-cased as keys, to be
        // matched against each table name's StringUtil.Tj key.
        ObjectDictionary skippedTables = new ObjectDictionary();
        string[] skipGetDeleted = base.connection.Xk(EvdeFen.Sql.DbOptions.ReplicationSkipGetDeleted);
        foreach (string skipTable in skipGetDeleted){
          skippedTables.G(skipTable.ToLower(), true);
        }
        PropertyCollector collector = new PropertyCollector(null);
        for (int index = 0; index < rows.GetCount(); index++) {
          DataRow2 row = rows.ItemAt(index);
          string tableType = row.Dz("TableType");
          // With a type filter, rows whose TableType takes the StringUtil.QL branch or is not
          // accepted by StringUtil.yk against the filter are skipped.
          if (tableTypes != null && (StringUtil.QL(tableType) || !StringUtil.yk(tableTypes,tableType))){
            continue;
          }
          string catalogName = row.Dz("BaseCatalogName");
          string schemaName = row.Dz("BaseSchemaName");
          string tableName = row.Dz("TableName");
          string description = row.Dz("Description");
          bool isHidden = StringUtil.yc(row.Dz("IsHidden"), false);
          bool matches = (catalog == null || catalogName == null || StringHelper.n(catalog, catalogName)) && (schema == null || schemaName == null || StringHelper.n(schema, schemaName));
          if (matches) {
            // SupportGetDeleted defaults to true and is turned off for tables listed in
            // ReplicationSkipGetDeleted.
            bool supportGetDeleted = StringUtil.yc(row.Dz("SupportGetDeleted"), true);
            if (supportGetDeleted) {
              string tableKey = StringUtil.Tj(tableName);
              if (skippedTables.ContainsKey(tableKey)) {
                supportGetDeleted = false;
              }
            }
            // The final flag is written back into the row before its properties are collected, so
            // the TableInfo properties carry the adjusted value.
            row.KU("SupportGetDeleted", (supportGetDeleted ? "true" : "false"));
            ItemList<string> properties = (ItemList<string>)collector.X(row);
            tables.Add(new EvdeFen.Sql.TableInfo(GetCatalogOrDefault(catalogName), GetSchemaOrDefault(schemaName), tableName, tableType, null, description, isHidden, properties));
          }
        }
        return tables.ToArray();
      }
      return null;
    }
    /// <summary>
    /// Handles CREATE TABLE by sending the table name, original SQL text and column definitions to
    /// sys_tables. It returns null without that script, so ExecuteQuery falls back to innerAccess.
    /// </summary>
    private EvdeFen.Sql.IResultSet CreateTable(EvdeFen.Sql.SQLQuery query) {
      EvdeFen.Sql.SqlParser parser = query.GetQuery();
      string script = GetScriptPath("sys_tables");
      if (!StringUtil.QL(script)){
        EvdeFen.Sql.SqlCreateTableStatement createTable = parser.GetCreateTable();
        ObjectDictionary args = new ObjectDictionary();
        args.G("table", createTable.GetTableName());
        args.G("query", parser.GetOriginal());
        AddColumnDefinitions(args,createTable.GetColumnDefinitions(),false);
        bool allowed = false;
        // Unless the connection permits "create" through pt, the script's info:methods must
        // contain "post" and the table must not already exist.
        if (base.connection.pt("create")){
          allowed = true;
        }
        if (!allowed){
          DataRow2 info = (LoadSchemaFile(script,true)).ItemAt(0);
          string methods = info.Dz("info:methods");
          if ((methods == null || (methods.ToLower().Contains("post") == false))){
            throw MessageFormatter.I("ExecuteException", "The query cannot be executed: [CREATE TABLE] is not supported.");
          }
          TableInfoCollection existing = this.connection.P(null, null, createTable.GetTableName());
          if ((existing.y() > 0)){
            // With IF NOT EXISTS an existing table yields an empty result set instead of an error.
            if (createTable.GetCreateIfNotExists()){
              return new ResultSetBuilder(base.connection, null).E(new EvdeFen.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
            }
            throw MessageFormatter.I("ExecuteException", "The table [{0}] already exists.", new string[]{createTable.GetTableName()});
          }
        }
        // A dedicated statement runs the script and is closed in finally, whether the call
        // succeeds or throws.
        DataStatement2 statement = new DataStatement2(this.connection, new EvdeFen.Sql.SQLQuery(parser, 1, null, null));
        try{
          q(statement,statement.GetQuery(),null,0,script,args,1,(ConnectionFlag)2);
          return new ResultSetBuilder(base.connection, null).S(0).n();
        }finally{
          statement.Close();
        }
      }
      return null;
    }
    /// <summary>
    /// Handles DROP TABLE like CreateTable, except that the script must allow "delete" and the
    /// existence check runs the other way round: a missing table is an error unless IF EXISTS was
    /// given, which returns a result built with -1.
    /// </summary>
    private EvdeFen.Sql.IResultSet DropTable(EvdeFen.Sql.SQLQuery query) {
      EvdeFen.Sql.SqlParser parser = query.GetQuery();
      string script = GetScriptPath("sys_tables");
      if (!StringUtil.QL(script)){
        EvdeFen.Sql.SqlDropStatement drop = parser.GetDrop();
        ObjectDictionary args = new ObjectDictionary();
        args.G("table", drop.GetTableName());
        args.G("query", parser.GetOriginal());
        bool allowed = false;
        if (base.connection.pt("drop")){
          allowed = true;
        }
        if (!allowed){
          DataRow2 info = (LoadSchemaFile(script,true)).ItemAt(0);
          string methods = info.Dz("info:methods");
          if ((methods == null || (methods.ToLower().Contains("delete") == false))){
            throw MessageFormatter.I("ExecuteException", "The query cannot be executed: [DROP TABLE] is not supported.");
          }
          EvdeFen.Sql.SqlTable sqlTable = drop.GetTable();
          TableInfoCollection existing = this.connection.P(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
          if ((existing.y() <= 0)){
            if (drop.GetDropIfExist()){
              return new ResultSetBuilder(base.connection, null).S(-1).n();
            }
            throw MessageFormatter.I("ExecuteException", "The table [{0}] does not exist.", new string[]{drop.GetTableName()});
          }
        }
        DataStatement2 statement = new DataStatement2(this.connection, new EvdeFen.Sql.SQLQuery(parser, 1, null, null));
        try{
          q(statement,statement.GetQuery(),null,0,script,args,3,(ConnectionFlag)2);
          return new ResultSetBuilder(base.connection, null).S(0).n();
        }finally{
          statement.Close();
        }
      }
      return null;
    }
    /// <summary>
    /// Handles ALTER TABLE. The script is found by a file-path check or the schema provider, not by
    /// GetScriptPath, and the bare file name is passed to LoadSchemaFile and q.
    /// </summary>
    private EvdeFen.Sql.IResultSet AlterTable(EvdeFen.Sql.SQLQuery query) {
      EvdeFen.Sql.SqlParser parser = query.GetQuery();
      string fileName = "sys_tables.rsd";
      string scriptPath = StringUtil.X(base.connection.PW(), fileName);
      if (new FileAccessor(scriptPath).I() || GetSchemaProvider().w(fileName)){
        EvdeFen.Sql.SqlAlterTableStatement alterTable = parser.GetAlterTable();
        ObjectDictionary args = new ObjectDictionary();
        args.G("table", alterTable.GetTableName());
        args.G("query", parser.GetOriginal());
        EvdeFen.Sql.AlterTableAction action = alterTable.GetAlterTableAction();
        // Only ADD, ALTER and DROP COLUMN set an alteroption argument; any other option leaves it
        // unset.
        switch (action.GetAlterOption()){
          case EvdeFen.Sql.SqlAlterOptions.ADD_COLUMN:{
            args.G("alteroption", "ADD COLUMN");
            break;
          }
          case EvdeFen.Sql.SqlAlterOptions.ALTER_COLUMN:{
            args.G("alteroption", "ALTER COLUMN");
            break;
          }
          case EvdeFen.Sql.SqlAlterOptions.DROP_COLUMN:{
            args.G("alteroption", "DROP COLUMN");
            break;
          }
        }
        AddColumnDefinitions(args,action.GetColumnDefinitions(),action.GetAlterOption() == EvdeFen.Sql.SqlAlterOptions.DROP_COLUMN);
        bool allowed = false;
        if (base.connection.pt("alter")){
          allowed = true;
        }
        // Without the connection's "alter" permission the script must allow "merge", and a missing
        // table yields an empty result only when IF EXISTS was given.
        if (!allowed){
          DataRow2 info = (LoadSchemaFile(fileName,true)).ItemAt(0);
          string methods = info.Dz("info:methods");
          if ((methods == null || (methods.ToLower().Contains("merge") == false))){
            throw MessageFormatter.I("ExecuteException", "The query cannot be executed: [ALTER TABLE] is not supported.");
          }
          EvdeFen.Sql.SqlTable sqlTable = alterTable.GetTable();
          TableInfoCollection existing = this.connection.P(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
          if ((existing.y() <= 0)){
            if (alterTable.HasIfExists()){
              return new ResultSetBuilder(base.connection, null).E(new EvdeFen.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
            }
            throw MessageFormatter.I("ExecuteException", "The table [{0}] does not exist.", new string[]{alterTable.GetTableName()});
          }
        }
        DataStatement2 statement = new DataStatement2(this.connection, new EvdeFen.Sql.SQLQuery(parser, 1, null, null));
        try{
          q(statement,statement.GetQuery(),null,0,fileName,args,2,(ConnectionFlag)2);
          return new ResultSetBuilder(base.connection, null).S(0).n();
        }finally{
          statement.Close();
        }
      }
      return null;
    }
    /// <summary>
    /// Sends the column definitions as parallel lists, so index i in every list describes the i-th
    /// column. Booleans are sent as "true"/"false" text. When definitions is null no column
    /// arguments are added.
    /// </summary>
    private static void AddColumnDefinitions(ObjectDictionary args, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> definitions , bool dropColumn) {
      if (definitions != null){
        ItemList<string> columnNames = new ItemList<string>();
        ItemList<string> dataTypes = new ItemList<string>();
        ItemList<string> providerDataTypes = new ItemList<string>();
        ItemList<string> keys = new ItemList<string>();
        ItemList<string> columnSizes = new ItemList<string>();
        ItemList<string> scales = new ItemList<string>();
        ItemList<string> nullables = new ItemList<string>();
        ItemList<string> defaults = new ItemList<string>();
        ItemList<string> autoIncrements = new ItemList<string>();
        foreach (EvdeFen.Sql.SqlColumnDefinition definition in definitions){
          columnNames.Add(definition.ColumnName);
          dataTypes.Add(definition.DataType);
          providerDataTypes.Add(definition.ProviderDataType);
          keys.Add((definition.IsKey ? "true" : "false"));
          columnSizes.Add(definition.ColumnSize);
          scales.Add(definition.Scale);
          nullables.Add((definition.IsNullable ? "true" : "false"));
          defaults.Add(definition.DefaultValue);
          autoIncrements.Add(definition.AutoIncrement);
        }
        args.G("columnname", columnNames);
        args.G("datatype", dataTypes);
        args.G("rsbdatatype", providerDataTypes);
        args.G("iskey", keys);
        args.G("columnsize", columnSizes);
        args.G("scale", scales);
        args.G("isnullable", nullables);
        args.G("columndefault", defaults);
        args.G("autoincrement", autoIncrements);
      }
    }

    /// <summary>
    /// Flattens a row into alternating names and values. For example, a row with Owner=dbo and a
    /// null Kind gives ["Owner","dbo"], because only names for which row.KD(name, 0) is non-null
    /// are kept.
    /// </summary>
    private static ItemList<string> GetRowProperties(DataRow2 row){
      string[] names = row.DC();
      ItemList<string> properties = new ItemList<string>();
      string[] propertyNames = names;
      for (int index = 0; index < propertyNames.Length;index++){
        string name = propertyNames[index];
        if (row.KD(name,0) != null){
          properties.Add(name);
          properties.Add(row.KD(name,0));
        }
      }
      return properties;
    }
    private static void InitColumnPropertyNames(){
      if (RsdConnection.columnPropertyNames == null){
        string[] names = new string[18];
        names[0] = "IsKey";
        names[1] = "IsReadOnly";
        names[2] = "IsDBGenerated";
        names[3] = "IsAutoIncrement";
        names[4] = "NumericScale";
        names[5] = "ColumnSize";
        names[6] = "IsNullable";
        names[7] = "TableName";
        names[8] = "IsOwnedByDB";
        names[9] = "IsHidden";
        names[10] = "ColumnName";
        names[11] = "BaseCatalogName";
        names[12] = "BaseSchemaName";
        names[13] = "Description";
        names[14] = "References";
        names[15] = "DataTypeName";
        names[16] = "decimal_digits";
        names[17] = "scale";
        RsdConnection.columnPropertyNames = names;
      }
    }
    /// <summary>
    /// Writes one table's schema file by running CreateSchema.rsb into the connection's schema
    /// folder. It throws when the provider lacks the feature bit ProviderFeature.i, and it logs
    /// rather than throws when the script fails.
    /// </summary>
    private void GenerateSchemaFile(string catalog,string schema,string table){
      if ((connectionSettings.pr() & ProviderFeature.i) == 0){
        throw MessageFormatter.I("CreateSchema", "The provider does not allow the \"{0}\" operation.",new object[]{"CREATE SCHEMA"});
      }
      string scriptName = "CreateSchema";
      string fileName = table + ".rsd";
      try{
        // When TypeNameMapper.b reports (SchemaStatus)2 the table is skipped. An exception from
        // this check is ignored, and generation continues.
        SchemaStatus status = TypeNameMapper.b(this.connection.PW(),GetSchemaProvider(), table);
        if (status == (SchemaStatus)2){
          return;
        }
      }catch (System.Exception){
      }
      ObjectDictionary args = new ObjectDictionary();
      string fileNameKey = "FileName";
      string folder = this.connection.PW();
      // When the folder check fails, StringUtil.v is called on the folder path before the file
      // name is built from it.
      if (!StringUtil.TT(folder)){
        StringUtil.v(folder);
      }
      args.G("TableName",table);
      args.G(fileNameKey, StringUtil.X(folder,fileName));
      // Schema and catalog are sent only when the provider supports several of them, and empty
      // values fall back to the connection's "schema" and "catalog" properties.
      if (this.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas)){
        if (StringUtil.QL(schema)){
          schema = this.connection.GetConnectionProperty("schema");
        }
        if (!StringUtil.QL(schema)){
          args.G("SchemaName",schema);
        }
      }
      if (this.connection.XX(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs)){
        if (StringUtil.QL(catalog)){
          catalog = this.connection.GetConnectionProperty("catalog");
        }
        if (!StringUtil.QL(catalog)){
          args.G("CatalogName",catalog);
        }
      }
      try{
        q(null,null,null,0,(scriptName + ".rsb"),args,1,(ConnectionFlag)2);
      }catch (System.Exception ex){
        this.connection.e(StringUtil.LD(ex), 0, "INFO", "Connec");
      }
    }
    /// <summary>
    /// Tables and views are fetched separately. A failure in either is passed to VC and leaves that
    /// list empty, so the other list is still processed.
    /// </summary>
    private void GenerateSchemaFiles(string catalog,string schema){
      EvdeFen.Sql.TableInfo[] tables = new EvdeFen.Sql.TableInfo[0];
      EvdeFen.Sql.TableInfo[] views = new EvdeFen.Sql.TableInfo[0];
      try{
        ExpansionOptions tableOptions = new ExpansionOptions();
        tableOptions.R = base.connection.xV(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
        tableOptions.a = false;
        tables = base.connection.Q(catalog,schema, null, tableOptions);
      }catch (System.Exception ex){
        base.connection.VC(ex,0);
      }
      try{
        ExpansionOptions viewOptions = new ExpansionOptions();
        viewOptions.R = base.connection.xV(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
        viewOptions.a = false;
        views = base.connection.F(catalog,schema, null, viewOptions);
      }catch (System.Exception ex){
        base.connection.VC(ex,0);
      }
      // Only entries that pass the check against "TABLE" from the table list and against "VIEW"
      // from the view list get schema files.
      for (int index = 0; index < tables.Length;index++){
        EvdeFen.Sql.TableInfo info = tables[index];
        if (StringUtil.yF("TABLE",info.GetTableType())){
          GenerateSchemaFile(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
        }
      }
      for (int index = 0; index < views.Length;index++){
        EvdeFen.Sql.TableInfo info = views[index];
        if (StringUtil.yF("VIEW",info.GetTableType())){
          GenerateSchemaFile(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
        }
      }
    }
  }
}
