/*
 * Abstract ADO.NET data access layer: subclasses supply the provider name, connection string,
 * provider type info and query modifier. This class opens the DbConnection, turns parsed SQLQuery
 * objects into DbCommands with converted parameters, reads schema collections into metadata
 * objects, and runs staged-row merges through temporary tables. Most public methods first check
 * GetParentAccess and forward to that instance when one is set. EnsureConnection must have run,
 * through Connect or CheckConnection, before anything reads queryProcessor, rebuildOptions or
 * typeMappings. The open transaction, the batch manager and the last autocommitted table are
 * instance state shared across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text;
using EvdeFen.Sql;
using EvdeFen.Cache;
using StatementType = EvdeFen.Sql.StatementType;

namespace DevOpsConnector {
	//----< Implements the RealDB data access layer.
	// - Creates the statement according to SQLQuery object.
	internal abstract class RealDbDataAccess : IQueryCache, IConnectionSource, IDataAccessor, IDataAccess, IBatchOperationMgr {
		/// <summary>
		/// Built on first use by GetTableOptions. Its U array is the keyword list that
		/// SupportsSchemaOperations and SupportsDataOperations check. The merge helpers read its r
		/// flag directly through this field, not through GetTableOptions.
		/// </summary>
		protected internal TableOptions tableOptions = null;
		/// <summary>
		/// Source of every connection property and of the logger. EnsureConnection may replace it
		/// with a wrapper when it is a DevOpsConnection, and CheckConnection refuses to connect
		/// while it is null.
		/// </summary>
		protected internal IDataConnection dataConnection = null;
		/// <summary>
		/// Set from the storegmtdatetime property in EnsureConnection; the two flags below are set
		/// there too, once the connection exists.
		/// </summary>
		protected internal bool StoreGmtDateTime = false;
		/// <summary>
		/// Switched on by EnsureConnection only after it opens a connection it created itself.
		/// Disconnect uses it to choose between commit and rollback of a pending transaction.
		/// ExecuteQuery records lastModifiedTable only while it is true and no transaction is open.
		/// </summary>
		protected internal bool autoCommit = false;
		protected internal bool StoreValueAsCaseSensitive = false;
		protected internal bool UseUnicodeStrings = true;
		/// <summary>
		/// Built by CreateQueryProcessor during EnsureConnection and used to create the connection,
		/// the rebuild options and the SQL dialect, so it is null until the first connect.
		/// </summary>
		protected internal ProviderTypeInfo queryProcessor = null;
		protected internal int logLevel = 0;
		/// <summary>
		/// commandTimeout is replaced from the commandtimeout property on connect and applies
		/// whenever a statement gives no timeout of its own. affectedRowCount is summed by
		/// OnRowUpdated. isolationLevel -1 casts to IsolationLevel.Unspecified in BeginTransaction.
		/// </summary>
		private int commandTimeout = 30, affectedRowCount = 0, isolationLevel = -1;
		/// <summary>
		/// Longest table name ShortenTableName leaves alone; -1, or any value of 0 or less, turns
		/// shortening off.
		/// </summary>
		protected internal int maxNameLength = -1;

		/// <summary>
		/// Optional hook set through SetConnectionInterceptor that can hand EnsureConnection an
		/// existing connection and say whether this object owns it.
		/// </summary>
		private IConnectionInterceptor connectionInterceptor;
		/// <summary>
		/// The single open transaction. BeginTransaction sets it, and commit, rollback and
		/// Disconnect set it back to null. Commands built here enlist in it.
		/// </summary>
		private DbTransaction transaction = null;
		/// <summary>
		/// Parsed from the connection string on the first EnsureConnection and kept across
		/// reconnects.
		/// </summary>
		private ObjectDictionary connectionProperties = null;
		private ChangeList typeMappings;
		/// <summary>
		/// Created on first use by AdjustResultSet through CreateVerbosityLogger, then cast to
		/// CacheLogger there.
		/// </summary>
		private IQueryCache transferEngine;
		/// <summary>
		/// Created on first use by GetBatchManager. Disconnect clears its contents but keeps the
		/// object.
		/// </summary>
		private EvdeFen.Sql.IBatchOperationMgr batchManager;

		protected internal MetadataOptions queryModifier = null;
		protected internal EvdeFen.Sql.RebuildOptions rebuildOptions = null;
		public DbConnection connection = null;

		/// <summary>
		/// Row errors gathered by OnRowUpdated during a batch. ExecuteBatch resets it to null
		/// before each run and throws its text when it is not empty.
		/// </summary>
		private SqlTextBuilder errorText;
		/// <summary>
		/// Filled on the first GetServerVersion call and not refreshed on reconnect.
		/// </summary>
		private ServerVersion serverVersion;

		/// <summary>
		/// True when this object created the connection or the interceptor handed over ownership;
		/// only then do Connect and Disconnect close it.
		/// </summary>
		private bool ownsConnection = false;
		/// <summary>
		/// Table of the last non-query statement run under autocommit with no transaction open. A
		/// SELECT flagged GetFromLast reads the identity value of this table.
		/// </summary>
		private SqlTable lastModifiedTable = null;
		/// <summary>
		/// When set, most public operations forward to this instance and ignore the fields of this
		/// one.
		/// </summary>
		private RealDbDataAccess parentAccess = null;
		/// <summary>
		/// Handed to the connection through a reflected SetCustomLogger method in EnsureConnection,
		/// and only when GetTableOptions().x is set.
		/// </summary>
		private Object customLogger = null;

		// event registration property, will store the registration/unregistration function to remove event handler
		private EventBinding rowUpdatedBinding = null;

		/// <summary>
		/// Provider label used in log prefixes and in the exception messages built here.
		/// </summary>
		protected internal abstract string GetProviderName();

		/// <summary>
		/// Builds the provider connection string from the property map that WrapDevOpsConnection
		/// collects.
		/// </summary>
		protected internal abstract string BuildConnectionString(CacheDictionary<string, string> j);

		/// <summary>
		/// Called by EnsureConnection with the provider name, the connection string and null as the
		/// third argument.
		/// </summary>
		protected internal abstract ProviderTypeInfo CreateQueryProcessor(string j, string aa, CacheDictionary<string, string> ab);

		/// <summary>
		/// Called on every EnsureConnection. ResolveStatementText passes each parsed statement to
		/// the result before rebuilding it.
		/// </summary>
		protected internal abstract MetadataOptions CreateQueryModifier();

		/// <summary>
		/// Null until a batch reports a row error through OnRowUpdated.
		/// </summary>
		protected internal string GetErrorText() {
			return errorText == null ? null : errorText.ToString();
		}

		/**
		 * Creates a new instance of the RealDB data access object.
		 */
		protected internal RealDbDataAccess(IDataConnection j) {
			// Only stores the data connection; nothing is opened until Connect or CheckConnection.
			dataConnection = j;
		}

		/**
		 * Converts time values into TimeSpan values.
		 */
		protected internal virtual object ConvertTimeValue(object j, int aa, int ab) {
			// Base conversion of parameter values before they reach a DbParameter. A TimeSpanParts
			// becomes a TimeSpan, its five parts passed in the days, hours, minutes, seconds and
			// milliseconds order of that constructor. An IntervalValue becomes hours, minutes and
			// seconds, but only when the type code is 17, the code MapClrType gives TimeSpan.
			// Anything else, including the bools that the merge SQL builders pass with code 3,
			// comes back unchanged. The third argument is not read here.
			if (j is TimeSpanParts) {
				TimeSpanParts ad = (TimeSpanParts)j;
				return new TimeSpan(ad.Q(), ad.C(), ad.f(), ad.m(), ad.z());
			}

			if (aa == 17 && j is IntervalValue) {
				IntervalValue ae = ((IntervalValue)j).B();
				return new TimeSpan(ae.Aq(), ae.AD(), ae.AO());
			}

			return j;
		}

		/**
		 * This method should returns custom DbType.
		 */
		protected internal virtual DbType MapDbType(DbType j) {
			// Provider hook for DbType remapping; AddQueryParameter and AddSpParameter route the
			// type of every parameter through it. The base returns the type unchanged.
			return j;
		}
		
		/**
		 * This method should returns the custom CatalogName.
		 */
		protected internal virtual string GetCatalogName(ResultReader j) {
			return j.R("TABLE_CATALOG");
		}

		/**
		 * This method should returns the custom SchemaName.
		 */
		protected internal virtual string GetSchemaName(ResultReader j) {
			// Schema counterpart of GetCatalogName, used by the same readers.
			return j.R("TABLE_SCHEMA");
		}

		/**
		 * This method should returns the custom SpCatalogName.
		 */
		protected internal virtual string GetSpecificCatalog(ResultReader j) {
			// ReadProcedures and ReadProcedureParameters overwrite their catalog argument with
			// this value for each row.
			return j.R("specific_catalog");
		}

		/**
		 * Maps a database type name to a type code.
		 */
		protected internal virtual int MapSqlTypeName(String j) {
			// Turns a provider type name into the type codes used throughout this class. The
			// integer-like names checked here short-cut to codes 12, 10, 2 and 7, which
			// GetTypeNameForCode calls bigint, smallint, tinyint and decimal. Every other name
			// goes to TypeNameMapper.n. The comparison is whatever StringUtil.yF does, through the
			// XU_yF wrapper.
			if (XU_yF(j, "bigint"))
				return 12;

			if (XU_yF(j, "smallint"))
				return 10;

			if (XU_yF(j, "tinyint"))
				return 2;

			if (XU_yF(j, "number") || XU_yF(j, "numeric"))
				return 7;

			return TypeNameMapper.n(j);
		}

		private static bool XU_yF(string j, string aa) {
			return StringUtil.yF(j, aa);
		}

		/**
		 * Maps a CLR type to a type code.
		 */
		protected internal virtual int MapClrType(Type j) {
			// Maps the DataType column of a schema table to a type code. Signed and unsigned
			// integers of one width share a code: sbyte and byte give 2, short and ushort give 10.
			// DateTime and DateTimeOffset both give 6. DBNull, object and any unlisted type fall
			// to 13, which GetTypeNameForCode calls object. ReadMetaInfos refines code 6
			// afterwards by the provider's type name.
			if (j == typeof(String))
				return 16;

			if (j == typeof(TimeSpan))
				return 17;

			if (j == typeof(sbyte)) {
				return 2;
			}
			else if (j == typeof(ushort))
				return 10;
			else if (j == typeof(uint))
				return 11;
			else if (j == typeof(ulong))
				return 12;
			else if (j == typeof(bool))
				return 3;

			else if (j == typeof(byte))
				return 2;
			else if (j == typeof(short))
				return 10;
			else if (j == typeof(int))
				return 11;
			else if (j == typeof(long))
				return 12;
			else if (j == typeof(float))
				return 15;
			else if (j == typeof(double))
				return 8;
			else if (j == typeof(decimal))
				return 7;
			else if (j == typeof(DateTime))
				return 6;
			else if (j == typeof(DateTimeOffset))
				return 6;
			else if (j == typeof(Guid))
				return 9;

			else if (j == typeof(System.DBNull))
				return 13;

			else if (j == typeof(byte[]))
				return 1;

			else if (j == typeof(Object))
				return 13;
			else
				return 13;
		}
	
		/// <summary>
		/// Lets subclasses enlist their own commands in the open transaction; null when none is
		/// open.
		/// </summary>
		protected internal DbTransaction GetCurrentTransaction() {
			return transaction;
		}

		/**
		 * This method returns the literal used for a true value.
		 */
		protected internal virtual string GetTrueLiteral(int j, string aa) {
			// Text stored as the isSearchable value in column extended properties.
			// CreateColumnInfo calls it with -99 and the data type name, ReadColumnInfo with the
			// DataType code and an empty name.
			return "true";
		}

		/**
		 * This method returns the format used for timestamp values.
		 *
		 * @return the data format string
		 */
		protected internal virtual string GetTimestampFormat() {
			// Base timestamp pattern; providers override the four format getters for their own
			// literal formats.
			return "yyyy-MM-dd HH:mm:ss.SSS";
		}

		/**
		 * This method returns the format used for date time values.
		 *
		 * @return the data format string
		 */
		protected internal virtual string GetDateTimeFormat() {
			return "MM/dd/yyyy HH:mm:ss";
		}

		/**
		 * This method returns the format used for date values.
		 *
		 * @return the data format string
		 */
		protected internal virtual string GetDateFormat() {
			return "yyyy-MM-dd";
		}

		/**
		 * This method returns the format used for time values.
		 *
		 * @return the data format string
		 */
		protected internal virtual string GetTimeFormat() {
			return "HH:mm:ss";
		}


		/// <summary>
		/// Virtual so providers can change how timeouts are applied. ExecuteQuery, RunSimpleQuery
		/// and the batch insert command all set their timeouts through here.
		/// </summary>
		protected internal virtual void SetCommandTimeout(DbCommand j, int aa) {
			j.CommandTimeout = aa;
		}

		/**
		 * Checks the direction of the parameter. Indicates whether the parameter
		 * is input-only, output-only, input/output or a return value.
		 * 
		 * @return value for output type.
		 */
		protected internal virtual int MapParameterDirection(string j) {
			// Maps the parameter_mode text of procedure metadata to the parameter type codes that
			// CreateSpParameterInfo stores. IN gives 1, OUT gives 4, INOUT or IN/OUT gives 2, and
			// anything else gives 0. ToQueryParameterDirection later turns 1, 2 and 4 into query
			// directions 0, 2 and 1.
			if (StringUtil.yF("IN", j))
				return 1;

			if (StringUtil.yF("OUT", j))
				return 4;

			if (StringUtil.yF("INOUT", j) || StringUtil.yF("IN/OUT", j))
				return 2;

			return 0;
		}

		/**
		 * This method can be used to convert the select query into specific database syntax. If query does
		 * not contain specific query syntax or data base table syntax, this method will return the same
		 * query.
		 */
		protected internal virtual string RewriteQueryText(string j, EvdeFen.Sql.QueryParameterCollection aa) {
			// Called by ExecuteQuery only for command type 4, after ResolveProcedureParameters, so
			// an override sees the final parameter list when it rewrites a procedure call.
			return j;
		}

		/**
		 * Describes the schema of the current row.
		 */
		protected internal virtual EvdeFen.Sql.SchemaInfo CreateSchemaInfo(ResultReader j, string aa) {
			// Returns null when a catalog filter aa is given and StringUtil.yr does not match it
			// against the row's catalog; ReadSchemas then drops the row. With no filter, every row
			// yields a SchemaInfo.
			string ab = GetCatalogName(j);
			string ad = GetSchemaName(j);

			if (aa == null || StringUtil.yr(aa, ab)) {
				return new EvdeFen.Sql.SchemaInfo(ab, ad, null);
			}
			return null;
		}

		/**
		 * Describes the table of the current row.
		 */
		protected internal virtual EvdeFen.Sql.TableInfo CreateTableInfo(ResultReader j, string aa, string ab, bool ad) {
			// The bool picks TABLE or VIEW as the type string, matching the BASE TABLE or VIEW
			// restriction that ReadTableInfos used for the same schema query.
			string ae = GetCatalogName(j);
			string af = GetSchemaName(j);

			return new EvdeFen.Sql.TableInfo(ae, af, j.R("table_name"), ad ? "TABLE" : "VIEW", null, null, false, null);
		}

		/**
		 * The name of column that contains the primary key columns.
		 */
		protected internal virtual string GetColumnNameFromRow(ResultReader j, string aa, string ab, string ad) {
			// ReadPrimaryKeyNames uses this to take the key column from each row; the three name
			// arguments are there for overrides.
			return j.R("column_name");
		}

		/**
		 * Describes the column of the current row.
		 */
		protected internal virtual EvdeFen.Sql.ColumnInfo CreateColumnInfo(ResultReader j, ItemList<String> aa, string ab, string ad, string ae) {
			// Builds a ColumnInfo from one row of the Columns schema collection. Catalog, schema
			// and table come from the row, with the caller's values as the second argument to j.R.
			// The size comes from nested j.n calls, each inner result being the second argument of
			// the outer call, in the order datetime_precision, numeric_precision,
			// character_maximum_length, then 2000. A column is a key only when its name is in aa,
			// which GetColumns fills from GetPrimaryKeyColumnNames.
			string af = j.R("table_catalog", ab);
			string ai = j.R("table_schema", ad);
			string aj = j.R("table_name", ae);
			string ak = j.R("column_name");
			int al = MapSqlTypeName(j.R("data_type"));
			bool am = j.n("is_identity", 0) > 0;

			int ao = j.n("datetime_precision", j.n("numeric_precision", j.n("character_maximum_length", 2000)));
			string aq = this.GetTrueLiteral(-99, j.R("data_type"));

			// Extended properties are name and value pairs: SystemDataType with the lowercase type
			// name, then isSearchable with the GetTrueLiteral result.
			ItemList<String> ar = new ItemList<String>();
			ar.Add("SystemDataType");
			ar.Add(GetTypeNameForCode(al));
			ar.Add("isSearchable");
			ar.Add(aq);

			// Code 3 is the bool code from MapClrType, so a bit column gets size 1 whatever
			// precision the row carried.
			if(al == 3) {
				ao = 1;
			}

			return new EvdeFen.Sql.ColumnInfo(j.n("ordinal_position"), af, ai, aj, ak, al, 0, ao,
			 SqlTypeHelper.h(al, ao), j.n("numeric_scale"), false, true, false,
			 StringUtil.yc(j.R("is_nullable"), false), j.q("ISREADONLY"),
			 aa.Contains(ak), am,
			 null, null, ar);
		}

		/**
		 * Describes the procedure of the current row.
		 */
		protected internal virtual EvdeFen.Sql.SpInfo CreateSpInfo(ResultReader j, string aa, string ab) {
			// The procedure name falls back to PROCEDURE_NAME when StringUtil.QL holds for
			// specific_name, for providers whose Procedures collection uses that column.
			string ad = j.R("specific_name");
			if(StringUtil.QL(ad)) {
				ad = j.R("PROCEDURE_NAME");
			}

			return new EvdeFen.Sql.SpInfo(aa, j.R("specific_schema", ab),
			 ad, j.R("routine_type"),
			 null, null);
		}

		/**
		 * Describes the procedure parameter of the current row.
		 */
		protected internal virtual EvdeFen.Sql.SpParameterInfo CreateSpParameterInfo(ResultReader j, string aa, string ab, string ad) {
			// Builds one parameter description from a ProcedureParameters row, with the same name
			// and size fallbacks as CreateSpInfo and CreateColumnInfo. The direction comes from
			// MapParameterDirection on parameter_mode and is stored as the parameter type.
			// ResolveProcedureParameters and ToQueryParameterDirection read that type later.
			string ae = j.R("specific_name");
			if(StringUtil.QL(ae)) {
				ae = j.R("PROCEDURE_NAME");
			}

			string af = j.R("specific_schema", ab);
			string ai = j.R("parameter_name");
			int aj = MapSqlTypeName(j.R("data_type"));

			int ak = j.n("datetime_precision", j.n("numeric_precision", j.n("character_maximum_length", 2000)));
			if(aj == 3) {
				ak = 1;
			}

			int al = MapParameterDirection(j.R("parameter_mode"));
			int am = j.n("ordinal_position");

			// The full name follows the bracketed pattern, so catalog c, schema s, procedure p and
			// parameter x give [c].[s].[p].[@x].
			return new EvdeFen.Sql.SpParameterInfo(am, StringUtil.GI("[{0}].[{1}].[{2}].[@{3}]", aa, af, ae, ai), aa, af,
			 ae, ai, al, aj, ak, SqlTypeHelper.h(aj, ak),
			 j.n("numeric_scale"), false, false, GetTypeNameForCode(aj), null, null);
		}

		/**
		 * Returns the SQL that reads the last identity value.
		 */
		protected internal virtual string GetIdentityValueSql(string j, string aa, string ab, string ad) {
			// Providers override this to return SQL that selects the last identity of the given
			// column and table. While it returns null, GetLastIdentityResultSet returns null, so a
			// GetFromLast query gets no rows from this class.
			return null;
		}

		/**
		 * Converts and adds query parameter into the command.
		 * 
		 * @param command in which the paramter to be added.
		 * @param query paramter to be added.
		 * @param index index at which the parameter to be added.
		 */
		protected internal void AddQueryParameter(DbCommand j, EvdeFen.Sql.QueryParameter aa, int ab) {
			// Adds one plain query parameter. Its type goes through MapDbType and its value
			// through ConvertParameterValue, keyed on the parameter's own type code. An unnamed
			// parameter is named p plus its 1-based position, so the third unnamed one becomes p3.
			// AddParameterToCommand then applies the provider prefix and the direction.
			LogMessage(StringUtil.GI("Invoking addQueryParam. Name:{0}, Value:{1}", aa.GetName(), aa.GetValueAsString()), InfoLogLevel);

			DbType ad = MapDbType((DbType)aa.GetDataType());
			Object ae = ConvertParameterValue(aa, aa.GetDataType());
			string af = aa.GetName();
			if (StringUtil.QL(af)) {
				af = "p" + ab;
			}

			AddParameterToCommand(j, ab, af, (int)ad, ae, aa.GetDirection());
		}

		/**
		 * Converts and adds a stored procedure parameter into the command.
		 * 
		 * @param command in which the paramter to be added.
		 * @param query paramter to be added.
		 * @param index index at which the parameter to be added.
		 */
		protected internal virtual void AddSpParameter(DbCommand j, EvdeFen.Sql.QueryParameter aa, EvdeFen.Sql.SpParameterInfo ab, int ad) {
			// Adds a stored procedure parameter. The name comes from the parameter, else from the
			// metadata ab, else p plus the position. Unlike AddQueryParameter, value conversion is
			// keyed on the mapped DbType cast to int. Size is set from the metadata column size,
			// or to Int32.MaxValue when no metadata is given.
			LogMessage(StringUtil.GI("Invoking addSPParam. Name:{0}, Value:{1}", aa.GetName(), aa.GetValueAsString()), InfoLogLevel);

			string ae = aa.GetName();
			if (StringUtil.QL(ae) && ab != null) {
				ae = ab.GetParameterName();
			}
			if (StringUtil.QL(ae)) {
				ae = "p" + ad;
			}
			if(!StringUtil.QL(aa.GetName())) {
				aa.SetName(ae);
			}

			DbType af = MapDbType((DbType)aa.GetDataType());
			Object ai = ConvertParameterValue(aa, (int)af);

			AddParameterToCommand(j, ad, ae, (int)af, ai, aa.GetDirection());
			if(ab != null) {
				// The parameter AddParameterToCommand just appended is the last one in the
				// collection, hence the Count - 1 index.
				j.Parameters[j.Parameters.Count - 1].Size = ab.GetColumnSize();
			} else {
				j.Parameters[j.Parameters.Count - 1].Size = Int32.MaxValue;
			}
		}

		/// <summary>
		/// Chains this instance to another; from then on most public calls forward to the parent.
		/// </summary>
		protected internal virtual void SetParentAccess(RealDbDataAccess j) {
			parentAccess = j;
		}

		protected internal virtual RealDbDataAccess GetParentAccess() {
			return parentAccess;
		}
		
		/**
		 * Opens the connection.
		 */
		public virtual void Connect() {
			// Opens through EnsureConnection(true). On failure, an owned connection is closed,
			// with close errors ignored, and the field cleared, so the next CheckConnection starts
			// over. A borrowed connection is left as it is. The exception is rethrown either way.
			var j = GetParentAccess();
			if (j != null) {
				j.Connect();
				return;
			}

			try {
				EnsureConnection(true);
			}
			catch(Exception aa) {
				LogFormatted(ErrorLogLevel, "Opening connection is failed. Error:", new String[] { StringUtil.LD(aa) });
				if(ownsConnection) {
					if(connection != null) {
						try {
							connection.Close();
						}
						catch(Exception) {
						}
						finally {
							connection = null;
						}
					}
				}
				throw aa;
			}
		}

		/**
		 * Initializes the parameters and opens the connection.
		 */
		protected internal virtual void EnsureConnection(bool j) {
			// Builds the connection state in a fixed order: ownership, provider type info, the
			// DbConnection, connection properties, then query modifier, rebuild options, type
			// mappings and value flags. Later steps read earlier ones; BuildRebuildOptions, for
			// instance, needs queryProcessor. It refuses to run while a connection is held, so
			// reconnecting needs Disconnect first.
			if (connection != null) {
				throw new Exception("The connection is opened.");
			}

			// The interceptor gets a holder wrapping the current connection, null at this point,
			// and may put back a connection and an ownership flag. Without an interceptor, this
			// object owns whatever it creates.
			if (connectionInterceptor != null) {
				ConnectionHolder aa = new ConnectionHolder(connection);
				connectionInterceptor.k(aa);
				this.connection = aa.Connection;
				this.ownsConnection = aa.OwnsConnection;
			} else {
				this.ownsConnection = true;
			}
			
			if (dataConnection == null) {
				throw CreateDataAccessException("IDataConnection must be set.");
			}
			// A DevOpsConnection is replaced by a wrapper built from its properties, so the rest
			// of this method and all later property reads go through the wrapper.
			if ((object)dataConnection is DevOpsConnection) {
				dataConnection = WrapDevOpsConnection((DevOpsConnection)(object)dataConnection);
			}

			// The property goes to StringUtil.P with 30 as the second argument, the same value the
			// field starts with.
			commandTimeout = StringUtil.P(dataConnection.GetConnectionProperty("commandtimeout"), 30);
			
			// Provider name and connection string each fall back to a second property,
			// cacheprovider and cacheconnection, when StringUtil.QL holds for the first.
			string ab = dataConnection.GetConnectionProperty("providername");
			if (StringUtil.QL(ab)) {
				ab = dataConnection.GetConnectionProperty("cacheprovider");
			}
			string ad = dataConnection.GetConnectionProperty("connectionstring");

			if (StringUtil.QL(ad)) {
				ad = dataConnection.GetConnectionProperty("cacheconnection");
			}

			queryProcessor = CreateQueryProcessor(ab, ad, null);

			// A non-empty shared AltQueryProcessor setting is passed with ';' to StringUtil.ou,
			// and the resulting array goes to queryProcessor.P.
			string ae = AzureDevOpsSettings.sharedOptions.GetConfigAsString(DbOptions.AltQueryProcessor, "");
			if (ae.Length > 0) {
				string[] af = StringUtil.ou(ae, true, ';');
				queryProcessor.P(af);
			}
			
			// Skipped when the interceptor supplied a connection; then nothing here opens it and
			// autoCommit keeps its earlier value.
			if (connection == null) {
				connection = queryProcessor.L(ad);
				OnConnectionCreated(connection);

				// When j is false, the connection object is created but not opened, and autocommit
				// is not switched on. Connect, and so CheckConnection, passes true.
				if (j) {
					// The custom logger is pushed only when table option x is set, a logger was
					// given and the connection type has a public SetCustomLogger method.
					if (GetTableOptions().x && customLogger != null) {
						MethodInfo ai = connection.GetType().GetMethod("SetCustomLogger");
						if (ai != null) {
							ai.Invoke(connection, new object[] { customLogger });
						}
					}

					// An open failure is wrapped in a DataAccessException carrying the provider's
					// message; Connect then closes the owned connection.
					if (connection.State == ConnectionState.Closed) {
						try {
							connection.Open();
						}
						catch (Exception aj) {
							throw new DataAccessException("EnsureConnection", StringUtil.GI("Connection open failed: {0}", aj.Message), aj);
						}
					}

					LogDriverInfo();
					autoCommit = true;
				}
			}

			// Built only once per instance. When StringUtil.QL holds for the connection string, an
			// empty dictionary is used.
			if (connectionProperties == null) {
				if (StringUtil.QL(ad)) {
					connectionProperties = new ObjectDictionary();
				} else {
					connectionProperties = CreateConnectionProperties(ad);
				}
			}

			// Rebuilt on every connect, after queryProcessor exists, since BuildRebuildOptions
			// starts from queryProcessor.Qr().
			queryModifier = CreateQueryModifier();
			rebuildOptions = BuildRebuildOptions();
			typeMappings = this.CreateTypeMappings();
			StoreGmtDateTime = StringUtil.yc(this.GetConnectionProperty("storegmtdatetime"), false);
			StoreValueAsCaseSensitive = StringUtil.yc(this.GetConnectionProperty("storevalueascaesensitive"), true);
			UseUnicodeStrings = StringUtil.yc(this.GetConnectionProperty("useunicodestring"), true);
			LogFormatted(ErrorLogLevel, "The connection is open.", new string[0]);
		}

		/**
		 * Closes the connection and ends a pending transaction.
		 */
		public virtual void Disconnect() {
			// Ends a pending transaction, committing when autoCommit is on and rolling back when
			// it is off, and clears any buffered batch. The connection is closed and disposed only
			// when this object owns it and it is not already closed. The field is set to null in
			// every case, so a borrowed connection is dropped unclosed and the next call
			// reconnects.
			var j = GetParentAccess();
			if (j != null) {
				j.Disconnect();
				return;
			}

			if (transaction != null) {
				if (autoCommit) {
					transaction.Commit();
				} else {
					transaction.Rollback();
				}
				transaction = null;
			}

			if (batchManager != null) {
				batchManager.ClearBatch();
			}

			try {
				if (ownsConnection && connection != null && connection.State != ConnectionState.Closed) {
					connection.Close();
					connection.Dispose();
				}
			}
			finally {
				connection = null;
			}

			LogFormatted(ErrorLogLevel, "The connection is closed.", new string[0]);
		}

		/**
		 * This method will test the connection established.
		 */
		public void TestConnection() {
			// Connects if needed, then calls a parameterless TestConnection method on the
			// connection when its type has one. Any failure is logged and rethrown from the
			// finally block as a ConnectorException whose message starts with Test Connection. A
			// TargetInvocationException is first unwrapped to the provider's own exception.
			var j = GetParentAccess();
			if (j != null) {
				j.TestConnection();
				return;
			}

			Exception aa = null;
			try {
				CheckConnection();

				LogMessage("Invoking testConnection", InfoLogLevel);
				MethodInfo ab = connection.GetType().GetMethod("TestConnection");
				if (ab != null) {
					ab.Invoke(connection, new object[] { });
				}
				LogMessage("Success testConnection. ", InfoLogLevel);
			}
			catch (Exception ad) {
				if (ad is TargetInvocationException) {
					aa = ad.InnerException;
				} else {
					aa = ad;
				}
			}
			finally {
				if (aa != null) {
					LogMessage("Error testConnection. ERROR:" + StringUtil.LD(aa), InfoLogLevel);
					throw new ConnectorException("Test Connection: " + StringUtil.LD(aa));
				}
			}
		}

		/**
		 * Returns the catalogs of the database.
		 */
		public virtual EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
			// Returns null unless a parent supplies catalogs; ReadCatalogs can turn a schema
			// ResultReader into the array for an override.
			var j = GetParentAccess();
			if (j != null) {
				return j.GetCatalogs();
			}

			return null;
		}

		/**
		 * Returns the schemas of the database.
		 */
		public virtual EvdeFen.Sql.SchemaInfo[] GetSchemas(string j) {
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.GetSchemas(j);
			}

			return null;
		}
		
		/**
		 * This method will return various details of all the tables in the database.
		 * 
		 * @param tableType table type to be returned.
		 * @param tableNamePattern name of the table to be matched (null for all tables).
		 * @return TableInfo[] array of the table info.
		 */
		public virtual EvdeFen.Sql.TableInfo[] GetTables(string j, string aa, string ab, string[] ad) {
			// Reads tables and views in separate schema calls and concatenates them, tables first.
			// ad names the types wanted; a null ad means TABLE and VIEW, and a repeated type
			// repeats the same read. When a table name ab is given, the result holds only the
			// first entry that StringUtil.yr matches, or is an empty array.
			var ae = GetParentAccess();
			if (ae != null) {
				return ae.GetTables(j, aa, ab, ad);
			}

			CheckConnection();
			LogMessage(StringUtil.GI("Invoking getTables({0}, {1})", j, aa), InfoLogLevel);

			EvdeFen.Sql.TableInfo[] af = new EvdeFen.Sql.TableInfo[0];
			EvdeFen.Sql.TableInfo[] ai = new EvdeFen.Sql.TableInfo[0];

			if (ad == null) {
				ad = new string[] { "TABLE", "VIEW" };
			}
			for (int aj = 0; aj < ad.Length; aj++) {
				if (StringUtil.yr("TABLE", ad[aj])) {
					af = ReadTableInfos(j, aa, true);
				}
				if (StringUtil.yr("VIEW", ad[aj])) {
					ai = ReadTableInfos(j, aa, false);
				}
			}

			var ak = this.ConcatTableInfos(af, ai);
			if (!StringUtil.QL(ab)) {
				foreach (EvdeFen.Sql.TableInfo al in ak) {
					if (StringUtil.yr(al.GetTableName(), ab)) {
						return new EvdeFen.Sql.TableInfo[] { al };
					}
				}

				return new EvdeFen.Sql.TableInfo[0];
			}

			return ak;
		}

		/**
		 * Describes the columns available in requested CatalogName::SchemaName::tableName.
		 *
		 * @param String catalog for the table.
		 * @param String schema for the table.
		 * @param String tableName name of the table to get the information for.
		 * @return Array of ColumnInfo instance, each instance describing an available columns.
		 */
		public virtual EvdeFen.Sql.ColumnInfo[] GetColumns(string j, string aa, string ab) {
			// Gets the primary key names first so CreateColumnInfo can flag key columns, then
			// reads the Columns schema collection restricted by catalog, schema and table.
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.GetColumns(j, aa, ab);
			}

			CheckConnection();
			LogMessage(StringUtil.GI("Invoking getColumns({0}, {1}, {2})", j, aa, ab), InfoLogLevel);
			ItemList<string> ae = this.GetPrimaryKeyColumnNames(j, aa, ab);

			ResultReader af = new ResultReader(this.connection.GetSchema("Columns", new String[] { j, aa, ab }));
			return this.ReadColumns(af, ae, j, aa, ab);
		}

		/**
		 * Returns the primary key columns of the table.
		 */
		public virtual EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string j, string aa, string ab) {
			// The base returns an empty array; ReadPrimaryKeys and ReadEvdeFenPrimaryKeys are
			// there for overrides.
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.GetPrimaryKeys(j, aa, ab);
			}

			return new EvdeFen.Sql.PrimaryKeyInfo[0];
		}

		/**
		 * Returns the foreign key columns of the table.
		 *
		 * @param int fkType type of the foreign key.
		 */
		public virtual EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string j, string aa, string ab, int ad) {
			var ae = GetParentAccess();
			if (ae != null) {
				return ae.GetForeignKeys(j, aa, ab, ad);
			}

			return new EvdeFen.Sql.ForeignKeyInfo[0];
		}

		/**
		 * Gets a description of the indexes.
		 */
		public virtual EvdeFen.Sql.IndexInfo[] GetIndexes(string j, string aa, string ab) {
			// Asks the MetaDataCollections table how many identifier parts the Indexes collection
			// takes and passes that many trailing names as restrictions. A count of 3 or more
			// passes catalog, schema and table, 2 passes schema and table, and 1 passes only the
			// table. If the provider lists no Indexes collection, the count stays -1 and the
			// method returns null, not an empty array.
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.GetIndexes(j, aa, ab);
			}

			CheckConnection();
			LogMessage(StringUtil.GI("Invoking getIndexes({0}, {1}, {2})", j, aa, ab), InfoLogLevel);

			ResultReader ae = null;

			DataTable af = connection.GetSchema(DbMetaDataCollectionNames.MetaDataCollections);
			int ai = -1;
			// If several rows match, the count from the last one is used.
			for (int aj = 0; aj < af.Rows.Count; aj++) {
				if ("Indexes".Equals((string)af.Rows[aj]["CollectionName"], StringComparison.InvariantCultureIgnoreCase)) {
					ai = (int)af.Rows[aj]["NumberOfIdentifierParts"];
				}
			}

			if (ai > 0) {
				string[] ak = null;
				if (ai >= 3) {
					ak = new string[] { j, aa, ab };
				} else if (ai == 2) {
					ak = new string[] { aa, ab };
				} else if (ai == 1) {
					ak = new string[] { ab };
				}

				ae = new ResultReader(connection.GetSchema("INDEXES", ak));
			}

			if (ae == null) {
				this.LogMessage("Success getIndexes. Count: <Empty>.", InfoLogLevel);
				return null;
			}

			return this.ReadIndexes(ae, j, aa);
		}

		/// <summary>
		/// Restricts the Procedures collection by catalog and schema only; ReadProcedures applies
		/// the procedure name ab afterwards.
		/// </summary>
		public virtual EvdeFen.Sql.SpInfo[] GetProcedures(string j, string aa, string ab) {
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.GetProcedures(j, aa, ab);
			}

			CheckConnection();
			LogMessage(StringUtil.GI("Invoking getProcedures({0}, {1}, {2})", j, aa, ab), InfoLogLevel);

			ResultReader ae = new ResultReader(connection.GetSchema("Procedures", new string[] { j, aa }));
			return this.ReadProcedures(ae, j, aa, ab);
		}

		/// <summary>
		/// Restricted by catalog, schema and procedure name; ExecuteQuery reaches this through
		/// ResolveProcedureParameters and GetProcedureParameterInfos.
		/// </summary>
		public virtual EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string j, string aa, string ab) {
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.GetProcedureParameters(j, aa, ab);
			}

			CheckConnection();
			LogMessage(StringUtil.GI("Invoking getProcedureParameters({0}, {1}, {2})", j, aa, ab), InfoLogLevel);

			ResultReader ae = new ResultReader(connection.GetSchema("ProcedureParameters", new string[] { j, aa, ab }));
			return this.ReadProcedureParameters(ae, j, aa, ab);
		}

		/**
		 * This method executes the query synchronously.
		 *
		 * @param query to execute.
		 * @return a result set that contains the query information.
		 */
		public virtual EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement j, EvdeFen.Sql.QueryParameterCollection aa, int ab) {
			// Turns a statement into a DbCommand and runs it. The text is the original query when
			// QueryPassthrough is set; otherwise ResolveQueryText builds it, with procedure
			// parameters resolved for command type 4. A SELECT on sys_datatypes, or one flagged
			// GetFromLast, is answered without a database command. Procedure calls return a
			// CommandResultSet, data-changing statements return the row count from
			// ExecuteNonQuery, and anything else returns a reader-backed result set that keeps the
			// command.
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.ExecuteQuery(j, aa, ab);
			}

			CheckConnection();

			EvdeFen.Sql.SQLQuery ae = j.GetQuery();
			string af = null;
			// Passthrough sends the original text untouched; an empty text fails before any
			// command is made.
			if (StringUtil.yc(dataConnection.GetConnectionProperty("QueryPassthrough"), false)) {
				if (StringUtil.QL(ae.GetQuery().GetOriginal())) {
					throw ExceptionFactory.Vi(GetProviderName(), "The query string is empty.");
				}
				af = ae.GetQuery().GetOriginal();
			} else {
				af = this.ResolveQueryText(ae);

				// Command type 4 is the one ExecuteQuery later runs as
				// CommandType.StoredProcedure.
				if (ae.GetCommandType() == 4) {
					if (StringUtil.yc(this.GetConnectionProperty("validatestoredprocedureparameters"), true)) {
						// With validation on, the caller's parameters are rebuilt in the
						// procedure's metadata order, with values filled by position or by name.
						aa = ResolveProcedureParameters(af, aa);
					}

					af = RewriteQueryText(af, aa);
				}
			}

			// Both early returns skip the command. The second one reads the identity of
			// lastModifiedTable, which stays null until an autocommitted change; a null table
			// gives an empty result set.
			if (ae.GetQuery() != null && ae.GetQuery().GetSelect() != null) {
				var ai = ae.GetQuery().GetSelect();
				var aj = ai.GetTableName();
				if (this.IsSystemTable(aj)) {
					return ExecuteMetadataQuery(ae.GetQuery(), aa, ab);
				}

				else if (ai.GetFromLast()) {
					return GetLastIdentityResultSet(lastModifiedTable);
				}
			}

			DbCommand ak = connection.CreateCommand();
			ak.CommandText = af;
			if (ae.GetCommandType() == 4) {
				ak.CommandType = CommandType.StoredProcedure;
			}

			if (transaction != null) {
				ak.Transaction = transaction;
			}

			// A statement timeout above zero wins; otherwise the connection-wide commandTimeout
			// applies.
			if (j.GetTimeout() > 0) {
				SetCommandTimeout(ak, j.GetTimeout());
			} else {
				SetCommandTimeout(ak, commandTimeout);
			}

			if (aa != null && aa.Size() > 0) {
				// For provider command classes that expose a public BindByName property, it is set
				// to true before any parameter is added.
				PropertyInfo al = ak.GetType().GetProperty("BindByName", BindingFlags.Instance | BindingFlags.Public);
				if (al != null) {
					al.SetValue(ak, true, new object[] { });
				}
				// Procedure parameters are added in two passes so a RETURN_VALUE with direction 3
				// or 1 always takes position 1. For [a, RETURN_VALUE, b], RETURN_VALUE is added as
				// 1, then a as 2 with metadata ao[0], and b as 3 with ao[2]; metadata is indexed
				// by the caller's position. A RETURN_VALUE that ResolveProcedureParameters
				// appended after the metadata entries is skipped in the second pass, so ao is
				// never read past its end for it.
				if (ae.GetCommandType() == 4 || (ae.GetQuery().IsStoredProcedure() && !GetTableOptions().p)) {
					int am = 0;
					EvdeFen.Sql.SpParameterInfo[] ao = this.GetProcedureParameterInfos(ae, aa);
					for (int aq = 0; aq < aa.Size(); aq++) {
						EvdeFen.Sql.QueryParameter ar = aa.Get(aq);
						string @as = ar.GetName();
						if ("RETURN_VALUE".Equals(@as) && (ar.GetDirection() == 3 || ar.GetDirection() == 1)) {
							am++;
							AddSpParameter(ak, ar, null, am);
						}
					}
					for (int aq = 0; aq < aa.Size(); aq++) {
						EvdeFen.Sql.QueryParameter ar = aa.Get(aq);
						string @as = ar.GetName();
						if ("RETURN_VALUE".Equals(@as) && (ar.GetDirection() == 3 || ar.GetDirection() == 1)) {
							continue;
						}
						am++;
						AddSpParameter(ak, ar, ao[aq], am);
					}
				}
				else {
					// Plain statements number parameters from 1 for the default p-names.
					for (int aq = 0; aq < aa.Size(); aq++) {
						AddQueryParameter(ak, aa.Get(aq), aq + 1);
					}
				}
			}

			// Same test as above; procedure calls hand the unexecuted command and the parameters
			// to CommandResultSet.
			if (ae.GetCommandType() == 4 || (ae.GetQuery().IsStoredProcedure() && !GetTableOptions().p)) {
				return new CommandResultSet(ak, aa, this);
			}

			// Data and schema changes, plus the REPLICATE, CACHE and CHECKCACHE types, go through
			// ExecuteNonQuery; everything else is read as a result set.
			bool ap = ae.GetQuery().GetStatementType() == StatementType.INSERT ||
				          ae.GetQuery().GetStatementType() == StatementType.UPDATE ||
				          ae.GetQuery().GetStatementType() == StatementType.UPSERT ||
				          ae.GetQuery().GetStatementType() == StatementType.DELETE ||
				          ae.GetQuery().GetStatementType() == StatementType.CREATE ||
				          ae.GetQuery().GetStatementType() == StatementType.ALTERTABLE ||
				          ae.GetQuery().GetStatementType() == StatementType.DROP ||
				          ae.GetQuery().GetStatementType() == StatementType.REPLICATE ||
				          ae.GetQuery().GetStatementType() == StatementType.CACHE ||
				          ae.GetQuery().GetStatementType() == StatementType.CHECKCACHE;

			if (ap) {
				int @as = 0;
				try {
					// The command is disposed in finally whether the call succeeds or fails, and a
					// dispose error is only logged.
					@as = ak.ExecuteNonQuery();
				}
				catch (Exception bw) {
					LogMessage(StringUtil.GI("Failed to execute {0}, {1}.", af, StringUtil.LD(bw)), ErrorLogLevel);
					throw;
				}
				finally {
					if (ak != null) {
						try {
							ak.Dispose();
						}
						catch (Exception db) {
							LogMessage(StringUtil.GI("Failed to close statement {0}, {1}.", af, StringUtil.LD(db)), ErrorLogLevel);
						}
						ak = null;
					}
				}

				// Recorded only under autocommit with no open transaction, so a later GetFromLast
				// select reads the identity of this table.
				if (ae.GetQuery().GetStatement() != null && autoCommit && transaction == null) {
					lastModifiedTable = j.GetQuery().GetQuery().GetStatement().GetTable();
				}

				LogMessage(StringUtil.GI("Succeed to execute {0}, RowsAffected: {1}.", af, @as + ""), InfoLogLevel);
				return new EvdeFen.Cache.NonQueryResult(@as, null);
			}

			try {
				// ab is cast straight to CommandBehavior, so 0 means CommandBehavior.Default. On
				// success the command is not disposed here; DataReaderResultSet receives both the
				// command and the reader.
				DbDataReader dk = ak.ExecuteReader((CommandBehavior)ab);
				if (dk == null) {
					return new EvdeFen.Cache.NonQueryResult(-1, null);
				}

				LogMessage(StringUtil.GI("Succeed to execute {0}.", af), InfoLogLevel);
				return new DataReaderResultSet(ak, dk, ae.GetQuery().GetStatement(), -1, this);
			}
			catch (Exception dn) {
				LogMessage(StringUtil.GI("Failed to execute {0}, {1}.", af, StringUtil.LD(dn)), ErrorLogLevel);

				// On failure, the command is disposed before the rethrow; a dispose failure logs
				// the text of the original execute error.
				if (ak != null) {
					try {
						ak.Dispose();
					}
					catch (Exception) {
						LogMessage(StringUtil.GI("Failed to close statement {0}, {1}.", af, StringUtil.LD(dn)), ErrorLogLevel);
					}
					ak = null;
				}
				throw;
			}
		}

		/// <summary>
		/// The statement is built from the data connection, not the DbConnection, so this works
		/// before connecting.
		/// </summary>
		public EvdeFen.Sql.IDataStatement CreateStatement(EvdeFen.Sql.SQLQuery j) {
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.CreateStatement(j);
			}

			return new DataStatement2(dataConnection, j);
		}

		/**
		 * This method prepares the statement which can be executed.
		 */
		public virtual EvdeFen.Sql.PreparedResult PrepareQuery(EvdeFen.Sql.IDataStatement j) {
			// The base does not prepare statements and returns null.
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.PrepareQuery(j);
			}

			return null;
		}

		/**
		 * This method create or replace the Table object specified.
		 *
		 * @param   Table to be created/replaced.
		 */
		public virtual void CreateOrReplaceTable(EvdeFen.Sql.SqlTable j) {
			// Does nothing unless a parent handles it; RemoveTable below behaves the same.
			var aa = GetParentAccess();
			if (aa != null) {
				aa.CreateOrReplaceTable(j);
				return;
			}
		}

		/**
		 * This method drops the specified Table.
		 *
		 * @param   Table to be dropped.
		 */
		public virtual void RemoveTable(EvdeFen.Sql.SqlTable j) {
			var aa = GetParentAccess();
			if (aa != null) {
				aa.RemoveTable(j);
				return;
			}

		}

		/**
		 * Writes the rows of the result set into the table.
		 */
		public virtual CacheResult AdjustResultSet(EvdeFen.Sql.IResultSet j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Passes a result set to the cache writer after checking the transfer mode. The copy
			// ae from ab.h() gets its G flag from StringUtil.yM: true when the capability list is
			// unset or lists bulkdelete (when ae.m(4) holds) or bulkinsert (otherwise). Unless
			// ae.j is set, mode 4 is validated first and, if accepted, given to the writer with
			// L(4) and not checked again. If refused, ae.j is set, a warning is logged, and aj
			// must pass ValidateTransferMode or its exception is thrown.
			var ad = GetParentAccess();
			if (ad != null) {
				return ad.AdjustResultSet(j, aa, ab);
			}
						
			// transferEngine must be a CacheLogger, as the casts below require; an override of
			// CreateVerbosityLogger that returns another IQueryCache fails at the first cast.
			if (transferEngine == null) {
				transferEngine = this.CreateVerbosityLogger();
			}
			
			QueryContext ae = ab.h();
			TableOptions af = GetTableOptions();
			if (ae.m(4)) {
				ae.G = af.U == null || StringUtil.yM(af.U, "bulkdelete") > -1;
			} else {
				ae.G = af.U == null || StringUtil.yM(af.U, "bulkinsert") > -1;
			}

			bool ai = false;
			((CacheLogger)transferEngine).L(ab.Q);

			// aj is read through q() after L(ab.Q) and before L(4) may be called; it is the value
			// validated when mode 4 is not taken.
			int aj = ((CacheLogger)transferEngine).q();
			if (!ae.j) {
				Exception ak = this.ValidateTransferMode(4, ae);
				if (ak == null) {
					((CacheLogger)transferEngine).L(4);

					ai = true;
				} else {
					ae.j = true;
					WriteLog(WarningLogLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "Forced to apply the 'INCREMENTAL MODE' option. {0}", new String[] { StringUtil.LD(ak) });
				}
			} else {
				((CacheLogger)transferEngine).L(0);
			}

			if (!ai) {
				Exception al = this.ValidateTransferMode(aj, ae);
				if (al != null) {
					throw al;
				}
			}

			// With KeyColumnMode 1, the keys come from the result set metadata, using each key
			// column's alias when it has one. A result with no metadata yields an empty key list.
			if (ab.KeyColumnMode == 1) {
				ItemList<String> am = new ItemList<String>();
				EvdeFen.Sql.ColumnInfo[] ao = j.GetMetadata();

				if (ao != null) {
					foreach (EvdeFen.Sql.ColumnInfo bf in ao) {
						if (bf.GetIsKey()) {
							am.Add(bf.GetColumnAlias() == null ? bf.GetColumnName() : bf.GetColumnAlias());
						}
					}
				}

				ae.KeyColumnNames = am.ToTypedArray(typeof(string));
			}

			return transferEngine.AdjustResultSet(j, aa, ae);
		}

		/**
		 * Get the autocommit status.
		 *
		 * @return boolean - autocommit (true or false).
		 */
		public bool GetAutoCommit() {
			// Reports false while a transaction is open, even when autoCommit is set.
			var j = GetParentAccess();
			if (j != null) {
				return j.GetAutoCommit();
			}

			return autoCommit && transaction == null;
		}

		/**
		 * Disables or enables the autocommit mode.
		 *
		 * @param ac boolean - autocommit (true or false).
		 */
		public void SetAutoCommit(bool j) {
			// Only the flag changes; an open transaction is neither committed nor ended here.
			var aa = GetParentAccess();
			if (aa != null) {
				aa.SetAutoCommit(j);
				return;
			}

			CheckConnection();

			autoCommit = j;
		}

		/**
		 * Starts a transaction.
		 */
		public void BeginTransaction() {
			// The level starts at -1, which casts to IsolationLevel.Unspecified and leaves the
			// choice to the provider.
			var j = GetParentAccess();
			if (j != null) {
				j.BeginTransaction();
				return;
			}

			CheckConnection();

			LogMessage("Invoking beginTransaction. SQL: ", InfoLogLevel);
			transaction = connection.BeginTransaction((IsolationLevel)isolationLevel);
		}

		/**
		 * Commits the current transaction.
		 */
		public void CommitTransaction() {
			// Does nothing when no transaction is open. After the commit the field is cleared, so
			// GetAutoCommit can report true again.
			var j = GetParentAccess();
			if (j != null) {
				j.CommitTransaction();
				return;
			}

			CheckConnection();

			LogMessage("Invoking commitTransaction. ", InfoLogLevel);
			if (transaction != null) {
				transaction.Commit();
				transaction = null;
			}
		}

		/**
		 * Rolls back the last changes made in the current transaction.
		 */
		public void RollbackTransaction() {
			// Does nothing when no transaction is open; afterwards the field is cleared like in
			// CommitTransaction.
			var j = GetParentAccess();
			if (j != null) {
				j.RollbackTransaction();
				return;
			}

			CheckConnection();

			LogMessage("Invoking rollbackTransaction. ", InfoLogLevel);
			if (transaction != null) {
				transaction.Rollback();
				transaction = null;
			}
		}

		/**
		 * Gets the transaction isolation level.
		 */
		public int GetIsolationLevel() {
			// An open transaction's own level takes precedence over the stored value.
			var j = GetParentAccess();
			if (j != null) {
				return j.GetIsolationLevel();
			}

			CheckConnection();
			return transaction != null ? (int)transaction.IsolationLevel : isolationLevel;
		}

		/**
		 * Sets the transaction isolation level.
		 */
		public void SetIsolationLevel(int j) {
			// Only transactions begun after this call use the new level.
			var aa = GetParentAccess();
			if (aa != null) {
				aa.SetIsolationLevel(j);
				return;
			}

			CheckConnection();
			isolationLevel = j;
		}

		/**
		 * Resets the connection.
		 */
		public void Reset() {
			// The base does nothing without a parent; CancelQuery below is the same.
			var j = GetParentAccess();
			if (j != null) {
				j.Reset();
			}
		}

		/**
		 * Cancel the executing query.
		 */
		public void CancelQuery(EvdeFen.Sql.IDataStatement j) {
			var aa = GetParentAccess();
			if (aa != null) {
				aa.CancelQuery(j);
			}
		}

		/// <summary>
		/// Created on first use with twelve keywords. SupportsSchemaOperations and
		/// SupportsDataOperations look up their keywords in this U array, and a null U allows every
		/// operation. UPSERT is not in the default list, so data capability 8 fails until the list
		/// is changed.
		/// </summary>
		public virtual TableOptions GetTableOptions() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetTableOptions();
			}

			if (tableOptions == null) {
				tableOptions = new TableOptions();
				tableOptions.U = new string[] { "CREATE", "ALTER", "DROP", "INSERT", "UPDATE", "DELETE", "MERGE", "BULKINSERT", "BULKUPDATE", "BULKDELETE", "ORDERBY", "LIMIT" };
			}

			return tableOptions;
		}

		/// <summary>
		/// There is no next access in this class; always null.
		/// </summary>
		public IDataAccess GetNext() {
			return null;
		}

		/// <summary>
		/// The invariant name of the ADO.NET provider this access loads.
		/// </summary>
		public string GetDriverName() {
			// Null before the first connect, since queryProcessor is built in EnsureConnection.
			return queryProcessor == null ? null : queryProcessor.D();
		}

		public void SetSession(object session) {
			this.session = session;
		}

		private object session;

		/// <summary>
		/// Before the first connect, each call returns a fresh empty dictionary that is not stored,
		/// so changes to it are lost.
		/// </summary>
		public ObjectDictionary GetConnectionProperties() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetConnectionProperties();
			}

			if (connectionProperties == null) {
				return new ObjectDictionary();
			}

			return connectionProperties;
		}

		/// <summary>
		/// Throws until connected, then parses connection.ServerVersion once and caches it. The
		/// first one or two pieces from StringUtil.oy become major and minor through StringUtil.TD.
		/// No pieces give 0.0, and one piece gives a minor of 0.
		/// </summary>
		public ServerVersion GetServerVersion() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetServerVersion();
			}

			if (connection == null) {
				throw new DataAccessException("RealDBException", "The connection is not open.");
			}

			if (serverVersion == null) {
				string aa = connection.ServerVersion;
				string[] ab = StringUtil.oy(aa, true, ".");
				if (ab == null || ab.Length == 0) {
					serverVersion = new ServerVersion(0, 0);
				} else {
					if (ab.Length == 1) {
						serverVersion = new ServerVersion(StringUtil.TD(ab[0]), 0);
					} else {
						serverVersion = new ServerVersion(StringUtil.TD(ab[0]), StringUtil.TD(ab[1]));
					}
				}
			}

			return serverVersion;
		}

		/// <summary>
		/// Part of every log prefix; an unset userconnectionid gives an empty string so the prefix
		/// still forms.
		/// </summary>
		public string GetUserConnectionId() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetUserConnectionId();
			}

			var aa = this.GetConnectionProperty("userconnectionid");
			return aa == null ? "" : aa;
		}

		public int GetLogLevel() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetLogLevel();
			}

			return logLevel;
		}

		public void SetCustomLogger(object j) {
			customLogger = j;
		}

		/// <summary>
		/// Takes effect only if set before connecting, since EnsureConnection reads it only when it
		/// builds a connection.
		/// </summary>
		public virtual void SetConnectionInterceptor(IConnectionInterceptor j) {
			var aa = GetParentAccess();
			if (aa != null) {
				aa.SetConnectionInterceptor(j);
				return;
			}

			connectionInterceptor = j;
		}

		/// <summary>
		/// No dataset metadata in the base; GetDialect below likewise returns null without a
		/// parent.
		/// </summary>
		public virtual DataSetMetadata GetDataSetMetadata(QueryContext j) {
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.GetDataSetMetadata(j);
			}

			return null;
		}

		public virtual Dialect2 GetDialect() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetDialect();
			}

			return null;
		}

		// Utility methods of this class..
		public void CheckConnection() {
			// Lazy connect used before database calls here. It throws when no data connection is
			// set, and calls Connect only while the connection field is null.
			var j = GetParentAccess();
			if (j != null) {
				j.CheckConnection();
				return;
			}

			if (dataConnection == null) {
				throw ExceptionFactory.Vi(GetProviderName(),
					 "The '{0}' connection is not opened", GetProviderName());
			}
			if (connection == null) {
				Connect();
			}
		}

		/// <summary>
		/// All batch methods go through GetBatchManager, which prefers the parent's manager.
		/// </summary>
		public void AddBatch(EvdeFen.Sql.SqlParser j) {
			GetBatchManager().AddBatch(j);
		}

		public void AddBatch(EvdeFen.Sql.SqlParser j, EvdeFen.Sql.QueryParameterCollection aa) {
			GetBatchManager().AddBatch(j, aa);
		}

		public void ClearBatch() {
			GetBatchManager().ClearBatch();
		}

		public int[] ExecuteBatch() {
			return GetBatchManager().ExecuteBatch();
		}

		public int GetBatchAffectedRows(int j) {
			return GetBatchManager().GetBatchAffectedRows(j);
		}

		public Exception GetBatchError(int j) {
			return GetBatchManager().GetBatchError(j);
		}

		public int GetBatchCount() {
			return GetBatchManager().GetBatchCount();
		}

		public DbConnection GetConnection() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetConnection();
			}

			return connection;
		}

		public ProviderTypeInfo GetQueryProcessor() {
			var j = GetParentAccess();
			if (j != null) {
				return j.GetQueryProcessor();
			}

			return queryProcessor;
		}

		/// <summary>
		/// Checks each bit of the request in turn: 1 needs CREATE, 2 needs ALTER and 4 needs DROP,
		/// each found when StringUtil.yM returns more than -1 for the table options list. The loop
		/// stops at the first failing bit, so the result is the AND of all bits, and any bit above
		/// 4 makes it false. For 5, bit 1 checks CREATE and leaves 4, then bit 4 checks DROP and
		/// leaves 0. A request of 0 or less returns true.
		/// </summary>
		public bool SupportsSchemaOperations(int j) {
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.SupportsSchemaOperations(j);
			}

			var ab = GetTableOptions();
			if (ab.U == null) {
				return true;
			}

			bool ae = true;

			while (ae && j > 0) {
				if ((j & 1) > 0) {
					ae = StringUtil.yM(ab.U, "CREATE") > -1;
					j &= (~1);
				} else if ((j & 2) > 0) {
					ae = StringUtil.yM(ab.U, "ALTER") > -1;
					j &= (~2);
				} else if ((j & 4) > 0) {
					ae = StringUtil.yM(ab.U, "DROP") > -1;
					j &= (~4);
				} else {
					ae = false;
					break;
				}
			}

			return ae;
		}

		/// <summary>
		/// Same walk over the data bits: 1 needs INSERT, 2 UPDATE, 4 DELETE, 8 UPSERT and 16 MERGE,
		/// and any higher bit fails. ValidateTransferMode asks for 16 when it needs merge and 8 for
		/// upsert.
		/// </summary>
		public bool SupportsDataOperations(int j) {
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.SupportsDataOperations(j);
			}

			var ab = GetTableOptions();
			if (ab.U == null) {
				return true;
			}

			bool ae = true;

			while (ae && j > 0) {
				if ((j & 1) > 0) {
					ae = StringUtil.yM(ab.U, "INSERT") > -1;
					j &= (~1);
				} else if ((j & 2) > 0) {
					ae = StringUtil.yM(ab.U, "UPDATE") > -1;
					j &= (~2);
				} else if ((j & 4) > 0) {
					ae = StringUtil.yM(ab.U, "DELETE") > -1;
					j &= (~4);
				} else if ((j & 8) > 0) {
					ae = StringUtil.yM(ab.U, "UPSERT") > -1;
					j &= (~8);
				} else if ((j & 16) > 0) {
					ae = StringUtil.yM(ab.U, "MERGE") > -1;
					j &= (~16);
				} else {
					ae = false;
					break;
				}
			}

			return ae;
		}

		/// <summary>
		/// Returns the same table when no shortening applies. Otherwise it builds a new SqlTable
		/// with the name cut by TruncateIdentifier and every other part, alias included, copied.
		/// The bool argument is not read here.
		/// </summary>
		public virtual EvdeFen.Sql.SqlTable ShortenTableName(EvdeFen.Sql.SqlTable j, bool aa) {
			string ab = j.GetName();

			if (maxNameLength > 0 && ab.Length > maxNameLength) {
				ab = TruncateIdentifier(ab, maxNameLength);

				if (j.HasAlias()) {
					return new EvdeFen.Sql.SqlTable(j.GetCatalog(), j.GetSchema(), ab, j.GetAlias(), j.GetJoin(), j.GetNestedJoin(), j.GetQuery(), j.GetTableValueFunction(), j.GetCrossApply(), j.GetPivot());
				}

				return new EvdeFen.Sql.SqlTable(j.GetCatalog(), j.GetSchema(), ab, null, j.GetJoin(), j.GetNestedJoin(), j.GetQuery(), j.GetTableValueFunction(), j.GetCrossApply(), j.GetPivot());
			}

			return j;
		}

		/// <summary>
		/// In the base, merging works only through a parent. The merge helpers below end either in
		/// this call or in an UPDATE from BuildDeleteMergeSql.
		/// </summary>
		public virtual void MergeRows(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			var ad = GetParentAccess();
			if (ad != null) {
				ad.MergeRows(j, aa, ab);
				return;
			}

			throw new UnsupportedOperationError(ExceptionFactory.S("The merge operation is not supported in {0} data base.", GetProviderName()));
		}

		public virtual void MergeRowsIntoTarget(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			var ad = GetParentAccess();
			if (ad != null) {
				ad.MergeRowsIntoTarget(j, aa, ab);
				return;
			}

			throw new UnsupportedOperationError(ExceptionFactory.S("The merge operation is not supported in {0} data base.", GetProviderName()));
		}

		/// <summary>
		/// Builds DROP TABLE, adding IF EXISTS when aa is true, parses it as a drop statement for
		/// the provider's dialect, and runs it as a non-query. Any failure is rethrown as a
		/// DataAccessException naming the table.
		/// </summary>
		public virtual void DropTable(EvdeFen.Sql.SqlTable j, bool aa) {
			string ab = "DROP TABLE " + (aa ? "IF EXISTS " : "") + j.GetFullName();
			EvdeFen.Sql.SqlDropStatement ad = new EvdeFen.Sql.SqlDropStatement(new EvdeFen.Sql.SqlTokenizer(ab), queryProcessor.dN());
			SQLQuery ae = new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser((EvdeFen.Sql.SqlStatement)ad), 1);

			try {
				ExecuteNonQueryStatement(ae, null, 0);
			}
			catch (Exception af) {
				throw new DataAccessException("[CDC Destination]", "Failed to drop table '" + j.GetFullName() + "', error: " + StringUtil.LD(af), af);
			}
		}

		/// <summary>
		/// Keyword placed after CREATE for temporary tables by CreateTempTableAs and
		/// CreateTempTableFrom.
		/// </summary>
		public virtual string GetTemporaryKeyword(bool j) {
			return "TEMPORARY";
		}

		/// <summary>
		/// Runs CREATE [TEMPORARY] TABLE name AS (select) as unparsed text; the key list ab is not
		/// used in the base.
		/// </summary>
		public virtual void CreateTempTableAs(EvdeFen.Sql.SqlTable j, string aa, string ab, bool ad) {
			string ae = j.GetFullName();
			string af = ad ? GetTemporaryKeyword(true) : "";
			string ai = "CREATE " + af + " TABLE " + ae + " AS (" + aa + ")";

			try {
				ExecuteNonQueryStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(ai, (EvdeFen.Sql.SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			}
			catch (Exception aj) {
				throw new DataAccessException("[CDC Destination]", "Failed to create the temp table, table: '" + ae + "', error: " + StringUtil.LD(aj), aj);
			}
		}

		/// <summary>
		/// Builds an UPDATE that sets the flag column to the ConvertTimeValue result for true on
		/// target rows that match the subquery on every key column. For table T, flag D, subquery Q
		/// and keys k1 and k2 it gives UPDATE T SET D = &lt;true&gt; FROM (Q) DR WHERE T.k1 = DR.k1
		/// AND T.k2 = DR.k2. At least one key column is needed for the WHERE to have a condition.
		/// </summary>
		public virtual string BuildDeleteMergeSql(EvdeFen.Sql.SqlTable j, string aa, string ab, ItemList<String> ad) {
			string ae = j.GetFullName();
			SqlTextBuilder af = new SqlTextBuilder();
			af.Uj("UPDATE ");
			af.Uj(ae);
			af.Uj(" SET ");
			af.Uj(aa);
			af.Uj(" = ");
			af.Uj(ConvertTimeValue(true, 3, 0));
			af.Uj(" FROM (");
			af.Uj(ab);
			af.Uj(") DR WHERE ");

			for (int ai = 0; ai < ad.GetCount(); ai++) {
				string aj = ad.ItemAt(ai);
				if (ai > 0) {
					af.Uj(" AND ");
				}
				af.Uj(ae).Uj(".").Uj(aj).Uj(" = DR.").Uj(aj);
			}

			return af.ToString();
		}

		/// <summary>
		/// Hook for providers that stage the delete subquery in a table of its own. Returning null,
		/// as here, makes the callers embed the subquery text directly.
		/// </summary>
		public virtual EvdeFen.Sql.SqlTable ResolveDeltaTable(EvdeFen.Sql.SqlTable j, string aa, ItemList<String> ab) {
			return null;
		}

		/// <summary>
		/// Derives a numeric suffix from catalog_schema_name through string.GetHashCode, negating
		/// negative values. Equal names give equal suffixes within one process, and a hash of 0
		/// gives 0.
		/// </summary>
		public string BuildTempTableSuffix(string j, string aa, string ab) {
			int ad = (j + "_" + aa + "_" + ab).GetHashCode();
			return "" + (ad > 0 ? ad : -ad);
		}

		public virtual void MergeUpdatedRows(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Copies the latest staged row per key into a temporary table and merges that table
			// into the target aa. The staging table j must have _cdc_temp_table_row_index as a key
			// column, or as any column when tableOptions.r is set. Keys come from the query's key
			// column group when tableOptions.r and the group are set, otherwise from the target's
			// key columns. The temp table is dropped before it is created and again after the
			// merge, whose errors are wrapped.
			EvdeFen.Sql.ColumnInfo[] ad = GetColumns(j.GetCatalog(), j.GetSchema(), j.GetName());
			EvdeFen.Sql.ColumnInfo ae = null;

			foreach (EvdeFen.Sql.ColumnInfo af in ad) {
				if ((af.GetIsKey() || tableOptions.r) && af.GetColumnName().Equals("_cdc_temp_table_row_index")) {
					ae = af;
					break;
				}
			}

			if (ae == null) {
				throw new DataAccessException("[CDC Destination]", "Cannot find the column: _cdc_temp_table_row_index");
			}

			EvdeFen.Sql.ColumnInfo[] ai = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			SqlTextBuilder aj = new SqlTextBuilder();

			if (tableOptions.r && ab.KeyColumnGroup != null) {
				ColumnGroup ak = (ColumnGroup)ab.KeyColumnGroup;
				int al = ak.y();
				for (int am = 0; am < al; am++) {
					if (ak.Pj(am)) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}

						aj.Uj(QuoteIdentifier(ak.S(am)));
					}
				}
			} else {
				foreach (EvdeFen.Sql.ColumnInfo af in ai) {
					if (af.GetIsKey()) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}
						aj.Uj(QuoteIdentifier(af.GetColumnName()));
					}
				}
			}

			string ao = BuildTableName(j);
			string aq = QuoteIdentifier("_cdc_temp_table_row_index");
			// Takes the largest row index per key. If key 7 was staged at indexes 3 and 9, only
			// the row at 9 survives the join below.
			SqlTextBuilder ar = (new SqlTextBuilder()).Uj("SELECT MAX(").Uj(aq).Uj(") ").Uj(aq).Uj(" FROM ").Uj(ao).Uj(" GROUP BY ").Uj(aj.ToString());
			SqlTextBuilder @as = new SqlTextBuilder();
			@as.Uj("SELECT ");

			// The row-index column is skipped by name. The separator is written only once a
			// column has been added, so the skipped column may come anywhere.
			for (int am = 0; am < ad.Length; am++) {
				if (ad[am].GetColumnName().Equals("_cdc_temp_table_row_index")) {
					continue;
				}
				if (@as.L() > "SELECT ".Length) {
					@as.Uj(", ");
				}
				@as.Uj("B.").Uj(QuoteIdentifier(ad[am].GetColumnName()));
			}

			@as.Uj(" FROM (").Uj(ar).Uj(") A INNER JOIN ").Uj(ao).Uj(" B ON A.").Uj(aq).Uj(" = B.").Uj(aq);

			// The name is t_temp_all_rows_ plus the hash suffix of the target, so repeated runs
			// for one target drop and reuse the same name.
			string at = "t_temp_all_rows_" + BuildTempTableSuffix(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			EvdeFen.Sql.SqlTable av = new EvdeFen.Sql.SqlTable(aa.GetCatalog(), aa.GetSchema(), at);

			DropTable(av, true);
			CreateTempTableAs(av, @as.ToString(), aj.ToString(), true);

			try {
				MergeRows(av, aa, ab);
			}
			catch (Exception aw) {
				throw new DataAccessException("[CDC Destination]", "Failed to merge table rows, error: " + StringUtil.LD(aw), aw);
			}
			finally {
				try {
					DropTable(av, true);
				}
				catch (Exception) {
				}
			}
		}

		public virtual void MergeInsertOrUpdate(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Same staging pattern as MergeUpdatedRows, but the maximum index is taken only over
			// rows whose _cdatasync_deleted equals the false value from ConvertTimeValue. A key
			// whose later rows are deletes therefore still merges its last non-deleted row. The
			// temp table name also passes through ShortenTableName.
			EvdeFen.Sql.ColumnInfo[] ad = GetColumns(j.GetCatalog(), j.GetSchema(), j.GetName());
			EvdeFen.Sql.ColumnInfo ae = null;
			foreach (EvdeFen.Sql.ColumnInfo af in ad) {
				if ((af.GetIsKey() || tableOptions.r) && af.GetColumnName().Equals("_cdc_temp_table_row_index")) {
					ae = af;
					break;
				}
			}

			if (ae == null) {
				throw new DataAccessException("[CDC Destination]", "Cannot find the column: _cdc_temp_table_row_index");
			}

			EvdeFen.Sql.ColumnInfo[] ai = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			SqlTextBuilder aj = new SqlTextBuilder();

			if (tableOptions.r && ab.KeyColumnGroup != null) {
				ColumnGroup ak = (ColumnGroup)ab.KeyColumnGroup;
				int al = ak.y();
				for (int am = 0; am < al; am++) {
					if (ak.Pj(am)) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}

						aj.Uj(QuoteIdentifier(ak.S(am)));
					}
				}
			} else {
				foreach (EvdeFen.Sql.ColumnInfo af in ai) {
					if (af.GetIsKey()) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}
						aj.Uj(QuoteIdentifier(af.GetColumnName()));
					}
				}
			}

			string ao = BuildTableName(j);
			string aq = QuoteIdentifier("_cdc_temp_table_row_index");
			SqlTextBuilder ar = new SqlTextBuilder();
			ar.Uj("SELECT MAX(").Uj(aq).Uj(") ").Uj(aq).Uj(" FROM ").Uj(ao).Uj(" S WHERE S.").Uj(QuoteIdentifier("_cdatasync_deleted")).Uj(" = " + ConvertTimeValue(false, 3, 0)).Uj(" GROUP BY ").Uj(aj.ToString());
			SqlTextBuilder @as = new SqlTextBuilder();
			@as.Uj("SELECT ");

			for (int am = 0; am < ad.Length; am++) {
				if (ad[am].GetColumnName().Equals("_cdc_temp_table_row_index")) {
					continue;
				}
				if (@as.L() > "SELECT ".Length) {
					@as.Uj(", ");
				}
				@as.Uj("B.").Uj(QuoteIdentifier(ad[am].GetColumnName()));
			}

			@as.Uj(" FROM (").Uj(ar).Uj(") A INNER JOIN ").Uj(ao).Uj(" B ON A.").Uj(aq).Uj(" = B.").Uj(aq);

			string at = "t_temp_insert_update_" + BuildTempTableSuffix(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			EvdeFen.Sql.SqlTable av = new EvdeFen.Sql.SqlTable(aa.GetCatalog(), aa.GetSchema(), at);
			av = this.ShortenTableName(av, true);

			DropTable(av, true);
			CreateTempTableAs(av, @as.ToString(), aj.ToString(), true);

			try {
				MergeRows(av, aa, ab);
			}
			catch (Exception aw) {
				throw new DataAccessException("[CDC Destination]", "Failed to merge the insert and update rows, error: " + StringUtil.LD(aw), aw);
			}
			finally {
				try {
					DropTable(av, true);
				}
				catch (Exception) {
				}
			}
		}

		public virtual void MergeDeletedRows(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Marks target rows as deleted. It takes the latest staged row per key, keeps it only
			// when that row's _cdatasync_deleted equals the true value, and updates the target
			// through BuildDeleteMergeSql. Unlike MergeInsertOrUpdate, the maximum is taken over
			// all rows, so a key deleted and then re-inserted is not marked. When
			// ResolveDeltaTable returns a table, its name replaces the subquery text and the table
			// is dropped afterwards.
			EvdeFen.Sql.ColumnInfo[] ad = GetColumns(j.GetCatalog(), j.GetSchema(), j.GetName());
			EvdeFen.Sql.ColumnInfo ae = null;
			foreach (EvdeFen.Sql.ColumnInfo af in ad) {
				if ((af.GetIsKey() || tableOptions.r) && af.GetColumnName().Equals("_cdc_temp_table_row_index")) {
					ae = af;
					break;
				}
			}

			if (ae == null) {
				throw new DataAccessException("[CDC Destination]", "Cannot find the column: _cdc_temp_table_row_index");
			}

			EvdeFen.Sql.ColumnInfo[] ai = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			SqlTextBuilder aj = new SqlTextBuilder();
			ItemList<String> ak = new ItemList<String>();
			if (tableOptions.r && ab.KeyColumnGroup != null) {
				ColumnGroup al = (ColumnGroup)ab.KeyColumnGroup;
				int am = al.y();
				for (int ao = 0; ao < am; ao++) {
					if (al.Pj(ao)) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}

						aj.Uj(QuoteIdentifier(al.S(ao)));
						ak.Add(QuoteIdentifier(al.S(ao)));
					}
				}
			} else {
				foreach (EvdeFen.Sql.ColumnInfo af in ai) {
					if (af.GetIsKey()) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}
						aj.Uj(QuoteIdentifier(af.GetColumnName()));
						ak.Add(QuoteIdentifier(af.GetColumnName()));
					}
				}
			}

			string aq = BuildTableName(j);
			string ar = QuoteIdentifier("_cdc_temp_table_row_index");
			SqlTextBuilder @as = new SqlTextBuilder();
			@as.Uj("SELECT MAX(").Uj(ar).Uj(") ").Uj(ar).Uj(" FROM ").Uj(aq).Uj(" GROUP BY ").Uj(aj.ToString());
			SqlTextBuilder at = new SqlTextBuilder();
			at.Uj("SELECT ");

			// This select keeps every staging column, the row index included, so the separator is
			// decided by position.
			for (int ao = 0; ao < ad.Length; ao++) {
				if (ao > 0) {
					at.Uj(", ");
				}
				at.Uj("B.").Uj(QuoteIdentifier(ad[ao].GetColumnName()));
			}

			string av = QuoteIdentifier("_cdatasync_deleted");
			at.Uj(" FROM (").Uj(@as).Uj(") A INNER JOIN ").Uj(aq).Uj(" B ON A.").Uj(ar).Uj(" = B.").Uj(ar).Uj(" AND B.").Uj(av).Uj(" = " + ConvertTimeValue(true, 3, 0));
			string aw = at.ToString();

			EvdeFen.Sql.SqlTable az = ResolveDeltaTable(aa, aw, ak);
			if (az != null) {
				az = this.ShortenTableName(az, true);
				aw = BuildTableName(az);
			}

			string ba = this.BuildDeleteMergeSql(aa, av, aw, ak);

			try {
				ExecuteNonQueryStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(ba, (EvdeFen.Sql.SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			}
			catch (Exception bd) {
				throw new DataAccessException("[CDC Destination]", "Failed to merge the delete rows, error: " + StringUtil.LD(bd), bd);
			}
			finally {
				try {
					if (az != null) {
						DropTable(az, true);
					}
				}
				catch (Exception) {
				}
			}
		}

		public virtual void MergeActiveRows(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Builds SELECT * FROM the staging table WHERE _cdatasync_deleted equals the false
			// value, through the provider's SqlBuilder. Those rows are copied into a shortened
			// temp table named like MergeInsertOrUpdate's and merged, with no per-key latest-row
			// step. The key list built here only reaches CreateTempTableAs, which does not use it
			// in the base.
			EvdeFen.Sql.SqlSelectStatement ad = new EvdeFen.Sql.SqlSelectStatement(queryProcessor.dN());
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> ae = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
			ae.Add(new EvdeFen.Sql.SqlWildcardColumn());
			ad.SetColumns(ae);
			ad.SetTable(j);
			ad.SetCriteria(new EvdeFen.Sql.SqlCriteria(new EvdeFen.Sql.SqlGeneralColumn("_cdatasync_deleted"), ComparisonType.EQUAL, new EvdeFen.Sql.SqlValueExpression(SqlValueType.BOOLEAN, StringUtil.Tv(ConvertTimeValue(false, 3, 0)))));

			EvdeFen.Sql.SqlBuilder af = EvdeFen.Sql.SqlBuilder.CreateBuilder(queryProcessor.dN());
			af.SetStatement(ad);
			string ai = af.Build();

			SqlTextBuilder aj = new SqlTextBuilder();

			if (tableOptions.r && ab.KeyColumnGroup != null) {
				ColumnGroup ak = (ColumnGroup)ab.KeyColumnGroup;
				int al = ak.y();
				for (int am = 0; am < al; am++) {
					if (ak.Pj(am)) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}

						aj.Uj(QuoteIdentifier(ak.S(am)));
					}
				}
			} else {
				EvdeFen.Sql.ColumnInfo[] ao = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
				foreach (EvdeFen.Sql.ColumnInfo aq in ao) {
					if (aq.GetIsKey()) {
						if (aj.L() > 0) {
							aj.Uj(", ");
						}
						aj.Uj(QuoteIdentifier(aq.GetColumnName()));
					}
				}
			}

			string ar = "t_temp_insert_update_" + BuildTempTableSuffix(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			EvdeFen.Sql.SqlTable @as = new EvdeFen.Sql.SqlTable(aa.GetCatalog(), aa.GetSchema(), ar);
			@as = this.ShortenTableName(@as, true);

			DropTable(@as, true);
			CreateTempTableAs(@as, ai, aj.ToString(), true);

			try {
				MergeRows(@as, aa, ab);
			}
			catch (Exception at) {
				throw new DataAccessException("[CDC Destination]", "Failed to merge the insert and update rows, error: " + StringUtil.LD(at), at);
			}
			finally {
				try {
					DropTable(@as, true);
				}
				catch (Exception) {
				}
			}
		}

		public virtual void MergeDeleteRows(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, QueryContext ab) {
			// Selects the key columns of staging rows flagged deleted and marks the matching
			// target rows through BuildDeleteMergeSql. Key names come from the target table's
			// metadata, or from the key column group when tableOptions.r is set. With no delta
			// table, the built select text is embedded as the subquery.
			EvdeFen.Sql.ColumnInfo[] ad = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> ae = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
			ItemList<String> af = new ItemList<String>();

			if (tableOptions.r && ab.KeyColumnGroup != null) {
				ColumnGroup ai = (ColumnGroup)ab.KeyColumnGroup;
				int aj = ai.y();
				for (int ak = 0; ak < aj; ak++) {
					if (ai.Pj(ak)) {
						ae.Add(new EvdeFen.Sql.SqlGeneralColumn(ai.S(ak)));
						af.Add(QuoteIdentifier(ai.S(ak)));
					}
				}
			} else {
				foreach (EvdeFen.Sql.ColumnInfo al in ad) {
					if (al.GetIsKey()) {
						ae.Add(new EvdeFen.Sql.SqlGeneralColumn(al.GetColumnName()));
						af.Add(QuoteIdentifier(al.GetColumnName()));
					}
				}
			}

			EvdeFen.Sql.SqlSelectStatement am = new EvdeFen.Sql.SqlSelectStatement(queryProcessor.dN());
			am.SetColumns(ae);
			am.SetTable(j);
			am.SetCriteria(new EvdeFen.Sql.SqlCriteria(new EvdeFen.Sql.SqlGeneralColumn("_cdatasync_deleted"), ComparisonType.EQUAL, new EvdeFen.Sql.SqlValueExpression(SqlValueType.BOOLEAN, StringUtil.Tv(ConvertTimeValue(true, 3, 0)))));

			EvdeFen.Sql.SqlBuilder ao = EvdeFen.Sql.SqlBuilder.CreateBuilder(queryProcessor.dN());
			ao.SetStatement(am);
			string aq = ao.Build();

			EvdeFen.Sql.SqlTable ar = ResolveDeltaTable(aa, aq, af);
			if (ar != null) {
				ar = this.ShortenTableName(ar, true);
			}

			string @as = ar != null ? BuildTableName(ar) : aq;
			string at = this.BuildDeleteMergeSql(aa, "_cdatasync_deleted", @as, af);

			try {
				ExecuteNonQueryStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(at, (EvdeFen.Sql.SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			}
			catch (Exception av) {
				throw new DataAccessException("[CDC Destination]", "Failed to merge the delete rows, error: " + StringUtil.LD(av), av);
			}
			finally {
				try {
					if (ar != null) {
						DropTable(ar, true);
					}
				}
				catch (Exception) {
				}
			}
		}

		public virtual EvdeFen.Sql.SqlTable CreateTempTable(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.SqlTable aa, bool ab, QueryContext ad) {
			// Temp table creation is available only through a parent; the base throws
			// UnsupportedOperationError.
			RealDbDataAccess ae = GetParentAccess();
			if (ae != null) {
				return ae.CreateTempTable(j, aa, ab, ad);
			}			

			throw new UnsupportedOperationError(ExceptionFactory.S("The create temp table operation is not supported in {0} data base.", GetProviderName()));
		}
		
		public virtual DbCommand PrepareUpsertCommand(EvdeFen.Sql.SqlTable j, EvdeFen.Sql.ColumnInfo[] aa, int[] ab, out DataTable ad) {
			// The upsert command and its parameter setter below are parent-only in the base and
			// throw otherwise.
			var ae = GetParentAccess();
			if (ae != null) {
				return ae.PrepareUpsertCommand(j, aa, ab, out ad);
			}

			throw new UnsupportedOperationError(ExceptionFactory.S("'{0}' operation is not supported in '{1}' database.", "Prepare Upsert Statement", GetProviderName()));
		}

		public virtual void SetUpsertParameters(DataTable j, Object[] aa) {
			var ab = GetParentAccess();
			if (ab != null) {
				ab.SetUpsertParameters(j, aa);
				return;
			}

			throw new UnsupportedOperationError(ExceptionFactory.S("'{0}' operation is not supported in '{1}' database.", "Set Upsert Statement Parameters", GetProviderName()));
		}

		public virtual string ResolveStatementText(EvdeFen.Sql.SqlStatement j) {
			// Rebuilds a parsed statement as provider SQL. The query modifier edits the parse
			// tree, a clone of rebuildOptions with limit and offset on builds the text, and that
			// text is parsed again and passed to queryProcessor.Qe. The clone leaves the shared
			// rebuildOptions unchanged for BuildTableName and QuoteIdentifier. rebuildOptions must
			// exist, so this needs a prior connect.
			var aa = GetParentAccess();
			if (aa != null) {
				return aa.ResolveStatementText(j);
			}

			var ab = new EvdeFen.Sql.SqlParser(j);
			if (queryModifier != null) {
				queryModifier.Modify(ab);
			}
			var ad = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			var ae = rebuildOptions.Clone();
			ae.SetUseLimit(true);
			ae.SetUseOffset(true);
			ad.SetBuildOptions(ae);
			ad.SetStatement(ab.GetStatement());
			string af = ad.Build();

			return queryProcessor.Qe(EvdeFen.Sql.SqlParser.Parse(af));
		}

		/// <summary>
		/// Hook after a table is cleared; the base does nothing.
		/// </summary>
		public virtual void OnTableCleared(EvdeFen.Sql.SqlTable j) {
		}

		// this method is used for logging
		public void LogMessage(string j, int aa) {
			// Adds the user connection id and the provider name to the message; without a parent
			// it ends in WriteLog.
			var ab = GetParentAccess();
			if (ab != null) {
				ab.LogMessage(j, aa);
				return;
			}

			WriteLog(aa, "[" + this.GetUserConnectionId() + "|Q-Id]\t",
			                        "[RealDB:" + GetProviderName() + "] " + j, null);
		}

		public void LogFormatted(int j, string aa, string[] ab) {
			var ad = GetParentAccess();
			if (ad != null) {
				ad.LogFormatted(j, aa, ab);
				return;
			}

			WriteLog(j, "[" + this.GetUserConnectionId() + "|Q-Id]\t",
			                        "[RealDB:" + GetProviderName() + "] " + aa, ab);
		}

		/// <summary>
		/// Messages are dropped when there is no data connection or it has no logger.
		/// </summary>
		public void WriteLog(int j, string aa, string ab, string[] ad) {
			var ae = GetParentAccess();
			if (ae != null) {
				ae.WriteLog(j, aa, ab, ad);
				return;
			}

			if (dataConnection != null && dataConnection.GetLogger() != null) {
				dataConnection.GetLogger().Log(j, aa, ab, ad);
			}
		}

		/// <summary>
		/// Table locking is parent-only; the base throws, and UnlockTables below does the same.
		/// </summary>
		public virtual void LockTables(ItemList<EvdeFen.Sql.SqlTable> j, int aa) {
			var ab = GetParentAccess();
			if (ab != null) {
				ab.LockTables(j, aa);
				return;
			}

			throw new UnsupportedOperationError("Locking tables is not supported.");
		}

		public virtual void UnlockTables() {
			var j = GetParentAccess();
			if (j != null) {
				j.UnlockTables();
				return;
			}

			throw new UnsupportedOperationError("Unlocking tables is not supported.");
		}

		/// <summary>
		/// The base knows no primary keys, so GetColumns flags no key columns unless this is
		/// overridden.
		/// </summary>
		internal virtual ItemList<string> GetPrimaryKeyColumnNames(string j, string aa, string ab) {
			return new ItemList<string>();
		}

		/// <summary>
		/// Runs a query on the held connection without CheckConnection, so callers must already be
		/// connected. The command joins the open transaction, gets BindByName when its type has it,
		/// and uses the connection-wide timeout. The reader stays open inside the returned
		/// ResultReader; callers here end with n() on it in a finally block.
		/// </summary>
		protected internal ResultReader RunSimpleQuery(string j, EvdeFen.Sql.QueryParameterCollection aa) {
			DbCommand ab = connection.CreateCommand();
			ab.CommandText = j;
			if (transaction != null) {
				ab.Transaction = transaction;
			}

			PropertyInfo ad = ab.GetType().GetProperty("BindByName", BindingFlags.Instance | BindingFlags.Public);
			if (ad != null) {
				ad.SetValue(ab, true, new object[0]);
			}
			SetCommandTimeout(ab, commandTimeout);

			if (aa != null && aa.Size() > 0) {
				for (int ae = 0; ae < aa.Size(); ae++) {
					AddQueryParameter(ab, aa.Get(ae), ae + 1);
				}
			}

			LogMessage("Invoking executeSimpleQuery. SQL: " + j, InfoLogLevel);
			DbDataReader af = ab.ExecuteReader();
			return new ResultReader(af);
		}

		/// <summary>
		/// Restriction slot 2, the table name, is left null so every table of the catalog and
		/// schema is read; slot 3 picks BASE TABLE or VIEW.
		/// </summary>
		protected internal virtual EvdeFen.Sql.TableInfo[] ReadTableInfos(string j, string aa, bool ab) {
			string[] af = new string[4];
			af[0] = j;
			af[1] = aa;
			af[3] = ab ? "BASE TABLE" : "VIEW";
			ResultReader ad = new ResultReader(connection.GetSchema("Tables", af));
			return ReadTables(ad, j, aa, ab);
		}

		/// <summary>
		/// Returns a new array with j's entries followed by aa's; neither input may be null.
		/// </summary>
		protected internal EvdeFen.Sql.TableInfo[] ConcatTableInfos(EvdeFen.Sql.TableInfo[] j, EvdeFen.Sql.TableInfo[] aa) {
			EvdeFen.Sql.TableInfo[] ab = new EvdeFen.Sql.TableInfo[j.Length + aa.Length];
			for (int ad = 0; ad < j.Length; ad++) {
				ab[ad] = j[ad];
			}
			for (int ad = 0; ad < aa.Length; ad++) {
				ab[j.Length + ad] = aa[ad];
			}
			return ab;
		}

		/// <summary>
		/// Values with code 17 are read as text and parsed by TimeSpanParts.X; every other value is
		/// returned as the provider gives it.
		/// </summary>
		protected internal virtual object ReadValue(System.Data.IDataReader j, int aa, int ab) {
			if (ab == 17) {
				return TimeSpanParts.X(j.GetString(aa));
			}
			return j.GetValue(aa);
		}

		/// <summary>
		/// Starts from the provider's defaults and applies the two identifier case properties;
		/// NormalizeIdentifier reads them back later.
		/// </summary>
		protected internal virtual EvdeFen.Sql.RebuildOptions BuildRebuildOptions() {
			EvdeFen.Sql.RebuildOptions j = queryProcessor.Qr();
			j.SetStoresLowercaseIdentifiers(StringUtil.yc(this.GetConnectionProperty("storeslowercaseidentifiers"), false));
			j.SetStoresUpperCaseIdentifiers(StringUtil.yc(this.GetConnectionProperty("storesuppercaseidentifiers"), false));
			return j;
		}

		/// <summary>
		/// Describes each result column from the reader's schema table. The table name comes from
		/// the parsed statement when it has exactly as many columns as the reader, otherwise from
		/// BaseTableName, or from TableName if that lookup throws. The type comes from DataType
		/// through MapClrType, or from DataTypeName when DataType is DBNull, defaulting to 16.
		/// Optional columns such as Ordinal, ColumnSize and IsNullable are read only when present,
		/// and nullability defaults to the opposite of IsKey.
		/// </summary>
		protected internal virtual ItemList<EvdeFen.Sql.MetaInfo> ReadMetaInfos(System.Data.IDataReader j, EvdeFen.Sql.SqlStatement aa) {
			ItemList<EvdeFen.Sql.MetaInfo> ab = new ItemList<EvdeFen.Sql.MetaInfo>();
			DataTable ad = j.GetSchemaTable();
			if (ad == null) {
				return ab;
			}

			int ae = j.FieldCount;
			bool af = ad.Columns.Contains("DataTypeName");
			for (int ai = 0; ai < ae; ai++) {
				int aj = ai;
				DataRow ak = ad.Rows[aj];
				string al = null;
				try {
					// The DataRow indexer throws for a column the schema table lacks, so
					// BaseCatalogName is guarded and stays null when absent.
					al = ak["BaseCatalogName"] as string;
				}
				catch (Exception) {
				}
				string ao = ak["BaseSchemaName"] as string;
				string aq = null;
				string ar = null;
				if (aa != null && aa.GetColumns() != null && aa.GetColumns().Size() == ae) {
					EvdeFen.Sql.SqlTable @as = GetResolvedTableForColumn(aa, ai);
					if (@as != null) {
						aq = @as.GetName();
						ar = @as.GetAlias();
					}
				}

				if (aq == null) {
					try {
						aq = ak["BaseTableName"] as string;
					}
					catch {
						try {
							aq = ak["TableName"] as string;
						}
						catch {
						}
					}
					ar = aq;
				}

				string at = ak["ColumnName"] as string;
				bool av = ad.Columns.IndexOf("IsKey") > -1 ? ToBoolOrDefault(ak["IsKey"], false) : false;
				int aw = 16;
				if (DBNull.Value.Equals(ak["DataType"])) {
					if (af && !DBNull.Value.Equals(ak["DataTypeName"])) {
						aw = MapSqlTypeName((string)ak["DataTypeName"]);
					} else {
						aw = 16;
					}
				} else {
					Type az = (Type)ak["DataType"];
					aw = MapClrType(az);
					// A datetime code is refined by the provider's type name, so a column whose
					// CLR type is DateTime can still get another code from MapSqlTypeName.
					if (aw == 6 && af && !DBNull.Value.Equals(ak["DataTypeName"])) {
						aw = MapSqlTypeName((string)ak["DataTypeName"]);
					}
				}

				string ba = TypeNameMapper.T(aw);
				// Code 9, which MapClrType gives Guid, is reported as UUID instead of the mapper's
				// name.
				if (aw == 9) {
					ba = "UUID";
				}

				ItemList<string> bd = new ItemList<string>();
				bd.Add("SystemDataType");
				bd.Add(ba);
				ab.Add(new EvdeFen.Sql.MetaInfo(ad.Columns.IndexOf("Ordinal") > -1 ? ToInt32OrDefault(ak["Ordinal"], aj) : aj, al, ao, aq, ar, at, at, aw, 0,
				 ad.Columns.IndexOf("ColumnSize") > -1 ? ToInt32OrDefault(ak["ColumnSize"], 0) : 0,
				 ad.Columns.IndexOf("NumericPrecision") > -1 ? ToInt32OrDefault(ak["NumericPrecision"], 0) : 0,
				 ad.Columns.IndexOf("NumericScale") > -1 ? ToInt32OrDefault(ak["NumericScale"], 0) : 0,
				 false, false, false,
				 ad.Columns.IndexOf("IsNullable") > -1 ? ToBoolOrDefault(ak["IsNullable"], !av) : !av,
				 ad.Columns.IndexOf("IsReadOnly") > -1 ? ToBoolOrDefault(ak["IsReadOnly"], false) : false,
				 av,
				 ad.Columns.IndexOf("IsAutoIncrement") > -1 ? ToBoolOrDefault(ak["IsAutoIncrement"], false) : false,
				 null, null, bd));
			}

			return ab;
		}

		/// <summary>
		/// Hook for providers that need a prefix on parameter names; AddParameterToCommand applies
		/// it to every name.
		/// </summary>
		protected internal virtual string ApplyParameterPrefix(string j) {
			return j;
		}

		/// <summary>
		/// Copies a binary column in 4096-byte chunks until GetBytes returns 0. A 10000-byte value
		/// is read as 4096, 4096 and 1808 bytes, and then a zero-length read ends the loop. DBNull
		/// gives null, not an empty array.
		/// </summary>
		protected internal byte[] ReadBytes(System.Data.IDataReader j, int aa) {
			if (j.IsDBNull(aa)) {
				return null;
			}

			MemoryStream ab = new MemoryStream();
			byte[] ad = new byte[4096];
			long ae = 0L;
			long af = j.GetBytes(aa, ae, ad, 0, 4096);
			while (af > 0L) {
				ab.Write(ad, 0, (int)af);
				ae += af;
				af = j.GetBytes(aa, ae, ad, 0, 4096);
			}
			return ab.ToArray();
		}

		/// <summary>
		/// The attribute marks this method as the handler that CreateDataAdapter finds by
		/// reflection and binds to the adapter's RowUpdated event.
		/// </summary>
		[RowUpdatedHandler]
		protected internal void OnRowUpdated(object j, RowUpdatedEventArgs aa) {
			// Counts are summed across all adapter updates since the last CreateDataAdapter, which
			// resets them to zero. The error text is cleared at the start of each batch.
			affectedRowCount += aa.RecordsAffected;
			// Each failing row appends its error and the running count. Text added for earlier
			// rows remains until ExecuteBatch resets the builder.
			if (aa.Errors != null) {
				if (errorText == null) {
					errorText = new SqlTextBuilder();
				}
				errorText.Uj(StringUtil.GI("Updating Row is failed. ERROR: {0}, AffectedCount: {1}", aa.Errors.Message, affectedRowCount.ToString()));
			}
		}

		protected internal string ResolveQueryText(EvdeFen.Sql.SQLQuery j) {
			// Produces the final SQL text, joining multiple statements with ';'. A parser that
			// already has a statement is used as is; otherwise SqlParser.ParseAll splits the
			// original text. For command type 4, each text is reduced to the table that
			// ReservedNames.S returns and rebuilt through BuildTableName, with the name also
			// passed as the alias. Statements that parsed are rebuilt by ResolveStatementText;
			// failed or statement-less ones pass through as written.
			SqlTextBuilder aa = new SqlTextBuilder();
			EvdeFen.Sql.SqlParser ab = j.GetQuery();
			EvdeFen.Sql.SqlParser[] ad;
			if (ab.GetStatement() != null) {
				ad = new EvdeFen.Sql.SqlParser[] { ab };
			} else {
				ad = EvdeFen.Sql.SqlParser.ParseAll(ab.GetOriginal());
			}

			LogMessage("Invoking resolveSQLText. SQL: " + ab.GetOriginal(), InfoLogLevel);
			for (int ae = 0; ae < ad.Length; ae++) {
				string af = null;
				if (j.GetCommandType() == 4) {
					af = ad[ae].GetOriginal();
					EvdeFen.Sql.SqlTable ai = ReservedNames.S(new EvdeFen.Sql.SqlTokenizer(af));
					af = BuildTableName(new EvdeFen.Sql.SqlTable(ai.GetCatalog(), ai.GetSchema(), ai.GetName(), ai.GetName()));
				} else if (ad[ae].GetFailedParseException() == null) {
					if (ad[ae].GetStatement() != null) {
						af = ResolveStatementText(ad[ae].GetStatement());
					} else {
						af = ad[ae].GetOriginal();
					}
				} else {
					af = ad[ae].GetOriginal();
				}

				if (ae != 0) {
					aa.Uj(";");
				}
				aa.Uj(af);
			}

			LogMessage("Success build query string. SQL:" + aa.ToString(), InfoLogLevel);
			return aa.ToString();
		}

		protected internal string NormalizeIdentifier(string j) {
			// Applies the stored identifier case, checking the upper-case option first. The value
			// is trimmed only when one of those options is on, and text for which StringUtil.QL
			// holds is returned unchanged.
			if (!StringUtil.QL(j)) {
				if (rebuildOptions.GetStoresUpperCaseIdentifiers()) {
					j = j.Trim().ToUpper();
				} else if (rebuildOptions.GetStoresLowercaseIdentifiers()) {
					j = j.Trim().ToLower();
				}
			}
			return j;
		}

		protected internal string GetConnectionProperty(string j) {
			// Null without a data connection; the flags in EnsureConnection and many option checks
			// read their properties through here.
			if (dataConnection != null) {
				return dataConnection.GetConnectionProperty(j);
			}
			return null;
		}

		protected internal EvdeFen.Sql.CatalogInfo[] ReadCatalogs(ResultReader j) {
			// Collects distinct catalog names, skipping those for which StringUtil.QL holds. It
			// calls n() on the reader in finally and ignores any error there.
			ItemList<string> aa = new ItemList<string>();
			if (j != null) {
				try {
					while (j.q()) {
						string ab = GetCatalogName(j);
						if (!StringUtil.QL(ab) && !aa.Contains(ab)) {
							LogMessage(StringUtil.GI("CatalogInfo Catalog:{0}", ab), InfoLogLevel);
							aa.Add(ab);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getCatalogs. CatalogCount:" + aa.GetCount(), InfoLogLevel);
			return EvdeFen.Sql.CatalogInfo.Build(aa.ToTypedArray(typeof(string)));
		}

		protected internal EvdeFen.Sql.SchemaInfo[] ReadSchemas(ResultReader j, string aa) {
			// Keeps the first SchemaInfo for each catalog and schema pair, compared by
			// StringUtil.yr, and drops rows for which CreateSchemaInfo returns null.
			ItemList<EvdeFen.Sql.SchemaInfo> ab = new ItemList<EvdeFen.Sql.SchemaInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						EvdeFen.Sql.SchemaInfo ad = this.CreateSchemaInfo(j, aa);
						if (ad == null) {
							continue;
						}

						bool ae = false;
						for (int af = 0; af < ab.GetCount(); af++) {
							EvdeFen.Sql.SchemaInfo ai = ab.ItemAt(af);
							if (StringUtil.yr(ad.GetCatalogName(), ai.GetCatalogName()) && StringUtil.yr(ad.GetSchemaName(), ai.GetSchemaName())) {
								LogMessage(StringUtil.GI("SchemaInfo Catalog:{0}, Schema:{1}", ad.GetCatalogName(), ad.GetSchemaName()), InfoLogLevel);
								ae = true;
							}
						}

						if (!ae) {
							ab.Add(ad);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getSchemas. SchemaCount:" + ab.GetCount(), InfoLogLevel);
			return ab.ToTypedArray(typeof(EvdeFen.Sql.SchemaInfo));
		}

		protected internal EvdeFen.Sql.TableInfo[] ReadTables(ResultReader j, string aa, string ab, bool ad) {
			// Passes the row's own catalog and schema to CreateTableInfo and keeps the non-null
			// results.
			LogMessage(StringUtil.GI("Invoking getTables({0}, {1}, {2})", aa, ab, ad.ToString()), InfoLogLevel);
			ItemList<EvdeFen.Sql.TableInfo> ae = new ItemList<EvdeFen.Sql.TableInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						string af = GetCatalogName(j);
						string ai = GetSchemaName(j);
						EvdeFen.Sql.TableInfo aj = CreateTableInfo(j, af, ai, ad);
						if (aj != null) {
							LogMessage(StringUtil.GI("TableInfo Catalog:{0}, Schema:{1}, Name:{2}", aj.GetCatalogName(), aj.GetSchemaName(), aj.GetTableName()), InfoLogLevel);
							ae.Add(aj);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getTables. tableCount:" + ae.GetCount(), InfoLogLevel);
			return ae.ToTypedArray(typeof(EvdeFen.Sql.TableInfo));
		}

		protected internal EvdeFen.Sql.ColumnInfo[] ReadColumns(ResultReader j, ItemList<string> aa, string ab, string ad, string ae) {
			// The caller's table name ae, not the row's, is passed as CreateColumnInfo's fallback
			// table name, along with the key list aa.
			ItemList<EvdeFen.Sql.ColumnInfo> af = new ItemList<EvdeFen.Sql.ColumnInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						string ai = GetCatalogName(j);
						string aj = GetSchemaName(j);
						EvdeFen.Sql.ColumnInfo ak = CreateColumnInfo(j, aa, ai, aj, ae);
						if (ak != null) {
							LogColumnInfo(ak);
							af.Add(ak);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getColumns. columnCount:" + af.GetCount(), InfoLogLevel);
			return af.ToTypedArray(typeof(EvdeFen.Sql.ColumnInfo));
		}

		private void LogColumnInfo(EvdeFen.Sql.ColumnInfo j) {
			LogMessage(StringUtil.GI("ColumnInfo Catalog:{0}, Schema:{1}, Name:{2}, TypeName:{3}, TypeCode:{4}, Size:{5}, Precision:{6}, Scale:{7}, IsKey:{8}",
			 j.GetCatalogName(), j.GetSchemaName(), j.GetColumnName(), j.GetDataTypeName(),
			 j.GetDataType() + "", j.GetColumnSize() + "", j.GetPrecision() + "", j.GetScale() + "", j.GetIsKey() + ""), InfoLogLevel);
		}

		protected internal EvdeFen.Sql.SpInfo[] ReadProcedures(ResultReader j, string aa, string ab, string ad) {
			// Each row's catalog comes from GetSpecificCatalog and overwrites aa. A row is kept
			// when StringUtil.QL holds for the name filter ad, or when StringUtil.yr matches ad to
			// the procedure name.
			ItemList<EvdeFen.Sql.SpInfo> ae = new ItemList<EvdeFen.Sql.SpInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						aa = GetSpecificCatalog(j);
						EvdeFen.Sql.SpInfo af = this.CreateSpInfo(j, aa, ab);
						if (af != null && (StringUtil.QL(ad) || StringUtil.yr(af.GetProcedureName(), ad))) {
							LogMessage(StringUtil.GI("SpInfo Catalog:{0}, Schema:{1}, Name:{2}", af.GetCatalogName(), af.GetSchemaName(), af.GetProcedureName()), InfoLogLevel);
							ae.Add(af);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getProcedures. Count:" + ae.GetCount(), InfoLogLevel);
			return ae.ToTypedArray(typeof(EvdeFen.Sql.SpInfo));
		}

		protected internal EvdeFen.Sql.SpParameterInfo[] ReadProcedureParameters(ResultReader j, string aa, string ab, string ad) {
			// Like ReadProcedures, this takes the catalog per row, but it applies no name filter;
			// GetSchema already restricted the rows by procedure name.
			ItemList<EvdeFen.Sql.SpParameterInfo> ae = new ItemList<EvdeFen.Sql.SpParameterInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						aa = GetSpecificCatalog(j);
						EvdeFen.Sql.SpParameterInfo af = this.CreateSpParameterInfo(j, aa, ab, ad);
						if (af != null) {
							LogMessage(StringUtil.GI("SpParameterInfo SpName:{0}, Name:{1}, TypeName:{2}, TypeCode:{3}", af.GetProcedureName(), af.GetParameterName(), af.GetDataTypeName(), af.GetDataType() + ""), InfoLogLevel);
							ae.Add(af);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getProcedureParameters. Count:" + ae.GetCount(), InfoLogLevel);
			return ae.ToTypedArray(typeof(EvdeFen.Sql.SpParameterInfo));
		}

		protected internal EvdeFen.Sql.PrimaryKeyInfo[] ReadPrimaryKeys(ResultReader j, string aa, string ab) {
			// Row-by-row wrapper around CreatePrimaryKeyInfo that calls n() in finally like the
			// other readers; ReadForeignKeys below does the same with CreateForeignKeyInfo.
			ItemList<EvdeFen.Sql.PrimaryKeyInfo> ad = new ItemList<EvdeFen.Sql.PrimaryKeyInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						EvdeFen.Sql.PrimaryKeyInfo ae = this.CreatePrimaryKeyInfo(j, aa, ab);
						if (ae != null) {
							LogMessage(StringUtil.GI("PrimaryKeyInfo Catalog:{0}, Schema:{1}, TableName:{2}, ColumnName: {3}, PKName: {4}, KeySeq: {5}. ",
							 ae.GetCatalogName(), ae.GetSchemaName(), ae.GetTableName(), ae.GetColumnName(), ae.GetKeyName(), ae.GetKeySeq() + ""), InfoLogLevel);
							ad.Add(ae);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getPrimaryKeysFromResultSet. Count:" + ad.GetCount(), InfoLogLevel);
			return ad.ToTypedArray(typeof(EvdeFen.Sql.PrimaryKeyInfo));
		}

		protected internal EvdeFen.Sql.ForeignKeyInfo[] ReadForeignKeys(ResultReader j, string aa, string ab) {
			ItemList<EvdeFen.Sql.ForeignKeyInfo> ad = new ItemList<EvdeFen.Sql.ForeignKeyInfo>();
			if (j != null) {
				try {
					while (j.q()) {
						EvdeFen.Sql.ForeignKeyInfo ae = CreateForeignKeyInfo(j, aa, ab);
						if (ae != null) {
							LogMessage(StringUtil.GI("ForeignKeyInfo KeySeq: {0}, PKCatalog: {1}, PKSchema: {2}, PKTable: {3}, PKColumn: {4}, FKCatalog: {5}, FKSchema: {6}, FKTable: {7}, FKColumn: {8}, PKName: {9}, FKName: {10}",
							 ae.GetKeySeq() + "", ae.GetPkCatalogName(), ae.GetPkSchemaName(), ae.GetPkTableName(), ae.GetPkColumnName(),
							 ae.GetFkCatalogName(), ae.GetFkSchemaName(), ae.GetPkTableName(), ae.GetFkColumnName(), ae.GetPkName(), ae.GetFkName()), InfoLogLevel);
							ad.Add(ae);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getPrimaryKeysFromResultSet. Count:" + ad.GetCount(), InfoLogLevel);
			return ad.ToTypedArray(typeof(EvdeFen.Sql.ForeignKeyInfo));
		}

		protected internal EvdeFen.Sql.IndexInfo[] ReadIndexes(ResultReader j, string aa, string ab) {
			// Every index row becomes an IndexInfo with the same fixed flag values; only the names
			// vary from row to row.
			ItemList<EvdeFen.Sql.IndexInfo> ad = new ItemList<EvdeFen.Sql.IndexInfo>();
			while (j.q()) {
				EvdeFen.Sql.IndexInfo ae = new EvdeFen.Sql.IndexInfo(j.R("table_catalog"), j.R("table_schema"), j.R("table_name"), j.R("index_name"), j.R("column_name"), true, true, 3, "A", 0, null);
				ad.Add(ae);
			}

			LogMessage("Success getIndexes. Count:" + ad.GetCount(), InfoLogLevel);
			return ad.ToTypedArray(typeof(EvdeFen.Sql.IndexInfo));
		}

		protected internal virtual EvdeFen.Sql.PrimaryKeyInfo CreatePrimaryKeyInfo(ResultReader j, string aa, string ab) {
			// Override for providers whose key rows use other column names; the aa and ab
			// arguments are not read in the base.
			return new EvdeFen.Sql.PrimaryKeyInfo(j.F("KEY_SEQ"), j.R("PK_NAME"), j.R("TABLE_CAT"), j.R("TABLE_SCHEM"), j.R("TABLE_NAME"), j.R("COLUMN_NAME"), null);
		}

		protected internal virtual EvdeFen.Sql.ForeignKeyInfo CreateForeignKeyInfo(ResultReader j, string aa, string ab) {
			return new EvdeFen.Sql.ForeignKeyInfo(j.F("KEY_SEQ"), j.R("PKTABLE_CAT"), j.R("PKTABLE_SCHEM"), j.R("PKTABLE_NAME"), j.R("PKCOLUMN_NAME"),
			 j.R("FKTABLE_CAT"), j.R("FKTABLE_SCHEM"), j.R("FKTABLE_NAME"), j.R("FKCOLUMN_NAME"), j.R("PK_NAME"), j.R("FK_NAME"), j.n("DEFERRABILITY"), null);
		}

		protected internal ItemList<string> ReadPrimaryKeyNames(ResultReader j, string aa, string ab, string ad) {
			// Collects key column names through GetColumnNameFromRow, skipping those for which
			// StringUtil.QL holds. Duplicates are kept.
			ItemList<string> ae = new ItemList<string>();
			if (j != null) {
				try {
					while (j.q()) {
						string af = GetColumnNameFromRow(j, aa, ab, ad);
						if (!StringUtil.QL(af)) {
							LogMessage("PrimaryKey: " + af, InfoLogLevel);
							ae.Add(af);
						}
					}
				}
				finally {
					try {
						j.n();
					}
					catch (Exception) {
					}
				}
			}

			LogMessage("Success getPrimaryKeys. Count:" + ae.GetCount(), InfoLogLevel);
			return ae;
		}

		protected internal int ParseParameterDirection(string j) {
			// Same mapping as MapParameterDirection, but not virtual.
			if (StringUtil.yF("IN", j))
				return 1;

			if (StringUtil.yF("OUT", j))
				return 4;

			if (StringUtil.yF("INOUT", j) || StringUtil.yF("IN/OUT", j))
				return 2;

			return 0;
		}

		protected internal bool IsServerVersionSupported() {
			// Returns false at once when queryProcessor.v gives nothing for its dummy arguments.
			// Otherwise it compares the server version with queryProcessor.Qw() piece by piece. A
			// higher major passes, and an equal major needs a minor at least as high: pieces 12
			// and 4 against 12 and 2 pass, while 11 and 9 against 12 and 0 fail. Any exception,
			// such as a version with a single piece, gives false.
			string j = queryProcessor.v("dummy", "dummy", new ItemList<string>(), new int[0]);
			if (StringUtil.QL(j)) {
				return false;
			}

			try {
				string aa = queryProcessor.Qw();
				if (aa == null) {
					return false;
				}

				string ab = connection.ServerVersion;
				string[] ad = StringUtil.oy(ab, true, ".");
				string[] ae = StringUtil.oy(aa, true, ".");
				int af = StringUtil.TD(ad[0]);
				int ai = StringUtil.TD(ae[0]);
				if (af > ai) {
					return true;
				}
				if (af == ai) {
					return StringUtil.TD(ad[1]) >= StringUtil.TD(ae[1]);
				}
				return false;
			}
			catch (Exception) {
				return false;
			}
		}

		protected internal virtual string BuildTableName(EvdeFen.Sql.SqlTable j) {
			// Builds the table name with the shared rebuild options, so it needs a prior connect.
			EvdeFen.Sql.SqlBuilder aa = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			aa.SetBuildOptions(rebuildOptions);
			return aa.BuildTable(j);
		}

		protected internal string QuoteIdentifier(string j) {
			// IdentifierHelper.I adjusts the name before the shared rebuild options quote it. The
			// merge helpers write every column and key name through here.
			return rebuildOptions.QuoteIdentifierWithDot(IdentifierHelper.I(j, rebuildOptions));
		}

		protected internal virtual IQueryCache CreateVerbosityLogger() {
			// When the Verbosity property is given, it goes to StringUtil.P with ErrorLogLevel as
			// the second argument, and a DataAccessException from that call is ignored. The
			// resulting level goes to the CacheLogger.
			string j = dataConnection.GetConnectionProperty("Verbosity");
			int aa = ErrorLogLevel;
			if (!StringUtil.QL(j)) {
				try {
					aa = StringUtil.P(j, aa);
				}
				catch (DataAccessException) {
				}
			}
			return new CacheLogger(this, dataConnection.GetLogger(), aa);
		}

		protected internal virtual bool IsSystemTable(string j) {
			// Only sys_datatypes counts as a system table; ExecuteQuery answers it from
			// typeMappings.
			return StringUtil.yr(j, "sys_datatypes");
		}

		protected internal virtual EvdeFen.Sql.IResultSet ExecuteMetadataQuery(EvdeFen.Sql.SqlParser j, EvdeFen.Sql.QueryParameterCollection aa, int ab) {
			// Accepts only the shape SELECT * FROM sys_datatypes: a select on one plain table,
			// with no nested query or join and exactly one wildcard column. Every other shape
			// throws the same message, and any other table name throws its own error.
			EvdeFen.Sql.SqlQueryStatement ad = j.GetSelect();
			if (ad == null) {
				throw ExceptionFactory.Vi(GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", j.GetOriginal());
			}

			EvdeFen.Sql.SqlTable ae = ad.GetTable();
			if (ae.IsNestedQueryTable() || ae.GetJoin() != null) {
				throw ExceptionFactory.Vi(GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", j.GetOriginal());
			}

			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> af = ad.GetColumns();
			if (af.Size() != 1) {
				throw ExceptionFactory.Vi(GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", j.GetOriginal());
			}

			EvdeFen.Sql.SqlColumn ai = af.Get(0);
			if (!(ai is EvdeFen.Sql.SqlWildcardColumn)) {
				throw ExceptionFactory.Vi(GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", j.GetOriginal());
			}

			if (StringUtil.yr(ae.GetName(), "sys_datatypes")) {
				return BuildTypeInfoResultSet(typeMappings);
			}

			throw ExceptionFactory.Vi(GetProviderName(), "The '{0}' system table does not support.", ae.GetName());
		}

		protected internal virtual ChangeList CreateTypeMappings() {
			// Twelve type entries, served by sys_datatypes and searched by FindTypeInfosByName.
			// Each entry's U equals the code MapTypeNameToCode returns for its name. Only DECIMAL
			// has Q false and carries D and p values, which BuildTypeParameters uses for clamping.
			ChangeList j = new ChangeList();
			j.Add(new ColumnTypeMap { H = "VARCHAR", U = 16, i = 4000, N = "VARCHAR", e = null, g = "VARCHAR", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "BIT", U = 3, i = 1, N = "BIT", e = null, g = "BIT", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "BINARY", U = 1, i = int.MaxValue, N = "BINARY({0})", e = "length", g = "BINARY", j = false, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "BIGINT", U = 12, i = 19, N = "BIGINT", e = null, g = "BIGINT", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "INTEGER", U = 11, i = 10, N = "INTEGER", e = null, g = "INTEGER", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "SMALLINT", U = 10, i = 5, N = "SMALLINT", e = null, g = "SMALLINT", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "FLOAT", U = 15, i = 24, N = "FLOAT", e = null, g = "FLOAT", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "DOUBLE", U = 8, i = 53, N = "DOUBLE", e = null, g = "DOUBLE", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "DECIMAL", U = 7, i = 38, N = "DECIMAL({0},{1})", e = "precision, scale", g = "DECIMAL", j = true, Q = false, D = "38", p = "0" });
			j.Add(new ColumnTypeMap { H = "DATE", U = 5, i = 3, N = "DATE", e = null, g = "DATE", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "TIME", U = 17, i = 5, N = "TIME", e = null, g = "TIME", j = true, Q = true, D = null, p = null });
			j.Add(new ColumnTypeMap { H = "TIMESTAMP", U = 6, i = 8, N = "TIMESTAMP", e = null, g = "TIMESTAMP", j = true, Q = true, D = null, p = null });
			return j;
		}

		protected internal virtual void AddParameterToCommand(DbCommand j, int aa, string ab, int ad, object ae, int af) {
			// Creates and appends a DbParameter. Direction codes 0 and 2 carry a value, and null
			// becomes DBNull.Value. Codes 1, 2 and 3 set a direction: a parameter named
			// RETURN_VALUE with code 2 or 3 becomes ReturnValue, otherwise code 2 becomes
			// InputOutput and codes 1 and 3 become Output. Code 0 keeps the default Input
			// direction.
			DbParameter ai = j.CreateParameter();
			ai.ParameterName = ApplyParameterPrefix(ab);
			ai.DbType = (DbType)ad;
			j.Parameters.Add(ai);
			if (af == 0 || af == 2) {
				ai.Value = ae == null ? (object)DBNull.Value : ae;
			}

			if (af == 1 || af == 2 || af == 3) {
				if ("RETURN_VALUE".Equals(ab) && (af == 3 || af == 2)) {
					ai.Direction = ParameterDirection.ReturnValue;
				} else {
					ai.Direction = af == 2 ? ParameterDirection.InputOutput : ParameterDirection.Output;
				}
			}
		}

		/// <summary>
		/// Hook called right after the provider creates the connection and before it is opened.
		/// </summary>
		protected internal virtual void OnConnectionCreated(DbConnection j) {
		}

		protected internal virtual DbDataAdapter CreateDataAdapter() {
			// Creates an adapter from the provider factory registered under queryProcessor.D(). It
			// binds OnRowUpdated to the adapter's RowUpdated event by finding the non-public
			// method that carries RowUpdatedHandlerAttribute. A binding failure is only logged and
			// the adapter is still returned. affectedRowCount is reset for the new adapter, and
			// null comes back before the first connect.
			if (queryProcessor == null) {
				return null;
			}

			string j = queryProcessor.D();
			DbProviderFactory aa = DbProviderFactories.GetFactory(j);
			if (aa == null) {
				LogMessage(StringUtil.GI("Getting the DbProviderFactory is failed. Driver:{0}", j), ErrorLogLevel);
				throw CreateDataAccessException(StringUtil.GI("Getting the DbProviderFactory is failed. Driver:{0}", j));
			}

			DbDataAdapter ab = aa.CreateDataAdapter();
			try {
				MethodInfo ad = null;
				MethodInfo[] ae = typeof(RealDbDataAccess).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
				foreach (MethodInfo af in ae) {
					object[] ai = af.GetCustomAttributes(typeof(RowUpdatedHandlerAttribute), true);
					if (ai != null && ai.Length > 0) {
						ad = af;
					}
				}

				if (ad != null) {
					rowUpdatedBinding = this.AddEventHandler(ab, "RowUpdated", this, ad);
				}
			}
			catch (Exception aj) {
				LogFormatted(InfoLogLevel, "Adding Event has failed. ERROR: {0}", new string[] { aj.Message });
			}

			affectedRowCount = 0;
			return ab;
		}

		protected internal virtual void DisposeDataAdapter(DbDataAdapter j) {
			// Detaches the handler recorded in rowUpdatedBinding, logging any failure, then
			// disposes the adapter.
			try {
				RemoveEventHandler(j, rowUpdatedBinding);
			}
			catch (Exception aa) {
				LogFormatted(InfoLogLevel, "Removing Event has failed. ERROR: {0}", new string[] { aa.Message });
			}
			j.Dispose();
		}

		protected internal ChangeList FindTypeInfosByName(string j) {
			// Collects entries whose y names match the given name by StringUtil.yr. If none match,
			// it falls back to every entry whose code equals MapTypeNameToCode of the name, so an
			// unknown name lands on code 16, the VARCHAR entry.
			ChangeList aa = new ChangeList();
			for (int ab = 0; ab < typeMappings.n(); ab++) {
				ColumnTypeMap ad = (ColumnTypeMap)typeMappings.q(ab);
				if (ad.y != null) {
					foreach (string ae in ad.y) {
						if (StringUtil.yr(ae, j)) {
							aa.Add(ad);
							break;
						}
					}
				}
			}

			if (aa.n() == 0) {
				int af = MapTypeNameToCode(j);
				for (int ab = 0; ab < typeMappings.n(); ab++) {
					ColumnTypeMap ad = (ColumnTypeMap)typeMappings.q(ab);
					if (ad.U == af) {
						aa.Add(ad);
					}
				}
			}

			return aa;
		}

		protected internal object ConvertParameterValue(EvdeFen.Sql.QueryParameter j, int aa) {
			// Converts a parameter's original value to the form expected for type code aa; a null
			// parameter or value gives null. Numeric codes keep values already of the expected CLR
			// type and otherwise take the parameter's string form, giving null when StringUtil.QL
			// holds for it. Code 12 uses long.Parse, which throws on text it cannot read. Codes 1
			// and 13 require a byte array, code 16 always takes the string form, and an unlisted
			// code throws.
			if (j == null || j.GetOriginalValue() == null) {
				return null;
			}

			object ab = j.GetOriginalValue();
			int ad = 0;
			if (StringUtil.yc(this.GetConnectionProperty("replaceinvaliddateswithnull"), false)) {
				ad = DefaultDateReplaceMode;
			}
			ab = ConvertTimeValue(ab, aa, ad);

			string ae;
			switch (aa) {
				case 1:
					if (!(ab is byte[])) {
						throw CreateDataAccessException("The value of parameter '" + j.GetName() + "' is not a valid binaray data.");
					}
					break;
				case 13:
					if (!(ab is byte[])) {
						throw CreateDataAccessException("The value of parameter '" + j.GetName() + "' is not a valid blob data.");
					}
					break;
				case 3:
					if (!(ab is bool)) {
						ab = StringUtil.yc(j.GetValueAsString(), false);
					}
					break;
				case 5:
					break;
				// Code 6 accepts ticks as a long and returns a DateTime at once.
				case 6:
					if (ab is long) {
						return new DateTime((long)ab);
					}
					break;
				case 7:
				case 8:
					if (!(ab is double)) {
						ae = j.GetValueAsString();
						ab = StringUtil.QL(ae) ? null : (object)StringUtil.I(ae, 0d);
					}
					break;
				case 15:
					if (!(ab is float)) {
						ae = j.GetValueAsString();
						ab = StringUtil.QL(ae) ? null : (object)StringUtil.n(ae, 0f);
					}
					break;
				case 2:
				case 10:
					if (!(ab is short)) {
						ae = j.GetValueAsString();
						ab = StringUtil.QL(ae) ? null : (object)StringUtil.O(ae, 0);
					}
					break;
				case 11:
					// A bool given for an integer code becomes 1 or 0.
					if (ab is bool) {
						ab = (bool)ab ? 1 : 0;
					} else if (!(ab is int)) {
						ae = j.GetValueAsString();
						ab = StringUtil.QL(ae) ? null : (object)StringUtil.P(ae, 0);
					}
					break;
				case 12:
					if (!(ab is int || ab is long)) {
						ae = j.GetValueAsString();
						ab = StringUtil.QL(ae) ? null : (object)long.Parse(ae);
					}
					break;
				case 17:
					break;
				case 16:
					ab = j.GetValueAsString();
					break;
				case 9:
					break;
				default:
					throw CreateDataAccessException("Does not support data type: " + j.GetDataType() + ".");
			}

			return ab;
		}

		protected internal EvdeFen.Sql.IResultSet GetLastIdentityResultSet(EvdeFen.Sql.SqlTable j) {
			// Returns an empty result set when no table was recorded. Otherwise it takes the first
			// auto-increment column, asks GetIdentityValueSql for a query and runs it through
			// ExecuteQuery. A table with no such column, or a null query from the base hook, gives
			// null; any error is logged at level 4 and also gives null.
			if (j == null) {
				return new EvdeFen.Cache.EmptyResultSet(new EvdeFen.Sql.ColumnInfo[0]);
			}

			try {
				EvdeFen.Sql.ColumnInfo[] aa = GetColumns(j.GetCatalog(), j.GetSchema(), j.GetName());
				string ab = null;
				for (int ad = 0; aa != null && ad < aa.Length; ad++) {
					if (aa[ad].GetIsAutoIncrement()) {
						ab = aa[ad].GetColumnName();
						break;
					}
				}

				if (!StringUtil.QL(ab)) {
					string ae = GetIdentityValueSql(ab, j.GetCatalog(), j.GetSchema(), j.GetName());
					LogMessage("getIdentityValueSql: " + ae, InfoLogLevel);
					if (!StringUtil.QL(ae)) {
						EvdeFen.Sql.IDataStatement af = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(ae), 1));
						return ExecuteQuery(af, null, 0);
					}
				}
			}
			catch (Exception ai) {
				WriteLog(4, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ]  [Execute GetLastResultSet] ",
				 "Getting \"{0}\" LastResultSet failed. Error:{1}", new string[] { j.GetFullName(), StringUtil.LD(ai) });
			}

			return null;
		}

		protected internal void ExecuteNonQueryStatement(EvdeFen.Sql.SQLQuery j, EvdeFen.Sql.QueryParameterCollection aa, int ab) {
			// Runs a statement for its effect and closes both the result and the statement, even
			// on failure. DropTable, CreateTempTableAs and the delete merges rely on this.
			EvdeFen.Sql.IDataStatement ad = null;
			EvdeFen.Sql.IResultSet ae = null;
			try {
				ad = CreateStatement(j);
				ae = ExecuteQuery(ad, aa, ab);
			}
			finally {
				if (ae != null) {
					ae.Close();
				}
				if (ad != null) {
					ad.Close();
				}
			}
		}

		protected internal virtual ObjectDictionary CreateConnectionProperties(string j) {
			// EnsureConnection calls this once per instance to turn the connection string into
			// properties through ColumnLister.X.
			return ColumnLister.X(j);
		}

		private EvdeFen.Sql.QueryParameterCollection ResolveProcedureParameters(string j, EvdeFen.Sql.QueryParameterCollection aa) {
			// Rebuilds the parameter list in the procedure's metadata order. When StringUtil.QL
			// holds for every incoming name, values are matched by position, shifted by one when
			// the first metadata entry is a RETURN_VALUE of type 5; otherwise they are matched by
			// name through FindParameter. Only entries of type 1 or 2 take a value. For metadata
			// RETURN_VALUE, x of type 1 and y of type 2 with unnamed inputs 10 and 20, x gets 10
			// and y gets 20.
			EvdeFen.Sql.SqlTable ab = ReservedNames.S(new EvdeFen.Sql.SqlTokenizer(j));
			EvdeFen.Sql.SpParameterInfo[] ad = GetProcedureParameters(ab.GetCatalog(), ab.GetSchema(), ab.GetName());
			bool ae = true;
			if (aa != null) {
				foreach (EvdeFen.Sql.QueryParameter af in aa) {
					if (!StringUtil.QL(af.GetName())) {
						ae = false;
						break;
					}
				}
			}

			bool ai = false;
			if (ad.Length > 0) {
				ai = StringUtil.yr(ad[0].GetParameterName(), "RETURN_VALUE") && ad[0].GetParamType() == 5;
			}

			EvdeFen.Sql.QueryParameterCollection aj = new EvdeFen.Sql.QueryParameterCollection();
			for (int ak = 0; ak < ad.Length; ak++) {
				EvdeFen.Sql.SpParameterInfo al = ad[ak];
				object am = null;
				if (al.GetParamType() == 2 || al.GetParamType() == 1) {
					EvdeFen.Sql.QueryParameter ao;
					if (ae) {
						int aq = ak;
						if (ai) {
							aq = ak - 1;
						}
						ao = aa != null && aq >= 0 && aq < aa.Size() ? aa.Get(aq) : null;
					} else {
						ao = FindParameter(aa, al.GetParameterName());
					}
					am = ao == null ? null : ao.GetOriginalValue();
				}

				EvdeFen.Sql.QueryParameter ar = new EvdeFen.Sql.QueryParameter(al.GetParameterName(), am);
				ar.SetDirection(ToQueryParameterDirection(al.GetParamType()));
				ar.SetDataType(al.GetDataType());
				aj.Add(ar);
			}

			// When the metadata has no leading return value, a caller's RETURN_VALUE with
			// direction 3 or 1 is appended at the end so it is still bound.
			if (!ai) {
				EvdeFen.Sql.QueryParameter @as = FindParameter(aa, "RETURN_VALUE");
				if (@as != null && (@as.GetDirection() == 3 || @as.GetDirection() == 1)) {
					aj.Add(@as);
				}
			}

			return aj;
		}

		private EvdeFen.Sql.QueryParameter FindParameter(EvdeFen.Sql.QueryParameterCollection j, string aa) {
			// Compares each name by StringUtil.yr; a name starting with @ gets a second comparison
			// after StringUtil.GT with '@'. A null collection gives null.
			if (j == null) {
				return null;
			}

			for (int ab = 0; ab < j.Size(); ab++) {
				EvdeFen.Sql.QueryParameter ad = j.Get(ab);
				string ae = ad.GetName();
				if (StringUtil.yr(ae, aa)) {
					return ad;
				}

				if (!StringUtil.QL(ae) && ae.StartsWith("@")) {
					ae = StringUtil.GT(ae, '@');
					if (StringUtil.yr(ae, aa)) {
						return ad;
					}
				}
			}

			return null;
		}

		private EvdeFen.Sql.IBatchOperationMgr GetBatchManager() {
			// A chained instance shares its parent's manager; otherwise one is created on first
			// use with the data connection's logger.
			var j = GetParentAccess();
			if (j != null) {
				return j.GetBatchManager();
			}

			if (batchManager == null) {
				batchManager = new BatchOperationManager(this, dataConnection.GetLogger());
			}

			return batchManager;
		}

		protected internal DataAccessException CreateDataAccessException(string j) {
			return new DataAccessException(GetProviderName() + "DataAccess", j);
		}

		protected internal void LogDriverInfo() {
			// Logs the product name and version from the first row of the DataSourceInformation
			// collection once a connection opens. A failure there is logged, never thrown.
			if (dataConnection == null || dataConnection.GetLogger() == null) {
				return;
			}

			try {
				DataTable j = connection.GetSchema("DataSourceInformation");
				WriteLog(InfoLogLevel, "", "RealDB Connected. Driver Name: '{0}', Driver Version: '{1}'",
				 new string[] { string.Concat(j.Rows[0]["DataSourceProductName"]), string.Concat(j.Rows[0]["DataSourceProductVersion"]) });
			}
			catch (Exception aa) {
				WriteLog(InfoLogLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "Failed to retrieve the driver's DataSourceInformation: " + StringUtil.LD(aa), null);
			}
		}

		private EvdeFen.Sql.IResultSet BuildTypeInfoResultSet(ChangeList j) {
			// Each row holds an entry's ten fields in the order H, U, i, N, e, g, j, Q, D, p, the
			// same order CreateTypeMappings writes them.
			ChangeList aa = new ChangeList();
			for (int ab = 0; ab < j.n(); ab++) {
				ColumnTypeMap ad = (ColumnTypeMap)j.q(ab);
				ChangeList ae = new ChangeList();
				ae.Add(ad.H);
				ae.Add(ad.U);
				ae.Add(ad.i);
				ae.Add(ad.N);
				ae.Add(ad.e);
				ae.Add(ad.g);
				ae.Add(ad.j);
				ae.Add(ad.Q);
				ae.Add(ad.D);
				ae.Add(ad.p);
				aa.Add(ae);
			}

			return ResultSetFactory.O(ResultSetFactory.N, aa);
		}

		protected internal EvdeFen.Sql.ColumnInfo ReadColumnInfo(ResultReader j, string aa, string ab, string ad, ItemList<string> ae) {
			// Builds a ColumnInfo from a sys_tablecolumns row. Names fall back to the caller's
			// values, DataType to -99 and Length to 2000. A column is a key when the row's IsKey
			// says so or its name is in ae.
			string af = j.R("CatalogName", aa);
			string ai = j.R("SchemaName", ab);
			string aj = j.R("TableName", ad);
			string ak = j.R("ColumnName");
			int al = j.n("DataType", -99);
			int am = j.n("Length", 2000);
			string ao = this.GetTrueLiteral(j.n("DataType", -99), "");

			ItemList<string> aq = new ItemList<string>();
			aq.Add("SystemDataType");
			aq.Add(j.R("DataTypeName"));
			aq.Add("isSearchable");
			aq.Add(ao);

			return new EvdeFen.Sql.ColumnInfo(j.n("Ordinal"), af, ai, aj, ak, al, 0, am,
			 j.n("NumericPrecision"), j.n("NumericScale"), j.q("IsGeneratedColumn"), true, j.q("IsHidden"),
			 StringUtil.yc(j.R("IsNullable"), true), j.q("IsReadOnly"),
			 j.q("IsKey") || ae != null && ae.Contains(ak), j.q("IsAutoIncrement"),
			 j.R("Description"), null, aq);
		}

		protected internal EvdeFen.Sql.ColumnInfo[] ReadEvdeFenColumnInfos(string j, string aa, string ab) {
			// Queries sys_tablecolumns with a WHERE clause built only from the given non-null
			// names, each bound as a parameter. With catalog null, schema s and table t, the
			// filter is WHERE SchemaName = @schema AND TableName = @table, with two parameters.
			// The SELECT head then goes to ae.KB at position 0. Any failure, the query included,
			// is rethrown as a DataAccessException.
			ItemList<EvdeFen.Sql.ColumnInfo> ad = new ItemList<EvdeFen.Sql.ColumnInfo>();
			try {
				SqlTextBuilder ae = new SqlTextBuilder();
				EvdeFen.Sql.QueryParameterCollection af = new EvdeFen.Sql.QueryParameterCollection();
				if (j != null) {
					if (ae.L() == 0) {
						ae.Uj(" WHERE ");
					}
					ae.Uj(" CatalogName = @catalog");
					af.Add(new EvdeFen.Sql.QueryParameter("catalog", (object)j));
				}
				if (aa != null) {
					ae.Uj(ae.L() == 0 ? " WHERE " : " AND ");
					ae.Uj(" SchemaName = @schema");
					af.Add(new EvdeFen.Sql.QueryParameter("schema", (object)aa));
				}
				if (ab != null) {
					ae.Uj(ae.L() == 0 ? " WHERE " : " AND ");
					ae.Uj(" TableName = @table");
					af.Add(new EvdeFen.Sql.QueryParameter("table", (object)ab));
				}
				ae.KB(0, "SELECT * FROM sys_tablecolumns");

				ResultReader ai = null;
				try {
					ai = RunSimpleQuery(ae.ToString(), af);
					ItemList<string> aj = null;
					// Primary keys are looked up only when bit 1 of the log level, the
					// CreateCapabilityFlag value, is set and a table name is given.
					if ((this.GetLogLevel() & CreateCapabilityFlag) > 0 && !StringUtil.QL(ab)) {
						aj = this.GetPrimaryKeyColumnNames(j, aa, ab);
					}

					while (ai.q()) {
						EvdeFen.Sql.ColumnInfo ak = this.ReadColumnInfo(ai, j, aa, ab, aj);
						if (ak != null) {
							LogColumnInfo(ak);
							ad.Add(ak);
						}
					}
				}
				finally {
					if (ai != null) {
						ai.n();
					}
				}
			}
			catch (Exception al) {
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.y(al));
			}

			LogMessage("Success getEvdeFenColumnInfos. Count:" + ad.GetCount(), InfoLogLevel);
			return ad.ToTypedArray(typeof(EvdeFen.Sql.ColumnInfo));
		}

		protected internal EvdeFen.Sql.PrimaryKeyInfo[] ReadEvdeFenPrimaryKeys(string j, string aa, string ab) {
			// Same filter building as ReadEvdeFenColumnInfos, reading sys_primarykeys rows
			// straight into PrimaryKeyInfo values.
			ItemList<EvdeFen.Sql.PrimaryKeyInfo> ad = new ItemList<EvdeFen.Sql.PrimaryKeyInfo>();
			try {
				SqlTextBuilder ae = new SqlTextBuilder();
				EvdeFen.Sql.QueryParameterCollection af = new EvdeFen.Sql.QueryParameterCollection();
				if (j != null) {
					if (ae.L() == 0) {
						ae.Uj(" WHERE ");
					}
					ae.Uj(" CatalogName = @catalog");
					af.Add(new EvdeFen.Sql.QueryParameter("catalog", (object)j));
				}
				if (aa != null) {
					ae.Uj(ae.L() == 0 ? " WHERE " : " AND ");
					ae.Uj(" SchemaName = @schema");
					af.Add(new EvdeFen.Sql.QueryParameter("schema", (object)aa));
				}
				if (ab != null) {
					ae.Uj(ae.L() == 0 ? " WHERE " : " AND ");
					ae.Uj(" TableName = @table");
					af.Add(new EvdeFen.Sql.QueryParameter("table", (object)ab));
				}
				ae.KB(0, "SELECT CatalogName, SchemaName, TableName, ColumnName, KeySeq, KeyName FROM sys_primarykeys");

				ResultReader ai = null;
				try {
					ai = RunSimpleQuery(ae.ToString(), af);
					while (ai.q()) {
						EvdeFen.Sql.PrimaryKeyInfo aj = new EvdeFen.Sql.PrimaryKeyInfo(ai.F("KeySeq"), ai.R("KeyName"), ai.R("CatalogName"), ai.R("SchemaName"), ai.R("TableName"), ai.R("ColumnName"), null);
						ad.Add(aj);
					}
				}
				finally {
					if (ai != null) {
						ai.n();
					}
				}
			}
			catch (Exception ak) {
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.y(ak));
			}

			LogMessage("Success getEvdeFenPrimaryKeyInfos. Count:" + ad.GetCount(), InfoLogLevel);
			return ad.ToTypedArray(typeof(EvdeFen.Sql.PrimaryKeyInfo));
		}

		protected internal EvdeFen.Sql.ForeignKeyInfo[] ReadEvdeFenForeignKeys(string j, string aa, string ab, int ad) {
			// With ad equal to 1, the filter matches the table's own catalog, schema and name plus
			// the FOREIGNKEY_TYPE_IMPORT type; any other value matches the Referenced columns plus
			// FOREIGNKEY_TYPE_EXPORT. The ForeignKeyType condition is added in both branches, so
			// the WHERE is never empty.
			ItemList<EvdeFen.Sql.ForeignKeyInfo> ae = new ItemList<EvdeFen.Sql.ForeignKeyInfo>();
			try {
				SqlTextBuilder af = new SqlTextBuilder();
				EvdeFen.Sql.QueryParameterCollection ai = new EvdeFen.Sql.QueryParameterCollection();
				if (ad == 1) {
					if (j != null) {
						if (af.L() == 0) {
							af.Uj(" WHERE ");
						}
						af.Uj(" CatalogName = @catalog");
						ai.Add(new EvdeFen.Sql.QueryParameter("catalog", (object)j));
					}
					if (aa != null) {
						af.Uj(af.L() == 0 ? " WHERE " : " AND ");
						af.Uj(" SchemaName = @schema");
						ai.Add(new EvdeFen.Sql.QueryParameter("schema", (object)aa));
					}
					if (ab != null) {
						af.Uj(af.L() == 0 ? " WHERE " : " AND ");
						af.Uj(" TableName = @table");
						ai.Add(new EvdeFen.Sql.QueryParameter("table", (object)ab));
					}
					af.Uj(af.L() == 0 ? " WHERE " : " AND ");
					af.Uj(" ForeignKeyType = '").Uj("FOREIGNKEY_TYPE_IMPORT").Uj("'");
				} else {
					if (j != null) {
						if (af.L() == 0) {
							af.Uj(" WHERE ");
						}
						af.Uj(" ReferencedCatalogName = @catalog");
						ai.Add(new EvdeFen.Sql.QueryParameter("catalog", (object)j));
					}
					if (aa != null) {
						af.Uj(af.L() == 0 ? " WHERE " : " AND ");
						af.Uj(" ReferencedSchemaName = @schema");
						ai.Add(new EvdeFen.Sql.QueryParameter("schema", (object)aa));
					}
					if (ab != null) {
						af.Uj(af.L() == 0 ? " WHERE " : " AND ");
						af.Uj(" ReferencedTableName = @table");
						ai.Add(new EvdeFen.Sql.QueryParameter("table", (object)ab));
					}
					af.Uj(af.L() == 0 ? " WHERE " : " AND ");
					af.Uj(" ForeignKeyType = '").Uj("FOREIGNKEY_TYPE_EXPORT").Uj("'");
				}
				af.KB(0, "SELECT CatalogName, SchemaName, TableName, ColumnName, PrimaryKeyName, ForeignKeyName, ReferencedCatalogName, ReferencedSchemaName, ReferencedTableName, ReferencedColumnName, KeySeq, ForeignKeyType FROM sys_foreignkeys");

				ResultReader aj = null;
				try {
					aj = RunSimpleQuery(af.ToString(), ai);
					while (aj.q()) {
						// The Referenced columns fill the primary key side and the row's own
						// columns fill the foreign key side.
						EvdeFen.Sql.ForeignKeyInfo ak = new EvdeFen.Sql.ForeignKeyInfo(aj.F("KeySeq"), aj.R("ReferencedCatalogName"), aj.R("ReferencedSchemaName"), aj.R("ReferencedTableName"), aj.R("ReferencedColumnName"),
						 aj.R("CatalogName"), aj.R("SchemaName"), aj.R("TableName"), aj.R("ColumnName"), aj.R("PrimaryKeyName"), aj.R("ForeignKeyName"), 7, null);
						ae.Add(ak);
					}
				}
				finally {
					if (aj != null) {
						aj.n();
					}
				}
			}
			catch (Exception al) {
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.y(al));
			}

			LogMessage("Success getEvdeFenForeignKeyInfos. Count:" + ae.GetCount(), InfoLogLevel);
			return ae.ToTypedArray(typeof(EvdeFen.Sql.ForeignKeyInfo));
		}

		protected internal EvdeFen.Sql.PrimaryKeyInfo[] ReadSqlitePrimaryKeys(string j) {
			ItemList<EvdeFen.Sql.PrimaryKeyInfo> aa = new ItemList<EvdeFen.Sql.PrimaryKeyInfo>();
			try {
				SqlTextBuilder ab = new SqlTextBuilder();
				ab.Uj("pragma table_info('");
				ab.Uj(EscapeSqlString(j));
				ab.Uj("')");
				ResultReader ad = null;
				try {
					ad = RunSimpleQuery(ab.ToString(), new EvdeFen.Sql.QueryParameterCollection());
					while (ad.q()) {
						short ae = ad.F("pk");
						if (ae > 0) {
							EvdeFen.Sql.PrimaryKeyInfo af = new EvdeFen.Sql.PrimaryKeyInfo(ae, null, GetCatalogName(ad), GetSchemaName(ad), j, ad.R("name"), null);
							aa.Add(af);
						}
					}
				}
				finally {
					if (ad != null) {
						ad.n();
					}
				}
			}
			catch (Exception ai) {
				throw new DataAccessException("RealDbDataAccess", ErrorFormatter.y(ai));
			}

			LogMessage("Success getSqlitePrimaryKeyInfos. Count:" + aa.GetCount(), InfoLogLevel);
			return aa.ToTypedArray(typeof(EvdeFen.Sql.PrimaryKeyInfo));
		}

		protected internal EvdeFen.Sql.ForeignKeyInfo[] ReadSqliteForeignKeys(string j, int aa) {
			ItemList<EvdeFen.Sql.ForeignKeyInfo> ab = null;
			if (aa == 1) {
				ab = ReadSqliteCrossReference(null, j);
			} else {
				ab = new ItemList<EvdeFen.Sql.ForeignKeyInfo>();
				EvdeFen.Sql.TableInfo[] ad = this.GetTables(null, null, null, new string[] { "TABLE", "VIEW" });
				if (ad != null) {
					foreach (EvdeFen.Sql.TableInfo af in ad) {
						ab.AddRange((ICollection<EvdeFen.Sql.ForeignKeyInfo>)ReadSqliteCrossReference(j, af.GetTableName()));
					}
				}
			}

			LogMessage("Success getSqliteForeignKeyInfos. Count:" + ab.GetCount(), InfoLogLevel);
			return ab.ToTypedArray(typeof(EvdeFen.Sql.ForeignKeyInfo));
		}

		private ItemList<EvdeFen.Sql.ForeignKeyInfo> ReadSqliteCrossReference(string j, string aa) {
			ItemList<EvdeFen.Sql.ForeignKeyInfo> ab = new ItemList<EvdeFen.Sql.ForeignKeyInfo>();
			try {
				SqlTextBuilder ad = new SqlTextBuilder();
				ad.Uj("pragma foreign_key_list('");
				ad.Uj(EscapeSqlString(aa));
				ad.Uj("')");
				ResultReader ae = null;
				try {
					ae = RunSimpleQuery(ad.ToString(), new EvdeFen.Sql.QueryParameterCollection());
					while (ae.q()) {
						string af = ae.R("table");
						if (j == null || StringUtil.yr(af, j)) {
							EvdeFen.Sql.ForeignKeyInfo ai = new EvdeFen.Sql.ForeignKeyInfo((short)(ae.F("seq") + 1), GetCatalogName(ae), GetSchemaName(ae), ae.R("table"), ae.R("to"),
							 GetCatalogName(ae), GetSchemaName(ae), aa, ae.R("from"), null, null, 5, null);
							ab.Add(ai);
						}
					}
				}
				finally {
					if (ae != null) {
						ae.n();
					}
				}
			}
			catch (Exception aj) {
				if (!StringUtil.oS(StringUtil.LD(aj), "query does not return results", true)) {
					throw new DataAccessException("RealDbDataAccess", ErrorFormatter.y(aj));
				}
			}

			LogMessage("Success getCrossReference. Count:" + ab.GetCount(), InfoLogLevel);
			return ab;
		}

		protected internal static string[] BuildTypeParameters(ColumnTypeMap j, string aa, string ab) {
			// Works out a type's name and up to two size arguments and returns them as a
			// three-element array, with empty strings in unused slots. Numeric codes use precision
			// and scale, temporal codes one precision, and all others a length. Whether an
			// argument appears depends on the words precision, scale, length or max length in the
			// entry's e text.
			string[] ad = null;
			bool ae = IsNumericType(j.U);
			bool af = IsTemporalType(j.U);
			if (ae) {
				bool ai = false;
				bool aj = false;
				if (!StringUtil.QL(j.e) && j.e.Contains("precision")) {
					ai = true;
					if (j.e.Contains("scale")) {
						aj = true;
					}
				}

				int ak = j.i;
				int al = StringUtil.P(j.D, -1);
				int am = StringUtil.P(aa, -1);
				int ao = StringUtil.P(ab, -1);
				// When j.Q is set, the entry's own limits replace the caller's. Otherwise a
				// precision below 1 becomes the maximum; a precision above it is capped, and the
				// scale is reset to a third of the capped value. The scale is then clamped to at
				// least 0, at most the j.D limit and at most the precision. For DECIMAL with
				// requested 50 and 10, precision 50 exceeds 38, so it becomes 38 and the scale 38
				// / 3 = 12, giving DECIMAL, 38, 12.
				if (j.Q) {
					am = ak;
					ao = al;
				} else {
					if (am < 1) {
						am = ak;
					} else if (am > ak) {
						am = ak;
						ao = am / 3;
					}
					if (ao < 0) {
						ao = 0;
					}
					if (ao > al) {
						ao = al;
					}
					if (ao > am) {
						ao = am;
					}
				}

				if (ai && aj) {
					ad = new string[] { am.ToString(), ao.ToString() };
				} else if (ai) {
					ad = new string[] { am.ToString() };
				}
			} else if (af) {
				if (StringUtil.QL(aa)) {
					ad = new string[] { "" };
				} else {
					bool aq = !StringUtil.QL(j.e) && j.e.Contains("precision");
					int ar = j.i;
					int @as = StringUtil.P(aa, -1);
					if (j.Q) {
						@as = ar;
					} else if (@as < 0 || @as > ar) {
						@as = ar;
					}

					if (aq) {
						ad = new string[] { @as.ToString() };
					}
				}
			} else {
				// For other types, entries with j.j set write max or their fixed length. The rest
				// write the requested length, or the entry's length when the request is below 1.
				// BINARY has e length and j false, so a request of 16 gives BINARY, 16, and an
				// empty request gives its int.MaxValue length.
				bool at = false;
				bool av = false;
				if (!StringUtil.QL(j.e)) {
					if (j.e.Contains("max length")) {
						av = true;
					} else if (j.e.Contains("length")) {
						at = true;
					}
				}

				if (j.j) {
					if (av) {
						ad = new string[] { "max" };
					} else if (at) {
						ad = new string[] { j.i.ToString() };
					}
				} else if (at) {
					int aw = StringUtil.P(aa, -1);
					if (aw < 1) {
						ad = new string[] { j.i.ToString() };
					} else {
						ad = new string[] { aw.ToString() };
					}
				}
			}

			if (ad == null || ad.Length == 0) {
				return new string[] { j.H, "", "" };
			}
			if (ad.Length == 1) {
				return new string[] { j.H, ad[0], "" };
			}
			return new string[] { j.H, ad[0], ad[1] };
		}

		protected internal static int MapTypeNameToCode(string j) {
			// The UNSIGNED names give codes 1002 to 1012, each 1000 above its signed counterpart;
			// any unmatched name gives 16.
			if (StringUtil.yr(j, "BINARY"))
				return 1;
			if (StringUtil.yr(j, "BIT"))
				return 3;
			if (StringUtil.yr(j, "DATE"))
				return 5;
			if (StringUtil.yr(j, "TIMESTAMP"))
				return 6;
			if (StringUtil.yr(j, "TIME"))
				return 17;
			if (StringUtil.yr(j, "DECIMAL"))
				return 7;
			if (StringUtil.yr(j, "DOUBLE"))
				return 8;
			if (StringUtil.yr(j, "SMALLINT"))
				return 10;
			if (StringUtil.yr(j, "INTEGER"))
				return 11;
			if (StringUtil.yr(j, "BIGINT"))
				return 12;
			if (StringUtil.yr(j, "FLOAT"))
				return 15;
			if (StringUtil.yr(j, "UUID"))
				return 9;
			if (StringUtil.yr(j, "VARCHAR"))
				return 16;
			if (StringUtil.yr(j, "UNSIGNED TINYINT"))
				return 1002;
			if (StringUtil.yr(j, "UNSIGNED SMALLINT"))
				return 1010;
			if (StringUtil.yr(j, "UNSIGNED INTEGER"))
				return 1011;
			if (StringUtil.yr(j, "UNSIGNED BIGINT"))
				return 1012;
			return 16;
		}

		protected internal virtual int[] BuildUpdateMapping(EvdeFen.Sql.ColumnInfo[] j, EvdeFen.Sql.ColumnInfo[] aa, QueryContext ab) {
			// For each target column, records the column's own position when a source column of
			// that name exists, by SqlTableOperations.FindColumnIndex with ab.I, and -1 otherwise.
			// Throws when no column matches, which includes an empty target list.
			int[] ad = new int[aa.Length];
			for (int ae = 0; ae < aa.Length; ae++) {
				EvdeFen.Sql.ColumnInfo af = aa[ae];
				int ai = SqlTableOperations.FindColumnIndex(j, af.GetColumnName(), ab.I);
				if (ai != -1) {
					ad[ae] = ae;
				} else {
					ad[ae] = -1;
				}
			}

			for (int ae = 0; ae < ad.Length; ae++) {
				if (ad[ae] != -1) {
					return ad;
				}
			}

			throw new DataAccessException("createUpdateMapping", "All columns can not be found in source.");
		}

		public static int ToInt32OrDefault(object j, int aa) {
			// These helpers treat null and DBNull.Value alike and return the fallback;
			// ReadMetaInfos relies on them for optional schema columns.
			return j != null && j != (object)DBNull.Value ? Convert.ToInt32(j) : aa;
		}

		public static short ToInt16OrDefault(object j, short aa) {
			return j != null && j != (object)DBNull.Value ? Convert.ToInt16(j) : aa;
		}

		public static bool ToBoolOrDefault(object j, bool aa) {
			return j != null && j != (object)DBNull.Value ? Convert.ToBoolean(j) : aa;
		}

		public static string ToStringOrDefault(object j, string aa) {
			return j != null && j != (object)DBNull.Value ? Convert.ToString(j) : aa;
		}

		public static string GetTypeNameForCode(int j) {
			// Names type codes for extended properties; code 2 is tinyint, and an unknown code
			// gives an empty string.
			switch (j) {
				case 1:
					return "binary";
				case 3:
					return "boolean";
				case 5:
					return "date";
				case 6:
					return "datetime";
				case 7:
					return "decimal";
				case 8:
					return "double";
				case 2:
					return "tinyint";
				case 10:
					return "smallint";
				case 11:
					return "integer";
				case 12:
					return "bigint";
				case 15:
					return "float";
				case 16:
					return "string";
				case 17:
					return "time";
				case 13:
					return "object";
				case 9:
					return "UUID";
				default:
					return "";
			}
		}

		protected internal static object GetTimeSpanValue(IntervalValue j, bool aa) {
			// When j.AF() is 2, the value is a TimeSpan built from j.F() as ticks; otherwise it is
			// j.An() of the interval, or of j.B() when aa is set.
			if (j.AF() == 2) {
				return new TimeSpan(j.F());
			}
			if (aa) {
				return j.B().An();
			}
			return j.An();
		}

		protected internal static TimeSpan ToTimeSpan(IntervalValue j) {
			// Builds a TimeSpan with zero days, the four interval parts filling the hours,
			// minutes, seconds and milliseconds of that constructor.
			return new TimeSpan(0, j.Aq(), j.AD(), j.AO(), j.Am());
		}

		protected internal object ReadDateTimeValue(System.Data.IDataReader j, int aa, bool ab) {
			// With ab set, a DateTime keeps its ticks and is only marked Utc, with no time zone
			// shift; every other value passes through.
			if (ab) {
				object ad = j.GetValue(aa);
				if (ad is DateTime) {
					return new DateTime(((DateTime)ad).Ticks, DateTimeKind.Utc);
				}
				return ad;
			}
			return j.GetValue(aa);
		}

		protected internal static EvdeFen.Sql.SqlTable GetResolvedTableForColumn(EvdeFen.Sql.SqlStatement j, int aa) {
			// Resolves the table of the column at position aa by the column's table name, passing
			// null when the column names none; a null statement or an out-of-range position gives
			// null.
			if (j != null && aa < j.GetColumns().Size()) {
				EvdeFen.Sql.SqlColumn ab = j.GetColumns().Get(aa);
				return j.GetResolvedTable(ab.GetTable() == null ? null : ab.GetTable().GetName());
			}
			return null;
		}

		protected internal Exception ValidateTransferMode(int j, QueryContext aa) {
			// Returns, not throws, the first capability problem for the chosen mode, or null. When
			// aa.m(2) holds, mode 2 needs upsert (8) and mode 3 insert (1). Mode 4 needs create,
			// alter and drop (7) plus insert, and mode 1 or any other mode needs create and drop
			// (5) plus merge (16). aa.m(4) adds a delete check, and a non-zero aa.U adds checks
			// for the two backup settings. With the default options, mode 2 fails because UPSERT
			// is not listed.
			if (aa.m(2)) {
				switch (j) {
					case 2:
						if (!SupportsDataOperations(8)) {
							return new Exception("The 'UPSERT' transfer mode cannot proceed as it requires upsert capabilities.");
						}
						break;
					case 3:
						if (!SupportsDataOperations(1)) {
							return new Exception("The 'INSERT' transfer mode cannot proceed as it requires insert capabilities.");
						}
						break;
					case 4:
						if (!(SupportsSchemaOperations(7) && SupportsDataOperations(1))) {
							return new Exception("The 'TEMP TABLE INSERT' transfer mode cannot proceed as it requires create, drop, rename and insert capabilities.");
						}
						break;
					case 1:
					default:
						if (!(SupportsSchemaOperations(5) && SupportsDataOperations(16))) {
							return new Exception("The 'TEMP TABLE MERGE' transfer mode cannot proceed as it requires create, drop and merge capabilities.");
						}
						break;
				}
			}

			if (aa.m(4)) {
				if (!SupportsDataOperations(4)) {
					return new Exception("The 'GET DELETE' transfer mode cannot proceed as it requires delete capabilities.");
				}
			}

			if (aa.U != 0) {
				if (aa.m(1) && aa.k(1)) {
					if (!SupportsSchemaOperations(6)) {
						return new Exception("The 'RENAME BACKUP MANAGER' cannot proceed as it requires drop table and rename table capabilities.");
					}
				}
				if (aa.m(2) && aa.O(1)) {
					if (!(SupportsSchemaOperations(5) && SupportsDataOperations(1))) {
						return new Exception("The 'ROWS BACKUP MANAGER' cannot proceed as it requires create table, drop table and insert-select capabilities.");
					}
				}
			}

			return null;
		}

		protected internal string EscapeSqlString(string j) {
			// Doubles each single quote so the name can sit inside a quoted literal; a'b becomes
			// a''b.
			int aa = j.Length;
			SqlTextBuilder ab = new SqlTextBuilder();
			for (int ae = 0; ae < aa; ae++) {
				char ad = j[ae];
				if (ad == '\'') {
					ab.Uj('\'');
				}
				ab.Uj(ad);
			}
			return ab.ToString();
		}

		private static int ToQueryParameterDirection(int j) {
			// Maps procedure parameter types to the direction codes AddParameterToCommand reads: 1
			// to 0, 2 to 2, 4 to 1, and 5, the type ResolveProcedureParameters expects of a
			// leading RETURN_VALUE, to 3. Anything else maps to 0.
			if (j == 1)
				return 0;
			if (j == 2)
				return 2;
			if (j == 4)
				return 1;
			if (j == 5)
				return 3;
			return 0;
		}

		private static bool IsNumericType(int j) {
			// The integer, bigint, smallint, float, double, decimal and tinyint codes, as
			// GetTypeNameForCode names them.
			return j == 11 || j == 12 || j == 10 || j == 15 || j == 8 || j == 7 || j == 2;
		}

		private static bool IsTemporalType(int j) {
			// The time, date and datetime codes.
			return j == 17 || j == 5 || j == 6;
		}

		private EvdeFen.Sql.SpParameterInfo[] GetProcedureParameterInfos(EvdeFen.Sql.SQLQuery j, EvdeFen.Sql.QueryParameterCollection aa) {
			// Returns metadata for the called procedure, finding its name in the original text for
			// command type 4 or in the table of the parsed EXEC or callable statement. With
			// validation off, or with no name found, it returns an array of nulls as long as the
			// parameter list, so AddSpParameter falls back to each parameter's own name and
			// Int32.MaxValue size.
			if (aa == null || aa.Size() == 0) {
				return null;
			}

			if (!StringUtil.yc(this.GetConnectionProperty("validatestoredprocedureparameters"), true)) {
				return new EvdeFen.Sql.SpParameterInfo[aa.Size()];
			}

			string ab = null;
			string ad = null;
			string ae = null;
			EvdeFen.Sql.SqlParser af = j.GetQuery();
			if (j.GetCommandType() == 4) {
				EvdeFen.Sql.SqlTable ai = ReservedNames.S(new EvdeFen.Sql.SqlTokenizer(af.GetOriginal()));
				ab = ai.GetCatalog();
				ad = ai.GetSchema();
				ae = ai.GetName();
			} else if (j.GetQuery().GetExec() != null) {
				EvdeFen.Sql.SqlTable aj = af.GetExec().GetTable();
				ab = aj.GetCatalog();
				ad = aj.GetSchema();
				ae = aj.GetName();
			} else if (af.GetCallable() != null) {
				EvdeFen.Sql.SqlTable aj = af.GetCallable().GetTable();
				ab = aj.GetCatalog();
				ad = aj.GetSchema();
				ae = aj.GetName();
			}

			if (ae != null) {
				return GetProcedureParameters(ab, ad, ae);
			}

			return new EvdeFen.Sql.SpParameterInfo[aa.Size()];
		}

		private EvdeFen.Sql.IDataConnection WrapDevOpsConnection(DevOpsConnection j) {
			// Copies every connection property into a map keyed through StringUtil.Tf and builds
			// the provider connection string from it. It returns a new data connection holding
			// only the listed settings, two under new keys: convertdatetimetogmt becomes
			// storegmtdatetime and cachecommandtimeout becomes commandtimeout. The original data
			// connection is passed along too.
			CacheDictionary<string, string> aa = new CacheDictionary<string, string>();
			ItemList<string> ab = j.ListConnectionPropertyNames();
			ItemEnumerator<string> ak = ab.GetIterator();
			try {
				while (ak.MoveNext()) {
					string ad = ak.Current;
					string ae = j.GetConnectionProperty(ad);
					aa.c(StringUtil.Tf(ad), ae);
				}
			}
			finally {
				if (ak != null) {
					((IDisposable)ak).Dispose();
				}
			}

			string af = this.BuildConnectionString(aa);
			ObjectDictionary ai = new ObjectDictionary();
			SetProperty(ai, "storegmtdatetime", j.GetConnectionProperty("convertdatetimetogmt"));
			SetProperty(ai, "datetimestringformat", j.GetConnectionProperty("DateTimeStringFormat"));
			SetProperty(ai, "booleanasbit", j.GetConnectionProperty("BooleanAsBit"));
			SetProperty(ai, "querypassthrough", j.GetConnectionProperty("QueryPassthrough"));
			SetProperty(ai, "ignoretypeerrors", j.GetConnectionProperty("ignoretypeerrors"));
			SetProperty(ai, "connectionstring", af);
			SetProperty(ai, "commandtimeout", j.GetConnectionProperty("cachecommandtimeout"));
			return new PostgresDataConnection(ai, dataConnection);
		}

		private static void SetProperty(ObjectDictionary j, string aa, string ab) {
			// Keys are stored lowercased, and a null value removes an existing key instead of
			// storing null.
			string ad = aa.ToLower();
			if (ab == null) {
				if (j.ContainsKey(ad)) {
					j.Remove(ad);
				}
			} else {
				j.G(ad, ab);
			}
		}

		protected internal static string TruncateIdentifier(string j, int aa) {
			// Shortens an over-long name and appends _ plus four hex digits of its hash modulo
			// 65535, so the result is exactly aa characters. For a 70-character name and a limit
			// of 63, the suffix takes 5 characters, and 58 is passed to StringHelper.u as the
			// length to keep.
			string ab = j;
			if (aa > 0 && ab.Length > aa) {
				string ad = "_" + ((uint)ab.GetHashCode() % 65535u).ToString("X4");
				ab = StringHelper.u(ab, 0, aa - ad.Length);
				ab += ad;
			}
			return ab;
		}

		protected internal static EvdeFen.Sql.SqlTable TruncateTableName(EvdeFen.Sql.SqlTable j, int aa) {
			// Static form of ShortenTableName with the limit passed in. A limit of 0 or less keeps
			// the name but still returns a new copy whenever the name is longer than the limit.
			string ab = j.GetName();
			if (ab.Length > aa) {
				ab = TruncateIdentifier(ab, aa);
				if (j.HasAlias()) {
					return new EvdeFen.Sql.SqlTable(j.GetCatalog(), j.GetSchema(), ab, j.GetAlias(), j.GetJoin(), j.GetNestedJoin(), j.GetQuery(), j.GetTableValueFunction(), j.GetCrossApply(), j.GetPivot());
				}

				return new EvdeFen.Sql.SqlTable(j.GetCatalog(), j.GetSchema(), ab, null, j.GetJoin(), j.GetNestedJoin(), j.GetQuery(), j.GetTableValueFunction(), j.GetCrossApply(), j.GetPivot());
			}

			return j;
		}

		private EventBinding AddEventHandler(object j, string aa, object ab, MethodInfo ad) {
			// Binds a handler method to an event found by name through reflection. The delegate is
			// created through the runtime's non-public Delegate.CreateDelegateNoSecurityCheck, and
			// the method is registered with MulticastDelegate.StoreDynamicMethod. If the event or
			// either runtime method is missing, it returns null and nothing is bound.
			EventBinding ae = new EventBinding();
			ae.eventInfo = j.GetType().GetEvent(aa);
			if (ae.eventInfo == null) {
				return null;
			}

			Type af = ae.eventInfo.EventHandlerType;
			if (ad == null) {
				return null;
			}

			MethodInfo aj = typeof(Delegate).GetMethod("CreateDelegateNoSecurityCheck",
			 BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, CallingConventions.Any,
			 new Type[] { typeof(Type), typeof(object), typeof(RuntimeMethodHandle) }, null);
			if (aj == null) {
				return null;
			}

			ae.handlerDelegate = (MulticastDelegate)aj.Invoke(null, new object[] { af, ab, ad.MethodHandle });
			MethodInfo al = typeof(MulticastDelegate).GetMethod("StoreDynamicMethod", BindingFlags.Instance | BindingFlags.NonPublic);
			if (al == null) {
				return null;
			}

			al.Invoke(ae.handlerDelegate, new object[] { ad });
			ae.eventInfo.AddEventHandler(j, ae.handlerDelegate);
			return ae;
		}

		private void RemoveEventHandler(object j, EventBinding aa) {
			// A null binding, from a failed AddEventHandler, makes this a no-op.
			if (aa != null) {
				aa.eventInfo.RemoveEventHandler(j, aa.handlerDelegate);
			}
		}

		protected internal static readonly string UpperCaseMethodName = "ToUpper";
		protected internal static readonly string LowerCaseMethodName = "ToLower";

		/// <summary>
		/// Passed as the date replace mode to ConvertTimeValue when replaceinvaliddateswithnull is
		/// set.
		/// </summary>
		public static readonly int DefaultDateReplaceMode = 1;
		public static readonly int CatalogCapabilityFlag = 2;
		public static readonly int TransferCapabilityFlag = 4;

		/// <summary>
		/// Log levels handed to the logger; InfoLogLevel marks per-call traces, ErrorLogLevel marks
		/// failures and connection events.
		/// </summary>
		public static readonly int ErrorLogLevel = 1;
		public static readonly int WarningLogLevel = 2;
		public static readonly int InfoLogLevel = 5;

		/// <summary>
		/// CreateCapabilityFlag is also tested against the log level in ReadEvdeFenColumnInfos.
		/// </summary>
		public static readonly int CreateCapabilityFlag = 1;
		public static readonly int AlterCapabilityFlag = 2;
		public static readonly int RenameCapabilityFlag = 4;

		/// <summary>
		/// These equal the INSERT and UPDATE bits of SupportsDataOperations.
		/// </summary>
		public static readonly int InsertCapabilityFlag = 1;
		public static readonly int UpdateCapabilityFlag = 2;

		public static int DefaultVerbosity = 1;
		public static int DefaultRetryCount = 2;
		public static int DefaultBatchSize = 3;

		// The cache database as the shared cache writer (EvdeFen.Cache.CacheLogger) sees it.
		SchemaOptions IConnectionSource.GetStatementFilter() {
			// Hands the cache writer the same keyword list that gates the Supports checks.
			return new SchemaOptions { I = GetTableOptions().U };
		}

		/// <summary>
		/// The writer's capability checks map directly onto SupportsSchemaOperations and
		/// SupportsDataOperations.
		/// </summary>
		bool IConnectionSource.HasCapability(int capability) {
			return SupportsSchemaOperations(capability);
		}

		bool IConnectionSource.HasDmlCapability(int capability) {
			return SupportsDataOperations(capability);
		}

		ProviderTypeInfo IConnectionSource.GetDialect() {
			return GetQueryProcessor();
		}

		/// <summary>
		/// Makes an empty copy of the source's columns under the target name, dropping any earlier
		/// target first; WHERE 1 = 0 copies the shape and no rows.
		/// </summary>
		SqlTable IConnectionSource.CreateTempTableFrom(SqlTable source, SqlTable target, bool temporary, QueryContext context) {
			DropTable(target, true);
			// The names are quoted, so the table keeps the case the writer names it in.
			string create = "CREATE " + (temporary ? GetTemporaryKeyword(true) : "") + " TABLE " + BuildTableName(target) + " AS (SELECT * FROM " + BuildTableName(source) + " WHERE 1 = 0)";
			ExecuteNonQueryStatement(new SQLQuery(new SqlParser(create, (SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			return target;
		}

		void IConnectionSource.MergeTables(SqlTable source, SqlTable target) {
			// A fresh QueryContext is used, so no key column group reaches MergeRows.
			MergeRows(source, target, new QueryContext());
		}

		void IConnectionSource.LogWithLogger(int level, string prefix, string message, string[] args) {
			WriteLog(level, prefix, message, args);
		}

		/// <summary>
		/// Buffers rows for one insert statement and sends them in a single DbDataAdapter.Update.
		/// The first AddBatch fixes the statement text and builds the insert command and the
		/// DataTable columns from its parameter names. Later calls must repeat the same text and
		/// use only those names. Row errors reach the owner's errorText through OnRowUpdated, and
		/// ExecuteBatch turns them into an exception.
		/// </summary>
		internal sealed class BatchOperationManager : IBatchOperationMgr {
			private RealDbDataAccess owner;
			private EvdeFen.Sql.ILogger logger;
			private int[] affectedRows;
			private int batchCount;
			private DataTable batchTable;
			private string queryText;
			private DbDataAdapter adapter;


			public BatchOperationManager(RealDbDataAccess j, EvdeFen.Sql.ILogger aa) {
				this.owner = j;
				this.logger = aa;
			}

			public void AddBatch(SqlParser j) {
				AddBatch(j, null);
			}

			/// <summary>
			/// A call may omit some parameters; their cells stay DBNull, the default of the
			/// object-typed columns.
			/// </summary>
			public void AddBatch(SqlParser j, EvdeFen.Sql.QueryParameterCollection aa) {
				if (this.logger != null) {
					this.logger.Log(RealDbDataAccess.InfoLogLevel, "[" + this.owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]",
					                           StringUtil.GI("Add batch. SQL: {0}", j.GetOriginal()), "SQL ", "Bulk  ");
				}

				// The insert text is built from the first statement through the owner's
				// ResolveStatementText.
				if (this.batchTable == null) {
					this.queryText = j.GetOriginal();
					string ab = this.owner.ResolveStatementText(j.GetStatement());
					this.PrepareInsertCommand(ab, aa);
				} else {
					if (!StringUtil.yr(this.queryText, j.GetOriginal())) {
						if (this.logger != null) {
							this.logger.Log(RealDbDataAccess.ErrorLogLevel, "[RealDB Batch Manager]",
							                                StringUtil.GI("The query string is different in the batch. Current:{0}, Previous:{1}",
							                                j.GetOriginal(), this.queryText));
						}
						throw new Exception(StringUtil.GI("The query string is different in the batch. Current:{0}, Previous:{1}",
						                          j.GetOriginal(), this.queryText));
					}
				}

				DataRow ad = this.batchTable.NewRow();
				foreach (EvdeFen.Sql.QueryParameter ae in aa) {
					if (!this.batchTable.Columns.Contains(ae.GetName())) {
						if (this.logger != null) {
							this.logger.Log(RealDbDataAccess.ErrorLogLevel, "[RealDB Batch Manager]",
							                                StringUtil.GI("The parameter name \"{0}\" is different with previous parameters", ae.GetName()));
						}
						throw new Exception(StringUtil.GI("The parameter name \"{0}\" is different with previous parameters", ae.GetName()));
					}

					// Values are converted by the same rules as single-statement parameters.
					ad[ae.GetName()] = this.owner.ConvertParameterValue(ae, ae.GetDataType());
				}

				this.batchTable.Rows.Add(ad);
				this.batchCount += 1;
			}

			/// <summary>
			/// Disposes the adapter and table, ignoring errors, and resets all batch state so the
			/// next AddBatch starts a new statement.
			/// </summary>
			public void ClearBatch() {
				Exception j = null;
				if (this.logger != null) {
					this.logger.Log(RealDbDataAccess.InfoLogLevel, "[" + this.owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]",
							           "Clearing the batch.", "SQL ", "Bulk  ");
				}
				try {
					if (this.adapter != null) {
						this.adapter.Dispose();
					}
				}
				catch (Exception aa) {
					j = aa;
				}

				try {
					if (this.batchTable != null) {
						this.batchTable.Dispose();
					}
				}
				catch (Exception ab) {
					j = ab;
				}

				this.batchTable = null;
				this.adapter = null;
				this.queryText = null;
				this.affectedRows = null;
				this.batchCount = 0;
			}

			/// <summary>
			/// Clears the owner's error text and runs one adapter Update. When Update reports at
			/// least one row, each slot is 1 or 0 by that row's HasErrors; when it reports none or
			/// throws, every slot stays 0. Collected row errors are thrown first, then any Update
			/// exception. An empty batch returns an empty array.
			/// </summary>
			public int[] ExecuteBatch() {
				if (this.logger != null) {
					this.logger.Log(RealDbDataAccess.InfoLogLevel, "[" + this.owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]",
						               "Starting to executing batch.", "SQL ", "Bulk  ");
				}

				this.owner.errorText = null;
				int j = 0;
				int[] aa = null;
				Exception ab = null;

				if (this.batchTable == null) {
					aa = new int[0];
				} else {
					aa = new int[this.batchTable.Rows.Count];
					try {
						j = this.adapter.Update(this.batchTable);
					}
					catch (Exception ad) {
						ab = ad;
					}

					if (j > 0) {
						for (int ae = 0; ae < this.batchTable.Rows.Count; ae++) {
							DataRow af = this.batchTable.Rows[ae];
							if (af.HasErrors) {
								aa[ae] = 0;
							} else {
								aa[ae] = 1;
							}
						}
					}
				}

				this.affectedRows = aa;

				if (this.owner.errorText != null && this.owner.errorText.L() > 0) {
					if (this.logger != null) {
						this.logger.Log(RealDbDataAccess.ErrorLogLevel, "[RealDB Batch Manager]", StringUtil.GI("Executing batch is failed. Error: {0}", this.owner.errorText.ToString()));
					}
					throw new Exception(this.owner.errorText.ToString());
				}

				if (ab != null) {
					if (this.logger != null) {
						this.logger.Log(RealDbDataAccess.ErrorLogLevel, "[RealDB Batch Manager]",
						                                StringUtil.GI("Executing batch is failed. Error: {0}", StringUtil.LD(ab)));
					}
					throw ab;
				}

				if (this.logger != null) {
					this.logger.Log(RealDbDataAccess.InfoLogLevel, "[" + this.owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]",
						               StringUtil.GI("Executing batch is finished. Effected Rows: {0}", j + ""), "SQL ", "Bulk  ");
				}

				return this.affectedRows;
			}

			/// <summary>
			/// Out-of-range indexes, or a batch not yet run, give 0.
			/// </summary>
			public int GetBatchAffectedRows(int j) {
				if (this.affectedRows == null) {
					return 0;
				}

				if (j >= 0 && j < this.affectedRows.Length) {
					return this.affectedRows[j];
				}

				return 0;
			}

			/// <summary>
			/// A row's own error comes first; otherwise the batch-wide error text applies to every
			/// row.
			/// </summary>
			public Exception GetBatchError(int j) {
				if (this.batchTable != null && this.batchTable.Rows[j].HasErrors) {
					return new Exception(this.batchTable.Rows[j].RowError);
				}

				if (this.owner.errorText != null && this.owner.errorText.L() > 0) {
					return new Exception(this.owner.errorText.ToString());
				}

				return null;
			}

			public int GetBatchCount() {
				return this.batchCount;
			}

			/// <summary>
			/// Creates the table and adapter, then rejects an empty parameter list. The insert
			/// command joins the owner's transaction, uses the owner's timeout and writes nothing
			/// back to rows. Each parameter gets a DataTable column of the same name as its
			/// SourceColumn. The parameter name is used as is when table option x is set, and is
			/// otherwise rendered as a named parameter under the rebuild options.
			/// </summary>
			private void PrepareInsertCommand(string j, EvdeFen.Sql.QueryParameterCollection aa) {
				this.batchTable = new DataTable();
				this.adapter = this.owner.CreateDataAdapter();
				// Failing rows are marked with errors instead of stopping the Update; ExecuteBatch
				// and GetBatchError read those marks.
				this.adapter.ContinueUpdateOnError = true;
				
				if (aa == null || aa.Size() == 0) {
					if (this.logger != null) {
						this.logger.Log(RealDbDataAccess.ErrorLogLevel, "[RealDB Batch Manager]",
						                                "The parameters is null or empty");
					}
					throw new Exception("The parameters is null or empty");
				}

				EvdeFen.Sql.RebuildOptions ab = this.owner.BuildRebuildOptions();

				this.adapter.InsertCommand = this.owner.GetConnection().CreateCommand();
				this.adapter.InsertCommand.CommandText = j;
				this.owner.SetCommandTimeout(this.adapter.InsertCommand, this.owner.commandTimeout);
				this.adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
				if (this.owner.transaction != null) {
					this.adapter.InsertCommand.Transaction = this.owner.transaction;
				}

				bool ad = this.owner.GetTableOptions().x;

				foreach (EvdeFen.Sql.QueryParameter ae in aa) {
					string af = ae.GetName();

					DbParameter ai = this.adapter.InsertCommand.CreateParameter();
					ai.ParameterName = ad ? af : new EvdeFen.Sql.SqlValueExpression("@" + af).GetValueAsNamedParameter(ab);
					ai.SourceColumn = af;
					this.adapter.InsertCommand.Parameters.Add(ai);
					this.batchTable.Columns.Add(new DataColumn(af, typeof(object)));
				}
			}
		}		

		/// <summary>
		/// Event and delegate pair kept so DisposeDataAdapter can remove exactly the handler it
		/// added.
		/// </summary>
		public sealed class EventBinding {
			public EventInfo eventInfo;
			public MulticastDelegate handlerDelegate;
		}		

		/// <summary>
		/// Marker that CreateDataAdapter looks for on the handler method.
		/// </summary>
		public sealed class RowUpdatedHandlerAttribute : Attribute {
		}

		/// <summary>
		/// Plain holder for driver connection details, all set in its constructor.
		/// </summary>
		public sealed class DriverDescriptor {
			public string ServerName, DatabaseName, UserId, Secret, Endpoint;

			public DriverDescriptor(string j, string aa, string ab, string ad, string ae) {
				ServerName = j;
				DatabaseName = aa;
				UserId = ab;
				Secret = ad;
				Endpoint = ae;
			}
		}
	}
}
