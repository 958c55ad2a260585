/*
 * Reads SQL Anywhere metadata for the schema-provider base class. Schemas come from sys.sysuser,
 * columns, tables, procedures and parameters come from the connection's GetSchema collections with
 * positional restrictions, and primary and foreign keys come from catalog queries joined over sys
 * tables. GetSchemas, GetColumns, GetTables, GetProcedures and GetProcedureParameters drop the
 * catalog argument, and GetColumns fetches primary keys first so key columns can be flagged. Type
 * handling carries bit and Boolean as integers and builds a type table whose date and time entries
 * depend on the server's major version.
 */
using System;
using EvdeFen.Sql;
using System.Data.Common;
using System.Data;
using System.Linq;

namespace DevOpsConnector
{
	// Data access for Sap.Data.SQLAnywhere
	internal class SqlAnywhereSchemaProvider : SchemaProviderBase2
	{
		public SqlAnywhereSchemaProvider(IDataConnection connection) : base(connection)
		{
		}
		
		// Get all schemas.
		public override SchemaInfo[] GetSchemas(string catalog)
		{
			// Any catalog passed in is dropped. Every user in sys.sysuser is listed as a schema
			// with a NULL catalog, since the query has no filter.
			catalog = null;
			EnsureOpen();
			SchemaInfo[] schemas = ReadSchemas(RunSimpleQuery("SELECT user_name as TABLE_SCHEMA, NULL as TABLE_CATALOG FROM sys.sysuser", null), catalog);
			return schemas;
		}
		
