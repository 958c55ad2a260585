using System;
using System.Text;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;


namespace DevOpsConnector {
  /// <summary>
  /// Implementation of the DataAccess interface customized for connecting to Vertica databases
  /// </summary>
  internal class VerticaSchemaProvider : RealDbDataAccess {
    //The connection's database name is used as the catalog name in the returned metadata tables
    private string databaseName = null;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="connection">The connection associated with this data access object</param>
    public VerticaSchemaProvider(IDataConnection connection) : base(connection) {
    }
    
    /// <summary>
    /// Gets the table options of this data access object
    /// </summary>
    /// <returns>Returns the table options</returns>
    public override TableOptions GetTableOptions() {
      TableOptions init = base.GetTableOptions();
      return init;
    }
    
    /// <summary>
    /// Retrieves the set of catalogs in this data store.
    /// </summary>
    /// <returns>Array of catalog info</returns>
    public override CatalogInfo[] GetCatalogs() {
      ValidateConnection();
      this.LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLogLevel);
      CatalogInfo[] catalogs = ReadCatalogs(RunSimpleQuery("SELECT DBNAME() AS TABLE_CAT", null));
      return catalogs;
    }
    
    /// <summary>
    /// Retrieves the set of schemas in this data store.
    /// </summary>
    /// <param name="catalog">The catalog that contains the schemas</param>
    /// <returns>Array of schema info</returns>
    public override SchemaInfo[] GetSchemas(string catalog) {
      ValidateConnection();
      this.LogMessage(StringUtil.GI("Invoking getSchemas({0})", new String[] { catalog }), RealDbDataAccess.InfoLogLevel);
      
      SqlTextBuilder sb = new SqlTextBuilder();
      sb.Uj("SELECT '");
      // The database name is placed inside a quoted SQL literal as TABLE_CAT. Every schema row
      // reports the current database, whatever catalog was requested.
      sb.Uj(databaseName);
      sb.Uj("' AS TABLE_CAT, schema_name AS TABLE_SCHEM FROM v_catalog.schemata ORDER BY schema_name");
      ResultReader data = RunSimpleQuery(sb.ToString(), null);
      
      SchemaInfo[] schemas = ReadSchemas(data, catalog);
      return schemas;
    }
    
    /// <summary>
    /// Queries meta data for the tables in the supplied catalog.
    /// </summary>
    /// <param name="catalogName">The catalog that contains the tables</param>
    /// <param name="schemaName">The schema that contains the tables</param>
    /// <param name="doTables">Indicates if tables (true) or views (false) are requested</param>
    /// <returns>Array of table meta info objects</returns>
    protected internal override TableInfo[] ReadTableInfos(string catalogName, string schemaName, bool doTables) {
      ResultReader data = new ResultReader(connection.GetSchema("Tables", new String[] { catalogName, schemaName, null, doTables ? "TABLE" : "VIEW" }));
      TableInfo[] tables = ReadTables(data, catalogName, schemaName, doTables);
      
      return tables;
    }
    
    /// <summary>
    /// Queries meta data for the columns in the given table.
    /// </summary>
    /// <param name="catalogName">The catalog that contains the tables</param>
    /// <param name="schemaName">The schema that contains the tables</param>
    /// <param name="tableName">The table that contains the column</param>
    /// <returns>Array of columns meta info</returns>
    public override ColumnInfo[] GetColumns(string catalogName, string schemaName, string tableName) {
      ValidateConnection();
      this.LogMessage(StringUtil.GI("Invoking getColumns({0}, {1}, {2})", new String[] { catalogName, schemaName, tableName}), RealDbDataAccess.InfoLogLevel);

      // Primary-key names are fetched first so that each column built below can be flagged as a
      // key by name.
      ItemList<String> pkColumns = GetPrimaryKeyColumnNames(catalogName, schemaName, tableName);
      
      
      QueryParameterCollection queryParameters = new QueryParameterCollection();
      StringBuilder queryCondition = new StringBuilder();
     

      // Filter values go in as bound parameters. Catalog and schema conditions are added only when
      // they are non-empty, so a null or empty value widens the match instead of matching an empty
      // name.
      queryParameters.Add(new QueryParameter("table_name", tableName));
      queryCondition.Append("WHERE table_name = @table_name");
     
      if(!StringUtil.QL(catalogName)) {
        queryParameters.Add(new QueryParameter("database_name", catalogName));
        queryCondition.Append(" AND database_name=@database_name");
      }
      
    
      if(!StringUtil.QL(schemaName)) {
        queryParameters.Add(new QueryParameter("schema_name", schemaName));
        queryCondition.Append(" AND schema_name=@schema_name");
      }
      
      StringBuilder cmd = new StringBuilder();
      cmd.Append("SELECT c.ordinal_position,");
      cmd.Append("         sv.database_name,");
      cmd.Append("         sv.schema_name,");
      cmd.Append("         c.table_name,");
      cmd.Append("         c.column_name,");
      cmd.Append("         o.data_type,");
      cmd.Append("         o.data_type_name,");
      cmd.Append("         c.data_type_length,");
      // For date and time columns numeric_precision is NULL, so their datetime precision is
      // reported in the single precision column.
      cmd.Append("    CASE");
      cmd.Append("    WHEN c.numeric_precision is NULL THEN");
      cmd.Append("    c.datetime_precision");
      cmd.Append("    ELSE c.numeric_precision");
      cmd.Append("    END AS precision, c.numeric_scale, c.is_nullable, c.is_identity, o.remarks "); 
      // The database name comes from joining schemas to databases through the schema owner, and
      // the type name and remarks come from odbc_columns. Both joins are LEFT joins, so a column
      // missing from either side still appears with null values.
      cmd.Append("FROM (v_catalog.columns AS c "); 
      cmd.Append("LEFT JOIN "); 
      cmd.Append("    (SELECT s.schema_name,");
      cmd.Append("         d.database_name");
      cmd.Append("    FROM v_catalog.schemata AS s");
      cmd.Append("    LEFT JOIN v_catalog.databases AS d");
      cmd.Append("        ON s.schema_owner = d.owner_name) AS sv");
      cmd.Append("        ON sv.schema_name = c.table_schema ) AS csv "); 
      cmd.Append("LEFT JOIN");
      cmd.Append("    (SELECT table_name AS o_table_name,"); 
      cmd.Append("         column_name AS o_column_name,"); 
      cmd.Append("         schema_name AS o_schema_name,");
      cmd.Append("         data_type,");
      cmd.Append("         data_type_name,");
      cmd.Append("         remarks");
      cmd.Append("    FROM v_catalog.odbc_columns) AS o"); 
      cmd.Append("    ON o_table_name = csv.table_name"); 
      cmd.Append("        AND o_column_name = csv.column_name "); 
      cmd.Append("        AND o_schema_name = csv.schema_name ");
      cmd.Append(queryCondition.ToString());
      cmd.Append("    ORDER BY c.ordinal_position");

      ResultReader columnData = RunSimpleQuery(cmd.ToString(), queryParameters);
      
      ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
      
      if (columnData != null) {
        try {
          for (;columnData.q();) {
            String columnCatalog = (String) columnData.R("database_name");
            String columnSchema = (String) columnData.R("schema_name");
            
            // Rows are filtered again on the client. When a catalog or schema was requested, a row
            // whose joined database or schema differs is skipped.
            if(StringUtil.QL(catalogName) || StringUtil.yX(catalogName, columnCatalog)) {
              if(StringUtil.QL(schemaName) || StringUtil.yX(schemaName, columnSchema)) {
                ColumnInfo ci = CreateColumnInfo(columnData, pkColumns, columnCatalog, columnSchema, tableName);
                if (ci != null) {
                  this.LogMessage(StringUtil.GI("ColumnInfo Catalog:{0}, Schema:{1}, Name:{2}, TypeName:{3}, TypeCode:{4}, Size:{5}, Precision:{6}, Scale:{7}, IsKey:{8}", new String[] {ci.GetCatalogName(), ci.GetSchemaName(), ci.GetColumnName(), ci.GetDataTypeName(), "" + ci.GetDataType(), "" + ci.GetColumnSize(), "" + ci.GetPrecision(), "" + ci.GetScale(), "" + ci.GetIsKey()}), RealDbDataAccess.InfoLogLevel);
                  columns.Add(ci);
                }
              }
            }
          }
        } finally {
          // The reader is always closed, and errors from closing are swallowed so they cannot mask
          // an exception from the loop.
          try {
            columnData.n();
          } catch (Exception) {
          }
        }
      }

      this.LogMessage("Success getColumns. columnCount:" + columns.GetCount(), RealDbDataAccess.InfoLogLevel);
      ColumnInfo[] results = (ColumnInfo[]) columns.ToTypedArray(typeof(ColumnInfo));
      return results;
    }
    
