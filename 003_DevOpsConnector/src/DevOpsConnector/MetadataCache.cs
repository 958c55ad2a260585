/*
 * Caches database metadata for one connection. Catalogs, schemas, tables and procedures go through
 * a MetadataLoader. Columns, indexes, parameters, primary keys and both foreign-key directions sit
 * in per-kind dictionaries keyed by BuildCacheKey. Add methods resolve each row's catalog and
 * schema against the caller's arguments and the connection defaults, and store rows per table when
 * the request could cover more than one table. Get methods apply the same defaults, then look up
 * one exact key or scan keys that match a partial catalog/schema key; the primary-key and
 * foreign-key scans run only after a whole-scope add has set a LoadState flag to COMPLETE.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Only ResetCaches, RemoveEntries and GetOrCreateObject take locks. The Add and Get methods
	/// read and write the dictionaries without a lock of their own.
	/// </summary>
	internal sealed class MetadataCache {
		/// <summary>
		/// defaultSchema and defaultCatalog are read from the connection once, in the constructor.
		/// They fill in a null catalog or schema in the Get, Resolve and Normalize paths.
		/// </summary>
		private string defaultSchema;
		private string defaultCatalog;
		/// <summary>
		/// Holds the catalog, schema, table and procedure lists. ResetCaches replaces it, and
		/// GetLoader returns it as the lock object for resets and removals.
		/// </summary>
		private MetadataLoader loader;
		private DevOpsConnection connection;
		/// <summary>
		/// GetOrCreateObject returns this object for METADATAADAPTER instead of a per-name lock.
		/// </summary>
		private object adapterLock = new object();

		/// <summary>
		/// Starts at 1, and BeginScope and EndScope move it up or down by one.
		/// </summary>
		private int scopeDepth;

		/// <summary>
		/// Passed to the loader's X and to each entry's n when IsEntryCurrent decides whether
		/// cached data is current.
		/// </summary>
		private int cacheTimeout;

		/// <summary>
		/// One lock object per normalized name key. GetOrCreateObject creates them on demand, and
		/// nothing in this class removes them.
		/// </summary>
		CacheDictionary<string, object> locks = new CacheDictionary<string, object>();
		/// <summary>
		/// Each dictionary maps a BuildCacheKey key to a CacheEntry2 whose F holds the array for
		/// that table or procedure. A cached empty array is an answer that none exist, which a
		/// getter returns as an empty array rather than null.
		/// </summary>
		CacheDictionary<string, CacheEntry2>  indexes = new CacheDictionary<string, CacheEntry2> ();
		CacheDictionary<string, CacheEntry2>  columns = new CacheDictionary<string, CacheEntry2> ();
		CacheDictionary<string, CacheEntry2>  parameters = new CacheDictionary<string, CacheEntry2> ();
		CacheDictionary<string, CacheEntry2>  primaryKeys = new CacheDictionary<string, CacheEntry2> ();
		/// <summary>
		/// AddForeignKeys fills foreignPkKeys with partNo 1 and foreignKeys with partNo 2.
		/// GetForeignKeys chooses between them by CacheKind.
		/// </summary>
		CacheDictionary<string, CacheEntry2>  foreignPkKeys = new CacheDictionary<string, CacheEntry2> ();
		CacheDictionary<string, CacheEntry2>  foreignKeys = new CacheDictionary<string, CacheEntry2> ();

		/// <summary>
		/// Set once a non-empty column add runs while the QueryFullMetadata option names Columns.
		/// From then on, GetColumns answers a table that is not cached with an empty array instead
		/// of null.
		/// </summary>
		private bool columnsComplete = false;

		/// <summary>
		/// Holds the flags for primary keys (P), foreign keys by FK side (b) and by PK side (w),
		/// and tables (U). The constructor hands this instance to the loader, and AddCatalogs
		/// passes the current instance to each ObjectStatus.
		/// </summary>
		LoadState loadState = null;

		/// <summary>
		/// Reads the defaults here once, so later changes to the connection's catalog or schema are
		/// not reflected in these fields.
		/// </summary>
		public MetadataCache (DevOpsConnection devOpsConnection, int timeout)
		{
			defaultCatalog = devOpsConnection.GetCatalogName ();
			defaultSchema = devOpsConnection.GetSchemaName ();
			this.connection = devOpsConnection;
			cacheTimeout = timeout;
			scopeDepth = 1;

			loadState = new LoadState ();

			loader = new MetadataLoader (devOpsConnection, loadState);
		}

		/// <summary>
		/// Maps null to an empty string and upper-cases anything else with the current culture, the
		/// same case folding BuildCacheKey applies to keys.
		/// </summary>
		public static string NormalizeCase (string str)
		{
			return (str == null) ? "" : str.ToUpper ();
		}

		/// <summary>
		/// Joins catalog, schema and name, each followed by a NUL; a null part contributes only its
		/// NUL, so null and an empty string give the same key. The whole result is upper-cased, so
		/// lookups ignore case. For example, ("db", "dbo", "orders") gives "DB\0DBO\0ORDERS\0" and
		/// (null, "dbo", null) gives "\0DBO\0\0". The prefix scans elsewhere build a key this way
		/// and pass a shorter length.
		/// </summary>
		public static string BuildCacheKey (string catalog, string schema, string str3)
		{
			string str4 = null;
			if (catalog != null) {
				if (schema != null) {
					if (str3 != null) {
						str4 = catalog + '\0' + schema + '\0' + str3 + '\0';
					} else {
						str4 = catalog + '\0' + schema + "\0\0";
					}
				} else if (str3 != null) {
					str4 = catalog + "\0\0" + str3 + '\0';
				} else {
					str4 = catalog + "\0\0\0";
				}
			} else if (schema != null) {
				if (str3 != null) {
					str4 = "\0" + schema + '\0' + str3 + '\0';
				} else {
					str4 = "\0" + schema + "\0\0";
				}
			} else if (str3 != null) {
				str4 = "\0\0" + str3 + '\0';
			} else {
				str4 = "\0\0\0";
			}
			return str4.ToUpper ();
		}

		/// <summary>
		/// Wraps each catalog in an ObjectStatus that carries this connection and the current
		/// loadState, and files it under the catalog name alone.
		/// </summary>
		public void AddCatalogs (CatalogInfo [] catalogInfo)
		{
			for (int i = 0; i < catalogInfo.Length; i++) {
				loader.A (CacheKind.CATALOGS, catalogInfo [i].GetCatalogName (), null, null, new ObjectStatus (catalogInfo [i], this.connection, loadState));
			}
		}

		/// <summary>
		/// Returns null when the loader's query yields no list, otherwise the items as a
		/// CatalogInfo array.
		/// </summary>
		public CatalogInfo [] GetCatalogs ()
		{
			ItemList<object> items = loader.Q (CacheKind.CATALOGS, null, null, null, null);
			return (items != null) ? (CatalogInfo [])items.ToTypedArray (typeof(CatalogInfo)) : null;
		}

		/// <summary>
		/// Files each schema under the catalog resolved from the row, then the argument, then the
		/// default. The schema name goes in the third key slot and the second is left null.
		/// </summary>
		public void AddSchemas (string catalog, SchemaInfo [] schemaInfo)
		{
			for (int i = 0; i < schemaInfo.Length; i++) {
				SchemaInfo schemaInfo2 = schemaInfo [i];
				string str = ResolveCatalog (catalog, schemaInfo2.GetCatalogName ());
				string str2 = schemaInfo2.GetSchemaName ();
				loader.A (CacheKind.SCHEMATA, str, null, str2, schemaInfo2);
			}
		}

		public SchemaInfo [] GetSchemas (string catalog)
		{
			ItemList<object> items = loader.Q (CacheKind.SCHEMATA, catalog, null, null, null);
			return (items != null) ? (SchemaInfo [])items.ToTypedArray(typeof(SchemaInfo)) : null;
		}

		/// <summary>
		/// Files each table under its own resolved catalog and schema, so a batch that spans
		/// several schemas lands in each of them.
		/// </summary>
		public void AddTables (string catalog, string schema, TableInfo [] tableInfo)
		{
			for (int i = 0; i < tableInfo.Length; i++) {
				TableInfo tableInfo2 = tableInfo [i];
				string str = ResolveCatalog (catalog, tableInfo2.GetCatalogName ());
				string str2 = ResolveSchema (schema, tableInfo2.GetSchemaName ());
				loader.A (CacheKind.TABLES, str, str2, tableInfo2.GetTableName (), tableInfo2);
			}
		}

		/// <summary>
		/// Unless the connection reports support for multiple catalogs or schemas, the connection
		/// default replaces the caller's value, even a non-null one. The loader result is then
		/// filtered. With tableTypes null every row is kept; otherwise only rows whose GetTableType
		/// passes StringUtil.yk against tableTypes are kept. A non-null result with no match gives
		/// an empty array, and a null loader result gives null.
		/// </summary>
		public TableInfo [] GetTables (string catalog, string schema, string table, string[] tableTypes)
		{
			if (!connection.GetBoolOption(DbOptions.SupportsMultipleCatalogs, false)) {
				catalog = defaultCatalog;
			}
			if (!connection.GetBoolOption(DbOptions.SupportsMultipleSchemas, false)) {
				schema = defaultSchema;
			}
			ItemList<object> items = loader.Q (CacheKind.TABLES, catalog, schema, table, tableTypes);
			if (items != null) {
				ItemList<TableInfo> list = new ItemList<TableInfo> (items.GetCount());
				for (int i = 0; i < items.GetCount(); i++) {
					TableInfo tableInfo = (TableInfo)items.ItemAt(i);
					if (tableTypes == null || StringUtil.yk (tableTypes, tableInfo.GetTableType ())) {
						list.Add (tableInfo);
					}
				}
				return list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Resolves names as AddTables does, keyed by the procedure name.
		/// </summary>
		public void AddProcedures (string catalog, string schema, SpInfo [] spInfo)
		{
			for (int i = 0; i < spInfo.Length; i++) {
				SpInfo spInfo2 = spInfo [i];
				string str = ResolveCatalog (catalog, spInfo2.GetCatalogName ());
				string str2 = ResolveSchema (schema, spInfo2.GetSchemaName ());
				loader.A (CacheKind.PROCEDURES, str, str2, spInfo2.GetProcedureName (), spInfo2);
			}
		}

		/// <summary>
		/// Applies the same single-catalog and single-schema overrides as GetTables, but returns
		/// the loader's rows without filtering.
		/// </summary>
		public SpInfo [] GetProcedures (string catalog, string schema, string sp)
		{
			if (!connection.GetBoolOption(DbOptions.SupportsMultipleCatalogs, false)) {
				catalog = defaultCatalog;
			}
			if (!connection.GetBoolOption(DbOptions.SupportsMultipleSchemas, false)) {
				schema = defaultSchema;
			}
			ItemList<object> items = loader.Q (CacheKind.PROCEDURES, catalog, schema, sp, null);
			return (items != null) ? (SpInfo [])items.ToTypedArray (typeof (SpInfo)) : null;
		}

		/// <summary>
		/// A null catalog or schema takes the connection default. With a table name, an exact key
		/// hit returns the cached array, which may be empty; a miss returns an empty array once
		/// columnsComplete is set and null otherwise. Without a table name, the arrays of every key
		/// that StringUtil.oK matches against a shortened key are joined in enumeration order. If
		/// no key matches, the result is null.
		/// </summary>
		public ColumnInfo [] GetColumns (string catalog, string schema, string table)
		{
			if (catalog == null) {
				catalog = defaultCatalog;
			}
			if (schema == null) {
				schema = defaultSchema;
			}
			string str = BuildCacheKey (catalog, schema, table);
			if (table != null) {
				if (columns.ContainsKey (str)) {
					CacheEntry2 entry = columns.P(str);
					return (ColumnInfo [])entry.F;
				}
				if (this.columnsComplete)
					return(new ColumnInfo[0]);
			} else {
				ItemList<ColumnInfo> list = null;
				string str2;
				// Which parts the match uses depends on StringUtil.QL. For ("db", "dbo"), the
				// 8-character key "DB\0DBO\0\0" is passed with length 7. Leaving out the schema
				// passes the catalog key's length minus 2, and leaving out both passes its length
				// minus 3.
				if (!StringUtil.QL(catalog)) {
					if (!StringUtil.QL (schema)) {
						str2 = BuildCacheKey (catalog, schema, null);
						str2 = StringHelper.u (str2, 0, str2.Length - 1);
					} else {
						str2 = BuildCacheKey (catalog, null, null);
						str2 = StringHelper.u (str2, 0, str2.Length - 2);
					}
				} else {
					str2 = BuildCacheKey (catalog, null, null);
					str2 = StringHelper.u (str2, 0, str2.Length - 3);
				}
				Enumerator2 gId = columns.E ();
				while (gId.Ur()) {
					string str3 = (string)gId.UY ();
					if (StringUtil.oK (str3, str2, false)) {
						if (list == null) {
							list = new ItemList<ColumnInfo> ();
						}
						ColumnInfo [] columnInfoArray = (ColumnInfo [])columns.P (str3).F;
						for (int i = 0; i < columnInfoArray.Length; i++) {
							ColumnInfo item = columnInfoArray [i];
							list.Add (item);
						}
					}
				}
				return (list == null) ? null : list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Exact-key lookup only, with no scan, so a null name looks for the key whose name slot is
		/// empty.
		/// </summary>
		public SpParameterInfo [] GetParameters (string catalog, string schema, string name)
		{
			if (catalog == null) {
				catalog = defaultCatalog;
			}
			if (schema == null) {
				schema = defaultSchema;
			}
			string key = BuildCacheKey (catalog, schema, name);
			if (parameters.ContainsKey (key)) {
				CacheEntry2 entry = parameters.P(key);
				return (SpParameterInfo [])entry.F;
			}
			return null;
		}

		/// <summary>
		/// Exact-key lookup, as in GetParameters. A key never added gives null, while a cached
		/// empty array means the table was loaded and has no indexes.
		/// </summary>
		public IndexInfo [] GetIndexes (string catalog, string schema, string tableName)
		{
			if (catalog == null) {
				catalog = defaultCatalog;
			}
			if (schema == null) {
				schema = defaultSchema;
			}
			string str = BuildCacheKey (catalog, schema, tableName);
			if (indexes.ContainsKey (str)) {
				CacheEntry2 entry = indexes.P(str);
				return (IndexInfo [])entry.F;
			}
			return null;
		}

		/// <summary>
		/// With a table name, an exact hit returns the cached array. On a miss, and only once
		/// loadState.P is COMPLETE, the arrays of keys that StringUtil.oo matches against a probe
		/// key without the catalog are merged. Without a table name, the prefix scan from
		/// GetColumns runs, again only when P is COMPLETE. In every other case the result is null.
		/// </summary>
		public PrimaryKeyInfo [] GetPrimaryKeys (string catalog, string schema, string tableName)
		{
			if (catalog == null) {
				catalog = defaultCatalog;
			}
			if (schema == null) {
				schema = defaultSchema;
			}
			if (tableName != null) {
				string str = BuildCacheKey (catalog, schema, tableName);
				if (primaryKeys.ContainsKey (str)) {
					CacheEntry2 entry = primaryKeys.P(str);
					return (PrimaryKeyInfo [])entry.F;
				}
				if (loadState.P == CacheStatus.COMPLETE) {
					string f = null;
					ItemList<PrimaryKeyInfo> list = null;
					// The probe leaves out the catalog when StringUtil.QL reports the catalog but
					// not the schema, and leaves out both when it reports the schema.
					// StringHelper.w is then given 1 or 2 respectively.
					if (!StringUtil.QL (schema)) {
						if (StringUtil.QL (catalog)) {
							f = BuildCacheKey (null, schema, tableName);
							f = StringHelper.w (f, 1);
						}
					} else {
						f = BuildCacheKey (null, null, tableName);
						f = StringHelper.w (f, 2);
					}
					Enumerator2 gId = primaryKeys.E ();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oo (str3, f, false)) {
							if (list == null) {
								list = new ItemList<PrimaryKeyInfo> ();
							}
							PrimaryKeyInfo [] primaryKeyInfoArray = (PrimaryKeyInfo [])primaryKeys.P(str3).F;
							for (int i = 0; i < primaryKeyInfoArray.Length; i++) {
								PrimaryKeyInfo item = primaryKeyInfoArray [i];
								list.Add (item);
							}
						}
					}
					return (list == null) ? null : list.ToArray();
				}
			} else {
				ItemList<PrimaryKeyInfo> list = null;
				if (loadState.P == CacheStatus.COMPLETE) {
					string str4;
					if (!StringUtil.QL (catalog)) {
						if (!StringUtil.QL (schema)) {
							str4 = BuildCacheKey (catalog, schema, null);
							str4 = StringHelper.u (str4, 0, str4.Length - 1);
						} else {
							str4 = BuildCacheKey (catalog, null, null);
							str4 = StringHelper.u (str4, 0, str4.Length - 2);
						}
					} else {
						str4 = BuildCacheKey (catalog, null, null);
						str4 = StringHelper.u (str4, 0, str4.Length - 3);
					}
					Enumerator2 gId = primaryKeys.E();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str4, false)) {
							if (list == null) {
								list = new ItemList<PrimaryKeyInfo> ();
							}
							PrimaryKeyInfo [] primaryKeyInfoArray = (PrimaryKeyInfo [])primaryKeys.P(str3).F;
							for (int k = 0; k < primaryKeyInfoArray.Length; k++) {
								PrimaryKeyInfo item = primaryKeyInfoArray [k];
								list.Add (item);
							}
						}
					}
				}
				return (list == null) ? null : list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// ePart picks the store and its flag: FOREIGN_PK_KEYS reads foreignPkKeys gated by
		/// loadState.b, FOREIGN_KEYS reads foreignKeys gated by loadState.w, and any other kind
		/// gives null. Each direction follows GetPrimaryKeys. An exact hit comes first, then a
		/// probe without the catalog once the flag is COMPLETE. Without a table name, a prefix scan
		/// runs only when the flag is COMPLETE.
		/// </summary>
		public ForeignKeyInfo [] GetForeignKeys (string pkCatalogName, string pkSchemaName, string pkTablename, CacheKind ePart)
		{
			if (pkCatalogName == null) {
				pkCatalogName = defaultCatalog;
			}
			if (pkSchemaName == null) {
				pkSchemaName = defaultSchema;
			}
			if (pkTablename != null) {
				string str = BuildCacheKey (pkCatalogName, pkSchemaName, pkTablename);
				if (ePart == CacheKind.FOREIGN_PK_KEYS) {
					if (foreignPkKeys.ContainsKey (str)) {
						CacheEntry2 entry = foreignPkKeys.P(str);
						return (ForeignKeyInfo [])entry.F;
					}
					if (loadState.b == CacheStatus.COMPLETE) {
						string f = null;
						ItemList<ForeignKeyInfo> list = null;
						if (!StringUtil.QL(pkSchemaName)) {
							if (StringUtil.QL(pkCatalogName)) {
								f = BuildCacheKey (null, pkSchemaName, pkTablename);
								f = StringHelper.w (f, 1);
							}
						} else {
							f = BuildCacheKey (null, null, pkTablename);
							f = StringHelper.w (f, 2);
						}
						Enumerator2 gId = foreignPkKeys.E ();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, f, false)) {
								if (list == null) {
									list = new ItemList<ForeignKeyInfo> ();
								}
								ForeignKeyInfo [] foreignKeyInfoArray = (ForeignKeyInfo [])foreignPkKeys.P(str3).F;
								for (int i = 0; i < foreignKeyInfoArray.Length; i++) {
									ForeignKeyInfo item = foreignKeyInfoArray [i];
									list.Add (item);
								}
							}
						}
						return (list == null) ? null : list.ToArray();
					}
				} else if (ePart == CacheKind.FOREIGN_KEYS) {
					if (foreignKeys.ContainsKey (str)) {
						CacheEntry2 entry = foreignKeys.P(str);
						return (ForeignKeyInfo [])entry.F;
					}
					if (loadState.w == CacheStatus.COMPLETE) {
						string f = null;
						ItemList<ForeignKeyInfo> list = null;
						if (!StringUtil.QL(pkSchemaName)) {
							if (StringUtil.QL(pkCatalogName)) {
								f = BuildCacheKey (null, pkSchemaName, pkTablename);
								f = StringHelper.w (f, 1);
							}
						} else {
							f = BuildCacheKey (null, null, pkTablename);
							f = StringHelper.w (f, 2);
						}
						Enumerator2 gId = foreignKeys.E();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, f, false)) {
								if (list == null) {
									list = new ItemList<ForeignKeyInfo> ();
								}
								ForeignKeyInfo [] foreignKeyInfoArray = (ForeignKeyInfo [])foreignKeys.P(str3).F;
								for (int i = 0; i < foreignKeyInfoArray.Length; i++) {
									ForeignKeyInfo item = foreignKeyInfoArray [i];
									list.Add (item);
								}
							}
						}
						return (list == null) ? null : list.ToArray();
					}
				}
			} 
			else 
			{
				ItemList<ForeignKeyInfo> list = null;
				string str;
				if (!StringUtil.QL(pkCatalogName)) {
					if (!StringUtil.QL(pkSchemaName)) {
						str = BuildCacheKey (pkCatalogName, pkSchemaName, null);
						str = StringHelper.u (str, 0, str.Length - 1);
					} else {
						str = BuildCacheKey (pkCatalogName, null, null);
						str = StringHelper.u (str, 0, str.Length - 2);
					}
				} else {
					str = BuildCacheKey (pkCatalogName, null, null);
					str = StringHelper.u (str, 0, str.Length - 3);
				}
				// If neither flag is COMPLETE, a request without a table name returns null even
				// when some per-table entries are cached.
				if (ePart == CacheKind.FOREIGN_PK_KEYS && loadState.b == CacheStatus.COMPLETE) {
					Enumerator2 gId = foreignPkKeys.E ();
					while (gId.Ur()) {
						string str4 = (string)gId.UY ();
						if (StringUtil.oK (str4, str, false)) {
							if (list == null) {
								list = new ItemList<ForeignKeyInfo>();
							}
							ForeignKeyInfo [] foreignKeyInfoArray = (ForeignKeyInfo[])foreignPkKeys.P(str4).F;
							for (int i = 0; i < foreignKeyInfoArray.Length; i++) {
								ForeignKeyInfo item = foreignKeyInfoArray [i];
								list.Add (item);
							}
						}
					}
					return (list == null) ? null : list.ToArray ();
				}
				if (ePart == CacheKind.FOREIGN_KEYS && loadState.w == CacheStatus.COMPLETE) {
					Enumerator2 gId = foreignKeys.E();
					while (gId.Ur()) {
						string str4 = (string)gId.UY ();
						if (StringUtil.oK (str4, str, false)) {
							if (list == null) {
								list = new ItemList<ForeignKeyInfo> ();
							}
							ForeignKeyInfo [] foreignKeyInfoArray = (ForeignKeyInfo [])foreignKeys.P(str4).F;
							for (int i = 0; i < foreignKeyInfoArray.Length; i++) {
								ForeignKeyInfo item = foreignKeyInfoArray [i];
								list.Add (item);
							}
						}
					}
					return (list == null) ? null : list.ToArray();
				}
			}
			return null;
		}

		/// <summary>
		/// A null or empty result is still cached as an empty array under the requested key.
		/// Otherwise all rows go under one key built from the first row's catalog and schema and
		/// the caller's table name. Unlike AddColumns, rows are not grouped per table.
		/// </summary>
		public void AddIndexes (string catalog, string schema, string table, IndexInfo [] partinfo)
		{
			if (partinfo == null || partinfo.Length == 0) {
				string str = BuildCacheKey (ResolveCatalog(catalog, null), ResolveSchema(schema, null), table);
				PutIndexes (str, new IndexInfo[0]);
			} else {
				string str2 = BuildCacheKey (ResolveCatalog(catalog, partinfo[0].GetCatalogName()),ResolveSchema(schema, partinfo[0].GetSchemaName()), table);
				PutIndexes (str2, partinfo);
			}
		}

		/// <summary>
		/// Rows are grouped per table when the request could span tables: no table name, or a null
		/// catalog or schema on a server that reports multiple catalogs or schemas. Each row's key
		/// comes from its own names, resolved against the arguments and the defaults. For example,
		/// rows for orders and items in catalog db, schema dbo give two entries,
		/// "DB\0DBO\0ORDERS\0" and "DB\0DBO\0ITEMS\0".
		/// </summary>
		public void AddPrimaryKeys (string catalog, string schema, string table, PrimaryKeyInfo [] partinfo)
		{
			if (partinfo == null || partinfo.Length == 0) {
				string str = BuildCacheKey (ResolveCatalog(catalog, null), ResolveSchema(schema, null), table);
				PutPrimaryKeys(str, new PrimaryKeyInfo[0]);
			} 
			else 
			{
				if (table == null || (catalog == null && connection.GetBoolOption(DbOptions.SupportsMultipleCatalogs, false)) || (schema == null && connection.GetBoolOption(DbOptions.SupportsMultipleSchemas, false))) {
					CacheDictionary<string, ItemList<PrimaryKeyInfo>> dictionary = new CacheDictionary<string, ItemList<PrimaryKeyInfo>> ();
					for (int i = 0; i < partinfo.Length; i++) {
						PrimaryKeyInfo partInfo = partinfo [i];
						string str = ResolveCatalog(catalog, partInfo.GetCatalogName());
						string str2 = ResolveSchema(schema, partInfo.GetSchemaName());
						string str3 = partInfo.GetTableName();
						string key = BuildCacheKey (str, str2, str3);
						ItemList<PrimaryKeyInfo> list = dictionary.ContainsKey (key) ? dictionary.P(key) : new ItemList<PrimaryKeyInfo> ();
						dictionary.c (key, list);
						list.Add (partInfo);
					}
					Enumerator2 gId = dictionary.E ();
					while (gId.Ur()) {
						string str = (string)gId.UY ();
						ItemList<PrimaryKeyInfo> list = dictionary.P(str);
						PutPrimaryKeys(str, list.ToArray());
					}
					// P becomes COMPLETE only for a fetch that named no table and no catalog or
					// schema the server would treat as a filter. This is the flag the fallback
					// scans in GetPrimaryKeys wait for.
					if (table == null && (!connection.GetBoolOption (DbOptions.SupportsMultipleCatalogs, false) || catalog == null) && (schema == null || !connection.GetBoolOption (DbOptions.SupportsMultipleSchemas, false))) {
						this.loadState.P = CacheStatus.COMPLETE;
					}
				} else {
					string str = BuildCacheKey (ResolveCatalog(catalog, partinfo[0].GetCatalogName()), ResolveSchema(schema, partinfo[0].GetSchemaName()), table);
					PutPrimaryKeys(str, partinfo);
				}
			}
		}

		/// <summary>
		/// partNo selects the side. With 1, rows are keyed by their FK catalog, schema and table
		/// and fill foreignPkKeys; with 2, they are keyed by the PK side and fill foreignKeys. With
		/// any other value, keys are still resolved but PutForeignKeys stores nothing.
		/// </summary>
		public void AddForeignKeys (string pkCatalogName, string pkSchemaName, string pkTablename, int partNo, ForeignKeyInfo [] partinfo)
		{
			if (partinfo == null || partinfo.Length == 0) {
				string str = BuildCacheKey (ResolveCatalog(pkCatalogName, null), ResolveSchema(pkSchemaName, null), pkTablename);
				PutForeignKeys (str, partNo, new ForeignKeyInfo[0]);
			} 
			else 
			{
				if (pkTablename == null || (pkCatalogName == null && connection.GetBoolOption (DbOptions.SupportsMultipleCatalogs, false)) || (pkSchemaName == null && connection.GetBoolOption (DbOptions.SupportsMultipleSchemas, false))) {
					CacheDictionary<string, ItemList<ForeignKeyInfo>> dictionary = new CacheDictionary<string, ItemList<ForeignKeyInfo>> ();
					for (int i = 0; i < partinfo.Length; i++) {
						ForeignKeyInfo partInfo = partinfo [i];
						string str = ResolveCatalog(pkCatalogName, partNo == 1 ? partInfo.GetFkCatalogName() : partInfo.GetPkCatalogName());
						string str2 = ResolveSchema(pkSchemaName, partNo == 1 ? partInfo.GetFkSchemaName() : partInfo.GetPkSchemaName());
						string str3 = partNo == 1 ? partInfo.GetFkTableName() : partInfo.GetPkTableName();
						string key = BuildCacheKey (str, str2, str3);
						ItemList<ForeignKeyInfo> list = dictionary.ContainsKey (key) ? dictionary.P(key) : new ItemList<ForeignKeyInfo> ();
						dictionary.c (key, list);
						list.Add (partInfo);
					}
					Enumerator2 gId = dictionary.E ();
					while (gId.Ur()) {
						string str = (string)gId.UY ();
						ItemList<ForeignKeyInfo> list = dictionary.P(str);
						PutForeignKeys(str, partNo, list.ToArray());
					}
					// Uses the whole-scope test from AddPrimaryKeys, setting b for partNo 1 and w
					// for partNo 2.
					if (pkTablename == null && (!connection.GetBoolOption (DbOptions.SupportsMultipleCatalogs, false) || pkCatalogName == null) && (pkSchemaName == null || !connection.GetBoolOption (DbOptions.SupportsMultipleSchemas, false))) {
						if (partNo == 1) {
							this.loadState.b = CacheStatus.COMPLETE;
						} else if (partNo == 2) {
							this.loadState.w = CacheStatus.COMPLETE;
						}
					}
				} else {
					// The single-table key combines the first row's catalog and schema from the
					// selected side with the caller's table name.
					string str = BuildCacheKey (ResolveCatalog(pkCatalogName, partNo == 1 ? partinfo[0].GetFkCatalogName() : partinfo[0].GetPkCatalogName()), ResolveSchema(pkSchemaName, partNo == 1 ? partinfo[0].GetFkSchemaName() : partinfo[0].GetPkSchemaName()), pkTablename);
					PutForeignKeys (str, partNo, partinfo);
				}
			}
		}

		/// <summary>
		/// Empty input caches an empty array under the requested key. Otherwise rows are grouped
		/// per table under the same test as AddPrimaryKeys, or filed together under the requested
		/// table using the first row's catalog and schema.
		/// </summary>
		public void AddColumns (string catalog, string schema, string table, ColumnInfo [] colInfo)
		{
			if (colInfo == null || colInfo.Length == 0) {
				this.PutColumns(BuildCacheKey(ResolveCatalog(catalog, null), ResolveSchema(schema, null), table), new ColumnInfo[0]);
			} 
			else 
			{
				if (table == null || (catalog == null && connection.GetBoolOption (DbOptions.SupportsMultipleCatalogs, false)) || (schema == null && connection.GetBoolOption (DbOptions.SupportsMultipleSchemas, false))) {
					CacheDictionary<string, ItemList<ColumnInfo>> dictionary = new CacheDictionary<string, ItemList<ColumnInfo>> ();
					for (int i = 0; i < ((colInfo == null) ? 0 : colInfo.Length); i++) {
						ColumnInfo columnInfo = colInfo [i];
						string str = ResolveCatalog(catalog, columnInfo.GetCatalogName());
						string str2 = ResolveSchema(schema, columnInfo.GetSchemaName());
						string str3 = columnInfo.GetTableName();
						string key = BuildCacheKey (str, str2, str3);
						ItemList<ColumnInfo> list = dictionary.ContainsKey (key) ? dictionary.P(key) : new ItemList<ColumnInfo> ();
						dictionary.c (key, list);
						list.Add (columnInfo);
					}
					Enumerator2 gId = dictionary.E ();
					while (gId.Ur()) {
						string str = (string)gId.UY ();
						ItemList<ColumnInfo> list = dictionary.P(str);
						this.PutColumns(str, list.ToArray());
					}
				} else {
					this.PutColumns(BuildCacheKey(ResolveCatalog(catalog, colInfo[0].GetCatalogName()), ResolveSchema(schema, colInfo[0].GetSchemaName()), table), colInfo);
				}

				// Only a non-empty add reaches this point. columnsComplete is set when
				// StringUtil.yM returns a value above -1 for "Columns" in the QueryFullMetadata
				// option; only ResetCaches clears it.
				if (StringUtil.yM((string[])connection.GetDbOption(DbOptions.QueryFullMetadata), "Columns") > -1) {
					this.columnsComplete = true;
				}
			}
		}

		/// <summary>
		/// Works like AddIndexes: one key per call from the first row's catalog and schema, with an
		/// empty array cached for an empty result.
		/// </summary>
		public void AddParameters (string catalog, string schema, string name, SpParameterInfo [] spParameterInfo)
		{
			if (spParameterInfo == null || spParameterInfo.Length == 0) {
				string str = BuildCacheKey (ResolveCatalog(catalog, null), ResolveSchema(schema, null), name);
				PutParameters(str, new SpParameterInfo[0]);
			} else {
				string str2 = BuildCacheKey (ResolveCatalog(catalog, spParameterInfo[0].GetCatalogName()), ResolveSchema(schema, spParameterInfo[0].GetSchemaName()), name);
				PutParameters (str2, spParameterInfo);
			}
		}

		/// <summary>
		/// Routes only the four loader-held kinds and ignores any other. table is passed on only
		/// for TABLES, and schema only for TABLES and PROCEDURES.
		/// </summary>
		public void ApplyStatus (CacheKind ePart, string catalog, string schema, string[] table, CacheStatus eStatus)
		{
			if (ePart == CacheKind.CATALOGS) {
				SetCatalogsStatus(eStatus);
			} else if (ePart == CacheKind.SCHEMATA) {
				this.SetSchemataStatus(catalog, eStatus);
			} else if (ePart == CacheKind.TABLES) {
				this.SetTableStatus(catalog, schema, table, eStatus);
			} else if (ePart == CacheKind.PROCEDURES) {
				SetProceduresStatus(catalog, schema, eStatus);
			}
		}

		public void ResetCaches ()
		{
			// Locks the loader present at entry, which RemoveEntries also locks. Once the loader
			// is replaced, later callers lock the new one.
			lock(this.GetLoader(CacheKind.CATALOGS, null, null, null))
			{
				// Everything is rebuilt only while X reports the loader still current for
				// cacheTimeout. The LoadState is replaced either way, which drops all
				// completeness flags, and a rebuilt loader shares the new one.
				loadState = new LoadState ();
				if (loader.X(cacheTimeout)) {
					loader = new MetadataLoader (this.connection, loadState);
					// primaryKeys, foreignPkKeys and foreignKeys are not replaced here, so their
					// entries survive a reset.
					indexes = new CacheDictionary<string, CacheEntry2>();
					columns = new CacheDictionary<string, CacheEntry2>();
					parameters = new CacheDictionary<string, CacheEntry2>();
					this.columnsComplete = false;
				}
			}
		}

		/// <summary>
		/// ALL and the loader-held kinds defer to loader.X for the whole loader. For per-table
		/// kinds with a name and catalog, only the exact key is checked, a null schema takes the
		/// default, and a missing entry gives false. With a name but no catalog, the result is true
		/// if any still-current key matches a probe built without the catalog (and without the
		/// schema when it is null). Without a name, the same test runs over keys matching the
		/// catalog/schema prefix.
		/// </summary>
		public bool IsEntryCurrent (CacheKind ePart, string catalog, string schema, string name)
		{
			if (ePart == CacheKind.ALL || ePart == CacheKind.CATALOGS || ePart == CacheKind.SCHEMATA || ePart == CacheKind.TABLES || ePart == CacheKind.PROCEDURES) {
				return loader.X (cacheTimeout);
			}
			if (name != null) {
				if (catalog != null) {
					string str = "";
					string str2 = schema == null ? defaultSchema : schema;
					str = BuildCacheKey (catalog, str2, name);
					if (ePart == CacheKind.COLUMNS) {
						if (columns.ContainsKey (str)) {
							return columns.P(str).n(cacheTimeout);
						}
					} else if (ePart == CacheKind.INDICES) {
						if (indexes.ContainsKey (str)) {
							return indexes.P(str).n(cacheTimeout);
						}
					} else if (ePart == CacheKind.STORED_PROCEDURES) {
						if (parameters.ContainsKey (str)) {
							return parameters.P(str).n(cacheTimeout);
						}
					} else if (ePart == CacheKind.PRIMARY_KEYS) {
						if (primaryKeys.ContainsKey (str)) {
							return primaryKeys.P(str).n(cacheTimeout);
						}
					} else if (ePart == CacheKind.FOREIGN_PK_KEYS) {
						if (foreignPkKeys.ContainsKey (str)) {
							return foreignPkKeys.P(str).n(cacheTimeout);
						}
					} else if (ePart == CacheKind.FOREIGN_KEYS && foreignKeys.ContainsKey (str)) {
						return foreignKeys.P(str).n(cacheTimeout);
					}
				} else {
					string str;
					if (schema == null) {
						str = BuildCacheKey (null, null, name);
						str = StringHelper.w (str, 2);
					} else {
						str = BuildCacheKey (null, schema, name);
						str = StringHelper.w (str, 1);
					}
					if (ePart == CacheKind.COLUMNS) {
						Enumerator2 gId = columns.E ();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && columns.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					} else if (ePart == CacheKind.INDICES) {
						Enumerator2 gId = indexes.E();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && indexes.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					} else if (ePart == CacheKind.STORED_PROCEDURES) {
						Enumerator2 gId = parameters.E();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && parameters.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					} else if (ePart == CacheKind.PRIMARY_KEYS) {
						Enumerator2 gId = primaryKeys.E ();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && primaryKeys.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					} else if (ePart == CacheKind.FOREIGN_PK_KEYS) {
						Enumerator2 gId = foreignPkKeys.E ();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && foreignPkKeys.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					} else if (ePart == CacheKind.FOREIGN_KEYS) {
						Enumerator2 gId = foreignKeys.E ();
						while (gId.Ur()) {
							string str3 = (string)gId.UY ();
							if (StringUtil.oo (str3, str, false) && foreignKeys.P(str3).n(cacheTimeout)) {
								return true;
							}
						}
					}
				}
			} else {
				string str;
				// Unlike GetColumns, this tests catalog and schema against null rather than
				// through StringUtil.QL.
				if (catalog != null) {
					if (schema != null) {
						str = BuildCacheKey (catalog, schema, null);
						str = StringHelper.u (str, 0, str.Length - 1);
					} else {
						str = BuildCacheKey (catalog, null, null);
						str = StringHelper.u (str, 0, str.Length - 2);
					}
				} else {
					str = BuildCacheKey (catalog, null, null);
					str = StringHelper.u (str, 0, str.Length - 3);
				}
				if (ePart == CacheKind.COLUMNS) {
					Enumerator2 gId = columns.E ();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && columns.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				} else if (ePart == CacheKind.INDICES) {
					Enumerator2 gId = indexes.E();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && indexes.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				} else if (ePart == CacheKind.STORED_PROCEDURES) {
					Enumerator2 gId = parameters.E();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && parameters.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				} else if (ePart == CacheKind.PRIMARY_KEYS) {
					Enumerator2 gId = primaryKeys.E ();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && primaryKeys.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				} else if (ePart == CacheKind.FOREIGN_PK_KEYS) {
					Enumerator2 gId = foreignPkKeys.E ();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && foreignPkKeys.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				} else if (ePart == CacheKind.FOREIGN_KEYS) {
					Enumerator2 gId = foreignKeys.E ();
					while (gId.Ur()) {
						string str3 = (string)gId.UY ();
						if (StringUtil.oK (str3, str, false) && foreignKeys.P(str3).n(cacheTimeout)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Names are normalized first, so the key matches what was stored. Loader-held kinds are
		/// removed through loader.c and swap in a fresh LoadState; the loader is not handed the new
		/// one here. Per-table kinds check ContainsKey outside the lock to skip locking when the
		/// key is absent, then check again inside because another thread may have removed it in the
		/// meantime. The removal is made on the object Clone returns, which then replaces the
		/// field.
		/// </summary>
		public void RemoveEntries (CacheKind ePart, string catalog, string schema, string name)
		{
			string[] strArray = NormalizeNames (ePart, catalog, schema, name);
			object syncRoot = this.GetLoader (ePart, catalog, schema, name);
			if (ePart == CacheKind.CATALOGS || ePart == CacheKind.SCHEMATA || ePart == CacheKind.TABLES || ePart == CacheKind.PROCEDURES) {
				lock(syncRoot)
				{
					loader.c(ePart, strArray [0], strArray [1], strArray [2]);
					loadState = new LoadState ();
				}
			} else if (ePart == CacheKind.COLUMNS) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (columns.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (columns.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)columns.Clone ();
							dictionary.E (str);
							columns = dictionary;
						}
					}
				}
			} else if (ePart == CacheKind.INDICES) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (indexes.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (indexes.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)indexes.Clone ();
							dictionary.E (str);
							indexes = dictionary;
						}
					}
				}
			} else if (ePart == CacheKind.STORED_PROCEDURES) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (parameters.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (parameters.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)parameters.Clone ();
							dictionary.E (str);
							parameters = dictionary;
						}
					}
				}
			} else if (ePart == CacheKind.PRIMARY_KEYS) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (primaryKeys.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (primaryKeys.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)primaryKeys.Clone ();
							dictionary.E (str);
							primaryKeys = dictionary;
						}
					}
				}
			} else if (ePart == CacheKind.FOREIGN_PK_KEYS) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (foreignPkKeys.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (foreignPkKeys.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)foreignPkKeys.Clone ();
							dictionary.E (str);
							foreignPkKeys = dictionary;
						}
					}
				}
			} else if (ePart == CacheKind.FOREIGN_KEYS) {
				string str = BuildCacheKey(strArray [0], strArray [1], strArray [2]);
				if (foreignKeys.ContainsKey (str)) {
					lock(syncRoot)
					{
						if (foreignKeys.ContainsKey (str)) {
							CacheDictionary < string, CacheEntry2 > dictionary = (CacheDictionary<string, CacheEntry2>)foreignKeys.Clone ();
							dictionary.E (str);
							foreignKeys = dictionary;
						}
					}
				}
			}
		}

		/// <summary>
		/// Delegates to the loader's S and leaves the per-table dictionaries as they are.
		/// </summary>
		public void Release ()
		{
			loader.S ();
		}

		/// <summary>
		/// Returns one lock object per normalized name. The kind only affects which parts
		/// NormalizeNames keeps, so COLUMNS and INDICES for the same table share an object, and
		/// every CATALOGS request shares the one under "\0\0\0". The first ContainsKey skips
		/// locking when the object already exists; the second, under the lock on locks, stops two
		/// threads from each adding one.
		/// </summary>
		public Object GetOrCreateObject (CacheKind ePart, string catalog, string schema, string name)
		{
			if (ePart == CacheKind.METADATAADAPTER) {
				return this.adapterLock;
			}
			string[] strArray = NormalizeNames (ePart, catalog, schema, name);
			string str = BuildCacheKey (strArray [0], strArray [1], strArray [2]);
			if (!this.locks.ContainsKey (str)) {
				lock (this.locks) {
					if (!this.locks.ContainsKey (str)) {
						this.locks.c (str, new object ());
					}
				}
			}
			return this.locks.P(str);
		}

		/// <summary>
		/// Ignores all arguments and returns the current loader, which ResetCaches and
		/// RemoveEntries use as a lock object.
		/// </summary>
		public object GetLoader (CacheKind ePart, string catalog, string schema, string name)
		{
			return this.loader;
		}

		/// <summary>
		/// Records only TABLES, in loadState.U; other kinds are ignored.
		/// </summary>
		public void SetStateValue (CacheKind ePart, CacheStatus eStatus)
		{
			if (ePart == CacheKind.TABLES) {
				this.loadState.U = eStatus;
			}
		}

		/// <summary>
		/// No bounds are checked, so unmatched EndScope calls can take scopeDepth to zero or below.
		/// </summary>
		public void BeginScope ()
		{
			this.scopeDepth++;
		}

		public void EndScope ()
		{
			this.scopeDepth--;
		}

		/// <summary>
		/// Each put builds a new CacheEntry2 holding the array in F and Clock.T() in s, rather than
		/// reusing an existing entry; the getters read F back.
		/// </summary>
		private void PutColumns (string fqnn, ColumnInfo [] columnInfo)
		{
			CacheEntry2 entry = new CacheEntry2 ();
			entry.F = columnInfo;
			entry.s = Clock.T ();
			columns.c (fqnn, entry);
		}

		private void PutIndexes (String fqnn, IndexInfo [] indexInfo)
		{
			CacheEntry2 entry = new CacheEntry2 ();
			entry.F = indexInfo;
			entry.s = Clock.T ();
			indexes.c (fqnn, entry);
		}

		private void PutParameters (String fqnn, SpParameterInfo[] parameterInfo)
		{
			CacheEntry2 entry = new CacheEntry2 ();
			entry.F = parameterInfo;
			entry.s = Clock.T ();
			parameters.c (fqnn, entry);
		}

		private void PutPrimaryKeys (String fqnn, PrimaryKeyInfo [] keyInfo)
		{
			CacheEntry2 entry = new CacheEntry2 ();
			entry.F = keyInfo;
			entry.s = Clock.T ();
			primaryKeys.c (fqnn, entry);
		}

		/// <summary>
		/// partNo 1 goes to foreignPkKeys and 2 to foreignKeys. Any other value builds the entry
		/// but stores it nowhere.
		/// </summary>
		private void PutForeignKeys (string fqnn, int partNo, ForeignKeyInfo [] keyInfo)
		{
			CacheEntry2 entry = new CacheEntry2 ();
			entry.F = keyInfo;
			entry.s = Clock.T ();
			if (partNo == 1) {
				foreignPkKeys.c (fqnn, entry);
			} else if (partNo == 2) {
				foreignKeys.c (fqnn, entry);
			}
		}

		/// <summary>
		/// COMPLETE is never overwritten, so a later status report cannot downgrade a fully loaded
		/// catalog list.
		/// </summary>
		private void SetCatalogsStatus(CacheStatus eStatus)
		{
			if (loader.y != CacheStatus.COMPLETE) {
				loader.y = eStatus;
			}
		}

		/// <summary>
		/// A null catalog applies the status to every ObjectStatus from loader.L. Otherwise it
		/// applies only to the one loader.I returns, and nothing happens when that is null. As with
		/// catalogs, a COMPLETE status is kept.
		/// </summary>
		private void SetSchemataStatus(string catalog, CacheStatus eStatus)
		{
			if (catalog == null) {
				ItemList<ObjectStatus> listReverse = loader.L ();
				for (int i = 0; i < listReverse.GetCount(); i++) {
					ObjectStatus sVar = listReverse.ItemAt(i);
					if (sVar.bmq != CacheStatus.COMPLETE) {
						sVar.bmq = eStatus;
					}
				}
			} else {
				ObjectStatus sVar = loader.I(catalog);
				if (sVar != null && sVar.bmq != CacheStatus.COMPLETE) {
					sVar.bmq = eStatus;
				}
			}
		}

		/// <summary>
		/// Fans out like SetSchemataStatus, but hands schema, table and status to each
		/// ObjectStatus's q, with no COMPLETE check here.
		/// </summary>
		public void SetTableStatus(string catalog, string schema, string[] table, CacheStatus eStatus)
		{
			if (catalog == null) {
				ItemList<ObjectStatus> listReverse = loader.L ();
				for (int i = 0; i < listReverse.GetCount(); i++) {
					ObjectStatus sVar = listReverse.ItemAt(i);
					sVar.q(schema, table, eStatus);
				}
			} else {
				ObjectStatus sVar = loader.I(catalog);
				if (sVar != null) {
					sVar.q(schema, table, eStatus);
				}
			}
		}

		/// <summary>
		/// Fans out like SetTableStatus, passing only schema and status to R.
		/// </summary>
		private void SetProceduresStatus (string catalog, string schema, CacheStatus eStatus)
		{
			if (catalog == null) {
				ItemList<ObjectStatus> listReverse = loader.L ();
				for (int i = 0; i < listReverse.GetCount(); i++) {
					ObjectStatus sVar = listReverse.ItemAt(i);
					sVar.R (schema, eStatus);
				}
			} else {
				ObjectStatus sVar = loader.I (catalog);
				if (sVar != null) {
					sVar.R (schema, eStatus);
				}
			}
		}

		/// <summary>
		/// Uses the row's own catalog, then the caller's argument, then defaultCatalog, moving to
		/// the next only when StringUtil.QL reports the current one. A row naming catalog "sales"
		/// that QL does not report resolves to "sales", whatever the argument.
		/// </summary>
		private string ResolveCatalog (string catalog, string infoCatalogName)
		{
			string result = infoCatalogName;
			if (StringUtil.QL(infoCatalogName)) {
				result = catalog;
				if (StringUtil.QL (result)) {
					result = defaultCatalog;
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the same precedence as ResolveCatalog to the schema: row value, then argument,
		/// then defaultSchema.
		/// </summary>
		private string ResolveSchema (string schema, string infoSchemaName)
		{
			string result = infoSchemaName;
			if (StringUtil.QL (infoSchemaName)) {
				result = schema;
				if (StringUtil.QL (result)) {
					result = defaultSchema;
				}
			}
			return result;
		}
				
		/// <summary>
		/// Keeps only the parts that identify an entry of each kind: CATALOGS keeps none, SCHEMATA
		/// keeps the catalog, TABLES and PROCEDURES keep catalog and schema, and per-table kinds
		/// keep all three. A kept catalog or schema that is null takes the default, but the name is
		/// never defaulted. For example, (TABLES, null, null, "orders") becomes {defaultCatalog,
		/// defaultSchema, null}.
		/// </summary>
		private string [] NormalizeNames (CacheKind ePart, string catalog, string schema, string name)
		{
			switch (ePart) {
			case CacheKind.CATALOGS:
				catalog = null;
				schema = null;
				name = null;
				break;
			case CacheKind.SCHEMATA:
				catalog = catalog != null ? catalog : this.defaultCatalog;
				schema = null;
				name = null;
				break;
			case CacheKind.TABLES:
			case CacheKind.PROCEDURES:
				catalog = catalog != null ? catalog : this.defaultCatalog;
				schema = schema != null ? schema : this.defaultSchema;
				name = null;
				break;
			default:
				catalog = catalog != null ? catalog : this.defaultCatalog;
				schema = schema != null ? schema : this.defaultSchema;
				break;
			}
			return new string[] {
				catalog,
				schema,
				name
			};
		}
	}
}