		// Get all columns in the table or a view.
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			catalog = null;
			// Schema and table are normalized before both the primary-key query and the Columns
			// restriction, so both look up the same names.
			schema = NormalizeIdentifier(schema);
			table = NormalizeIdentifier(table);
			EnsureOpen();
			LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLogLevel);
			// Primary keys are read first, with their own catalog query, so ReadColumns can mark
			// key columns by name; a null result leaves the key list empty.
			PrimaryKeyInfo[] primaryKeys = GetPrimaryKeys(catalog, schema, table);
			ItemList<string> keyColumns = new ItemList<string>();
			if (primaryKeys != null)
			{
				foreach (PrimaryKeyInfo primaryKey in primaryKeys)
				{
					keyColumns.Add(primaryKey.GetColumnName());
				}
			}
			ResultReader result = new ResultReader(connection.GetSchema("Columns", new string[] {
				schema,
				table}));
			ColumnInfo[] columns = ReadColumns(result, keyColumns, catalog, schema, table);
			return columns;
		}
		
		// Get all tables or views.
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
		{
			catalog = null;
			TableInfo[] tables = base.GetTables(catalog, schema, table, tableTypes);
			return tables;
		}
		// Get all stored procedures or functions.
		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			catalog = null;
			EnsureOpen();
			LogMessage(StringUtil.Format("Invoking getProcedures({0}, {1}, {2})", catalog, schema, procedure), RealDbDataAccess.InfoLogLevel);
			// Only the schema restricts the Procedures collection; the procedure name is not in
			// the restriction array and goes to ReadProcedures instead.
			ResultReader result = new ResultReader(connection.GetSchema("Procedures", new string[] {
				schema }));
			SpInfo[] procedures = ReadProcedures(result, catalog, schema, procedure);
			return procedures;
		}
		
		// Get all parameters in the stored procedure or function.
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			catalog = null;
			EnsureOpen();
			LogMessage(StringUtil.Format("Invoking getProcedureParameters({0}, {1}, {2})", catalog, schema, procedure), RealDbDataAccess.InfoLogLevel);
			ResultReader result = new ResultReader(connection.GetSchema("ProcedureParameters", new string[] {
				schema,
				procedure}));
			SpParameterInfo[] parameters = ReadProcedureParameters(result, catalog, schema, procedure);
			return parameters;
		}
		
		// Get primary keys.
		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
		{
			// Unlike the methods above, catalog, schema and table arrive unchanged;
			// ReadPrimaryKeys never puts the catalog into its query.
			EnsureOpen();
			LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLogLevel);
			PrimaryKeyInfo[] primaryKeys = ReadPrimaryKeys(catalog, schema, table);
			return primaryKeys;
		}
		
		// Get foreign keys.
		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
		{
			EnsureOpen();
			LogMessage(StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", catalog, schema, table, keyType + ""), RealDbDataAccess.InfoLogLevel);
			ForeignKeyInfo[] foreignKeys = ReadForeignKeys(catalog, schema, table, keyType);
			return foreignKeys;
		}
		
		protected internal override TableInfo[] ReadTableInfos(string catalog, string schema, bool baseTables)
		{
			// The restrictions are the schema, no table name, and BASE or VIEW chosen by
			// baseTables, so one call returns either tables or views, never both.
			ResultReader result = new ResultReader(connection.GetSchema("Tables", new string[] {
				schema,
				null,
				baseTables ? "BASE" : "VIEW"}));
			TableInfo[] tables = ReadTables(result, catalog, schema, baseTables);
			return tables;
		}
		
		protected internal override MetadataOptions CreateQueryModifier()
		{
			MetadataOptions options = new MetadataOptions(this, false, true);
			return options;
		}
		
		protected internal override DriverLoader CreateQueryProcessor(string name, string value, CacheDictionary<string, string> properties)
		{
			// All three arguments are ignored; every call returns the same static
			// SqlAnywhereProviderInfo.
			DriverLoader providerInfo = DefaultProviderInfo;
			return providerInfo;
		}

		protected internal override int MapSqlTypeName(string typeName)
		{
			int dbType;
			// The match ignores case, so BIT or Bit also map to 3, the same provider code as the
			// bit entry in CreateTypeMappings.
			if (StringUtil.EqualsIgnoreCase(typeName, "bit"))
			{
				dbType = 3;
			}
			else
			{
				dbType = base.MapSqlTypeName(typeName);
			}
			return dbType;
		}
		
		protected internal override DbType MapDbType(DbType type)
		{
			DbType result;
			// Boolean parameters are sent as Int32; ConvertTimeValue turns the bool value itself
			// into 1 or 0 to match.
			if (type == DbType.Boolean)
			{
				result = DbType.Int32;
			}
			else
			{
				result = type;
			}
			return result;
		}
		
		protected internal override object ConvertTimeValue(object value, int type, int size)
		{
			object result;
			if (value is bool)
			{
				// true becomes 1 and false becomes 0 before any time conversion; every other value
				// goes to the base method.
				result = (bool)value ? 1 : 0;
			}
			else
			{
				result = base.ConvertTimeValue(value, type, size);
			}
			return result;
		}
		
		// Obtain data types
		protected internal override ChangeList CreateTypeMappings()
		{
			ChangeList types = new ChangeList();
			// This stays 0 if the version lookup throws, which selects the datetime-based date and
			// time entries below.
			int serverVersion = 0;
			try
			{
				serverVersion = this.GetServerVersion().Major;
			}
			catch (Exception ex)
			{
				LogFormatted(RealDbDataAccess.WarningLogLevel, "[Sql Server] Retrieveing server version is failed. Error:{0}", new string[] { StringUtil.GetErrorMessage(ex) });
			}
			
			// nvarchar and ntext share provider code 16 and data type VARCHAR. They differ in
			// ColumnSize (4000 against int.MaxValue) and in whether a length is placed into the
			// create format.
			types.Add(new ColumnTypeMap
			{
				TypeName = "nvarchar",
				ProviderDbType = 16,
				ColumnSize = 4000,
				CreateFormat = "nvarchar({0})",
				CreateParameters = "length",
				DataType = "VARCHAR",
				IsFixedLength = false,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null
			});
			
			types.Add(new ColumnTypeMap
			{
				TypeName = "ntext",
				ProviderDbType = 16,
				ColumnSize = int.MaxValue,
				CreateFormat = "ntext",
				CreateParameters = null,
				DataType = "VARCHAR",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null
			});

			types.Add(new ColumnTypeMap
			{
				TypeName = "bit",
				ProviderDbType = 3,
				ColumnSize = 1,
				CreateFormat = "bit",
				CreateParameters = null,
				DataType = "BIT",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"bit"
				}
			});

			types.Add(new ColumnTypeMap
			{
				TypeName = "varbinary",
				ProviderDbType = 1,
				ColumnSize = 1000,
				CreateFormat = "varbinary({0})",
				CreateParameters = "length",
				DataType = "BINARY",
				IsFixedLength = false,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"image",
					"varbinary",
					"binary"}
			});

			types.Add(new ColumnTypeMap
			{
				TypeName = "bigint",
				ProviderDbType = 12,
				ColumnSize = 19,
				CreateFormat = "bigint",
				CreateParameters = null,
				DataType = "BIGINT",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"bigint"
				}
			});

			types.Add(new ColumnTypeMap
			{
				TypeName = "int",
				ProviderDbType = 11,
				ColumnSize = 10,
				CreateFormat = "int",
				CreateParameters = null,
				DataType = "INTEGER",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"int"
				} });

			types.Add(new ColumnTypeMap
			{
				TypeName = "smallint",
				ProviderDbType = 10,
				ColumnSize = 5,
				CreateFormat = "smallint",
				CreateParameters = null,
				DataType = "SMALLINT",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"smallint"
				}
			});

			types.Add(new ColumnTypeMap
			{
				TypeName = "float",
				ProviderDbType = 15,
				ColumnSize = 24,
				CreateFormat = "float({0})",
				CreateParameters = "precision",
				DataType = "FLOAT",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"float"
				}
			});

			// This is the second float entry: code 15 with size 24 carries FLOAT and code 8 with
			// size 53 carries DOUBLE, and both are created as float({0}) with the precision filled
			// in.
			types.Add(new ColumnTypeMap
			{
				TypeName = "float",
				ProviderDbType = 8,
				ColumnSize = 53,
				CreateFormat = "float({0})",
				CreateParameters = "precision",
				DataType = "DOUBLE",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"double"
				}
			});

			// Decimal takes precision and scale, with scale from 0 to 38, and also covers money
			// and numeric through its aliases.
			types.Add(new ColumnTypeMap
			{
				TypeName = "decimal",
				ProviderDbType = 7,
				ColumnSize = 38,
				CreateFormat = "decimal({0},{1})",
				CreateParameters = "precision, scale",
				DataType = "DECIMAL",
				IsFixedLength = true,
				IsFixedPrecisionScale = false,
				MaximumScale = "38",
				MinimumScale = "0",
				Aliases = new string[] {
					"decimal",
					"money",
					"numeric"
				}
			});
			
			// A major version above 8 gets native date and time entries; 8 or lower, or a failed
			// lookup, maps both to datetime. For example, major 9 gives date and time, while major
			// 8 gives datetime for each.
			if (serverVersion > 8)
			{
				types.Add(new ColumnTypeMap
				{
					TypeName = "date",
					ProviderDbType = 5,
					ColumnSize = 3,
					CreateFormat = "date",
					CreateParameters = null,
					DataType = "DATE",
					IsFixedLength = true,
					IsFixedPrecisionScale = true,
					MaximumScale = null,
					MinimumScale = null,
					Aliases = new string[] {
						"date"
					}
				});

				types.Add(new ColumnTypeMap
				{
					TypeName = "time",
					ProviderDbType = 17,
					ColumnSize = 5,
					CreateFormat = "time",
					CreateParameters = null,
					DataType = "TIME",
					IsFixedLength = true,
					IsFixedPrecisionScale = true,
					MaximumScale = null,
					MinimumScale = null,
					Aliases = new string[] {
						"time"
					}
				});
			}
			else
			{
				types.Add(new ColumnTypeMap
				{
					TypeName = "datetime",
					ProviderDbType = 5,
					ColumnSize = 3,
					CreateFormat = "datetime",
					CreateParameters = null,
					DataType = "DATE",
					IsFixedLength = true,
					IsFixedPrecisionScale = true,
					MaximumScale = null,
					MinimumScale = null,
					Aliases = new string[] {
						"date"
					}
				});

				types.Add(new ColumnTypeMap
				{
					TypeName = "datetime",
					ProviderDbType = 17,
					ColumnSize = 5,
					CreateFormat = "datetime",
					CreateParameters = null,
					DataType = "TIME",
					IsFixedLength = true,
					IsFixedPrecisionScale = true,
					MaximumScale = null,
					MinimumScale = null,
					Aliases = new string[] {
						"time"
					} });
			}
			// The timestamp entry is added whatever the version.
			types.Add(new ColumnTypeMap
			{
				TypeName = "datetime",
				ProviderDbType = 6,
				ColumnSize = 8,
				CreateFormat = "datetime",
				CreateParameters = null,
				DataType = "TIMESTAMP",
				IsFixedLength = true,
				IsFixedPrecisionScale = true,
				MaximumScale = null,
				MinimumScale = null,
				Aliases = new string[] {
					"datetime"
				}
			});

			ChangeList result = types;
			return result;
		}
		
		// Return list of primary keys.
		protected internal PrimaryKeyInfo[] ReadPrimaryKeys(string catalog, string schema, string table)
		{
			// Filters are built first and the SELECT is then inserted in front of them, so the
			// appended AND clauses follow the fixed category filter. Parameters are added in the
			// same order as their ? marks. With schema "sales" and table "orders" the query ends
			// "where idx.index_category = 1 AND  u.user_name = ? AND  t.table_name = ?". With both
			// null, only the category filter remains and keys of every table are returned.
			ItemList<PrimaryKeyInfo> keys = new ItemList<PrimaryKeyInfo>();
			try
			{
				SqlTextBuilder sql = new SqlTextBuilder();
				QueryParameterCollection parameters = new QueryParameterCollection();
				if (schema != null)
				{
					sql.Append(" AND ");
					sql.Append(" u.user_name = ?");
					parameters.Add(new QueryParameter("schema", schema));
				}
				if (table != null)
				{
					sql.Append(" AND ");
					sql.Append(" t.table_name = ?");
					parameters.Add(new QueryParameter("table", table));
				}
				// KeySeq is sequence + 1, so it counts from 1. The catalog column is always NULL,
				// whatever catalog the caller gave.
				sql.Insert(0, "SELECT (i.sequence + 1) as KeySeq, c.column_name as ColumnName, t.table_name as TableName, idx.index_name as KeyName, u.user_name as SchemaName, NULL as CatalogName\nFROM \nsys.sysidxcol as i \nleft join sys.SYSTABCOL c on i.column_id = c.column_id and i.table_id = c.table_id \nleft join sys.SYSTAB t on c.table_id = t.table_id \nleft join sys.sysidx idx on i.table_id = idx.table_id and i.index_id = idx.index_id \nleft join sys.sysuser u on t.creator = u.user_id\nwhere idx.index_category = 1");
				ResultReader reader = null;
				try
				{
					reader = RunSimpleQuery(sql.ToString(), parameters);
					while (reader.Next())
					{
						PrimaryKeyInfo key = new PrimaryKeyInfo(reader.GetInt("KeySeq"), reader.GetString("KeyName"), reader.GetString("CatalogName"), reader.GetString("SchemaName"), reader.GetString("TableName"), reader.GetString("ColumnName"), null);
						keys.Add(key);
					}
				}
				finally
				{
					// The reader is closed in finally even when reading a row fails.
					if (reader != null)
					{
						reader.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in building, running or reading the query is rethrown as a
				// DataAccessException with the formatted message, and then nothing is logged or
				// returned.
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.Format(ex));
			}
			LogMessage("Success getPrimaryKeyInfos. Count:" + keys.GetCount(), RealDbDataAccess.InfoLogLevel);
			PrimaryKeyInfo[] result = keys.ToTypedArray(typeof(PrimaryKeyInfo));
			return result;
		}
		
		// Return list of foreign keys.
		protected internal ForeignKeyInfo[] ReadForeignKeys(string catalog, string schema, string table, int keyType)
		{
			ItemList<ForeignKeyInfo> keys = new ItemList<ForeignKeyInfo>();
			try
			{
				SqlTextBuilder sql = new SqlTextBuilder();
				QueryParameterCollection parameters = new QueryParameterCollection();
				string schemaColumn = "";
				string tableColumn = "";
				// keyType 1 filters on the referencing side, the table holding the foreign key
				// (aliases uf and tf); any other value filters on the referenced side (up and tp).
				if (keyType == 1)
				{
					schemaColumn = "uf.user_name";
					tableColumn = "tf.table_name";
				}
				else
				{
					schemaColumn = "up.user_name";
					tableColumn = "tp.table_name";
				}
				if (schema != null)
				{
					// The first condition opens the WHERE and a second one joins with AND. For
					// example, schema "sales", table "orders" and keyType 1 give " WHERE
					// uf.user_name = ? AND  tf.table_name = ?", placed after the FROM text
					// inserted below. With both null no WHERE is added and every foreign key is
					// returned.
					if (sql.Length() == 0)
					{
						sql.Append(" WHERE ");
					}
					else
					{
						sql.Append(" AND ");
					}
					sql.Append(" ").Append(schemaColumn).Append(" = ?");
					parameters.Add(new QueryParameter("schema", schema));
				}
				if (table != null)
				{
					if (sql.Length() == 0)
					{
						sql.Append(" WHERE ");
					}
					else
					{
						sql.Append(" AND ");
					}
					sql.Append(" ").Append(tableColumn).Append(" = ?");
					parameters.Add(new QueryParameter("table", table));
				}
				// The inner join keeps only sys.sysidxcol rows of foreign key indexes.
				// KeySeq is sequence + 1, so it is 1-based.
				sql.Insert(0, "SELECT (i.sequence + 1) as KeySeq, idx.index_name as ForeignKeyName, idxp.index_name as PrimaryKeyName, NULL as CatalogName, uf.user_name as SchemaName, tf.table_name as TableName, cf.column_name as ColumnName, \nNULL as ReferencedCatalogName, up.user_name as ReferencedSchemaName, tp.table_name as ReferencedTableName,  cp.column_name as ReferencedColumnName\nFROM \nsys.SYSFKEY as f\njoin sys.sysidxcol as i on f.foreign_index_id = i.index_id and f.foreign_table_id = i.table_id \nleft join sys.SYSTAB tf on f.foreign_table_id = tf.table_id \nleft join sys.SYSTAB tp on f.primary_table_id = tp.table_id \nleft join sys.SYSTABCOL cf on i.column_id = cf.column_id and i.table_id = cf.table_id \nleft join sys.SYSTABCOL cp on i.primary_column_id = cp.column_id and f.primary_table_id = cp.table_id \nleft join sys.sysidx idx on i.table_id = idx.table_id and i.index_id = idx.index_id\nleft join sys.sysidx idxp on f.primary_table_id = idxp.table_id and f.primary_index_id = idxp.index_id\nleft join sys.sysuser uf on tf.creator = uf.user_id\nleft join sys.sysuser up on tp.creator = up.user_id\n");
				ResultReader reader = null;
				try
				{
					reader = RunSimpleQuery(sql.ToString(), parameters);
					while (reader.Next())
					{
						// Referenced-side names are passed before referencing-side names. Both
						// catalogs are NULL and the update behaviour is fixed at
						// IMPORTEDKEYNOTDEFERRABLE.
						ForeignKeyInfo key = new ForeignKeyInfo(reader.GetInt("KeySeq"), reader.GetString("ReferencedCatalogName"), reader.GetString("ReferencedSchemaName"), reader.GetString("ReferencedTableName"), reader.GetString("ReferencedColumnName"), reader.GetString("CatalogName"), reader.GetString("SchemaName"), reader.GetString("TableName"), reader.GetString("ColumnName"), reader.GetString("PrimaryKeyName"), reader.GetString("ForeignKeyName"), KeyUpdateBehavior.IMPORTEDKEYNOTDEFERRABLE, null);
						keys.Add(key);
					}
				}
				finally
				{
					if (reader != null)
					{
						reader.Close();
					}
				}
			}
			catch (Exception ex)
			{
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.Format(ex));
			}
			LogMessage("Success getEvdeFenForeignKeyInfos. Count:" + keys.GetCount(), RealDbDataAccess.InfoLogLevel);
			ForeignKeyInfo[] result = keys.ToTypedArray(typeof(ForeignKeyInfo));
			return result;
		}
		
		public static bool IsSqlAnywhere(string providerName)
		{
			// This is a prefix test, so null or empty gives false, and any name starting with
			// Sap.Data.SQLAnywhere, including the exact name, gives true.
			bool result = !StringUtil.IsNullOrEmpty(providerName) && StringUtil.StartsWith(providerName, "Sap.Data.SQLAnywhere");
			return result;
		}
		
		/// <summary>
		/// One instance is shared by every schema provider and returned by CreateQueryProcessor.
		/// </summary>
		public static DriverLoader DefaultProviderInfo = new SqlAnywhereProviderInfo();
	}
}