    /// <summary>
    /// Queries for meta data of what columns have a primary key constraints on them.
    /// </summary>
    /// <param name="catalogName">The catalog that contains the tables</param>
    /// <param name="schemaName">The schema that contains the tables</param>
    /// <param name="tableName">The table that contains the primary key</param>
    /// <returns>Array of primary key meta info</returns>
    public override PrimaryKeyInfo[] GetPrimaryKeys(string catalogName, string schemaName, string tableName) {
      ValidateConnection();
      this.LogMessage(StringUtil.GI("Invoking getPrimaryKeys({0}, {1}, {2})",new String[] {catalogName, schemaName, tableName}), RealDbDataAccess.InfoLogLevel);
      
      // Schema and table names are bound as parameters as given.
      QueryParameterCollection queryParameters = new QueryParameterCollection();
      SqlTextBuilder whereClause = new SqlTextBuilder();

      // The first condition added gets WHERE and later ones get AND, so any subset of the two
      // filters yields valid SQL. With neither filter, the keys of all tables are returned.
      if (!StringUtil.QL(schemaName)) {
        if (whereClause.L() > 0)
          whereClause.Uj(" AND ");
        else
          whereClause.Uj(" WHERE ");
        whereClause.Uj("table_schema=@table_schema");
        queryParameters.Add(new QueryParameter("table_schema", schemaName));
      }
      
      if (!StringUtil.QL(tableName)) {
        if (whereClause.L() > 0)
          whereClause.Uj(" AND ");
        else
          whereClause.Uj(" WHERE ");
        whereClause.Uj("TABLE_NAME=@table_name");
        queryParameters.Add(new QueryParameter("table_name", tableName));
      }
      

      SqlTextBuilder cmd = new SqlTextBuilder();
      cmd.Uj("select '").Uj(databaseName).Uj("' as TABLE_CAT, ");
      cmd.Uj(" table_schema as TABLE_SCHEM,");
      cmd.Uj(" table_name as TABLE_NAME,");
      cmd.Uj(" column_name as COLUMN_NAME,");
      cmd.Uj(" ordinal_position as KEY_SEQ,");
      cmd.Uj(" constraint_name as PK_NAME");
      cmd.Uj(" from v_catalog.primary_keys ");
      cmd.Uj(whereClause);
      cmd.Uj(" order by TABLE_CAT, TABLE_SCHEM, TABLE_NAME, KEY_SEQ");

      ResultReader data = RunSimpleQuery(cmd.ToString(), queryParameters);
      
      PrimaryKeyInfo[] results = ReadPrimaryKeys(data, catalogName, schemaName);
      
      return results;
    }
    
