/*
 * Reads database metadata (schemas, tables, columns, procedures, keys) and describes SQL types and
 * SQL text for SQL Anywhere connections. SqlAnywhereSchemaProvider overrides the base provider: it
 * drops the catalog argument before most lookups, uses Connection.GetSchema for tables, columns
 * and procedures, and runs its own catalog queries over the sys tables for primary and foreign
 * keys. Booleans are sent as integers: MapDbType, ConvertValue and the "bit" type entry all agree
 * on this. SqlAnywhereProviderInfo reports provider capabilities and hands out a
 * SqlAnywhereDialect, which builds ALTER clauses and TOP/START AT paging using the bracket quoting
 * options shared by all three classes.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using System.Data.Odbc;
using System.Data.Common;

namespace ProviderMetadata {
	internal class SqlAnywhereSchemaProvider : SchemaProviderBase {

  public SqlAnywhereSchemaProvider(IDataConnection connection) : base(connection) {
			
		}
		
		/// <summary>
		/// The catalog argument is replaced with null, so schemas are read from sys.sysuser with a
		/// NULL catalog whatever the caller passes.
		/// </summary>
		public override SchemaInfo[] GetSchemas(String catalog) {
			catalog = null;
			EnsureConnected();
			return ReadSchemas(ExecuteReaderQuery("SELECT user_name as TABLE_SCHEMA, NULL as TABLE_CATALOG FROM sys.sysuser", (QueryParameterCollection)null), catalog);
		}
		
		/// <summary>
		/// Collects the table's primary key column names first so that ReadColumns can mark key
		/// columns among the GetSchema "Columns" rows. The catalog is cleared and schema and table
		/// are normalized before both lookups, so they use the same names.
		/// </summary>
		public override ColumnInfo[] GetColumns(String catalog, String schema, String table) {
			catalog = null;
			schema = NormalizeIdentifier(schema);
			table = NormalizeIdentifier(table);
			
			EnsureConnected();
			// The catalog is logged after it was reset, so it always appears here as null.
			LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", new String[] { catalog, schema, table }), RealDbDataAccess.InfoLevel);
			PrimaryKeyInfo[] primaryKeys = GetPrimaryKeys(catalog, schema, table);
			ExpressionList<string> keyColumns = new ExpressionList<string>();
			if (primaryKeys != null) {
				foreach (PrimaryKeyInfo primaryKey in primaryKeys) {
					keyColumns.Add(primaryKey.GetColumnName());
				}
			}
			
			// The restriction array is positional: schema first, then table; a null entry leaves
			// that position unrestricted.
			ResultReader rows = new ResultReader(Connection.GetSchema("Columns", new String[] { schema, table }));
			
			return ReadColumns(rows, keyColumns, catalog, schema, table);
		}
		
		/// <summary>
		/// Clears the catalog and defers to the base implementation, which in turn can call
		/// GetTablesOfType below.
		/// </summary>
		public override TableInfo[] GetTables(String catalog, String schema, String table, String[] tableType) {
			catalog = null;
			return base.GetTables(catalog, schema, table, tableType);
		}

		
		public override SpInfo[] GetProcedures(String catalog, String schema, String name) {
			catalog = null;
			EnsureConnected();
			LogMessage(StringUtil.Format("Invoking getProcedures({0}, {1}, {2})", new String[] { catalog, schema, name }), RealDbDataAccess.InfoLevel);
			// Only the schema is passed as a restriction; the procedure name is handed to
			// ReadProcedures together with the rows.
			ResultReader rows = new ResultReader(Connection.GetSchema("Procedures", new String[] { schema}));
			
			return ReadProcedures(rows, catalog, schema, name);
		}
		
		public override SpParameterInfo[] GetProcedureParameters(String catalog, String schema, String name) {
			catalog = null;
			EnsureConnected();
			LogMessage(StringUtil.Format("Invoking getProcedureParameters({0}, {1}, {2})", new String[] { catalog, schema, name }), RealDbDataAccess.InfoLevel);
			ResultReader rows = new ResultReader(Connection.GetSchema("ProcedureParameters", new String[] { schema, name}));

			return ReadProcedureParameters(rows, catalog, schema, name);
		}
		
		/// <summary>
		/// Unlike the other lookups, the catalog is passed through unchanged; ReadPrimaryKeys does
		/// not use it in the query, and the query returns NULL as CatalogName.
		/// </summary>
		public override PrimaryKeyInfo[] GetPrimaryKeys(String catalog, String schema, String table) {
			EnsureConnected();
			LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", new String[] { catalog, schema, table }), RealDbDataAccess.InfoLevel);
			return ReadPrimaryKeys(catalog, schema, table);
		}
		
		/// <summary>
		/// ty selects which side of the relationship the schema and table filter applies to; see
		/// ReadForeignKeys. It is turned into a string only so it can be logged.
		/// </summary>
		public override ForeignKeyInfo[] GetForeignKeys(String catalog, String schema, String table, int ty) {
			EnsureConnected();
			LogMessage(StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", new String[] { catalog, schema, table, ""+ty }), RealDbDataAccess.InfoLevel);
			return ReadForeignKeys(catalog, schema, table, ty);
		}
		 
		protected internal override TableInfo[] GetTablesOfType(String catalog, String schema, bool resolveView) {
			// A true resolveView asks for "BASE" tables and false asks for "VIEW", in the third
			// restriction slot after schema and an unrestricted null.
			ResultReader rs = new ResultReader(Connection.GetSchema("Tables", new String[] { schema, null, resolveView ? "BASE" : "VIEW" }));
			return ReadTables(rs, catalog, schema, resolveView);
		}
		
		protected internal override QueryModifier CreateQueryModifier() {
			QueryModifier sessionParameterChecker = new QueryModifier(this, false, true);
			return sessionParameterChecker;
		}
		
		/// <summary>
		/// Ignores its arguments and returns the single shared Provider instance.
		/// </summary>
		protected internal override ProviderTypeInfo CreateDialect(String catalog, String schema, ConnectionProperties<string, string> properties) {
			return Provider;
		}
		
		/// <summary>
		/// Maps "bit" (when StringUtil.EX matches it) to 3, the same code the bit entry in
		/// BuildTypeInfoList carries in C; every other name goes to the base mapping.
		/// </summary>
		protected internal override int MapSqlTypeName(String providerType) {
			if (StringUtil.EX(providerType, "bit"))
				return 3;
			return base.MapSqlTypeName(providerType);
		}

		/// <summary>
		/// Booleans are bound as Int32, matching ConvertValue, which turns bool values into 1 or 0.
		/// </summary>
		protected internal override DbType MapDbType(DbType db) {
			switch (db) {
				case DbType.Boolean:
					return DbType.Int32;
				default:
					return db;
			}
		}
		
		protected internal override object ConvertValue(Object obj, int arrayBoundSize, int batchOperationType) {
			// The pattern matches any boxed bool, so true becomes 1 and false becomes 0; null
			// fails the test and goes to the base conversion.
			if (obj is bool?) {
				return ((bool) obj) ? 1 : 0;
			}
			return base.ConvertValue(obj, arrayBoundSize, batchOperationType);
		}
		
		/// <summary>
		/// Builds the type table in a fixed order; the date and time entries depend on the server
		/// version read first.
		/// </summary>
		protected internal override ColumnItem BuildTypeInfoList() {		
			ColumnItem dataTypes = new ColumnItem();
			int version = 0;
			try {
				// If reading the version throws, the error is logged and version stays 0, which
				// selects the older datetime-based entries below.
				version = GetServerVersion().S;
			} catch (Exception e) {
				LogError(RealDbDataAccess.WarningLevel, "[Sql Server] Retrieveing server version is failed. Error:{0}", new string[] { StringUtil.ExceptionMessage(e) });
			}
			
			dataTypes.Add(new TypeInfo() {
				M = "nvarchar",
				C = 16,
				O = 4000,
				r = "nvarchar({0})",
				i = "length",
				u = "VARCHAR",
				c = false,
				X = true,
				e = null,
				Q = null
			});
			dataTypes.Add(new TypeInfo() {
				M = "ntext",
				C = 16,
				O = int.MaxValue,
				r = "ntext",
				i = null,
				u = "VARCHAR",
				c = true,
				X = true,
				e = null,
				Q = null
			});
			dataTypes.Add(new TypeInfo() {
				M = "bit",
				C = 3,
				O = 1,
				r = "bit",
				i = null,
				u = "BIT",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"bit"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "varbinary",
				C = 1,
				O = 1000,
				r = "varbinary({0})",
				i = "length",
				u = "BINARY",
				c = false,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"image","varbinary","binary"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "bigint",
				C = 12,
				O = 19,
				r = "bigint",
				i = null,
				u = "BIGINT",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"bigint"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "int",
				C = 11,
				O = 10,
				r = "int",
				i = null,
				u = "INTEGER",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"int"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "smallint",
				C = 10,
				O = 5,
				r = "smallint",
				i = null,
				u = "SMALLINT",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"smallint"}
			});
			// This entry and the next both use the name "float"; they differ in O (24 versus 53),
			// in u (FLOAT versus DOUBLE) and in aun ("float" versus "double").
			dataTypes.Add(new TypeInfo() {
				M = "float",
				C = 15,
				O = 24,
				r = "float({0})",
				i = "precision",
				u = "FLOAT",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"float"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "float",
				C = 8,
				O = 53,
				r = "float({0})",
				i = "precision",
				u = "DOUBLE",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[] {"double"}
			});
			dataTypes.Add(new TypeInfo() {
				M = "decimal",
				C = 7,
				O = 38,
				r = "decimal({0},{1})",
				i = "precision, scale",
				u = "DECIMAL",
				c = true,
				X = false,
				e = "38",
				Q = "0",
				aun = new string[] {"decimal","money","numeric"}
			});

			// For a version of 8 or lower (including the 0 left by a failed lookup), both DATE and
			// TIME are mapped onto the datetime type. Newer servers get the separate date and time
			// types.
			if (version <= 8) {
				dataTypes.Add(new TypeInfo() {
					M = "datetime",
					C = 5,
					O = 3,
					r = "datetime",
					i = null,
					u = "DATE",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[] {"date"}
				});
				dataTypes.Add(new TypeInfo() {
					M = "datetime",
					C = 17,
					O = 5,
					r = "datetime",
					i = null,
					u = "TIME",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[] {"time"}
				});
			} else {
				dataTypes.Add(new TypeInfo() {
					M = "date",
					C = 5,
					O = 3,
					r = "date",
					i = null,
					u = "DATE",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[] {"date"}
				});
				dataTypes.Add(new TypeInfo() {
					M = "time",
					C = 17,
					O = 5,
					r = "time",
					i = null,
					u = "TIME",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[] {"time"}
				});
			}

			// This entry is added whatever the version, so with version <= 8 three entries share
			// the name "datetime", told apart by u (DATE, TIME, TIMESTAMP).
			dataTypes.Add(new TypeInfo() {
					M = "datetime",
					C = 6,
					O = 8,
					r = "datetime",
					i = null,
					u = "TIMESTAMP",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[] {"datetime"}
				});
			return dataTypes;
		}
		
		/// <summary>
		/// Lists primary key columns by joining index columns to their table, column, index and
		/// owner rows and keeping indexes whose index_category is 1.
		/// </summary>
		protected internal PrimaryKeyInfo[] ReadPrimaryKeys(String catalog, String schema, String table) {
			ExpressionList<PrimaryKeyInfo> cdiprimarykeys = new ExpressionList<PrimaryKeyInfo>();
			
			try {
				SqlTextBuilder qb = new SqlTextBuilder();
				QueryParameterCollection parameters = new QueryParameterCollection();
				// Each filter starts with AND so it can follow the fixed where clause of the
				// query. Parameters are added in the same order as their ? markers: schema first,
				// then table. Example: schema "dba" and table null give one extra condition,
				// u.user_name = ?, bound to "dba".
				if (schema != null) {
					qb.sK(" AND ");
					qb.sK(" u.user_name = ?");
					parameters.Add(new QueryParameter("schema", schema));
				}
				if (table != null) {
					qb.sK(" AND ");
					qb.sK(" t.table_name = ?");
					parameters.Add(new QueryParameter("table", table));
				}
				// KeySeq is the index sequence plus one, so a column at sequence 0 is reported
				// with KeySeq 1.
				qb.TA(0, @"SELECT (i.sequence + 1) as KeySeq, c.column_name as ColumnName, t.table_name as TableName, idx.index_name as KeyName, u.user_name as SchemaName, NULL as CatalogName
FROM 
sys.sysidxcol as i 
left join sys.SYSTABCOL c on i.column_id = c.column_id and i.table_id = c.table_id 
left join sys.SYSTAB t on c.table_id = t.table_id 
left join sys.sysidx idx on i.table_id = idx.table_id and i.index_id = idx.index_id 
left join sys.sysuser u on t.creator = u.user_id
where idx.index_category = 1");
										
				ResultReader rs = null;
				try {
					rs = ExecuteReaderQuery(qb.ToString(), parameters);
					while (rs.S()) {
						PrimaryKeyInfo cdiprimkey = new PrimaryKeyInfo(rs.F("KeySeq"), rs.J("KeyName"), rs.J("CatalogName"), rs.J("SchemaName"), rs.J("TableName"), rs.J("ColumnName"), null);
						cdiprimarykeys.Add(cdiprimkey);
					}
				} finally {
					if (rs != null) {
						rs.P();
					}
				}
			} catch (Exception e) {
				throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(e));
			}
			LogMessage("Success getPrimaryKeyInfos. Count:" + cdiprimarykeys.Tr(), RealDbDataAccess.InfoLevel);
			return cdiprimarykeys.W(typeof(PrimaryKeyInfo));
		}
		
		/// <summary>
		/// Lists foreign key columns with the columns they reference, joining the foreign key rows
		/// to both tables, both column sets, both indexes and both owners.
		/// </summary>
		protected internal ForeignKeyInfo[] ReadForeignKeys(String cat, String schema, String table, int KeyType) {
			ExpressionList<ForeignKeyInfo> foreignkeys = new ExpressionList<ForeignKeyInfo>();			
			try {
				SqlTextBuilder qb = new SqlTextBuilder();
				QueryParameterCollection parameters = new QueryParameterCollection();
				String uSchema = "";
				String uTable = "";
				// A KeyType of 1 filters on the referencing (foreign) table and its owner; any
				// other value filters on the referenced (primary) table and its owner.
				if (KeyType == 1) {
					uSchema = "uf.user_name";
					uTable = "tf.table_name";
				} else {
					uSchema = "up.user_name";
					uTable = "tp.table_name";
				}
				// The base query has no where clause, so the first filter is introduced with WHERE
				// and a second one with AND, chosen by whether qb.I() returns 0. Example: KeyType
				// 1 with schema and table set gives WHERE uf.user_name = ? AND tf.table_name = ?,
				// with parameters in that order.
				if (schema != null) {
					if (qb.I() == 0) {
						qb.sK(" WHERE ");
					} else {
						qb.sK(" AND ");
					}
					qb.sK(" ").sK(uSchema).sK(" = ?");
					parameters.Add(new QueryParameter("schema", schema));						
				}
				if (table != null) {
					if (qb.I() == 0) {
						qb.sK(" WHERE ");
					} else {
						qb.sK(" AND ");
					}
					qb.sK(" ").sK(uTable).sK(" = ?");
					parameters.Add(new QueryParameter("table", table));
				}
				qb.TA(0, @"SELECT (i.sequence + 1) as KeySeq, idx.index_name as ForeignKeyName, idxp.index_name as PrimaryKeyName, NULL as CatalogName, uf.user_name as SchemaName, tf.table_name as TableName, cf.column_name as ColumnName, 
NULL as ReferencedCatalogName, up.user_name as ReferencedSchemaName, tp.table_name as ReferencedTableName,  cp.column_name as ReferencedColumnName
FROM 
sys.SYSFKEY as f
join sys.sysidxcol as i on f.foreign_index_id = i.index_id and f.foreign_table_id = i.table_id 
left join sys.SYSTAB tf on f.foreign_table_id = tf.table_id 
left join sys.SYSTAB tp on f.primary_table_id = tp.table_id 
left join sys.SYSTABCOL cf on i.column_id = cf.column_id and i.table_id = cf.table_id 
left join sys.SYSTABCOL cp on i.primary_column_id = cp.column_id and f.primary_table_id = cp.table_id 
left join sys.sysidx idx on i.table_id = idx.table_id and i.index_id = idx.index_id
left join sys.sysidx idxp on f.primary_table_id = idxp.table_id and f.primary_index_id = idxp.index_id
left join sys.sysuser uf on tf.creator = uf.user_id
left join sys.sysuser up on tp.creator = up.user_id
");
				ResultReader rs = null;
				try {
					
					rs = ExecuteReaderQuery(qb.ToString(), parameters);
					while (rs.S()) {
						// The rows' referenced-side columns are passed first and the referencing
						// side after them, followed by the primary and foreign key names.
						ForeignKeyInfo foreignKey = new ForeignKeyInfo(rs.F("KeySeq"), rs.J("ReferencedCatalogName"), rs.J("ReferencedSchemaName"), rs.J("ReferencedTableName"), rs.J("ReferencedColumnName"), rs.J("CatalogName"), rs.J("SchemaName"), rs.J("TableName"), rs.J("ColumnName"), rs.J("PrimaryKeyName"), rs.J("ForeignKeyName"), 7, null);
						foreignkeys.Add(foreignKey);
					}
				} finally {
					if (rs != null) {
						rs.P();
					}
				}
			} catch (Exception e) {
				throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(e));
			}
			LogMessage("Success getEvdeFenForeignKeyInfos. Count:" + foreignkeys.Tr(), RealDbDataAccess.InfoLevel);
			return foreignkeys.W(typeof(ForeignKeyInfo));
		}
		
		/// <summary>
		/// Returns false when StringUtil.BH rejects the name; otherwise it compares the name with
		/// "Sap.Data.SQLAnywhere", the value SqlAnywhereProviderInfo reports.
		/// </summary>
		public static bool IsSqlAnywhereConnection(String providerName) {
			
			return !StringUtil.BH(providerName) && StringUtil.NameEquals(providerName, "Sap.Data.SQLAnywhere");
		}
		
		/// <summary>
		/// One shared instance, returned by CreateDialect for every call.
		/// </summary>
		public static ProviderTypeInfo Provider = new SqlAnywhereProviderInfo();

	}
	/// <summary>
	/// Describes provider capabilities. Most optional formats and keywords return null, and
	/// transaction begin, table rename and column rename report false.
	/// </summary>
	internal sealed class SqlAnywhereProviderInfo : ProviderTypeInfo {
		public override String GetProviderName() {
			return "Sap.Data.SQLAnywhere";
		}
		 
		public override Dialect GetSqlDialect() {
			return NORMAL_DIALECT;
		}

		public override RebuildOptions GetRebuildOptions() {
			return DefaultRebuildOptions;
		}

		public override String GetCatalogQualifier() {
			return null;
		}

		public override String GetDecimalFunction() {
			return null;
		}

		public override String GetDateFormat() {
			return null;
		}

		public override String GetDateTimeFormat() {
			return null;
		}

		public override String GetTimeFormat() {
			return null;
		}

		/// <summary>
		/// Returns 0 for batch operations, while the rest of the program decides what that means.
		/// </summary>
		protected internal override int SupportsBatchOperation() {
			return 0;
		}

		public override String GetRowIdColumnName() {
			return null;
		}

		public override String GetId() {
			return null;
		}

		public override String GetAutoIncrementKeywordForTable() {
			return null;
		}

		public override String GetAutoIncrementKeywordForColumn(bool isPrimaryKey, int dataType) {
			return null;
		}

		public override bool SupportBeginTransaction() {
			return false;
		}

		public override bool SupportRenameTable() {
			return false;
		}

		public override bool SupportRenameColumn() {
			return false;
		}

		public override String ConvertDatatypeNToDatatype(String providerTypeName, String dataType) {
			return null;
		}

		/// <summary>
		/// Returns a fresh instance on each call, unlike the shared static Provider field.
		/// </summary>
		protected internal override ProviderTypeInfo DefaultDialect() {
			return new SqlAnywhereProviderInfo();
		}

		private static Dialect NORMAL_DIALECT = new SqlAnywhereDialect();

		/// <summary>
		/// Reuses the dialect's bracket options, so metadata and generated SQL quote identifiers
		/// the same way.
		/// </summary>
		public static RebuildOptions DefaultRebuildOptions = SqlAnywhereDialect.BracketRebuildOptions;
	}
	
	internal sealed class SqlAnywhereDialect : Dialect {
		
		/// <summary>
		/// "[{0}]" is the identifier wrapping pattern and "?" matches the placeholders used in the
		/// metadata queries above.
		/// </summary>
		public static RebuildOptions BracketRebuildOptions = new RebuildOptions("[{0}]", "?", false, true, false, false, false);

		/// <summary>
		/// Handles four ALTER TABLE options itself and passes every other option, or any action
		/// that is not an AlterTableAction, to the base dialect.
		/// </summary>
		public override String BuildAlterAction(AlterAction alterAction) {
			if (alterAction is AlterTableAction) {
				AlterTableAction alterAction2 = (AlterTableAction) alterAction;
				SqlAlterOptions option = alterAction2.GetAlterOption();
				SqlCollection<SqlColumnDefinition> columns = ((AlterTableAction)alterAction).GetColumnDefinitions();
				// ALTER_COLUMN and DROP_COLUMN need exactly one column definition and throw
				// otherwise. The result is " ALTER" or " DROP" followed by the bracket-quoted
				// column name, and for ALTER also the data type text built from type, size and
				// scale.
				if (alterAction2.GetAlterOption() == SqlAlterOptions.ALTER_COLUMN) {
					if (columns.Size() != 1) { throw new DataAccessException("SQLAnywhere", "Alter column action must have one column definition."); }
					SqlTextBuilder b = new SqlTextBuilder();
					b.sK(" ALTER");
					SqlColumnDefinition c = columns.Get(0);
					b.sK(" ").sK(BracketRebuildOptions.QuoteIdentifierWithDot(IdentifierQuoter.W(c.ColumnName,BracketRebuildOptions)));
					b.sK(" ").sK(DialectUtilities.AppendDataType(c.DataType, c.ColumnSize, c.Scale));
					return b.ToString();
				} else if (option == SqlAlterOptions.DROP_COLUMN){
					if (columns.Size() != 1) { throw new DataAccessException("SQLAnywhere", "Drop column action must have one column definition."); }
					SqlTextBuilder b = new SqlTextBuilder();
					b.sK(" DROP");
					SqlColumnDefinition c = columns.Get(0);
					b.sK(" ").sK(BracketRebuildOptions.QuoteIdentifierWithDot(IdentifierQuoter.W(c.ColumnName,BracketRebuildOptions)));
					return b.ToString();
				} else if (option == SqlAlterOptions.RENAME_TABLE){
					ReNameTableAction renameTable = (ReNameTableAction) alterAction;
					SqlTextBuilder b = new SqlTextBuilder();
					b.sK(" RENAME ");
					b.sK(BuildTableName(renameTable.GetNameToTable()));
					return b.ToString();
				} else if (option == SqlAlterOptions.RENAME_COLUMN){
					ReNameColumnAction renameColumn = (ReNameColumnAction) alterAction;
					SqlTextBuilder b = new SqlTextBuilder();
					b.sK(" RENAME");
					b.sK(" ").sK(BracketRebuildOptions.QuoteIdentifierWithDot(IdentifierQuoter.W(renameColumn.GetSrcColumn().GetColumnName(),BracketRebuildOptions)));
					b.sK(" TO ").sK(BracketRebuildOptions.QuoteIdentifierWithDot(IdentifierQuoter.W(renameColumn.GetNameToColumn().GetColumnName(),BracketRebuildOptions)));
					return b.ToString();
				}
			} 
			return base.BuildAlterAction(alterAction);
		}
		
		/// <summary>
		/// Without a limit the result is empty and any offset is ignored. The offset is turned into
		/// a one-based START AT row: limit 10 with offset 20 gives "TOP 10 START AT 21 ".
		/// </summary>
		public override String BuildLimitOffset(SqlExpression limit, SqlExpression offset) {
			SqlTextBuilder b = new SqlTextBuilder();
			if(limit != null) {
				b.sK("TOP ").sK(limit.Evaluate().GetValueAsString(""));
				if(offset != null) {
					// An offset of 0, or one that converts to 0, adds no START AT clause.
					int offsetValue = StringUtil.ToInt(offset.Evaluate().GetValueAsString(""),0);
					if (offsetValue > 0) {
						offsetValue++;
						b.sK(" START AT ").sK((object)offsetValue).sK(" ");
					}
				}
			}
			return b.ToString();
		}
		
		/// <summary>
		/// Builds the target table name with the same bracket options, so a renamed table is quoted
		/// like the columns above.
		/// </summary>
		private String BuildTableName(SqlTable table) {
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetBuildOptions(BracketRebuildOptions);
			String tableClause = sqlBuilder.BuildTable(table);
			return tableClause;
		}

	}
}
