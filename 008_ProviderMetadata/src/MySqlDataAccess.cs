/*
 * Serves as a MySQL data-access layer built around one server connection held in the Connection
 * field, which Connect opens and Disconnect drops. Transaction calls, metadata lookups and most
 * query execution run through that connection. Metadata methods build INFORMATION_SCHEMA or SHOW
 * statements as text, run them through DataStatement, and map each row into info objects, putting
 * the database name into the first or second name slot depending on PacketUtil.P. ExecuteQuery
 * chooses between a server-prepared path, a stored-procedure path and plain SQL text, rewriting
 * the SQL with SqlBuilder when row limits apply. AddBatch collects statements into a request list
 * that ExecuteBatch runs, and the per-call results are then read back by flat index.
 */
using EvdeFen.Sql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ProviderMetadata
{
	internal class MySqlDataAccess : IDataAccess, IBatchOperationMgr, IRelationalDataAccess
	{
		/// <summary>
		/// Stores the property source and builds both foreign-key templates at once. The templates
		/// read PacketUtil.P only here, so they keep the catalog or schema layout chosen at
		/// construction until InitializeQueries is called again.
		/// </summary>
		public MySqlDataAccess(IDataConnection dataConnection)
		{
			this._dataConnection = dataConnection;
			this.InitializeQueries();
		}

		public void InitializeQueries()
		{
			// Template used when the version test in GetForeignKeys passes. It joins
			// KEY_COLUMN_USAGE to TABLE_CONSTRAINTS so that only FOREIGN KEY constraints remain,
			// and fills PK_NAME with the first UNIQUE or PRIMARY KEY constraint of the referenced
			// table. {0} and {1} receive the schema and table filters, and either may be the
			// literal 1. The database name goes into the CAT columns or the SCHEM columns, one or
			// the other, as PacketUtil.P decides.
			this.foreignKeyQuery = "SELECT " + (PacketUtil.P(this._dataConnection) ? "NULL" : "A.REFERENCED_TABLE_SCHEMA") + " AS PKTABLE_CAT, " + (PacketUtil.P(this._dataConnection) ? "A.REFERENCED_TABLE_SCHEMA" : "NULL") + " AS PKTABLE_SCHEM, A.REFERENCED_TABLE_NAME AS PKTABLE_NAME, A.REFERENCED_COLUMN_NAME AS PKCOLUMN_NAME, " + (PacketUtil.P(this._dataConnection) ? "NULL" : "A.TABLE_SCHEMA") + " AS FKTABLE_CAT, " + (PacketUtil.P(this._dataConnection) ? "A.TABLE_SCHEMA" : "NULL") + " AS FKTABLE_SCHEM, A.TABLE_NAME AS FKTABLE_NAME, A.COLUMN_NAME AS FKCOLUMN_NAME, A.CONSTRAINT_NAME AS FK_NAME, (SELECT CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE TABLE_SCHEMA = A.REFERENCED_TABLE_SCHEMA AND TABLE_NAME = A.REFERENCED_TABLE_NAME AND CONSTRAINT_TYPE IN ('UNIQUE', 'PRIMARY KEY') LIMIT 1) AS PK_NAME, A.ORDINAL_POSITION AS KEY_SEQ FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE A JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS B USING (TABLE_SCHEMA, TABLE_NAME, CONSTRAINT_NAME) WHERE B.CONSTRAINT_TYPE = 'FOREIGN KEY' AND {0} AND {1}";
			// Variant without the TABLE_CONSTRAINTS join. A row counts as a foreign key when
			// REFERENCED_COLUMN_NAME is not null, and PK_NAME is the literal NULL. The column
			// order matches foreignKeyQuery, so GetForeignKeys reads rows from either template by
			// the same ordinals, 0 to 10.
			this.legacyForeignKeyQuery = "SELECT " + (PacketUtil.P(this._dataConnection) ? "NULL" : "A.REFERENCED_TABLE_SCHEMA") + " AS PKTABLE_CAT, " + (PacketUtil.P(this._dataConnection) ? "A.REFERENCED_TABLE_SCHEMA" : "NULL") + " AS PKTABLE_SCHEM, A.REFERENCED_TABLE_NAME AS PKTABLE_NAME, A.REFERENCED_COLUMN_NAME AS PKCOLUMN_NAME, " + (PacketUtil.P(this._dataConnection) ? "NULL" : "A.TABLE_SCHEMA") + " AS FKTABLE_CAT, " + (PacketUtil.P(this._dataConnection) ? "A.TABLE_SCHEMA" : "NULL") + " AS FKTABLE_SCHEM, A.TABLE_NAME AS FKTABLE_NAME, A.COLUMN_NAME AS FKCOLUMN_NAME, A.CONSTRAINT_NAME AS FK_NAME, NULL AS PK_NAME, A.ORDINAL_POSITION AS KEY_SEQ FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE A WHERE A.REFERENCED_COLUMN_NAME IS NOT NULL AND {0} AND {1}";
		}

		public bool GetAutoCommit()
		{
			bool autoCommit;
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			MySqlResultSet resultSet = null;
			try
			{
				resultSet = new DataStatement("SELECT @@session.autocommit", 1, this.Connection).GetExecutor();
				// Column 0 is read with type code 11 and cast to int. Only the value 1 gives true,
				// and a result with no row gives false instead of an error.
				autoCommit = (resultSet.Next() && ((int)resultSet.GetValue(0, 11) == 1));
			}
			catch (DataAccessException ex)
			{
				// Errors from the server are wrapped again under the DataContext source with the
				// formatted message, and the finally block still closes the reader. Most methods
				// below follow the same wrap-and-close pattern.
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return autoCommit;
		}

		public void SetAutoCommit(bool autoCommit)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			try
			{
				// true sends SET autocommit=1 and false sends SET autocommit=0. The setting is a
				// session variable, so it applies only to the server session behind Connection,
				// not to any separate connection that CreateStatement opens.
				new DataStatement("SET autocommit=" + ((!autoCommit) ? "0" : "1"), 1, this.Connection).ExecuteUpdate();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		/// <summary>
		/// BEGIN, COMMIT and ROLLBACK are sent as plain statements on Connection. Statements run on
		/// a separate session connection created by CreateStatement fall outside the transaction
		/// these methods control.
		/// </summary>
		public void BeginTransaction()
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			try
			{
				new DataStatement("BEGIN", 1, this.Connection).ExecuteUpdate();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		public void CommitTransaction()
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			try
			{
				new DataStatement("COMMIT", 1, this.Connection).ExecuteUpdate();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		public void RollbackTransaction()
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			try
			{
				new DataStatement("ROLLBACK", 1, this.Connection).ExecuteUpdate();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		public int GetIsolationLevel()
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			// The level is never queried from the server. After the connection checks this returns
			// -1, which SetIsolationLevel treats as REPEATABLE READ.
			return -1;
		}

		public void SetIsolationLevel(int level)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			string text;
			// Maps the numeric level to a MySQL keyword: -1 and 65536 both give REPEATABLE READ,
			// 256 gives READ UNCOMMITTED, 4096 gives READ COMMITTED and 1048576 gives
			// SERIALIZABLE. Any other value, 0 included, throws before anything is sent.
			switch (level)
			{
			case -1:
			case 65536:
				text = "REPEATABLE READ";
				break;
			case 256:
				text = "READ UNCOMMITTED";
				break;
			case 4096:
				text = "READ COMMITTED";
				break;
			case 1048576:
				text = "SERIALIZABLE";
				break;
			default:
				throw new DataAccessException("DataContext", ProcedureException.J("Feature is not supported.", new object[]
				{
					""
				}));
			}
			try
			{
				// With SESSION scope, MySQL applies the level to later transactions on this
				// session. A transaction that is already open keeps its current level.
				new DataStatement("SET SESSION TRANSACTION ISOLATION LEVEL " + text, 1, this.Connection).ExecuteUpdate();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		public void Reset()
		{
		}

		public CatalogInfo[] GetCatalogs()
		{
			CatalogInfo[] result;
			// With no connection, the three Azure auth schemes get their own branch. If
			// StringUtil.BH holds for the access token and initiateoauth matches OFF, an empty
			// array comes back. If BH holds but initiateoauth is not OFF, the missing-token error
			// is thrown. Every other case throws the not-open error.
			if (this.Connection == null)
			{
				string connectionProperty = this._dataConnection.GetConnectionProperty("authscheme");
				if (StringUtil.EX(connectionProperty, "AzureAD") || StringUtil.EX(connectionProperty, "AzurePassword") || StringUtil.EX(connectionProperty, "AzureMSI"))
				{
					string connectionProperty2 = this._dataConnection.GetConnectionProperty("initiateoauth");
					string connectionProperty3 = this._dataConnection.GetConnectionProperty("oauthaccesstoken");
					if (StringUtil.BH(connectionProperty3))
					{
						if (StringUtil.EX(connectionProperty2, "OFF"))
						{
							result = new CatalogInfo[0];
							return result;
						}
						throw new DataAccessException("DataContext", "The token for Azure doesn't exists.");
					}
				}
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			// When PacketUtil.P holds, no catalogs are listed because GetSchemas reports the
			// databases. Otherwise each SHOW DATABASES row becomes a catalog.
			if (PacketUtil.P(this._dataConnection))
			{
				result = new CatalogInfo[0];
			}
			else
			{
				result = this.GetDatabaseCatalogs();
			}
			return result;
		}

		public SchemaInfo[] GetSchemas(string catalog)
		{
			SchemaInfo[] result;
			if (this.Connection == null)
			{
				string connectionProperty = this._dataConnection.GetConnectionProperty("authscheme");
				if (StringUtil.EX(connectionProperty, "AzureAD") || StringUtil.EX(connectionProperty, "AzurePassword") || StringUtil.EX(connectionProperty, "AzureMSI"))
				{
					string connectionProperty2 = this._dataConnection.GetConnectionProperty("initiateoauth");
					string connectionProperty3 = this._dataConnection.GetConnectionProperty("oauthaccesstoken");
					if (StringUtil.BH(connectionProperty3))
					{
						if (StringUtil.EX(connectionProperty2, "OFF"))
						{
							result = new SchemaInfo[0];
							return result;
						}
						throw new DataAccessException("DataContext", "The token for Azure doesn't exists.");
					}
				}
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			ExpressionList<SchemaInfo> list = new ExpressionList<SchemaInfo>();
			// This mirrors GetCatalogs. Databases become SchemaInfo entries with a null catalog
			// only when PacketUtil.P holds, so across the two methods each database is listed on
			// one side only.
			if (PacketUtil.P(this._dataConnection))
			{
				CatalogInfo[] array = this.GetDatabaseCatalogs();
				for (int i = 0; i < array.Length; i++)
				{
					CatalogInfo catalogInfo = array[i];
					list.Add(new SchemaInfo(null, catalogInfo.GetCatalogName(), null));
				}
				result = (SchemaInfo[])list.W(typeof(SchemaInfo));
			}
			else
			{
				result = new SchemaInfo[0];
			}
			return result;
		}

		public TableInfo[] GetTables(string catalog, string schema, string table, string[] tableType)
		{
			// A null or empty tableType defaults to TABLE and VIEW. Each entry that StringUtil.EX
			// matches to TABLE, VIEW or SYSTEM VIEW runs one lookup, and the result is passed to
			// tables.Y. Entries that match none of the three are ignored.
			if (tableType == null || tableType.Length == 0)
			{
				string[] array = new string[2];
				array[0] = "TABLE";
				array[1] = "VIEW";
				tableType = array;
			}
			TableInfoSet tables = new TableInfoSet();
			string[] array2 = tableType;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				if (StringUtil.EX("TABLE", text))
				{
					tables.Y(this.GetBaseTables(catalog, schema, table, "TABLE"));
				}
				else if (StringUtil.EX("VIEW", text))
				{
					tables.Y(this.GetViews(catalog, schema, table));
				}
				else if (StringUtil.EX("SYSTEM VIEW", text))
				{
					tables.Y(this.GetBaseTables(catalog, schema, table, "SYSTEM VIEW"));
				}
			}
			return tables.E();
		}

		public TableInfo[] GetBaseTables(string catalog, string schema, string table, string tableType)
		{
			TableInfo[] result;
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			// The database to search is taken from schema when PacketUtil.P holds and from catalog
			// otherwise. A null value falls back to the connection's current database. Every
			// metadata lookup here makes the same choice.
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			string text2 = null;
			// TABLE matches both BASE TABLE and SYSTEM VERSIONED rows. SYSTEM VIEW matches rows of
			// that type only.
			if (StringUtil.EX("TABLE", tableType))
			{
				text2 = "(TABLE_TYPE='BASE TABLE' OR TABLE_TYPE='SYSTEM VERSIONED')";
			}
			else if (StringUtil.EX("SYSTEM VIEW", tableType))
			{
				text2 = "TABLE_TYPE='SYSTEM VIEW'";
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("SELECT TABLE_CATALOG AS `catalog`, TABLE_SCHEMA AS `schema`, TABLE_NAME AS `name`, TABLE_COMMENT AS `remarks` FROM INFORMATION_SCHEMA.TABLES");
			if (!StringUtil.BH(text2))
			{
				builder.sK(" WHERE ").sK(text2);
			}
			if (!StringUtil.BH(text))
			{
				builder.sK(" AND TABLE_SCHEMA = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			// These are ordinals into the SELECT list: 1 is TABLE_SCHEMA, 2 is TABLE_NAME and 3 is
			// TABLE_COMMENT. TABLE_CATALOG, at 0, is not read.
			int num = 1;
			int num2 = 2;
			int num3 = 3;
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<TableInfo> list = new ExpressionList<TableInfo>();
				while (resultSet.Next())
				{
					string text3 = (string)resultSet.GetValue(num, 16);
					string objectSchemaName;
					string tablePath;
					// When PacketUtil.P holds, the first TableInfo argument is null and the second
					// is the database name. Otherwise the two are swapped.
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = text3;
					}
					else
					{
						objectSchemaName = text3;
						tablePath = null;
					}
					string tableName = (string)resultSet.GetValue(num2, 16);
					string remarks = (string)resultSet.GetValue(num3, 16);
					// The type argument is the literal TABLE for every row, whichever tableType
					// was requested. Remarks come from TABLE_COMMENT.
					TableInfo value = new TableInfo(objectSchemaName, tablePath, tableName, "TABLE", null, remarks, false, null);
					list.Add(value);
				}
				result = (TableInfo[])list.W(typeof(TableInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		public TableInfo[] GetViews(string catalog, string schema, string table)
		{
			TableInfo[] result;
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("select TABLE_CATALOG AS `catalog`, TABLE_SCHEMA AS `schema`, TABLE_NAME AS `name`, IS_UPDATABLE, VIEW_DEFINITION AS definition FROM INFORMATION_SCHEMA.VIEWS");
			if (!StringUtil.BH(text))
			{
				builder.sK(" WHERE TABLE_SCHEMA = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			int num = 1;
			int num2 = 2;
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<TableInfo> list = new ExpressionList<TableInfo>();
				while (resultSet.Next())
				{
					string text2 = (string)resultSet.GetValue(num, 16);
					string objectSchemaName;
					string tablePath;
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = text2;
					}
					else
					{
						objectSchemaName = text2;
						tablePath = null;
					}
					string text3 = (string)resultSet.GetValue(num2, 16);
					// Each view becomes a TableInfo typed VIEW with no remarks. The database name
					// is placed in the first or second slot as in GetBaseTables.
					TableInfo value = new TableInfo(objectSchemaName, tablePath, text3, "VIEW", null, null, false, null);
					list.Add(value);
				}
				result = (TableInfo[])list.W(typeof(TableInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			ColumnInfo[] result;
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			// This uses the same database choice and fallback as GetBaseTables. A blank table name
			// becomes the literal "1", as in GetForeignKeys, so every table's columns are read.
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("SELECT c.TABLE_SCHEMA AS `catalogname`, c.TABLE_NAME AS `tablename`, c.COLUMN_NAME AS `columnname`, c.DATA_TYPE AS `datatype`, c.COLUMN_TYPE AS `columntype`, c.IS_NULLABLE, c.COLUMN_KEY, c.CHARACTER_MAXIMUM_LENGTH as `columnsize`, c.NUMERIC_PRECISION as `precision`, c.NUMERIC_SCALE as `scale`, c.EXTRA as `extra`, c.COLUMN_COMMENT as `description` ");
			builder.sK("FROM INFORMATION_SCHEMA.COLUMNS c  ");
			builder.sK("WHERE ");
			builder.sK(StringUtil.BH(table) ? "1 " : "c.TABLE_NAME = " + MySqlDataAccess.QuoteString(table, "'") + " ");
			if (!StringUtil.BH(text))
			{
				builder.sK("AND c.TABLE_SCHEMA = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			// Ordering by ORDINAL_POSITION (within each table when none is named) makes the running
			// index num13 follow the table's column order, starting at 0 for each table.
			builder.sK(" ORDER BY ").sK(StringUtil.BH(table) ? "c.TABLE_SCHEMA, c.TABLE_NAME, " : "").sK("c.ORDINAL_POSITION");
			// These are ordinals into the SELECT list. COLUMN_TYPE, at 4, is not read. DATA_TYPE,
			// at 3, drives the type mapping, and 7, 8 and 9 supply the length, precision and
			// scale.
			int num = 0;
			int num2 = 1;
			int num3 = 2;
			int num4 = 3;
			int num6 = 5;
			int num7 = 6;
			int num8 = 7;
			int num9 = 8;
			int num10 = 9;
			int num11 = 10;
			int num12 = 11;
			ProviderDataTypeMap typeMap;
			// Default sizes come from the connection's own type map when it is an
			// ExtendedConnection. Otherwise they come from a DefaultTypeMapper built with null.
			if (this._dataConnection is ExtendedConnection)
			{
				typeMap = ((ExtendedConnection)this._dataConnection).YT();
			}
			else
			{
				typeMap = new DefaultTypeMapper(null);
			}
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<ColumnInfo> list = new ExpressionList<ColumnInfo>();
				int num13 = 0;
				string previousTable = null;
				// This one-element array is passed to PacketHelpers.q with each type name. Its
				// first element is read in the character-type cases to choose data type 1 over 16.
				bool[] array = new bool[1];
				while (resultSet.Next())
				{
					// DATA_TYPE is upper-cased before PacketHelpers.q classifies it. A lower-cased
					// copy is kept as the SystemDataType value attached to the column.
					string text2 = ((string)resultSet.GetValue(num4, 16)).ToUpper();
					int typeCode = PacketHelpers.q(text2, array);
					string text4 = text2;
					text4 = text4.ToLower();
					string columnName = (string)resultSet.GetValue(num3, 16);
					bool isNullable = StringUtil.EX("YES", (string)resultSet.GetValue(num6, 16));
					bool isKey = StringUtil.EX("PRI", (string)resultSet.GetValue(num7, 16));
					string tableName = (string)resultSet.GetValue(num2, 16);
					string text6 = (string)resultSet.GetValue(num, 16);
					// The running index resets when the schema.table key changes. For example,
					// rows from db.a, db.a and db.b get indexes 0, 1 and 0. With a single table
					// named, the key never changes and the indexes run 0, 1, 2 and so on.
					if (previousTable != null && previousTable != text6 + "." + tableName)
					{
						num13 = 0;
					}
					previousTable = text6 + "." + tableName;
					string objectSchemaName;
					string tablePath;
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = text6;
					}
					else
					{
						objectSchemaName = text6;
						tablePath = null;
					}
					int dataType;
					int columnSize;
					int precision;
					int scale;
					// Codes 1, 2/13, 3/9 and 8 take their size from the type map, precision from
					// NUMERIC_PRECISION, and scale 0. Codes 4, 5 and 0/246 also read
					// NUMERIC_SCALE. Code 16 uses NUMERIC_PRECISION for both size and precision.
					// Codes 10/14, 7/12/17/18 and 11/19 use fixed sizes of 10, 19 and 8. Codes 247
					// to 254 read CHARACTER_MAXIMUM_LENGTH, and 255 is fixed at 25. Any other code
					// becomes data type 13 with size 0. Every number is read with -1 as the ToInt
					// default.
					switch (typeCode)
					{
					case 1:
						dataType = 2;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = 0;
						break;
					case 2:
					case 13:
						dataType = 10;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = 0;
						break;
					case 3:
					case 9:
						dataType = 11;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = 0;
						break;
					case 16:
						dataType = 3;
						precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1));
						scale = -1;
						break;
					case 8:
						dataType = 12;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = 0;
						break;
					case 4:
						dataType = 15;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = StringUtil.ToInt((string)resultSet.GetValue(num10, 16), -1);
						break;
					case 5:
						dataType = 8;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = StringUtil.ToInt((string)resultSet.GetValue(num10, 16), -1);
						break;
					case 0:
					case 246:
						dataType = 7;
						columnSize = typeMap.GetColumnSize(dataType);
						precision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
						scale = StringUtil.ToInt((string)resultSet.GetValue(num10, 16), -1);
						break;
					case 10:
					case 14:
						dataType = 5;
						precision = (columnSize = 10);
						scale = -1;
						break;
					case 7:
					case 12:
					case 17:
					case 18:
						dataType = 6;
						precision = (columnSize = 19);
						scale = -1;
						break;
					case 11:
					case 19:
						dataType = 17;
						precision = (columnSize = 8);
						scale = -1;
						break;
					case 254:
						dataType = (array[0] ? 1 : 16);
						precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1));
						scale = -1;
						break;
					case 253:
						dataType = (array[0] ? 1 : 16);
						precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1));
						scale = -1;
						break;
					case 249:
						dataType = (array[0] ? 1 : 16);
						precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1));
						scale = -1;
						break;
					case 250:
					case 251:
					case 252:
						dataType = (array[0] ? 1 : 16);
						// For codes 250 to 252, an exception while reading also gives -1. Any size
						// of -1 or below is then raised to int.MaxValue, so a length that fails to
						// parse is reported as 2147483647.
						try
						{
							precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1));
						}
						catch (Exception)
						{
							precision = (columnSize = -1);
						}
						if (precision <= -1)
						{
							precision = (columnSize = int.MaxValue);
						}
						scale = -1;
						break;
					case 247:
					case 248:
						dataType = 16;
						precision = (columnSize = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1));
						scale = -1;
						break;
					case 255:
						dataType = 1;
						precision = (columnSize = 25);
						scale = -1;
						break;
					default:
						dataType = 13;
						columnSize = 0;
						precision = 0;
						scale = -1;
						break;
					}
					bool isAutoIncrement = false;
					// EXTRA and a comma are passed to StringUtil.Wm. When it returns an array, any
					// element that StringUtil.EX matches to AUTO_INCREMENT sets isAutoIncrement. A
					// null return leaves the flag false.
					string[] array2 = StringUtil.Wm((string)resultSet.GetValue(num11, 16), ",");
					if (array2 != null)
					{
						string[] array3 = array2;
						for (int i = 0; i < array3.Length; i++)
						{
							string extra = array3[i];
							if (StringUtil.EX("AUTO_INCREMENT", extra))
							{
								isAutoIncrement = true;
								break;
							}
						}
					}
					string columnComment = (string)resultSet.GetValue(num12, 16);
					ExpressionList<string> list2 = new ExpressionList<string>();
					list2.Add("SystemDataType");
					list2.Add(text4);
					// num13++ supplies the running index and then increments it. The property list
					// holds SystemDataType followed by the lower-cased DATA_TYPE.
					ColumnInfo value = new ColumnInfo(num13++, objectSchemaName, tablePath, tableName, columnName, dataType, 0, columnSize, precision, scale, false, false, false, isNullable, false, isKey, isAutoIncrement, columnComment, (string)null, (IList<string>)list2);
					list.Add(value);
				}
				result = (ColumnInfo[])list.W(typeof(ColumnInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string table)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("SELECT `TABLE_SCHEMA` AS `TABLE_CAT`, NULL AS `TABLE_SCHEM`, `TABLE_NAME`, `NON_UNIQUE`, NULL AS `INDEX_QUALIFIER`, `INDEX_NAME`, 3 AS `TYPE`, `SEQ_IN_INDEX` AS `ORDINAL_POSITION`, `COLUMN_NAME`, `COLLATION` AS `ASC_OR_DESC`, `CARDINALITY`, 0 AS `PAGES`, NULL AS `FILTER_CONDITION` FROM `INFORMATION_SCHEMA`.`STATISTICS` ");
			// A blank table name becomes the literal "1", as in GetForeignKeys: every table's indexes.
			builder.sK("WHERE ").sK(StringUtil.BH(table) ? "1 " : "`TABLE_NAME` = " + MySqlDataAccess.QuoteString(table, "'") + " ");
			if (!StringUtil.BH(text))
			{
				builder.sK("AND `TABLE_SCHEMA` = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			// Ordering by NON_UNIQUE puts unique indexes first (within each table when none is
			// named), and rows within an index follow SEQ_IN_INDEX.
			builder.sK("ORDER BY ").sK(StringUtil.BH(table) ? "`TABLE_SCHEMA`, `TABLE_NAME`, " : "").sK("`NON_UNIQUE`, `INDEX_NAME`, `SEQ_IN_INDEX`");
			// These are ordinals into the SELECT list: 0 is TABLE_SCHEMA, 2 is TABLE_NAME, 3 is
			// NON_UNIQUE, 5 is INDEX_NAME, 6 is the constant TYPE 3, 7 is SEQ_IN_INDEX, 8 is
			// COLUMN_NAME and 9 is COLLATION.
			int num = 0;
			int num3 = 2;
			int num4 = 3;
			int num6 = 5;
			int num7 = 6;
			int num8 = 7;
			int num9 = 8;
			int num10 = 9;
			MySqlResultSet resultSet = null;
			ExpressionList<IndexInfo> list = new ExpressionList<IndexInfo>();
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			try
			{
				resultSet = dataStatement.GetExecutor();
				while (resultSet.Next())
				{
					string text2 = (string)resultSet.GetValue(num, 16);
					string tableCatalog;
					string tableSchema;
					if (PacketUtil.P(this._dataConnection))
					{
						tableCatalog = null;
						tableSchema = text2;
					}
					else
					{
						tableCatalog = text2;
						tableSchema = null;
					}
					string tableName = (string)resultSet.GetValue(num3, 16);
					bool isNonUnique = true;
					// A NON_UNIQUE value of 0 marks a unique index. An unreadable value also falls
					// to the default 0 and so counts as unique.
					if (StringUtil.ToInt((string)resultSet.GetValue(num4, 16), 0) == 0)
					{
						isNonUnique = false;
					}
					string indexName = (string)resultSet.GetValue(num6, 16);
					bool isPrimaryKey = false;
					// An index is marked primary only by its name, PRIMARY, which is the name
					// MySQL gives to a primary key index.
					if (StringUtil.EX(indexName, "PRIMARY"))
					{
						isPrimaryKey = true;
					}
					int type = StringUtil.ToInt((string)resultSet.GetValue(num7, 16), 3);
					int ordinalPosition = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), 0);
					string columnName = (string)resultSet.GetValue(num9, 16);
					string ascOrDesc = (string)resultSet.GetValue(num10, 16);
					// SEQ_IN_INDEX starts at 1, so subtracting 1 gives a zero-based position, and
					// the second column of an index gets 1. If the value is unreadable, the
					// default 0 becomes -1.
					IndexInfo value = new IndexInfo(tableCatalog, tableSchema, tableName, indexName, columnName, !isNonUnique, isPrimaryKey, type, ascOrDesc, ordinalPosition - 1, null);
					list.Add(value);
				}
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return list.t();
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procPattern)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			// The ROUTINE_TYPE filter excludes functions. There is no ORDER BY, so procedures come
			// back in server order.
			builder.sK("SELECT routine_name as name, routine_schema as `schema`, routine_type as type, routine_catalog as catalog FROM INFORMATION_SCHEMA.Routines WHERE ROUTINE_TYPE='PROCEDURE'");
			if (!StringUtil.BH(text))
			{
				builder.sK(" AND routine_schema = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			int num = 0;
			int num2 = 1;
			int num3 = 2;
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			SpInfo[] result;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<SpInfo> list = new ExpressionList<SpInfo>();
				while (resultSet.Next())
				{
					string text2 = (string)resultSet.GetValue(num2, 16);
					string objectSchemaName;
					string tablePath;
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = text2;
					}
					else
					{
						objectSchemaName = text2;
						tablePath = null;
					}
					string procName = (string)resultSet.GetValue(num, 16);
					string type = (string)resultSet.GetValue(num3, 16);
					// Ordinals 0 (name), 1 (schema) and 2 (type) are read, and routine_catalog at
					// 3 is not. The database name goes into the first or second SpInfo slot, as in
					// GetBaseTables.
					SpInfo value = new SpInfo(objectSchemaName, tablePath, procName, type, (string)null, (IList<string>)null);
					list.Add(value);
				}
				result = (SpInfo[])list.W(typeof(SpInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procName)
		{
			SpParameterInfo[] result;
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			// When IsServerNewerThan(5, 5, 3) is false, parameters come from the connection's
			// cached procedure description, one procedure per call. Otherwise
			// information_schema.parameters is queried, with DATETIME_PRECISION added when the
			// server is newer than 5.6.0.
			if (!this.Connection.IsServerNewerThan(5, 5, 3))
			{
				if (StringUtil.BH(procName))
				{
					// No procedure named: every procedure of the database, as GetProcedures lists them.
					ExpressionList<SpParameterInfo> all = new ExpressionList<SpParameterInfo>();
					foreach (SpInfo procedure in this.GetProcedures(catalog, schema, null))
					{
						all.m(this.GetProcedureParamInfo(catalog, schema, procedure.GetProcedureName()));
					}
					result = (SpParameterInfo[])all.W(typeof(SpParameterInfo));
				}
				else
				{
					result = this.GetProcedureParamInfo(catalog, schema, procName);
				}
			}
			else
			{
				bool useDatetimePrecision = false;
				if (this.Connection.IsServerNewerThan(5, 6, 0))
				{
					useDatetimePrecision = true;
				}
				result = this.GetProcedureParamsFromSchema(catalog, schema, procName, useDatetimePrecision);
			}
			return result;
		}

		public IDataStatement CreateStatement(SQLQuery query)
		{
			IDataStatement result;
			if (this.Connection == null)
			{
				string connectionProperty = this._dataConnection.GetConnectionProperty("authscheme");
				if (StringUtil.EX(connectionProperty, "AzureAD") || StringUtil.EX(connectionProperty, "AzurePassword") || StringUtil.EX(connectionProperty, "AzureMSI"))
				{
					string connectionProperty2 = this._dataConnection.GetConnectionProperty("initiateoauth");
					string connectionProperty3 = this._dataConnection.GetConnectionProperty("oauthaccesstoken");
					if (StringUtil.BH(connectionProperty3))
					{
						if (StringUtil.EX(connectionProperty2, "OFF"))
						{
							// In the Azure case with no token and initiateoauth OFF, callers get
							// null instead of a statement and must handle it.
							result = null;
							return result;
						}
						throw new DataAccessException("DataContext", "The token for Azure doesn't exists.");
					}
				}
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			MySqlConnection connection = null;
			// When GetSessionFlag is set, each statement gets a new connection from
			// CreateConnection, called with true, and session settings are applied to it.
			// Otherwise statements share Connection, including its autocommit and transaction
			// state.
			if (this.Connection.GetSessionFlag())
			{
				connection = MySqlDataAccess.CreateConnection(this._dataConnection, true);
				connection.ApplySessionSettings();
			}
			else
			{
				connection = this.Connection;
			}
			this.EnsureConnected(connection);
			result = new DataStatement(connection, query);
			return result;
		}

		public PreparedResult PrepareQuery(IDataStatement statement)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			SQLQuery query = statement.GetQuery();
			PreparedResult result;
			try
			{
				DataStatement dataStatement = (DataStatement)statement;
				// The statement's SQL is reset to the original text of its parsed query before
				// Prepare, replacing any text set earlier. The statement must be a DataStatement,
				// as CreateStatement returns. Anything else fails the cast with an
				// InvalidCastException, which is not wrapped again.
				dataStatement.SetSqlText(query.GetQuery().GetOriginal(), 1);
				result = dataStatement.Prepare();
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			return result;
		}

		/// <summary>
		/// Throws a plain Exception, not a DataAccessException, when the connection is null or
		/// reports it is not connected. A caller's catch block for DataAccessException therefore
		/// does not wrap it again.
		/// </summary>
		private void EnsureConnected(ConnectionBase A_0)
		{
			bool flag = A_0 == null || !A_0.IsConnected();
			if (flag)
			{
				throw new Exception("The connection is not open.");
			}
		}

		/// <summary>
		/// A prepared statement whose parsed query has a SELECT counts as SELECT. Otherwise a
		/// stored-procedure call counts as UNPARSED, and any other statement keeps the parser's
		/// statement type.
		/// </summary>
		private StatementType GetEffectiveStatementType(DataStatement P)
		{
			SQLQuery query = P.GetQuery();
			PreparedStatementResult prepared = (PreparedStatementResult)P.GetPreparedResult();
			StatementType result;
			if (prepared != null)
			{
				bool flag = query.GetQuery().GetSelect() != null;
				if (flag)
				{
					result = StatementType.SELECT;
					return result;
				}
			}
			result = (query.GetQuery().IsStoredProcedure() ? StatementType.UNPARSED : query.GetQuery().GetStatementType());
			return result;
		}

		/// <summary>
		/// A timer is armed only for a positive timeout. It fires once after timeout times 1000
		/// milliseconds, so a timeout of 30 fires at 30000, and the period of -1 keeps it from
		/// repeating. The execution state, which carries the killer and the statement type, is
		/// passed along A_1.GetSession().E().m().D.
		/// </summary>
		private void StartTimeoutTimer(DataStatement A_0, MySqlConnection A_1)
		{
			MySqlDataAccess.TimerState timerState = new MySqlDataAccess.TimerState();
			int timeout = A_0.GetTimeout();
			if (timeout > 0)
			{
				StatementType old = this.GetEffectiveStatementType(A_0);
				timerState.Connection = new QueryKiller(this._dataConnection, A_1.GetServerVersionNumber());
				Timer timer = new Timer(new TimerCallback(timerState.OnTimerElapsed), null, 1000 * timeout, -1);
				QueryExecutionState state = new QueryExecutionState();
				state.AttachKiller(timerState.Connection);
				state.SetStatementType(old);
				timerState.Connection.SetStateHolder(state);
				A_1.GetSession().E().m().D(state);
			}
		}

		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			SQLQuery query = statement.GetQuery();
			// ApplyNativeQuery may swap in a new parsed query first. Every later call to
			// query.GetQuery() then sees the NativeQuery text parsed as a SELECT.
			this.ApplyNativeQuery(query);
			DataStatement dataStatement = (DataStatement)statement;
			MySqlConnection connection = dataStatement.GetSessionConnection();
			this.EnsureConnected(connection);
			// The timer is started before execution, so its countdown covers sending the statement
			// and waiting for the first reply.
			this.StartTimeoutTimer(dataStatement, connection);
			PreparedStatementResult prepared = (PreparedStatementResult)dataStatement.GetPreparedResult();
			IResultSet result;
			// On the prepared path, a SELECT runs through ExecutePreparedQuery with the prepared
			// ordinal. Anything else goes through ExecutePreparedUpdate. For an INSERT that
			// returns a result, the table's columns are fetched so that RecordGeneratedKey can
			// note the generated key.
			if (prepared != null)
			{
				bool flag = query.GetQuery().GetSelect() != null;
				bool flag2 = query.GetQuery().GetInsert() != null;
				ColumnInfo[] columns = prepared.GetColumns();
				IResultSet resultSet = null;
				if (flag)
				{
					resultSet = this.ExecutePreparedQuery(prepared.GetOrdinal(), parameters, columns);
				}
				else
				{
					// ExecutePreparedUpdate returns null when the reply is neither an OK packet
					// nor an error packet, which is why the result is checked for null before the
					// key is recorded.
					SimpleResultSet simpleResultSet = (SimpleResultSet)this.ExecutePreparedUpdate(prepared.GetOrdinal(), parameters, flag2 ? query.GetQuery().GetInsert().GetTable() : null, columns);
					if (flag2 && simpleResultSet != null)
					{
						SqlTable table = query.GetQuery().GetInsert().GetTable();
						ColumnInfo[] columns2 = this._dataConnection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
						this.RecordGeneratedKey(query.GetQuery(), simpleResultSet.GetRowsAffected(), simpleResultSet.GetScalarText(), columns2);
					}
					resultSet = simpleResultSet;
				}
				result = resultSet;
			}
			else
			{
				string text = query.GetQuery().GetOriginal();
				// Only a parsed statement can be rebuilt. Without one, the original text is sent
				// unchanged.
				if (query.GetQuery().GetStatement() != null)
				{
					// Behavior 2 rebuilds the statement with LIMIT 0 and behavior 8 with LIMIT 1.
					// Both are checked before the row cap and before QueryPassthrough.
					if (behavior == 2)
					{
						SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder("MySQL");
						sqlBuilder.SetStatement(query.GetQuery().GetStatement());
						sqlBuilder.SetLimitOrTop(new SqlValueExpression(SqlValueType.NUMBER, "0"), null);
						text = sqlBuilder.Build();
					}
					else if (behavior == 8)
					{
						SqlBuilder sqlBuilder2 = SqlBuilder.CreateBuilder("MySQL");
						sqlBuilder2.SetStatement(query.GetQuery().GetStatement());
						sqlBuilder2.SetLimitOrTop(new SqlValueExpression(SqlValueType.NUMBER, "1"), null);
						text = sqlBuilder2.Build();
					}
					else if (this.RowCap(query.GetQuery().GetSelect()) > 0)
					{
						// The trial row cap (axg, set on the DataSync_ OEM path), and MaxRows when the
						// SELECT has no aggregation or GROUP BY, lower its limit (with QueryPassthrough on as well).
						SqlBuilder capped = SqlBuilder.CreateBuilder("MySQL");
						capped.SetStatement(query.GetQuery().GetStatement());
						capped.SetLimitOrTop(new SqlValueExpression(SqlValueType.NUMBER, this.RowCap(query.GetQuery().GetSelect()).ToString()), query.GetQuery().GetSelect().GetOffsetExpr());
						text = capped.Build();
					}
					else if (StringUtil.ParseBoolean(this._dataConnection.GetConnectionProperty("QueryPassthrough"), false))
					{
						// QueryPassthrough keeps the caller's text unchanged. Otherwise the
						// statement is rebuilt from its parsed form by the MySQL builder.
						text = query.GetQuery().GetOriginal();
					}
					else
					{
						SqlBuilder sqlBuilder3 = SqlBuilder.CreateBuilder("MySQL");
						sqlBuilder3.SetStatement(query.GetQuery().GetStatement());
						text = sqlBuilder3.Build();
					}
				}
				IResultSet result2;
				try
				{
					// On the stored-procedure path, the target comes from the parsed statement, or
					// is tokenized out of the raw text when there is none. Its declared parameters
					// are fetched, and the matching Bind helper arranges the caller's values in
					// declared order. With raw text, the counts must be equal: a procedure with 3
					// parameters given 2 values throws.
					if (query.GetQuery().IsStoredProcedure())
					{
						SqlStatement sqlStatement = query.GetQuery().GetStatement();
						SqlTable procedureTable = (sqlStatement == null) ? this.ParseProcedureTable(text) : sqlStatement.GetTable();
						QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
						SpParameterInfo[] procedureParameters = this.GetProcedureParameters(procedureTable.GetCatalog(), procedureTable.GetSchema(), procedureTable.GetName());
						if (sqlStatement == null)
						{
							if (procedureParameters.Length != parameters.Size())
							{
								throw new DataAccessException("DataContext", "The number of parameter names and values do not match.");
							}
							queryParameterCollection.AddAll(parameters);
						}
						else if (sqlStatement is SqlCallSPStatement)
						{
							this.BindCallParameters(queryParameterCollection, (SqlCallSPStatement)sqlStatement, procedureParameters, parameters);
						}
						else
						{
							this.BindExecParameters(queryParameterCollection, (SqlExecStatement)sqlStatement, procedureParameters, parameters);
						}
						// The SQL text becomes just the backtick-quoted full procedure name, set
						// with mode 4 in place of 1, and the parameters are bound afterwards.
						dataStatement.SetSqlText(procedureTable.GetFullName('`'), 4);
						this.BindProcedureParameters(dataStatement, procedureParameters, queryParameterCollection);
						MySqlResultSet resultSet2 = dataStatement.GetExecutor();
						// StoredProcResultSet receives the caller's original parameter collection,
						// not the reordered one.
						if (resultSet2 is StoredProcResultSet)
						{
							((StoredProcResultSet)resultSet2).SetQueryParameters(parameters);
						}
						result2 = resultSet2;
					}
					else
					{
						dataStatement.SetSqlText(text, 1);
						this.BindQueryParameters(dataStatement, parameters);
						StatementType statementType = query.GetQuery().GetStatementType();
						// An INSERT runs through the executor so that the rows affected and the
						// last insert id can be read. When an id exists and the INSERT target is
						// known, the target's columns are fetched and returned in the result. The
						// reader is closed in finally even if recording the key throws.
						if (statementType == StatementType.INSERT)
						{
							MySqlResultSet resultSet3 = dataStatement.GetExecutor();
							IResultSet result3;
							try
							{
								int num = resultSet3.GetRowsAffected();
								string text2 = null;
								if (resultSet3.GetLastInsertId() != null)
								{
									text2 = resultSet3.GetLastInsertId().ToString();
								}
								ColumnCatalog columnCatalog = null;
								ColumnInfo[] columns3 = null;
								if (text2 != null && query.GetQuery().GetInsert() != null)
								{
									SqlTable table2 = query.GetQuery().GetInsert().GetTable();
									columns3 = this._dataConnection.GetColumns(table2.GetCatalog(), table2.GetSchema(), table2.GetName());
									columnCatalog = new ColumnCatalog(columns3);
								}
								this.RecordGeneratedKey(query.GetQuery(), num, text2, columns3);
								result3 = new SimpleResultSet(num, columnCatalog, text2);
							}
							finally
							{
								resultSet3.Close();
							}
							result2 = result3;
						}
						else if (statementType == StatementType.UPDATE || statementType == StatementType.DELETE || this.IsSetStatement(query))
						{
							// UPDATE, DELETE and any statement whose first token is SET return
							// only a row count.
							int num2 = dataStatement.ExecuteUpdate();
							result2 = new SimpleResultSet(num2);
						}
						else
						{
							// Every other statement type returns the open reader, which the caller
							// must close.
							dataStatement.SetStatementType(statementType);
							result2 = dataStatement.GetExecutor();
						}
					}
				}
				catch (DataAccessException ex)
				{
					throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
				}
				result = result2;
			}
			return result;
		}

		/// <summary>The row cap of a SELECT: the trial cap, or MaxRows when lower and the SELECT has no aggregation or GROUP BY; -1 when none is below the SELECT's own limit.</summary>
		private int RowCap(SqlQueryStatement select)
		{
			ExtendedConnection connection = this._dataConnection as ExtendedConnection;
			if (select == null || connection == null)
			{
				return -1;
			}
			// Worked cases for the rules above. With axg 0 and MaxRows 100 on a plain SELECT, cap
			// becomes 100: LIMIT 500 gives 100, LIMIT 50 gives -1, and no LIMIT gives 100. With
			// axg 200 and MaxRows 100, cap is 100, but a GROUP BY keeps it at 200. MaxRows here is
			// the value df returns for that name.
			int cap = connection.axg;
			int maxRows = connection.df("MaxRows", -1);
			bool aggregated = (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0) || select.GetColumns().Any(column => column is SqlFormulaColumn && ((SqlFormulaColumn)column).IsAggregate());
			if (maxRows > 0 && !aggregated && (cap <= 0 || maxRows < cap))
			{
				cap = maxRows;
			}
			return cap > 0 && (select.GetLimitExpr() == null || select.GetLimit() > cap) ? cap : -1;
		}

		private void ApplyNativeQuery(SQLQuery A_0)
		{
			// Nothing changes unless QueryPassthrough is off and the query is a SELECT from a
			// table-valued function named NativeQuery.
			bool flag = StringUtil.ParseBoolean(this._dataConnection.GetConnectionProperty("QueryPassthrough"), false) || A_0.GetQuery() == null || A_0.GetQuery().GetSelect() == null || A_0.GetQuery().GetSelect().GetTable() == null || !A_0.GetQuery().GetSelect().GetTable().IsFunctionValueTable() || !StringUtil.EX(A_0.GetQuery().GetSelect().GetTable().GetName(), "NativeQuery");
			if (flag)
			{
				return;
			}
			SqlQueryStatement select = A_0.GetQuery().GetSelect();
			// Any WHERE, join, extra column, GROUP BY, HAVING, ORDER BY, WITH, LIMIT or OFFSET
			// throws, as does an argument count other than one.
			if (!(select is SqlSelectStatement) || select.GetCriteria() != null || select.IsJoinQuery() || select.GetColumns().Size() != 1 || !select.IsAsteriskQuery() || (select.GetGroupBy() != null && select.GetGroupBy().Size() != 0) || ((SqlSelectStatement)select).GetHavingClause() != null || (select.GetOrderBy() != null && select.GetOrderBy().Size() != 0) || (select.GetWithClause() != null && select.GetWithClause().Size() != 0) || select.GetLimitExpr() != null || select.GetOffsetExpr() != null || select.GetTable().GetTableValueFunction().GetParameters().Size() != 1)
			{
				throw new Exception("The query cannot be executed. When NativeQuery is used, only SELECT * FROM NativeQuery() is allowed.");
			}
			// The single argument is evaluated as a string and parsed as the new SELECT, which
			// replaces the query in place, so the caller's SQLQuery now holds the inner SQL.
			string text = select.GetTable().GetTableValueFunction().GetParameters().Get(0).Evaluate().GetValueAsString("");
			A_0.SetQuery(new SqlParser(text, (SqlStatement)null, StatementType.SELECT));
		}

		/// <summary>
		/// A key is recorded only when the key text passes StringUtil.BH, columns are known, and
		/// the connection is a ConnectionContext. The first column flagged as a key is used, so a
		/// composite key records only its first column. That name and the key text go to value.Tr,
		/// and then to the last-write tracker along with the rows-affected count.
		/// </summary>
		private void RecordGeneratedKey(SqlParser A_0, int A_1, string A_2, ColumnInfo[] A_3)
		{
			if (!StringUtil.BH(A_2) && A_3 != null && this._dataConnection is ConnectionContext)
			{
				string text = null;
				ColumnInfo[] array = A_3;
				for (int i = 0; i < array.Length; i++)
				{
					ColumnInfo columnInfo = array[i];
					if (columnInfo.GetIsKey())
					{
						text = columnInfo.GetColumnName();
						break;
					}
				}
				if (!StringUtil.BH(text))
				{
					ExpressionList<ConnectionSettings> list = new ExpressionList<ConnectionSettings>();
					ConnectionSettings value = new ElementSettings(new EntityAnnotations(), true);
					value.Tr(text, A_2);
					list.Add(value);
					ConnectionContext context = (ConnectionContext)this._dataConnection;
					LastWriteKeys tracker = context.GetLastWriteKeys();
					tracker.L(CommandBase.W(context, A_0, 1), tracker.t(), list, A_1);
				}
			}
		}

		/// <summary>
		/// Walks the declared parameters by position and pairs each with the CALL argument at the
		/// same index. A placeholder argument is looked up by name among the caller's values. If it
		/// is missing, AllowUserVariables decides between a name-only StringQueryParameter and the
		/// mismatch error. A literal argument becomes a parameter named after the declared one,
		/// carrying its text.
		/// </summary>
		private void BindCallParameters(QueryParameterCollection A_0, SqlCallSPStatement A_1, SpParameterInfo[] A_2, QueryParameterCollection A_3)
		{
			for (int num = 0; num < A_2.Length; num++)
			{
				SpParameterInfo spParameterInfo = A_2[num];
				SqlValueExpression sqlValueExpression = A_1.GetParameterList().Get(num);
				if (sqlValueExpression.IsParameter())
				{
					QueryParameter item = DataHelper.FindParameterByName(A_3, sqlValueExpression.GetParameterName());
					if (item != null)
					{
						A_0.Add(item);
					}
					else
					{
						if (!StringUtil.ParseBoolean(this._dataConnection.GetConnectionProperty("AllowUserVariables"), false))
						{
							throw new DataAccessException("DataContext", "The number of parameter names and values do not match.");
						}
						A_0.Add(new StringQueryParameter(sqlValueExpression.GetParameterName()));
					}
				}
				else
				{
					A_0.Add(new QueryParameter(spParameterInfo.GetParameterName(), (object)sqlValueExpression.GetParameterValueAsString()));
				}
			}
		}

		/// <summary>
		/// Works like BindCallParameters but matches by name. Each declared parameter must appear
		/// among the EXEC statement's named columns, or the mismatch error is thrown, so EXEC
		/// arguments may be written in any order.
		/// </summary>
		private void BindExecParameters(QueryParameterCollection A_0, SqlExecStatement A_1, SpParameterInfo[] A_2, QueryParameterCollection A_3)
		{
			int num = 0;
			while (num < A_2.Length)
			{
				SpParameterInfo spParameterInfo = A_2[num];
				SqlGeneralColumn sqlGeneralColumn = null;
				foreach (SqlColumn sqlColumn in A_1.GetColumns())
				{
					if (StringUtil.EX(spParameterInfo.GetParameterName(), sqlColumn.GetColumnName()))
					{
						sqlGeneralColumn = (SqlGeneralColumn)sqlColumn;
						break;
					}
				}
				if (sqlGeneralColumn == null)
				{
					throw new DataAccessException("DataContext", "The number of parameter names and values do not match.");
				}
				SqlValueExpression sqlValueExpression = (SqlValueExpression)sqlGeneralColumn.GetValueExpr();
				if (sqlValueExpression.IsParameter())
				{
					QueryParameter item = DataHelper.FindParameterByName(A_3, sqlValueExpression.GetParameterName());
					if (item != null)
					{
						A_0.Add(item);
					}
					else
					{
						if (!StringUtil.ParseBoolean(this._dataConnection.GetConnectionProperty("AllowUserVariables"), false))
						{
							throw new DataAccessException("DataContext", "The number of parameter names and values do not match.");
						}
						A_0.Add(new StringQueryParameter(sqlValueExpression.GetParameterName()));
					}
				}
				else
				{
					A_0.Add(new QueryParameter(spParameterInfo.GetParameterName(), (object)sqlValueExpression.GetParameterValueAsString()));
				}
				num++;
			}
		}

		/// <summary>
		/// Without a live Connection, a temporary connection is opened, version-checked, given its
		/// session settings, and closed in finally, while Connection itself stays unset. With a
		/// live connection, only the version query runs on it.
		/// </summary>
		public void TestConnection()
		{
			if (this.Connection == null || !this.Connection.IsConnected())
			{
				MySqlConnection connection = null;
				try
				{
					connection = MySqlDataAccess.CreateConnection(this._dataConnection, false);
					this.CheckServerVersion(connection);
					connection.ApplySessionSettings();
					return;
				}
				finally
				{
					if (connection != null)
					{
						connection.Close();
					}
				}
			}
			this.CheckServerVersion(this.Connection);
		}

		public void Connect()
		{
			string connectionProperty = this._dataConnection.GetConnectionProperty("authscheme");
			// For the Azure auth schemes with no access token and initiateoauth OFF, Connect
			// returns without doing anything and leaves Connection null. Later calls then reach
			// their own Azure branches.
			if (StringUtil.EX(connectionProperty, "AzureAD") || StringUtil.EX(connectionProperty, "AzurePassword") || StringUtil.EX(connectionProperty, "AzureMSI"))
			{
				string connectionProperty2 = this._dataConnection.GetConnectionProperty("oauthaccesstoken");
				string connectionProperty3 = this._dataConnection.GetConnectionProperty("initiateoauth");
				if (StringUtil.BH(connectionProperty2))
				{
					if (StringUtil.EX(connectionProperty3, "OFF"))
					{
						return;
					}
					throw new DataAccessException("DataContext", "The token for Azure doesn't exists.");
				}
			}
			// Calling Connect again without Disconnect throws.
			if (this.Connection != null)
			{
				throw new DataAccessException("DataContext", "The connection is already open.");
			}
			try
			{
				this.Connection = MySqlDataAccess.CreateConnection(this._dataConnection, false);
				this.Connection.ApplySessionSettings();
			}
			catch (Exception ex)
			{
				// If CreateConnection itself throws, Connection is still null and the original
				// message is wrapped. If ApplySessionSettings fails, the connection's own error
				// info is thrown in preference, and the half-open connection is closed and cleared
				// so that Connect can be called again.
				Exception innerException = null;
				if (this.Connection != null)
				{
					innerException = this.Connection.GetErrorInfo();
					this.Connection.Close();
					this.Connection = null;
				}
				if (innerException != null)
				{
					throw innerException;
				}
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
		}

		/// <summary>
		/// Batch state is left as it is; only the connection is closed and set to null.
		/// </summary>
		public void Disconnect()
		{
			if (this.Connection != null)
			{
				this.Connection.Close();
			}
			this.Connection = null;
		}

		public IDataAccess GetNext()
		{
			IDataAccess result = null;
			return result;
		}

		public void CancelQuery(IDataStatement statement)
		{
		}

		public void AddBatch(SqlParser query)
		{
			this.AddBatch(query, (QueryParameterCollection)null);
		}

		/// <summary>
		/// Consecutive calls with the same original SQL, as StringUtil.EX compares them, add to the
		/// last request, while new text creates a new request. batchCount counts calls, so calls
		/// with texts A, A and B give two requests and a count of 3.
		/// </summary>
		public void AddBatch(SqlParser query, QueryParameterCollection parameters)
		{
			this.EnsureConnected(this.Connection);
			if (this.batches == null)
			{
				this.batches = new ExpressionList<ExecutionRequest>();
			}
			ExecutionRequest request = (this.batches.Tr() > 0) ? this.batches.jC(this.batches.Tr() - 1) : null;
			SqlParser sqlParser = (request == null) ? null : request.n();
			if (sqlParser == null || !StringUtil.EX(sqlParser.GetOriginal(), query.GetOriginal()))
			{
				DataStatement dataStatement = null;
				if (query.GetStatement() != null)
				{
					// A parsed statement is rebuilt with ? as the parameter name pattern. Unparsed
					// text is used as it is.
					SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder("MySQL");
					RebuildOptions rebuildOptions = RebuildOptions.MySQL.Clone();
					rebuildOptions.SetParaNamePattern("?");
					sqlBuilder.SetBuildOptions(rebuildOptions);
					dataStatement = new DataStatement(sqlBuilder.Build(query.GetStatement()), 1, this.Connection);
				}
				else
				{
					dataStatement = new DataStatement(query.GetOriginal(), 1, this.Connection);
				}
				// GetSession().V() decides whether the new request is a ParameterBatch or a
				// PipelineBatch.
				if (this.Connection.GetSession().V())
				{
					request = new ParameterBatch(dataStatement, query);
				}
				else
				{
					request = new PipelineBatch(dataStatement, query);
				}
				this.batches.Add(request);
			}
			request.sl(parameters);
			this.batchCount++;
		}

		/// <summary>
		/// Empties the request list and resets the count. If AddBatch was never called, the list
		/// stays null.
		/// </summary>
		public void ClearBatch()
		{
			if (this.batches == null)
			{
				return;
			}
			this.batches.Clear();
			this.batchCount = 0;
		}

		/// <summary>
		/// If AddBatch was never called, an empty array is returned without checking the
		/// connection. Requests run in list order, each after FlushLog. A DataAccessException stops
		/// the loop and is wrapped again. The list is not cleared here, so calling this again runs
		/// the same requests again.
		/// </summary>
		public int[] ExecuteBatch()
		{
			int[] result;
			if (this.batches == null)
			{
				result = new int[0];
			}
			else
			{
				this.EnsureConnected(this.Connection);
				try
				{
					using (var enumerator = this.batches.F())
					{
						while (enumerator.MoveNext())
						{
							ExecutionRequest request = enumerator.Current;
							DataStatement dataStatement = request.O();
							dataStatement.FlushLog();
							dataStatement.Execute(request);
						}
					}
				}
				catch (DataAccessException ex)
				{
					throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
				}
				// Results are flattened into batchCount slots. Requests whose D() values are 2 and
				// 3 fill slots 0 to 1 and 2 to 4. The D() values must add up to batchCount, or the
				// index goes out of the array's range.
				int startIndex = 0;
				int[] array = new int[this.batchCount];
				for (int i = 0; i < this.batches.Tr(); i++)
				{
					ExecutionRequest request2 = this.batches.jC(i);
					for (int j = 0; j < request2.D(); j++)
					{
						array[startIndex + j] = request2.m(j);
					}
					startIndex += request2.D();
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Maps a flat index to a request by subtracting each request's D(). With D() values of 3
		/// and 2, index 4 passes the first request (4 minus 3 leaves 1) and returns m(1) of the
		/// second. Indexes that are negative or at least batchCount give 0.
		/// </summary>
		public int GetBatchAffectedRows(int executeIndex)
		{
			int result;
			if (this.batches == null)
			{
				result = 0;
				return result;
			}
			if (executeIndex > -1 && executeIndex < this.batchCount)
			{
				for (int i = 0; i < this.batches.Tr(); i++)
				{
					if (executeIndex < this.batches.jC(i).D())
					{
						result = this.batches.jC(i).m(executeIndex);
						return result;
					}
					executeIndex -= this.batches.jC(i).D();
				}
			}
			result = 0;
			return result;
		}

		/// <summary>
		/// Uses the same index walk as GetBatchAffectedRows, reading F of the matching request. An
		/// index out of range gives null.
		/// </summary>
		public Exception GetBatchError(int executeIndex)
		{
			Exception result;
			if (this.batches == null)
			{
				result = null;
				return result;
			}
			if (executeIndex > -1 && executeIndex < this.batchCount)
			{
				for (int i = 0; i < this.batches.Tr(); i++)
				{
					if (executeIndex < this.batches.jC(i).D())
					{
						result = this.batches.jC(i).F(executeIndex);
						return result;
					}
					executeIndex -= this.batches.jC(i).D();
				}
			}
			result = null;
			return result;
		}

		public int GetBatchCount()
		{
			return this.batchCount;
		}

		public IResultSet GetRelationalCatalogs(string pattern)
		{
			IResultSet result = null;
			return result;
		}

		public IResultSet GetRelationalUsers(string pattern)
		{
			IResultSet result = null;
			return result;
		}

		public void ChangeCatalog(string name)
		{
			if (StringUtil.BH(name))
			{
				throw new Exception("No database selected");
			}
			string identifier = name;
			// A name already wrapped in backticks, and longer than one character, is unwrapped and
			// its doubled backticks undone. Then inner backticks are doubled and the name is wrapped,
			// so my`db and `my``db` both become `my``db`, and a lone "`" is wrapped too.
			if (name.Length > 1 && name.StartsWith("`") && name.EndsWith("`"))
			{
				identifier = name.Substring(1, name.Length - 2).Replace("``", "`");
			}
			identifier = "`" + identifier.Replace("`", "``") + "`";
			// Wrapping the name in backticks makes it a single identifier after USE, even when it
			// contains spaces or backticks. The reader, if one is opened, is closed in finally.
			DataStatement dataStatement = new DataStatement("USE " + identifier, 1, this.Connection);
			MySqlResultSet resultSet = null;
			try
			{
				resultSet = dataStatement.GetExecutor();
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
		}

		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			ExpressionList<PrimaryKeyInfo> list = new ExpressionList<PrimaryKeyInfo>();
			string text = PacketUtil.P(this._dataConnection) ? schema : catalog;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			// Joins COLUMNS to STATISTICS on schema, table and column, and keeps PRI-flagged
			// columns that belong to the index named PRIMARY. The key sequence comes from
			// SEQ_IN_INDEX.
			builder.sK("SELECT c.TABLE_SCHEMA AS `catalogname`, c.TABLE_NAME AS `tablename`, c.COLUMN_NAME AS `columnname`, s.SEQ_IN_INDEX AS `keyseq`, s.INDEX_NAME AS `keyname` ");
			builder.sK("FROM INFORMATION_SCHEMA.COLUMNS c, INFORMATION_SCHEMA.STATISTICS s ");
			builder.sK("WHERE ");
			// A blank table name becomes the literal "1", as in GetForeignKeys: every table's keys.
			builder.sK(StringUtil.BH(table) ? "1 " : "c.TABLE_NAME = " + MySqlDataAccess.QuoteString(table, "'") + " ");
			builder.sK("AND c.COLUMN_KEY in ('PRI','pri') ");
			if (!StringUtil.BH(text))
			{
				builder.sK("AND c.TABLE_SCHEMA = ").sK(MySqlDataAccess.QuoteString(text, "'")).sK(" ");
			}
			builder.sK("AND s.TABLE_SCHEMA = c.TABLE_SCHEMA AND s.TABLE_NAME = c.TABLE_NAME AND s.COLUMN_NAME = c.COLUMN_NAME ");
			builder.sK("AND s.INDEX_NAME = 'PRIMARY' ");
			// Rows are ordered by column name, not by key sequence, so a caller that needs key
			// order must sort on keySeq.
			builder.sK("ORDER BY ").sK(StringUtil.BH(table) ? "c.TABLE_SCHEMA, c.TABLE_NAME, " : "").sK("c.COLUMN_NAME");
			int num = 0;
			int num2 = 1;
			int num3 = 2;
			int num4 = 3;
			int num5 = 4;
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			PrimaryKeyInfo[] result;
			try
			{
				resultSet = dataStatement.GetExecutor();
				while (resultSet.Next())
				{
					string columnName = (string)resultSet.GetValue(num3, 16);
					string tableName = (string)resultSet.GetValue(num2, 16);
					string text2 = (string)resultSet.GetValue(num, 16);
					// SEQ_IN_INDEX is kept 1-based here, while GetIndexes subtracts 1. -1 is
					// passed as the second argument to StringUtil.O.
					short keySeq = StringUtil.O((string)resultSet.GetValue(num4, 16), (short)(-1));
					string keyName = (string)resultSet.GetValue(num5, 16);
					string objectSchemaName;
					string tablePath;
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = text2;
					}
					else
					{
						objectSchemaName = text2;
						tablePath = null;
					}
					list.Add(new PrimaryKeyInfo(keySeq, keyName, objectSchemaName, tablePath, tableName, columnName, null));
				}
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			result = (PrimaryKeyInfo[])list.W(typeof(PrimaryKeyInfo));
			return result;
		}

		public ForeignKeyInfo[] GetForeignKeys(string pkCatalog, string pkSchema, string pkTable, int foreignKeyType)
		{
			this.EnsureConnected(this.Connection);
			ForeignKeyList foreignKeys = new ForeignKeyList();
			// The text before the first dot of GetConnectionString is parsed as a number. A value
			// of 8 or more selects foreignKeyQuery, and any other result, including the -1
			// default, selects the legacy template.
			string mainVersion = this.Connection.GetConnectionString();
			string text = (StringUtil.ToInt(StringCutter.SubstringBetween(mainVersion, 0, mainVersion.IndexOf(".")), -1) >= 8) ? this.foreignKeyQuery : this.legacyForeignKeyQuery;
			DataStatement dataStatement = null;
			// foreignKeyType 2 filters on the referenced side (REFERENCED_TABLE_SCHEMA and
			// REFERENCED_TABLE_NAME), so it returns keys that point at the given table. Any other
			// value filters on the owning side. When StringUtil.BH holds for a filter value, the
			// literal 1 replaces that condition so it matches every row.
			if (foreignKeyType == 2)
			{
				string text2 = text;
				string[] array = new string[2];
				array[0] = PacketUtil.P(this._dataConnection) ? (StringUtil.BH(pkSchema) ? "1" : ("A.REFERENCED_TABLE_SCHEMA = " + MySqlDataAccess.QuoteString(pkSchema, "'"))) : (StringUtil.BH(pkCatalog) ? "1" : ("A.REFERENCED_TABLE_SCHEMA = " + MySqlDataAccess.QuoteString(pkCatalog, "'")));
				array[1] = (StringUtil.BH(pkTable) ? "1" : ("A.REFERENCED_TABLE_NAME = " + MySqlDataAccess.QuoteString(pkTable, "'")));
				dataStatement = new DataStatement(StringUtil.Format(text2, array), 1, this.Connection);
			}
			else
			{
				string text3 = text;
				string[] array2 = new string[2];
				array2[0] = (PacketUtil.P(this._dataConnection) ? (StringUtil.BH(pkSchema) ? "1" : ("A.TABLE_SCHEMA = " + MySqlDataAccess.QuoteString(pkSchema, "'"))) : (StringUtil.BH(pkCatalog) ? "1" : ("A.TABLE_SCHEMA = " + MySqlDataAccess.QuoteString(pkCatalog, "'"))));
				array2[1] = (StringUtil.BH(pkTable) ? "1" : ("A.TABLE_NAME = " + MySqlDataAccess.QuoteString(pkTable, "'")));
				dataStatement = new DataStatement(StringUtil.Format(text3, array2), 1, this.Connection);
			}
			// The reader is opened outside any try, so errors here are not wrapped again. Once it
			// is open, finally closes it.
			MySqlResultSet resultSet = dataStatement.GetExecutor();
			try
			{
				while (resultSet.Next())
				{
					string pkTableCatalog = (string)resultSet.ReadBufferedValue(0, 16);
					string pkTableSchema = (string)resultSet.ReadBufferedValue(1, 16);
					string fkTableCatalog = (string)resultSet.ReadBufferedValue(4, 16);
					string fkTableSchema = (string)resultSet.ReadBufferedValue(5, 16);
					string pkTableName = (string)resultSet.ReadBufferedValue(2, 16);
					string pkColumnName = (string)resultSet.ReadBufferedValue(3, 16);
					string fkTableName = (string)resultSet.ReadBufferedValue(6, 16);
					string fkColumnName = (string)resultSet.ReadBufferedValue(7, 16);
					string fkName = (string)resultSet.ReadBufferedValue(8, 16);
					string pkName = (string)resultSet.ReadBufferedValue(9, 16);
					// KEY_SEQ defaults to 1 when it cannot be read. The update action is fixed at
					// 7 for every key, because neither template selects referential rules.
					short ordinalPosition = StringUtil.O((string)resultSet.ReadBufferedValue(10, 16), (short)1);
					int updateAction = 7;
					ForeignKeyInfo value = new ForeignKeyInfo(ordinalPosition, pkTableCatalog, pkTableSchema, pkTableName, pkColumnName, fkTableCatalog, fkTableSchema, fkTableName, fkColumnName, pkName, fkName, updateAction, null);
					foreignKeys.m(value);
				}
			}
			finally
			{
				resultSet.Close();
			}
			return foreignKeys.P();
		}

		/// <summary>
		/// Builds a SQL literal. A null value becomes the bare word NULL. Otherwise the value is
		/// trimmed, and when the quote is a single quote its backslashes are doubled first, so a\b
		/// becomes a\\b. StringUtil.eU then gets the value, the quote and the doubled quote, and
		/// its result is wrapped in the quote. Because of the trim, " db " is matched as db.
		/// </summary>
		public static string QuoteString(string A_0, string A_1)
		{
			string result;
			if (A_0 == null)
			{
				result = "NULL";
			}
			else
			{
				A_0 = A_0.Trim();
				if (A_1 == "'")
				{
					A_0 = A_0.Replace("\\", "\\\\");
				}
				result = A_1 + StringUtil.eU(A_0, A_1, A_1 + A_1) + A_1;
			}
			return result;
		}

		internal static MySqlConnection CreateConnection(IDataConnection A_0, bool A_1)
		{
			string text = A_0.GetConnectionProperty("server");
			if (StringUtil.BH(text))
			{
				text = A_0.GetConnectionProperty("host");
			}
			if (StringUtil.BH(text))
			{
				text = "127.0.0.1";
			}
			int port = StringUtil.ToInt(A_0.GetConnectionProperty("port"), 3306);
			string databaseName = A_0.GetConnectionProperty("database");
			string user = A_0.GetConnectionProperty("user");
			string password = A_0.GetConnectionProperty("password");
			bool useSsh = StringUtil.ParseBoolean(A_0.GetConnectionProperty("UseSSH"), false);
			string sshServer = A_0.GetConnectionProperty("SSHServer");
			int sshPort = StringUtil.ToInt(A_0.GetConnectionProperty("SSHPort"), 22);
			string sshUser = A_0.GetConnectionProperty("SSHUser");
			string sshPassword = A_0.GetConnectionProperty("SSHPassword");
			string sshFingerPrint = A_0.GetConnectionProperty("SSHServerFingerPrint");
			string sshClientCert = A_0.GetConnectionProperty("SSHClientCert");
			string sshClientCertPassword = A_0.GetConnectionProperty("SSHClientCertPassword");
			// The SSH key file and its password go to the certificate slots; the key type is set
			// from SSHClientCertType by ApplyConnectionOption below.
			MySqlConnection connection = new MySqlConnection(A_0, text, port, databaseName, user, password, useSsh, sshClientCert, 0, sshClientCertPassword, sshPassword, sshUser, A_1);
			// After construction, every property name enumerated from ListConnectionPropertyNames
			// is passed with its value to ApplyConnectionOption. The constructor values are set
			// first, and options the constructor does not take are applied here.
			using (var names = A_0.ListConnectionPropertyNames().F())
			{
				while (names.MoveNext())
				{
					string text2 = names.Current;
					connection.ApplyConnectionOption(text2, A_0.GetConnectionProperty(text2));
				}
			}
			return connection;
		}

		/// <summary>
		/// Reads the parameters of one named procedure from the connection's cached description and
		/// numbers them from 0 on each call. Each entry's id is the procedure name, a dot, and the
		/// parameter name.
		/// </summary>
		protected internal SpParameterInfo[] GetProcedureParamInfo(string A_0, string A_1, string A_2)
		{
			string text = PacketUtil.P(this._dataConnection) ? A_1 : A_0;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SpParameterInfo[] result;
			try
			{
				ExpressionList<SpParameterInfo> list = new ExpressionList<SpParameterInfo>();
				CachedList<StatementParameter> procedureParameters = this.Connection.GetCachedProcedure(new SqlTable(text, (string)null, A_2), "PROCEDURE");
				int num = 0;
				foreach (StatementParameter parameter in procedureParameters)
				{
					string parameterName = parameter.GetName();
					string schemaOnly;
					string text2;
					if (PacketUtil.P(this._dataConnection))
					{
						schemaOnly = null;
						text2 = text;
					}
					else
					{
						schemaOnly = text;
						text2 = null;
					}
					string typeName = A_2;
					int num2 = 1;
					// GetTypeCode values map to parameter types as follows: 1 gives 1, 3 gives 2,
					// 2 gives 4, 6 gives 5, and any other value keeps 1.
					switch (parameter.GetTypeCode())
					{
					case 1:
						num2 = 1;
						break;
					case 3:
						num2 = 2;
						break;
					case 2:
						num2 = 4;
						break;
					case 6:
						num2 = 5;
						break;
					}
					int dataType = PacketHelpers.W(parameter.GetSize());
					string dataTypeName = parameter.GetTypeName();
					string text3 = parameter.GetCatalog();
					string text4 = parameter.GetSchema();
					string text5 = parameter.GetTable();
					// Size, precision and scale are the first three values that PacketUtil.m
					// returns for the type name and the parameter's catalog, schema and table.
					int[] array = PacketUtil.m(dataTypeName, text3, text4, text5);
					int size = array[0];
					int precision = array[1];
					int scale = array[2];
					SpParameterInfo value = new SpParameterInfo(num++, A_2 + "." + parameterName, schemaOnly, text2, typeName, parameterName, num2, dataType, size, precision, scale, true, false, dataTypeName, null, null);
					list.Add(value);
				}
				result = (SpParameterInfo[])list.W(typeof(SpParameterInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			return result;
		}

		/// <summary>
		/// Runs SHOW DATABASES and collects column 0 of each row in server order, then builds the
		/// CatalogInfo entries from those names.
		/// </summary>
		private CatalogInfo[] GetDatabaseCatalogs()
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			DataStatement dataStatement = new DataStatement("SHOW DATABASES", 1, this.Connection);
			MySqlResultSet resultSet = null;
			CatalogInfo[] result;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<string> list = new ExpressionList<string>();
				while (resultSet.Next())
				{
					string value = (string)resultSet.GetValue(0, 16);
					list.Add(value);
				}
				result = CatalogInfo.Build((string[])list.W(typeof(string)));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// PacketHelpers.dy fills the writer from the prepared ordinal, the parameters and
		/// session.b(). PacketHelpers.t turns the written bytes into the packet that channel.t
		/// sends. The reply initializes a new result set, which reads its header at once. A null
		/// reply throws. Errors are wrapped under the Statement source.
		/// </summary>
		private IResultSet ExecutePreparedQuery(int A_0, QueryParameterCollection A_1, ColumnInfo[] A_2)
		{
			ProtocolSession session = this.Connection.GetSession();
			PacketChannel channel = session.E();
			Asn1Writer writer = new Asn1ByteWriter();
			IResultSet result;
			try
			{
				PacketHelpers.dy(writer, A_0, A_1, session.b());
				byte[] packet = PacketHelpers.t(writer.ve(), 0);
				PacketStream2 response = channel.t(packet, true);
				if (response == null)
				{
					throw new DataAccessException("Statement", "No expected response packet from server.");
				}
				MySqlResultSet resultSet = new MySqlResultSet(null, this.Connection);
				resultSet.Initialize(this.Connection.GetSession(), response);
				resultSet.ReadResultHeader();
				resultSet.SetPlainStrings(true);
				result = resultSet;
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("Statement", StringUtil.ExceptionMessage(ex));
			}
			return result;
		}

		/// <summary>
		/// Sends the packet the same way as ExecutePreparedQuery, then classifies the reply by the
		/// value PacketHelpers.D returns. 0 is parsed as an OK packet and 255 as an error packet.
		/// Any other value falls through and returns null.
		/// </summary>
		private IResultSet ExecutePreparedUpdate(int A_0, QueryParameterCollection A_1, SqlTable A_2, ColumnInfo[] A_3)
		{
			ProtocolSession session = this.Connection.GetSession();
			PacketChannel channel = session.E();
			Asn1Writer writer = new Asn1ByteWriter();
			IResultSet result;
			try
			{
				PacketHelpers.dy(writer, A_0, A_1, session.b());
				byte[] packet = PacketHelpers.t(writer.ve(), 0);
				PacketStream2 response = channel.t(packet, true);
				if (response == null)
				{
					throw new DataAccessException("Statement", "No expected response packet from server.");
				}
				byte[] array = response.V(true);
				int num = PacketHelpers.D(array);
				// When a() is positive, its text is returned along with O() and a column catalog,
				// and the table's columns are fetched when a table is given without them.
				// Otherwise only O() is returned.
				if (num == 0)
				{
					OkPacket okPacket = PacketHelpers.h(new PacketReader(array), session.g(), session.m());
					if (okPacket.a() > 0L)
					{
						if (A_2 != null && A_3 == null)
						{
							A_3 = this._dataConnection.GetColumns(A_2.GetCatalog(), A_2.GetSchema(), A_2.GetName());
						}
						result = new SimpleResultSet(okPacket.O(), (A_3 == null) ? null : new ColumnCatalog(A_3), string.Concat(okPacket.a()));
					}
					else
					{
						result = new SimpleResultSet(okPacket.O());
					}
					return result;
				}
				// Error 1053 raises BadStatementException, and other errors raise
				// DataAccessException. Because these throws are inside the try, a
				// DataAccessException raised here is caught by the catch below and wrapped again
				// under Statement.
				if (num == 255)
				{
					ErrorPacket errorPacket = PacketHelpers.S((Asn1Reader)new PacketReader(array), session.g(), session.m());
					if (errorPacket.L() == 1053)
					{
						throw new BadStatementException("Statement", errorPacket.Y());
					}
					throw new DataAccessException("Statement", errorPacket.c());
				}
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("Statement", StringUtil.ExceptionMessage(ex));
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Binds the caller's parameters in collection order. A StringQueryParameter goes to
		/// RecordText by name, direction 1 goes to LogEvent, and all others go to LogMessage with a
		/// type code and text. A DataValueWrapper is formatted for the connection first. A null
		/// text keeps code 254. Otherwise the data type picks the code: 3 gives 16, 2 gives 1, 10
		/// gives 2, 11 gives 3 and 12 gives 8, while 1 gives 252 and wraps the text as X'...'.
		/// </summary>
		private void BindQueryParameters(DataStatement A_0, QueryParameterCollection A_1)
		{
			if (A_1 != null)
			{
				foreach (QueryParameter queryParameter in A_1)
				{
					if (queryParameter is StringQueryParameter)
					{
						A_0.RecordText(queryParameter.GetName());
					}
					else if (queryParameter.GetDirection() == 1)
					{
						A_0.LogEvent(queryParameter.GetName());
					}
					else
					{
						string text = null;
						if (queryParameter.GetOriginalValue() is DataValueWrapper)
						{
							DataValueWrapper value = (DataValueWrapper)queryParameter.GetOriginalValue();
							text = TimestampConverter.FormatTimestamp(value, this.Connection);
						}
						else
						{
							text = queryParameter.GetValueAsString();
						}
						int item = 254;
						if (text != null)
						{
							int num = queryParameter.GetDataType();
							if (num == 3)
							{
								item = 16;
							}
							else if (num == 2)
							{
								item = 1;
							}
							else if (num == 10)
							{
								item = 2;
							}
							else if (num == 11)
							{
								item = 3;
							}
							else if (num == 12)
							{
								item = 8;
							}
							else if (num == 1 || num == 1 || num == 1 || num == 1)
							{
								item = 252;
								text = "X'" + text + "'";
							}
						}
						A_0.LogMessage(queryParameter.GetName(), item, text);
					}
				}
			}
		}

		/// <summary>
		/// positions.P is given each caller name, upper-cased, with its index, for the first num
		/// caller parameters, where num is the declared count. Declared OUT parameters (type 4, as
		/// ParseParameterMode assigns it) go to LogEvent. For the others, positions.E supplies the
		/// caller index when ContainsKey finds the upper-cased declared name, and otherwise the
		/// declared position is used. BOOLEAN gets code 16, DATETIME text is reformatted to
		/// yyyy-MM-dd HH:mm:ss, and all others keep 254.
		/// </summary>
		private void BindProcedureParameters(DataStatement P_0, SpParameterInfo[] P_1, QueryParameterCollection P_2)
		{
			if (P_2 != null)
			{
				int num = (P_1 != null) ? P_1.Length : 0;
				ConnectionProperties<string, int> positions = new ConnectionProperties<string, int>();
				for (int i = 0; i < num; i++)
				{
					string name = P_2.Get(i).GetName();
					positions.P(name.ToUpper(), i);
				}
				for (int i = 0; i < num; i++)
				{
					SpParameterInfo spParameterInfo = P_1[i];
					if (spParameterInfo.GetParamType() == 4)
					{
						P_0.LogEvent(spParameterInfo.GetParameterName());
					}
					else
					{
						string name = spParameterInfo.GetParameterName();
						int num6 = i;
						if (positions.ContainsKey((object)name.ToUpper()))
						{
							num6 = positions.E(name.ToUpper());
						}
						QueryParameter queryParameter = P_2.Get(num6);
						if (queryParameter is StringQueryParameter)
						{
							P_0.RecordText(queryParameter.GetName());
						}
						else
						{
							string text;
							if (queryParameter.GetOriginalValue() is DataValueWrapper)
							{
								text = TimestampConverter.FormatTimestamp((DataValueWrapper)queryParameter.GetOriginalValue(), this.Connection);
							}
							else
							{
								text = queryParameter.GetValueAsString();
							}
							int item = 254;
							if (text != null)
							{
								string dataTypeName = spParameterInfo.GetDataTypeName();
								if (StringCutter.EqualsIgnoreCase(dataTypeName, "BOOLEAN"))
								{
									item = 16;
								}
								else if (StringCutter.EqualsIgnoreCase(dataTypeName, "DATETIME"))
								{
									text = DataValueWrapper.W(text).ds("yyyy-MM-dd HH:mm:ss");
								}
							}
							P_0.LogMessage(spParameterInfo.GetParameterName(), item, text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Skips an optional leading { and an optional CALL, then passes the tokenizer to
		/// SqlParameterParser.D. parts[1] is used as the database when it is not null, otherwise
		/// parts[0], and parts[2] is the procedure name. A null database falls back to the
		/// connection's current database.
		/// </summary>
		private SqlTable ParseProcedureTable(string A_0)
		{
			SqlTokenizer sqlTokenizer = new SqlTokenizer(A_0);
			SqlToken sqlToken = sqlTokenizer.LookaheadToken2();
			if (sqlToken.Equals("{"))
			{
				sqlTokenizer.NextToken();
				sqlToken = sqlTokenizer.LookaheadToken2();
			}
			if (sqlToken.Equals("CALL"))
			{
				sqlTokenizer.NextToken();
			}
			string[] parts = SqlParameterParser.D(sqlTokenizer);
			string text = (parts[1] != null) ? parts[1] : parts[0];
			string text2 = parts[2];
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			return new SqlTable(text, (string)null, text2);
		}

		private bool IsSetStatement(SQLQuery A_0)
		{
			bool result;
			if (A_0 != null && A_0.GetQuery() != null)
			{
				SqlTokenizer sqlTokenizer = new SqlTokenizer(A_0.GetQuery().GetOriginal());
				try
				{
					// Equals makes this an exact match on the first token's value. A null query or
					// parsed query gives false, and any tokenizer exception is swallowed and also
					// gives false.
					if (sqlTokenizer.NextToken().Value.Equals("SET"))
					{
						result = true;
						return result;
					}
				}
				catch (Exception)
				{
				}
			}
			result = false;
			return result;
		}

		private SpParameterInfo[] GetProcedureParamsFromSchema(string A_0, string A_1, string A_2, bool A_3)
		{
			if (this.Connection == null)
			{
				throw new DataAccessException("DataContext", "The connection is not open.");
			}
			this.EnsureConnected(this.Connection);
			string text = PacketUtil.P(this._dataConnection) ? A_1 : A_0;
			if (text == null)
			{
				text = this.Connection.GetDatabaseName();
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("SELECT `p`.`SPECIFIC_SCHEMA` AS `catalogname`, `p`.`SPECIFIC_NAME` AS `procname`, `p`.`PARAMETER_NAME` AS `parametername`, `p`.`PARAMETER_MODE` AS `parametermode`, `p`.`DATA_TYPE` AS `datatype`, `p`.`CHARACTER_MAXIMUM_LENGTH` AS `charactermaximumlength`, `p`.`NUMERIC_PRECISION` AS `numericprecision`, `p`.`NUMERIC_SCALE` AS `numericscale`");
			if (A_3)
			{
				builder.sK(", `p`.`DATETIME_PRECISION` AS `datetimeprecision`");
			}
			builder.sK(" FROM `information_schema`.`parameters` AS `p`");
			builder.sK(" WHERE");
			builder.sK(" `p`.`ROUTINE_TYPE`='PROCEDURE'");
			// A blank procedure name drops the name filter, as GetProcedures does: every procedure's parameters.
			if (!StringUtil.BH(A_2))
			{
				builder.sK(" AND `p`.`SPECIFIC_NAME`=").sK(MySqlDataAccess.QuoteString(A_2, "'"));
			}
			if (!StringUtil.BH(text))
			{
				builder.sK(" AND `p`.`SPECIFIC_SCHEMA`=").sK(MySqlDataAccess.QuoteString(text, "'"));
			}
			// Ordering by ORDINAL_POSITION keeps the declared order. With no procedure named,
			// schema and procedure are ordered first, so each procedure's rows are contiguous,
			// which the per-procedure counter below depends on.
			builder.sK(" ORDER BY ").sK(StringUtil.BH(A_2) ? "`p`.`SPECIFIC_SCHEMA`, `p`.`SPECIFIC_NAME`, " : "").sK("`p`.`ORDINAL_POSITION`");
			// These are ordinals into the SELECT list: 0 is the schema, 1 the procedure, 2 the
			// parameter, 3 the mode, 4 DATA_TYPE, 5 the character length, 6 the precision, 7 the
			// scale, and 8 DATETIME_PRECISION, which is present only when A_3 added it.
			int num = 0;
			int num2 = 1;
			int num3 = 2;
			int num4 = 3;
			int num5 = 4;
			int num6 = 5;
			int num7 = 6;
			int num8 = 7;
			int num9 = 8;
			DataStatement dataStatement = new DataStatement(builder.ToString(), 1, this.Connection);
			MySqlResultSet resultSet = null;
			SpParameterInfo[] result;
			try
			{
				resultSet = dataStatement.GetExecutor();
				ExpressionList<SpParameterInfo> list = new ExpressionList<SpParameterInfo>();
				int num10 = 0;
				string previousProcedure = null;
				bool[] flags = new bool[1];
				while (resultSet.Next())
				{
					string text2 = ((string)resultSet.GetValue(num5, 16)).ToUpper();
					int typeCode = PacketHelpers.q(text2, flags);
					string text3 = text2;
					text3 = text3.ToLower();
					string parameterName = (string)resultSet.GetValue(num3, 16);
					string procName = (string)resultSet.GetValue(num2, 16);
					string catalogName = (string)resultSet.GetValue(num, 16);
					// The counter resets when the schema.procedure key changes, as in GetColumns.
					// Rows for db.p, db.p and db.q get 0, 1 and 0.
					if (previousProcedure != null && previousProcedure != catalogName + "." + procName)
					{
						num10 = 0;
					}
					previousProcedure = catalogName + "." + procName;
					string objectSchemaName;
					string tablePath;
					if (PacketUtil.P(this._dataConnection))
					{
						objectSchemaName = null;
						tablePath = catalogName;
					}
					else
					{
						objectSchemaName = catalogName;
						tablePath = null;
					}
					int datetimePrecision = 0;
					if (A_3)
					{
						// When the column is selected, its value later becomes the scale of codes
						// 7/12/17/18 and 11/19. For example, a DATETIME_PRECISION of 3 gives scale
						// 3 with size 19.
						datetimePrecision = StringUtil.ToInt((string)resultSet.GetValue(num9, 16), -1);
					}
					int precision = StringUtil.ToInt((string)resultSet.GetValue(num7, 16), -1);
					int scale = StringUtil.ToInt((string)resultSet.GetValue(num8, 16), -1);
					int characterLength = StringUtil.ToInt((string)resultSet.GetValue(num6, 16), -1);
					int dataType;
					int size;
					// Codes 1, 2, 9 and 3 get fixed sizes of 3, 5, 7 and 10. Code 16 uses the
					// precision, with -1 turned into 0. Codes 4, 5 and 0/246 use the precision as
					// size. Codes 10/14 use 10 and code 13 uses 0. Codes 247 to 254 use the
					// character length, and 250 to 252 raise -1 or below to int.MaxValue. Code 255
					// is 25, and any other code becomes data type 13 with size 0.
					switch (typeCode)
					{
					case 1:
						dataType = 2;
						size = 3;
						break;
					case 2:
						dataType = 10;
						size = 5;
						break;
					case 9:
						dataType = 11;
						size = 7;
						break;
					case 3:
						dataType = 11;
						size = 10;
						break;
					case 16:
						dataType = 3;
						if (precision == -1)
						{
							precision = 0;
						}
						size = precision;
						if (scale == -1)
						{
							scale = 0;
						}
						break;
					case 8:
						dataType = 12;
						size = 19;
						break;
					case 4:
						dataType = 15;
						size = precision;
						break;
					case 5:
						dataType = 8;
						size = precision;
						break;
					case 0:
					case 246:
						dataType = 7;
						size = precision;
						break;
					case 10:
					case 14:
						dataType = 5;
						precision = (size = 10);
						scale = 0;
						break;
					case 13:
						dataType = 5;
						precision = (size = 0);
						scale = 0;
						break;
					case 7:
					case 12:
					case 17:
					case 18:
						dataType = 6;
						precision = (size = 19);
						if (A_3)
						{
							scale = datetimePrecision;
						}
						else
						{
							scale = 0;
						}
						break;
					case 11:
					case 19:
						dataType = 17;
						precision = (size = 8);
						if (A_3)
						{
							scale = datetimePrecision;
						}
						else
						{
							scale = 0;
						}
						break;
					case 254:
						dataType = (flags[0] ? 1 : 16);
						precision = (size = characterLength);
						scale = 0;
						break;
					case 253:
						dataType = (flags[0] ? 1 : 16);
						precision = (size = characterLength);
						scale = 0;
						break;
					case 249:
						dataType = (flags[0] ? 1 : 16);
						precision = (size = characterLength);
						scale = 0;
						break;
					case 250:
					case 251:
					case 252:
						dataType = (flags[0] ? 1 : 16);
						precision = (size = characterLength);
						if (precision <= -1)
						{
							precision = (size = int.MaxValue);
						}
						scale = 0;
						break;
					case 247:
					case 248:
						dataType = 16;
						precision = (size = characterLength);
						scale = 0;
						break;
					case 255:
						dataType = 1;
						precision = (size = 25);
						scale = 0;
						break;
					default:
						dataType = 13;
						precision = (size = 0);
						scale = 0;
						break;
					}
					// The mode text goes through ParseParameterMode, so any mode that matches none
					// of its cases becomes type 1.
					string parameterMode = (string)resultSet.GetValue(num4, 16);
					int paramType = this.ParseParameterMode(parameterMode);
					SpParameterInfo value = new SpParameterInfo(num10++, procName + "." + parameterName, objectSchemaName, tablePath, procName, parameterName, paramType, dataType, size, precision, scale, true, false, text3, null, null);
					list.Add(value);
				}
				result = (SpParameterInfo[])list.W(typeof(SpParameterInfo));
			}
			catch (DataAccessException ex)
			{
				throw new DataAccessException("DataContext", ExceptionFormatter.GetMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// IN gives 1, OUT gives 4 and INOUT gives 2. Any text that StringUtil.EX matches to none
		/// of these gives 1.
		/// </summary>
		private int ParseParameterMode(string A_0)
		{
			int result;
			if (StringUtil.EX(A_0, "IN"))
			{
				result = 1;
			}
			else if (StringUtil.EX(A_0, "OUT"))
			{
				result = 4;
			}
			else if (StringUtil.EX(A_0, "INOUT"))
			{
				result = 2;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Runs select version() and logs the reported version at level 3 when a logger exists. The
		/// version is logged, not compared. A missing row or any exception becomes a plain
		/// Exception whose message starts with "Test connection failed". The reader and the
		/// statement are both closed in finally.
		/// </summary>
		private void CheckServerVersion(MySqlConnection A_0)
		{
			DataStatement dataStatement = null;
			MySqlResultSet resultSet = null;
			try
			{
				dataStatement = new DataStatement("select version()", 1, A_0);
				resultSet = dataStatement.GetExecutor();
				if (!resultSet.Next())
				{
					throw new Exception("Check version failed.");
				}
				string text = (string)resultSet.GetValue(0);
				if (this._dataConnection != null && this._dataConnection.GetLogger() != null)
				{
					this._dataConnection.GetLogger().Log(3, "testConnection", "Connection tested successfully, version: " + text);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Test connection failed, error: " + StringUtil.ExceptionMessage(ex));
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
				if (dataStatement != null)
				{
					dataStatement.Close();
				}
			}
		}

		/// <summary>
		/// The live server connection. It is null before Connect, after Disconnect, and after a
		/// failed Connect. Most public methods throw while it is null.
		/// </summary>
		protected internal MySqlConnection Connection;

		/// <summary>
		/// The source of every connection property read here. It also supplies the type maps, the
		/// logger and column lookups for generated keys.
		/// </summary>
		private IDataConnection _dataConnection;

		/// <summary>
		/// Pending batch requests. The list is null until the first AddBatch, is emptied by
		/// ClearBatch, and is left unchanged by ExecuteBatch.
		/// </summary>
		private ExpressionList<ExecutionRequest> batches;

		private string foreignKeyQuery;

		private string legacyForeignKeyQuery;

		/// <summary>
		/// The number of AddBatch calls since the last ClearBatch. It sizes the ExecuteBatch result
		/// array and bounds the flat indexes, and it can be larger than the request count.
		/// </summary>
		private int batchCount = 0;

		/// <summary>
		/// Carries the QueryKiller for one timed statement. Its field is named Connection but holds
		/// the killer.
		/// </summary>
		private sealed class TimerState
		{
			public QueryKiller Connection;

			public void OnTimerElapsed(object state)
			{
				// System.Threading.Timer runs this callback on a thread-pool thread, so Kill runs
				// at the same time as the thread that is waiting on the query.
				this.Connection.Kill();
			}
		}
	}
}