    /// <summary>
    /// Queries for meta data of what columns have a foreign key constraints on them.
    /// </summary>
    /// <param name="catalogName">The catalog that contains the tables</param>
    /// <param name="schemaName">The schema that contains the tables</param>
    /// <param name="tableName">The table that contains the foreign key</param>
    /// <param name="foreignKeyType">Indicates if the query returns exported (2) or imported (1) keys</param>
    /// <returns>Array of foreign keys meta info</returns>
    public override ForeignKeyInfo[] GetForeignKeys(string catalogName, string schemaName, string tableName, int foreignKeyType) {
      ValidateConnection();
      this.LogMessage(StringUtil.GI("Invoking getForeignKeys({0}, {1}, {2}, {3})", new String[] {catalogName, schemaName, tableName, "" + foreignKeyType}), RealDbDataAccess.InfoLogLevel);

      QueryParameterCollection queryParameters = new QueryParameterCollection();
      SqlTextBuilder whereClause = new SqlTextBuilder();
      if (!StringUtil.QL(schemaName)) {
        if (whereClause.L() > 0)
          whereClause.Uj(" AND ");
        else
          whereClause.Uj(" WHERE ");
        // foreignKeyType 2 (exported) filters the schema and the table on the primary-key side.
        // Any other value filters both on the foreign-key side, and the ordering switches to
        // match.
        if (foreignKeyType == 2)
          whereClause.Uj("primary_keys.table_schema=@schema_name");
        else
          whereClause.Uj("foreign_keys.table_schema=@schema_name");
        queryParameters.Add(new QueryParameter("schema_name", schemaName));
      }
      if (!StringUtil.QL(tableName)) {
        if (whereClause.L() > 0)
          whereClause.Uj(" AND ");
        else
          whereClause.Uj(" WHERE ");
        if (foreignKeyType == 2)
          whereClause.Uj("primary_keys.table_name=@table_name");
        else
          whereClause.Uj("foreign_keys.table_name=@table_name");
        queryParameters.Add(new QueryParameter("table_name", tableName));
      }
      
      SqlTextBuilder cmd = new SqlTextBuilder();
      cmd.Uj("select '").Uj(databaseName).Uj("' as PKTABLE_CAT,");
      cmd.Uj(" primary_keys.table_schema as PKTABLE_SCHEM,");
      cmd.Uj(" primary_keys.table_name as PKTABLE_NAME, ");  
      cmd.Uj(" primary_keys.column_name as PKCOLUMN_NAME, ");
      cmd.Uj("'").Uj(databaseName).Uj("' as FKTABLE_CAT,");
      cmd.Uj(" foreign_keys.table_schema as FKTABLE_SCHEM,");
      cmd.Uj(" foreign_keys.table_name as FKTABLE_NAME,");  
      cmd.Uj(" foreign_keys.column_name as FKCOLUMN_NAME,");
      cmd.Uj(" primary_keys.ordinal_position as KEY_SEQ,");  
      // The update and delete rules and the deferrability are fixed literals, not read from the
      // catalog.
      cmd.Uj(" 3 as foreign_key_update_rule,");
      cmd.Uj(" 3 as foreign_key_delete_rule,");
      cmd.Uj(" foreign_keys.constraint_name as FK_NAME,");  
      cmd.Uj(" primary_keys.constraint_name as PK_NAME,");
      cmd.Uj(" 7 as DEFERRABILITY");
      cmd.Uj(" from v_catalog.primary_keys");
      cmd.Uj(" join v_catalog.foreign_keys");
      cmd.Uj(" on primary_keys.table_name = foreign_keys.reference_table_name");
      cmd.Uj(" and primary_keys.table_schema = foreign_keys.reference_table_schema");
      cmd.Uj(" and primary_keys.column_name = foreign_keys.reference_column_name ");
      cmd.Uj(whereClause);
      if (foreignKeyType == 2)
        cmd.Uj(" order by PKTABLE_CAT, PKTABLE_SCHEM, PKTABLE_NAME, KEY_SEQ");
      else
        cmd.Uj(" order by FKTABLE_CAT, FKTABLE_SCHEM, FKTABLE_NAME, KEY_SEQ");
      
      ResultReader data = RunSimpleQuery(cmd.ToString(), queryParameters);

      ForeignKeyInfo[] results = ReadForeignKeys(data, catalogName, schemaName);

      return results; 
    }
    
    /// <summary>
    /// Queries for the set of primary key columns in the given table.
    /// </summary>
    /// <param name="catalogName">The catalog that contains the table</param>
    /// <param name="schemaName">The schema that contains the table</param>
    /// <param name="tableName">The table that contains the column</param>
    /// <returns>Aggregated primary key set, if any</returns>
    internal override ItemList<String> GetPrimaryKeyColumnNames(String catalogName, String schemaName, String tableName) {
      this.LogMessage(StringUtil.GI("Invoking GetPrimaryKeysInternal({0}, {1}, {2})", new String[] { catalogName, schemaName, tableName}), RealDbDataAccess.InfoLogLevel);

      ItemList<String> keys = new ItemList<String>();
      
      // Without a table name, no query runs and an empty list is returned. An empty list flags no
      // column as a key.
      if (StringUtil.QL(tableName)) {
        return (keys);
      }

      ValidateConnection();
     
      QueryParameterCollection queryParameters = new QueryParameterCollection();
      StringBuilder queryCondition = new StringBuilder();
      
      queryParameters.Add(new QueryParameter("table_name", tableName));
      queryCondition.Append("WHERE table_name = @table_name");
      
      if(!StringUtil.QL(catalogName)) {
        queryParameters.Add(new QueryParameter("database_name", catalogName));
        queryCondition.Append(" AND database_name=@database_name");
      }
      
    
      if(!StringUtil.QL(schemaName)) {
        queryParameters.Add(new QueryParameter("schema_name", schemaName));
        queryCondition.Append(" AND schema_name=@schema_name");
      }

      StringBuilder cmd = new StringBuilder();
      cmd.Append("SELECT column_name FROM v_catalog.primary_keys AS pk");
      cmd.Append(" LEFT JOIN");
      cmd.Append(" (SELECT s.schema_name, d.database_name FROM v_catalog.schemata AS s LEFT JOIN v_catalog.databases AS d ON s.schema_owner = d.owner_name) AS sv");
      cmd.Append(" ON sv.schema_name = pk.table_schema ");
      cmd.Append(queryCondition.ToString());

      ResultReader data = RunSimpleQuery(cmd.ToString(), queryParameters);
      
      // The key column names are collected in the order the query returns them. The reader is
      // closed here.
      try {
        for(;data.q();) {
          keys.Add(data.R("column_name"));
        }
      } finally {
        data.n();
      }

      return(keys);
    }
    
    /// <summary>
    /// Merges the temp table to the target table by updating existing rows
    /// and insert new rows
    /// </summary>
    /// <param name="tempTable">The temp table used to load data</param>
    /// <param name="targetTable">The target table</param>
    /// <param name="command">The merge options</param>
    public override void MergeRows(SqlTable tempTable, SqlTable targetTable, MergeOptions command) {
      // Both tables and their names are required before any catalog query runs. The table names
      // are not yet trusted here, so the message uses placeholders instead.
      if (tempTable == null || StringUtil.QL(tempTable.GetName()) || targetTable == null || StringUtil.QL(targetTable.GetName()))
        throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new Object[] {"UNKNOWN", "UNKNOWN", "Both the source table name and the temp table name are required."});
      // The target names are normalized before use, while the staging table's columns are still
      // read under its raw catalog, schema and name.
      SqlTable srcTable = new SqlTable(NormalizeIdentifier(targetTable.GetCatalog()), NormalizeIdentifier(targetTable.GetSchema()), NormalizeIdentifier(targetTable.GetName()));
      ColumnInfo[] columns = null;
      Exception schemaEx = null;
      
      // A lookup failure is recorded here rather than raised at once. The finally block then
      // raises one merge error, and it also does so when the lookup succeeds but returns no
      // columns. An empty column list would otherwise produce a MERGE with empty ON, SET and
      // INSERT lists.
      try {
        columns = GetColumns(tempTable.GetCatalog(), tempTable.GetSchema(), tempTable.GetName());
      } catch(Exception ex) {
        schemaEx = ex;
      } finally {
        if (columns == null || columns.Length == 0) {
          string emsg = "Failed to retrieve the source table schema";
          // The caught exception's text is reported when there was one. Otherwise the generic
          // message covers a null or empty column list.
          throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new Object[] {tempTable.GetFullName(), BuildTableName(srcTable), schemaEx != null ? StringUtil.LD(schemaEx) : emsg});
        }
      }
      
      try {
        MergeTempTable(tempTable, columns, srcTable, command);
      }
      catch(Exception ex) {
        throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new Object[] {tempTable.GetFullName(), BuildTableName(srcTable), StringUtil.LD(ex)});
      }
    }
    
    /// <summary>
    /// Creates the temp table and optionally drops the existing table
    /// </summary>
    /// <param name="srcTable">The source table</param>
    /// <param name="tempTable">The temp table</param>
    /// <param name="replaceTable">Indicates whether to drop the existing table</param>
    /// <param name="command">The merge options</param>
    /// <returns>Returns the temp table</returns>
    public override SqlTable CreateTempTable(SqlTable srcTable, SqlTable tempTable, bool replaceTable, MergeOptions command) {
      string tableName = srcTable.GetFullName('"');
      string targetName = tempTable.GetFullName('"');

      // Dropping uses IF EXISTS, so replacing a staging table that does not exist is not an error.
      // When replaceTable is false and the table already exists, the CREATE below fails and is
      // reported as a create failure.
      if (replaceTable) {
        string dropSql = "DROP TABLE IF EXISTS " + targetName;

        try {
          ExecuteNonQueryStatement(new SQLQuery(new SqlParser(dropSql, null, StatementType.UNKNOWN), ArkAction.Execute), null, 0);
        } catch (Exception ex) {
          throw new DataAccessException("VerticaDataAccess", "Drop temporary table failed. " + ex.Message);
        }
      }
      SqlTextBuilder createSql = new SqlTextBuilder();
      // The staging table is cloned from the source table's definition, including its projections,
      // so its columns match the source. Both names are quoted with double quotes.
      createSql.Uj("CREATE TABLE ").Uj(targetName).Uj(" LIKE ").Uj(tableName).Uj(" INCLUDING PROJECTIONS");
      try {
        ExecuteNonQueryStatement(new SQLQuery(new SqlParser(createSql.ToString(), null, StatementType.UNKNOWN), ArkAction.Execute), null, 0);
      } catch (Exception ex) {
        throw new DataAccessException("VerticaDataAccess", "Create temporary table failed. " + ex.Message);
      }

      return tempTable;
    }
    
    /// <summary>
    /// Builds an SQL statement for the supplied SqlStatement 
    /// </summary>
    /// <param name="statement">The SqlStatement instance</param>
    /// <returns>Returns the newly constructed SQL command</returns>
    public override string ResolveStatementText(SqlStatement statement) {
      SqlParser parser = new SqlParser(statement);
      if(queryModifier != null) {
        queryModifier.Modify(parser);
      }
      
      SqlBuilder builder = SqlBuilder.CreateBuilder(dialect);
      builder.SetBuildOptions(rebuildOptions);
      
      string str;
      // For merge statements only, the update columns are stripped of table qualifiers before the
      // SQL is built. The merge is built from the statement itself rather than from the parser's
      // copy, so the query modifier's changes do not reach it.
      if((object)statement is SqlMergeStatement)
        str = builder.Build(StripMergeUpdateTables((SqlMergeStatement)(object)statement));
      else
        str = builder.Build(parser.GetStatement());
      
      return str;
    }

    /// <summary>
    /// Initalizes the database data
    /// </summary>
    /// <param name="isConnected">If true, the connection is already established</param>
    protected internal override void EnsureConnection(bool isConnected) {
      base.EnsureConnection(isConnected);
      // The catalog name is taken from the connection here. The schema, primary-key and
      // foreign-key queries embed it as a literal, so until this runs they see a null
      // databaseName.
      databaseName = connection.Database;
    }
    
    /// <summary>
    /// Creates the meta information for a table column based on the supplied data
    /// </summary>
    /// <param name="columnData">Column schema meta data</param>
    /// <param name="pkColumns">The names of the columns with a primary key constraint on them</param>
    /// <param name="catalogName">The name of the catalog the data should be in</param>
    /// <param name="schemaName">The name of the schema the data should be in</param>
    /// <param name="tableName">The name of the table the column is in</param>
    /// <returns>Returns the column meta information</returns>
    protected internal override ColumnInfo CreateColumnInfo(ResultReader columnData, ItemList<String> pkColumns, String catalogName, String schemaName, String tableName) {
      String tn = columnData.R("table_name", tableName);
      String cn = columnData.R("column_name");
      String tp = columnData.R("data_type_name");
      int tc = MapSqlTypeName(tp);
      // When the length is missing, 2000 is used. Precision falls back to a value derived from the
      // type code and that length.
      int len = columnData.n("data_type_length", 2000);

      ItemList<String> fallbacks = new ItemList<String>();
      fallbacks.Add("SystemDataType");
      fallbacks.Add(tp);
      fallbacks.Add("isSearchable");
      fallbacks.Add(this.GetTrueLiteral(columnData.n("data_type"), ""));

      bool nullable = columnData.q("is_nullable");
      bool autoInc = columnData.q("is_identity");

      // The ordinal is made zero-based by subtracting one from the one-based ordinal_position. The
      // key flag is an exact, case-sensitive name match against pkColumns.
      return new ColumnInfo(columnData.n("ordinal_position")-1, catalogName, schemaName, tn, cn, tc, 0, len, columnData.n("precision", SqlTypeHelper.h(tc,len)), columnData.n("numeric_scale"), false, true, false, nullable, false, pkColumns.Contains(cn), autoInc, (String) null, (String)null, fallbacks);
    }
    
    /// <summary>
    /// Creates the meta information for a column parameter based on the supplied data
    /// </summary>
    /// <param name="paramData">Column parameter schema meta data</param>
    /// <param name="catalogName">The name of the catalog the data should be in</param>
    /// <param name="schemaName">The name of the schema the data should be in</param>
    /// <param name="sprocName">The name of the stored procedure the parameter is for</param>
    /// <returns>Returns the parameter meta information</returns>
    protected internal override SpParameterInfo CreateSpParameterInfo(ResultReader paramData, string catalogName, string schemaName, string sprocName) {
      // These values are read by fixed column positions (2, 3, 4, 5, 6, 8, 9, 10, 13, 18, 19) of
      // the parameter metadata row, so the row layout must keep that order.
      string catName = paramData.M(2, schemaName);
      string pName = paramData.M(4, "");
      string schName = paramData.M(3, catalogName);
      int pType = paramData.a(5,0);
      int dType = MapSqlTypeName(paramData.M(6));
      int scale = paramData.a(8);
      int precision = paramData.a(9);
      int size = paramData.a(10);
      string typeName = paramData.M(13);
      int index = paramData.a(18);
      bool nullable = paramData.h(19);
      
      // The full name has the form [catalog].[schema].[name].[@param], for example
      // [db].[s].[p].[@x].
      return new SpParameterInfo(index, StringUtil.GI("[{0}].[{1}].[{2}].[@{3}]", new String[] {catalogName, catName, schName, pName}), catalogName, catName, schName, pName, pType, dType, precision, scale, size, nullable, false, RealDbDataAccess.GetTypeNameForCode(dType), typeName, (String) null);
    }
    
    /// <summary>
    /// used to create a named logging category
    /// </summary>
    protected internal override String GetProviderName() {
      return "Vertica";
    }
    
    /// <summary>
    /// Gets the driver declaration for this driver
    /// </summary>
    /// <returns>Returns a driver declaration</returns>
    protected internal override String BuildConnectionString(CacheDictionary<String, String> connectionProps) {
      String driverDeclaration = null;
      return driverDeclaration;
    }
    
    /// <summary>
    /// Gets the driver loader for the Vertica ADO.NET provider
    /// </summary>
    protected internal override DriverLoader CreateQueryProcessor(String classPath, String driverClass, CacheDictionary<String, String> driverConnection) {
      DriverLoader fileList = DriverLoader.X("Vertica.Data.VerticaClient");
      return fileList;
    }

    /// <summary>
    /// Gets the meta data object for this driver instance populated with this drivers settings
    /// </summary>
    /// <returns>MetaDataInfo object populated with DriverTrait values for this driver</returns>
    protected internal override MetadataOptions CreateQueryModifier() {
      MetadataOptions metaInfo = new MetadataOptions(this, true, true);
      return metaInfo;
    }
    
    /// <summary>
    /// Gets the name of the catalog the supplied data row is in
    /// </summary>
    /// <param name="row">The DBDataReader object containing metadata from a query</param>
    /// <returns>The name of the catalog</returns>
    protected internal override String GetCatalogName(ResultReader row) {
      String catName = row.R("TABLE_CAT");
      return catName;
    }

    /// <summary>
    /// Gets the name of the schema the supplied data row is in
    /// </summary>
    /// <param name="row">The DBDataReader object containing metadata from a query</param>
    /// <returns>The name of the schema</returns>
    protected internal override String GetSchemaName(ResultReader row) {
      String schName = row.R("TABLE_SCHEM");
      return schName;
    }

    /// <summary>
    /// Adjusts data to be a valid type for this database
    /// </summary>
    /// <param name="val">Value to be adjust</param>
    /// <param name="columnIndex">The field is at this index in the original set</param>
    /// <param name="dataTypeId">The dataTypeId of the field in the original set but not necessary its current type</param>
    /// <returns>Returns the potentially adjusted value</returns>
    protected internal override object ConvertTimeValue(object val, int columnIndex, int dataTypeId) {
      object newVal;
      // Interval values become TimeSpan values, honoring the GMT storage setting. All other values
      // go to the base conversion.
      if (val is IntervalValue) {
        newVal = GetTimeSpanValue((IntervalValue) val, StoreGmtDateTime);
      } else {
        newVal = base.ConvertTimeValue(val, columnIndex, dataTypeId);
      }
      return newVal;
    }
    
    /// <summary>
    /// Gets a mapping list declaring what data types this driver supports
    /// </summary>
    /// <returns>A collection of SupportedDataTypeInfo objects each containing a supported data type for this driver</returns>
    protected internal override ChangeList CreateTypeMappings() {
      ChangeList supportedTypes = new ChangeList();
      
      ColumnTypeMap type0 = new ColumnTypeMap();
      type0.H = "VARCHAR";
      type0.U = 16;           
      type0.i = 65000;           
      type0.N = "VARCHAR({0})";
      type0.e = "length"; 
      type0.g = "VARCHAR";
      type0.j = false;
      type0.Q = false;
      type0.D = null;
      type0.p = null;
      supportedTypes.Add(type0);

      ColumnTypeMap type1 = new ColumnTypeMap();
      type1.H = "LONG VARCHAR";
      type1.U = 16;           
      type1.i = 2147483647;           
      type1.N = "LONG VARCHAR";
      type1.e = null; 
      type1.g = "VARCHAR";
      type1.j = false;
      type1.Q = false;
      type1.D = null;
      type1.p = null;
      supportedTypes.Add(type1);

      ColumnTypeMap type2 = new ColumnTypeMap();
      type2.H = "BOOLEAN";
      type2.U = 3;           
      type2.i = 1;           
      type2.N = "BOOLEAN";
      type2.e = null; 
      type2.g = "BIT";
      type2.j = true;
      type2.Q = true;
      type2.D = null;
      type2.p = null;
      supportedTypes.Add(type2);

      ColumnTypeMap type3 = new ColumnTypeMap();
      type3.H = "BINARY";
      type3.U = 1;           
      type3.i = 65000;           
      type3.N = "BINARY({0})";
      type3.e = "length"; 
      type3.g = "BINARY";
      type3.j = false;
      type3.Q = true;
      type3.D = null;
      type3.p = null;
      supportedTypes.Add(type3);

      ColumnTypeMap type4 = new ColumnTypeMap();
      type4.H = "LONG VARBINARY";
      type4.U = 1;           
      type4.i = 2147483647;           
      type4.N = "LONG VARBINARY";
      type4.e = null; 
      type4.g = "BINARY";
      type4.j = false;
      type4.Q = true;
      type4.D = null;
      type4.p = null;
      supportedTypes.Add(type4);

      ColumnTypeMap type5 = new ColumnTypeMap();
      type5.H = "BIGINT";
      type5.U = 12;           
      type5.i = 19;           
      type5.N = "BIGINT";
      type5.e = null; 
      type5.g = "BIGINT";
      type5.j = true;
      type5.Q = true;
      type5.D = null;
      type5.p = null;
      supportedTypes.Add(type5);

      ColumnTypeMap type6 = new ColumnTypeMap();
      type6.H = "INTEGER";
      type6.U = 11;           
      type6.i = 10;           
      type6.N = "INTEGER";
      type6.e = null; 
      type6.g = "INTEGER";
      type6.j = true;
      type6.Q = true;
      type6.D = null;
      type6.p = null;
      supportedTypes.Add(type6);

      ColumnTypeMap type7 = new ColumnTypeMap();
      type7.H = "SMALLINT";
      type7.U = 10;           
      type7.i = 5;           
      type7.N = "SMALLINT";
      type7.e = null; 
      type7.g = "SMALLINT";
      type7.j = true;
      type7.Q = true;
      type7.D = null;
      type7.p = null;
      supportedTypes.Add(type7);

      ColumnTypeMap type8 = new ColumnTypeMap();
      type8.H = "FLOAT";
      type8.U = 15;           
      type8.i = 24;           
      type8.N = "FLOAT";
      type8.e = null; 
      type8.g = "FLOAT";
      type8.j = true;
      type8.Q = true;
      type8.D = null;
      type8.p = null;
      supportedTypes.Add(type8);
      
      // This second FLOAT entry carries precision 53 and the DOUBLE code, while the entry above
      // carries precision 24. Both emit the same FLOAT DDL.
      ColumnTypeMap type9 = new ColumnTypeMap();
      type9.H = "FLOAT";
      type9.U = 8;           
      type9.i = 53;           
      type9.N = "FLOAT";
      type9.e = null; 
      type9.g = "DOUBLE";
      type9.j = true;
      type9.Q = true;
      type9.D = null;
      type9.p = null;
      supportedTypes.Add(type9);

      ColumnTypeMap type10 = new ColumnTypeMap();
      // DECIMAL takes precision and scale parameters. Its defaults are 38 and 0 when none are
      // supplied.
      type10.H = "DECIMAL";
      type10.U = 7;           
      type10.i = 38;           
      type10.N = "DECIMAL({0},{1})";
      type10.e = "precision, scale"; 
      type10.g = "DECIMAL";
      type10.j = true;
      type10.Q = false;
      type10.D = "38"; 
      type10.p = "0";
      supportedTypes.Add(type10);

      ColumnTypeMap type11 = new ColumnTypeMap();
      type11.H = "DATE";
      type11.U = 5;           
      type11.i = 3;           
      type11.N = "DATE";
      type11.e = null; 
      type11.g = "DATE";
      type11.j = true;
      type11.Q = true;
      type11.D = null;
      type11.p = null;
      supportedTypes.Add(type11);

      ColumnTypeMap type12 = new ColumnTypeMap();
      type12.H = "TIME";
      type12.U = 17;           
      type12.i = 5;           
      type12.N = "TIME";
      type12.e = null; 
      type12.g = "TIME";
      type12.j = true;
      type12.Q = true;
      type12.D = null;
      type12.p = null;
      supportedTypes.Add(type12);

      ColumnTypeMap type13 = new ColumnTypeMap();
      type13.H = "TIMESTAMP";
      type13.U = 6;           
      type13.i = 8;           
      type13.N = "TIMESTAMP";
      type13.e = null; 
      type13.g = "TIMESTAMP";
      type13.j = true;
      type13.Q = true;
      type13.D = null;
      type13.p = null;
      supportedTypes.Add(type13);

      ColumnTypeMap type14 = new ColumnTypeMap();
      type14.H = "UUID";
      type14.U = 9;           
      type14.i = 16;           
      type14.N = "UUID";
      type14.e = null; 
      type14.g = "UUID";
      type14.j = false;
      type14.Q = false;
      type14.D = null;
      type14.p = null;
      supportedTypes.Add(type14);

      return supportedTypes;
    }

    /// <summary>
    /// Converts a datatype name to the type code for this database
    /// </summary>
    /// <param name="typeName">The data type name</param>
    /// <returns>Returns its associated type code</returns>
    protected internal override int MapSqlTypeName(string typeName) {
      int typeInt;
      // Any type name containing "interval", ignoring case, maps to the string type code 16. This
      // is checked before the exact-match switch below.
      if(StringUtil.oS(typeName, "interval", true)) {
        typeInt = 16;
      } else {
        // Names are matched exactly and case-sensitively. Any name not listed, which includes
        // integer sizes other than "Integer", maps to -99.
        switch (typeName) {
          case "Binary":
          case "Varbinary":
          case "Long Varbinary":
            typeInt = 1;
            break;

          case "Boolean":
            typeInt = 3;
            break;

          case "Time":
          case "TimeTz":
            typeInt = 17;
            break;

          case "Date":
            typeInt = 5;
            break;

          case "Timestamp":
          case "TimestampTz":
            typeInt = 6;
            break;

          case "Float":
            typeInt = 8;
            break;

          case "Integer":
            typeInt = 11;
            break;

          case "Numeric":
            typeInt = 7;
            break;

          case "Char":
          case "Varchar":
          case "Long Varchar":
            typeInt = 16;
            break;

          case "Uuid":
            typeInt = 9;
            break;
          
          // Spatial types are handled as binary.
          case "geometry":
          case "geography":
            typeInt = 1;
            break;
        
          default:
            typeInt = -99;
            break;
        }
      }
      return typeInt;
    }
    
    /// <summary>
    /// Get a default set of options to use when 'rebuilding' an SqlStatement object to raw SQL string
    /// </summary>
    /// <returns>A new RebuildOptions instance</returns>
    protected internal override RebuildOptions BuildRebuildOptions() {
      // Identifiers are wrapped in double quotes and parameters are written as "?" placeholders.
      RebuildOptions ops = new RebuildOptions("\"{0}\"", "?", true, false, true, false, false);
      
      return ops;
    }

    /// <summary>
    /// Adds a parameter to the supplied command
    /// </summary>
    /// <param name="jdbcPreparedStatement">The command</param>
    /// <param name="parameterPosition">Index of the parameter</param>
    /// <param name="parameterName">Name of the parameter; for positional params, name will be "@pN" where N = index no.</param>
    /// <param name="jdbcType">Type code of the parameter</param>
    /// <param name="parameterValue">Value of the parameter</param>
    /// <param name="paramLength">Length of the parameter to bind</param>
    protected internal override void AddParameterToCommand(DbCommand jdbcPreparedStatement, int parameterPosition, String parameterName, int jdbcType, object parameterValue, int paramLength) {
      base.AddParameterToCommand(jdbcPreparedStatement, parameterPosition, parameterName, jdbcType, parameterValue, paramLength);
    }
    
    /// <summary>
    /// Gets a set of column meta from a database resultset 
    /// </summary>
    /// <param name="rs">The resultset containing the metat data</param>
    /// <param name="queryData">The query used to generate the set</param>
    /// <returns>An array of MetaInfo objects</returns>
    protected internal override ItemList<MetaInfo> ReadMetaInfos(IDataReader rs, SqlStatement queryData) {
      DataTable dt = rs.GetSchemaTable();
      int numCols = rs.FieldCount;
      ItemList<MetaInfo> columns = new ItemList<MetaInfo>();
      
      for(int i=0; i<numCols; i++) {
        DataRow dr = dt.Rows[i];
        String catName = null;
        try {
          catName = dr["BaseCatalogName"] as String;
        } catch (Exception) {
          //This exception can happen because this value may not exist in the resultset
        }

        String schName = dr["BaseSchemaName"] as String;
        String tName = null;
        String tAlias = null;
        
        // The table resolved from the statement is used only when the statement's column count
        // equals the reader's field count. Otherwise the column indexes could point at the wrong
        // column.
        if (queryData != null && queryData.GetColumns() != null && queryData.GetColumns().Size() == numCols) {
          SqlTable table = RealDbDataAccess.GetResolvedTableForColumn(queryData, i);
          if (table != null) {
            tName = table.GetName();
            tAlias = table.GetAlias();
          }
        }
        // Without a resolved table, the provider's base table name is tried first, then the table
        // name. The alias then equals the name.
        if(tName==null) {
          try {
            tName = dr["BaseTableName"] as String;
          } catch(Exception) {
            try {
              tName = dr["TableName"] as String;
            } catch(Exception) {
              //This exception can happen because this value may not exist in the resultset
            }
          }
          tAlias = tName;
          
        }
        
        String cName = dr["ColumnName"] as String;
        // The type code comes first from the CLR type, then from the provider's type name. When
        // both are DBNull, it defaults to the string code 16.
        int dt_i = 16;
        if (!System.DBNull.Value.Equals(dr["DataType"])) {
          Type dataType = (Type)dr["DataType"];
          dt_i = GetTypeCodeForClrType(dataType, (int)dr["ProviderType"]);
        } else {
          if(!System.DBNull.Value.Equals(dr["DataTypeName"])) {
            dt_i = MapSqlTypeName((String)dr["DataTypeName"]);
          } else {
            dt_i = 16;
          }
        }

        String tName2 = TypeNameMapper.T(dt_i);
        // UUID is named explicitly because the generic type-name mapper is not relied on for code
        // 9.
        if(dt_i == 9)
          tName2 = "UUID";
        
        ItemList<String> gik = new ItemList<String>();
        gik.Add("SystemDataType");
        gik.Add(tName2);
        
        // Each optional schema-table column is read only when present, so providers that omit one
        // get 0 or false instead of an exception. A missing Ordinal falls back to the loop index.
        columns.Add(new MetaInfo(dt.Columns.IndexOf("Ordinal") > -1 ? RealDbDataAccess.ToInt32OrDefault(dr["Ordinal"], (int)i) : i, catName, schName, 
                tName, tAlias, cName, cName, dt_i,0, dt.Columns.IndexOf("ColumnSize") > -1 ? RealDbDataAccess.ToInt32OrDefault(dr["ColumnSize"], 0) : 0, 
                dt.Columns.IndexOf("NumericPrecision") > -1 ? RealDbDataAccess.ToInt32OrDefault(dr["NumericPrecision"], 0) : 0, 
                dt.Columns.IndexOf("NumericScale") > -1 ? RealDbDataAccess.ToInt32OrDefault(dr["NumericScale"], 0) : 0,false,false,false, 
                dt.Columns.IndexOf("IsNullable") > -1 ? RealDbDataAccess.ToBoolOrDefault(dr["IsNullable"], false) : false, 
                dt.Columns.IndexOf("IsReadOnly") > -1 ? RealDbDataAccess.ToBoolOrDefault(dr["IsReadOnly"], false) : false, false, 
                dt.Columns.IndexOf("IsAutoIncrement") > -1 ? RealDbDataAccess.ToBoolOrDefault(dr["IsAutoIncrement"], false) : false, (String)null, 
                (String)null, gik));
      }
      return columns;
    }

    /// <summary>
    /// Determines if the driver can be used in the current environment
    /// </summary>
    public static bool MapParameterDirection(string driver) {
      // True only for a non-empty driver name that matches the Vertica client namespace.
      return !StringUtil.QL(driver) && StringUtil.yF(driver, "Vertica.Data.VerticaClient");
    }

    /// <summary>
    /// Encodes an identifier with the Vertica dialect
    /// </summary>
    /// <param name="identifier">The identifier to encode</param>
    /// <returns>The encoded identifier, or the supplied one if it can't be encoded</returns>
    private string EncodeIdentifier(string identifier) {
      try {
        return dialect.EncodeIdentifier(identifier, "\"", "\"");
      } catch (Exception ex) {
        this.LogFormatted(RealDbDataAccess.WarningLogLevel, "Unable to encode identity '{0}' string. Error: {1}", new String[] { identifier, ex.Message });
        return identifier;
      }
    }

    /// <summary>
    /// The dialect is shared by every instance. It is used to build SQL text.
    /// </summary>
    private static Dialect dialect = new VerticaDialect();

    /// <summary>
    /// Removes the table qualifiers from the update columns of a merge statement
    /// </summary>
    /// <param name="merge">The merge statement</param>
    /// <returns>The adjusted merge statement</returns>
    private SqlStatement StripMergeUpdateTables(SqlMergeStatement merge) {
      // Only update specs are rebuilt. Each update column keeps its name, alias and value
      // expression but gets a null table. Insert and other specs are copied as they are, in their
      // original order.
      SqlCollection<SqlMergeOpSpec> ops = merge.GetMergeOpSpec();
      SqlCollection<SqlMergeOpSpec> newOps = new SqlCollection<SqlMergeOpSpec>();
      
      for (int i=0; i< ops.Size(); i++) {
        if(ops.Get(i) is SqlMergeUpdateSpec) {
          SqlMergeUpdateSpec update = (SqlMergeUpdateSpec)ops.Get(i);
          SqlCollection<SqlColumn> cols = update.GetUpdateColumns();
          SqlCollection<SqlColumn> newCols = new SqlCollection<SqlColumn>();
          for(int j=0; j<cols.Size(); j++){
            SqlColumn col = cols.Get(j);
            newCols.Add((SqlColumn) new SqlGeneralColumn(null, col.GetColumnName(), col.GetAlias(), col.GetValueExpr()));
          }
          SqlMergeUpdateSpec newUpdate = new SqlMergeUpdateSpec(newCols);
          newOps.Add(newUpdate);
        } else
          newOps.Add(ops.Get(i));
      }
      
      // This replaces the op list on the supplied statement itself, so the caller's merge object
      // is changed, not only the one returned.
      merge.SetMergeOpSpec(newOps);
      
      return merge;
    }
    
    private void MergeTempTable(SqlTable tempTable, ColumnInfo[] columns, SqlTable targetTable, MergeOptions rowScriptCommand) {
      String targetName = BuildTableName(tempTable);
      // Alias S names the staging table that supplies rows and D names the destination table. The
      // UPDATE SET targets stay unqualified while their values come from S.
      String targetAlias = "S";
      String tableName = BuildTableName(targetTable);
      String tableAlias = "D";
      SqlTextBuilder wClause1 = new SqlTextBuilder();
      SqlTextBuilder wClause2 = new SqlTextBuilder();
      SqlTextBuilder updateStr = new SqlTextBuilder();
      SqlTextBuilder insertStr1 = new SqlTextBuilder();
      SqlTextBuilder insertStr2 = new SqlTextBuilder();

      // Each column feeds up to four lists in one pass. For columns id (key) and name, this yields
      // ON (D."id"=S."id"), SET "id"=S."id", "name"=S."name", INSERT ("id", "name") and VALUES
      // (S."id", S."name").
      foreach (ColumnInfo col in columns) {
        String colName = this.QuoteIdentifier(col.GetColumnName());
        String colNameStr = colName;
        
        if(SqlTableOperations.IsKeyColumn(col, rowScriptCommand)) {
          if(wClause1.L() > 0)
            wClause1.Uj(" AND ");
          wClause1.Uj(tableAlias).Uj(".").Uj(colNameStr);
          wClause1.Uj("=");
          wClause1.Uj(targetAlias).Uj(".").Uj(colName);
        } else {
          if(wClause2.L() > 0)
            wClause2.Uj(" AND ");
          wClause2.Uj(tableAlias).Uj(".").Uj(colNameStr);
          wClause2.Uj("=");
          wClause2.Uj(targetAlias).Uj(".").Uj(colName);
        }

        if(updateStr.L() > 0)
          updateStr.Uj(", ");
        updateStr.Uj(colNameStr);
        updateStr.Uj("=");
        updateStr.Uj(targetAlias).Uj(".").Uj(colName);
        
        if(insertStr1.L() > 0)
          insertStr1.Uj(", ");
        insertStr1.Uj(colNameStr);
        
        if(insertStr2.L() > 0)
          insertStr2.Uj(", ");
        insertStr2.Uj(targetAlias).Uj(".").Uj(colName);
      }
      
      SqlTextBuilder stmtStr = new SqlTextBuilder();
      // The ON clause uses the key-column equalities when any column counts as a key; otherwise it
      // matches on every non-key column. Every column, key or not, goes into both the UPDATE SET
      // list and the INSERT list, so the two lists always have the same length and order as the
      // staged columns.
      stmtStr
      .Uj("MERGE INTO ").Uj(tableName).Uj(" AS ").Uj(tableAlias)
      .Uj(" USING ").Uj(" ").Uj(targetName).Uj(" AS ").Uj(targetAlias)
      .Uj(" ON (").Uj(wClause1.L() > 0 ? wClause1: wClause2).Uj(")")
      .Uj(" WHEN MATCHED THEN")
      .Uj(" UPDATE SET ").Uj(updateStr)
      .Uj(" WHEN NOT MATCHED THEN")
      .Uj(" INSERT (").Uj(insertStr1).Uj(")")
      .Uj(" VALUES (").Uj(insertStr2).Uj(");");
      // The merge runs through the query path with an empty parameter collection. Any reader it
      // returns is closed in the finally block, and errors from closing are ignored so they cannot
      // replace an earlier exception.
      ResultReader rs = null;
      try {
        rs = RunSimpleQuery(stmtStr.ToString(), new QueryParameterCollection());
      } finally {
        if(rs != null) {
          try{
            rs.n();
          }catch(Exception){};
        }
      }
    }
    
    /// <summary>
    /// Gets the type code of the .NET type used in the read-back of data from 
    /// the Vertica ADO.NET provider
    /// </summary>
    /// <param name="type">The .NET type</param>
    /// <param name="colType">The provider type of the column</param>
    /// <returns>Returns the type code</returns>
    private int GetTypeCodeForClrType(System.Type type, int colType) {
      // Unsigned integers map to the same codes as the signed types of equal width. Any unlisted
      // type, including Object and DBNull, maps to 13.
      if(type == typeof(String))
        return 16;
      else if(type == typeof(System.TimeSpan))
        return 17;
      else if(type == typeof(sbyte))
        return 2;
      else if(type == typeof(System.UInt16))
        return 10;
      else if(type == typeof(System.UInt32))
        return 11;
      else if(type == typeof(System.UInt64))
        return 12;
      else if(type == typeof(System.Boolean))
        return 3;
      else if(type == typeof(System.Byte))
        return 2;
      else if(type == typeof(System.Int16))
        return 10;
      else if(type == typeof(System.Int32))
        return 11;
      else if(type == typeof(System.Int64))
        return 12;
      else if(type == typeof(System.Single))
        return 15;
      else if(type == typeof(System.Double))
        return 8;
      else if(type == typeof(System.Decimal))
        return 7;
      else if(type == typeof(System.DateTime)) {
        // The provider type picks the code for DateTime values: 91 maps to date, 92 to time, and
        // 93 or anything else to timestamp.
        if(colType == 91)
          return 5;
        else if(colType == 92)
          return 17;
        else if(colType == 93)
          return 6;
        else
          return 6;
      } else if(type == typeof(System.DateTimeOffset))
        return 6;
      else if(type == typeof(System.Guid))
        return 9;
      else if(type == typeof(System.DBNull))
        return 13;
      else if(type == typeof(System.Byte[]))
        return 1;
      else if(type == typeof(System.Object))
        return 13;
      else
        return 13;
    }

  }
}
