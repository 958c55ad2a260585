/*
 * Serves result pages to the caller from either a cache row source or a client row source, chosen
 * by a flag, and asks the client source for more pages by writing "CLIENTPAGE=offset:size" keys
 * into it. After each fetched page, the reader drops rows whose key columns repeat rows seen near
 * the edges of the previous page, provided every view key column is found in the SELECT list.
 * IndexInfoLoader turns the key columns reported for a table into one index row each.
 */
using EvdeFen.Sql;

namespace DevOpsConnector {
internal sealed class PagedDataReader: IPageReader, IRecordSource, IResultReader {
	private int rowOffset;

	private int pageSize;

	private bool refillPending;

	private IRowSource cacheSource;

	private IRowSource clientSource;

	private int duplicateCheckCount;

	private System.Exception lastError;

	private ItemList<string> keyColumns;

	private DevOpsConnection connection;

	private CacheDictionary<string, string> previousHashes;

	private CacheDictionary<string, string> previousKeys;

	private CacheDictionary<string, ColumnGroup> views;

	private static readonly string ClientPagePrefix = "CLIENTPAGE=";

	private static readonly int DefaultDuplicateCheckCount = 100;

	private bool useCache = false;

	// Constructors


	public PagedDataReader(DevOpsConnection connection, IRowSource cacheSource, IRowSource clientSource) {
		rowOffset = 0;
		pageSize = -1;
		this.cacheSource = cacheSource;
		this.cacheSource.Properties.Set("pageprovider", this);
		this.clientSource = clientSource;
		this.clientSource.Properties.Set("pageprovider", this);
		this.connection = connection;
		previousHashes = new CacheDictionary<string, string>();
		previousKeys = new CacheDictionary<string, string>();
		duplicateCheckCount = StringUtil.ToInt(this.connection.GetConnectionProperty("DUPLICATECHECKCOUNT"), DefaultDuplicateCheckCount);
	}


	// Methods


	public static int ParsePageKey(string key, int[] pageSize) {
		string value;
		string[] parts;
		int result;
		bool matches = key.StartsWith(ClientPagePrefix);
		if ( !matches) {
			result = -1;
		}
		else {
			value = StringHelper.Substring(key, ClientPagePrefix.Length, key.Length);
			parts = StringUtil.Split(value, true, ":");
			matches = parts.Length == 2;
			if ( !matches) {
				result = -1;
			}
			else {
				matches = pageSize == null || !(pageSize.Length > 0);
				if ( !matches) {
					pageSize[0] = StringUtil.ToInt(parts[1], -1);
				}
				result = StringUtil.ToInt(parts[0], -1);
			}
		}
		return result;
	}


	public void SetPageSize(int size) {
		pageSize = size;
	}


	public void SetRowOffset(int offset) {
		rowOffset = offset;
	}


	public void SetUseCache(bool value) {
		this.useCache = value;
	}


	/// <summary>
	/// Empty rows are ignored. In cache mode the row goes to the cache source; otherwise its text
	/// is not used and only triggers page requests to the client source.
	/// </summary>
	public void WriteRow(string row) {
		bool isEmpty = StringUtil.IsNullOrEmpty(row);
		if (isEmpty) {
			return;
		}
		if (this.useCache) {
			cacheSource.WriteRow(row);
		}
		else {
			RequestPages(this.clientSource);
		}
	}


	public void Reset() {
		cacheSource.Reset();
		this.clientSource.Reset();
	}


	public bool HasNext() {
		return this.useCache ? cacheSource.HasNext() : this.clientSource.HasNext();
	}


	public string GetNextKey() {
		return this.useCache ? cacheSource.GetNextKey() : this.clientSource.GetNextKey();
	}


	/// <summary>
	/// A failure caused by KeyNotFoundError is absorbed unless ThrowsKeyNotFound is true: the
	/// reader moves on to the next page by recursion, or returns an empty page and keeps the error
	/// for GetLastError.
	/// </summary>
	public ItemList<DataRow2> FetchPage() {
		ItemList<DataRow2> page;
		bool keyNotFound;
		ItemList<DataRow2> result;
		bool rethrow;
		try {
			page = this.useCache ? cacheSource.FetchPage() : this.clientSource.FetchPage();
		} catch(DataAccessException ex) {
			keyNotFound = StringUtil.HasCause(ex, typeof(KeyNotFoundError));
			rethrow = !keyNotFound || connection.GetBoolConnectionProperty("ThrowsKeyNotFound", false);
			if ( !rethrow) {
				if (HasNext()) {
					page = FetchPage();
				}
				else {
					page = new ItemList<DataRow2>();
					lastError = ex;
				}
			}
			else {
				throw;
			}
		}
		// The flag is reused here to mean "skip key resolution", so key columns are looked up on a
		// non-cache fetch only while no views have been loaded.
		rethrow = this.views != null || this.useCache;
		if ( !rethrow) {
			this.ResolveKeyColumns();
		}
		// A refill deferred by RequestPages, because the queue was full, is issued now that a page
		// has been consumed.
		if (refillPending) {
			RequestPages(this.useCache ? cacheSource : this.clientSource);
			refillPending = false;
		}
		this.RemoveDuplicates(page);
		result = page;
		return result;
	}


	public ItemList<DataRow2> FetchAllRows() {
		return this.useCache ? cacheSource.FetchAllRows() : this.clientSource.FetchAllRows();
	}


	public ColumnGroup GetMetadata() {
		return this.useCache ? cacheSource.GetMetadata() : this.clientSource.GetMetadata();
	}


	public System.Exception GetLastError() {
		return lastError;
	}


	/// <summary>
	/// For a synced client source, it tops the queue up to capacity under the source's lock. For
	/// example, capacity 4 with 1 queued sends 3 requests. A full queue sets refillPending instead.
	/// </summary>
	private void RequestPages(IRowSource source) {
		SyncedRowSource synced;
		int missing;
		if (this.clientSource is SyncedRowSource) {
			synced = (SyncedRowSource) source;
			lock (synced) {
				missing = synced.Capacity - synced.Queue.Count;
				if (missing > 0) {
					for (int i = 0; i < missing; i++) {
						RequestNextPage(source);
					}
				}
				else {
					refillPending = true;
				}
			}
		}
		else {
			RequestNextPage(source);
		}
	}


	/// <summary>
	/// Each request advances rowOffset by pageSize, so offset 0 and size 50 yield "CLIENTPAGE=0:50"
	/// and then "CLIENTPAGE=50:50".
	/// </summary>
	private void RequestNextPage(IRowSource source) {
		string format = ClientPagePrefix + "{0}:{1}";
		string key;
		string[] args = new string[2];
		args[0] = "" + rowOffset;
		args[1] = "" + pageSize;
		key = StringUtil.Format(format, args);
		source.WriteRow(key);
		rowOffset += pageSize;
	}
	
	/// <summary>
	/// Builds keyColumns from the key columns of every view the statement uses. Each one must match
	/// a plain SELECT column by name (the alias replaces the name when the source resolves
	/// aliases), or a wildcard must be present. A single unmatched key leaves keyColumns null,
	/// which turns off duplicate removal.
	/// </summary>
	private void ResolveKeyColumns() {
		EvdeFen.Sql.SqlStatement statement = this.clientSource.Command.GetQuery().GetStatement();
		Enumerator2 viewNames;
		bool resolved;
		string viewName;
		ColumnGroup view;
		ValueList<string> names;
		bool found;
		string name;
		EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns;
		EvdeFen.Sql.SqlColumn column;
		// Non-SELECT and passthrough queries leave views null, so resolution is attempted again on
		// the next fetch.
		bool skip = !(statement is EvdeFen.Sql.SqlSelectStatement) || connection.IsQueryPassthroughEnabled() || statement == null;
		if (skip) {
			return;
		}
		this.views = connection.GetStatementViews(statement);
		viewNames = this.views.GetKeys();
		resolved = true;
		while (viewNames.MoveNext() && resolved) {
			viewName = (string) viewNames.GetCurrent();
			view = this.views.Get(viewName);
			names = new ValueList<string>();
			for (int m = 0; m < view.GetColumnCount(); m++) {
				if (view.IsKey(m)) {
					if (keyColumns == null) {
						keyColumns = new ItemList<string>();
					}
					names.Add(view.GetColumnName(m));
				}
			}
			for (int n = 0; n < names.GetCount(); n++) {
				found = false;
				name = names.Get(n);
				columns = statement.GetColumns();
				for (int u = 0; u < columns.Size(); u++) {
					column = columns.Get(u);
					if (column is EvdeFen.Sql.SqlWildcardColumn) {
						found = true;
					}
					else if (column is EvdeFen.Sql.SqlGeneralColumn && StringUtil.EqualsIgnoreCase(name, column.GetColumnName())) {
						if (connection.IsOptionEnabled(EvdeFen.Sql.DbOptions.SourceResolvesAliases)) {
							names.Set(column.GetAlias(), n);
						}
						found = true;
						break;
					}
				}
				if ( !found) {
					keyColumns = null;
					resolved = false;
					break;
				}
				keyColumns.Add(names.Get(n));
			}
		}
	}


	/// <summary>
	/// Checks only the first and last duplicateCheckCount/2 rows. With 100 and an 80-row page, rows
	/// 0–49 are checked, then rows 30–79. With 30 rows, the first pass covers all of them and the
	/// second pass is skipped. The keys gathered here become the comparison set for the next page.
	/// </summary>
	private void RemoveDuplicates(ItemList<DataRow2> page) {
		int index;
		CacheDictionary<string, string> hashes;
		CacheDictionary<string, string> keys;
		bool check = keyColumns != null && page != null && duplicateCheckCount > 0;
		if ( !check) {
			return;
		}
		hashes = new CacheDictionary<string, string>();
		keys = new CacheDictionary<string, string>();
		for (index = 0; index < page.GetCount() && index < duplicateCheckCount/2; index++) {
			int before = page.GetCount();
			CheckDuplicate(page, index, hashes, keys);
			// A removal shifts the next row into this index, so the index steps back to check it.
			if (page.GetCount() < before) {
				index--;
			}
		}
		index = duplicateCheckCount/2;
		if (page.GetCount() >= index) {
			index = page.GetCount() - index;
		}
		for (; index < page.GetCount(); index++) {
			int before = page.GetCount();
			CheckDuplicate(page, index, hashes, keys);
			if (page.GetCount() < before) {
				index--;
			}
		}
		previousHashes = hashes;
		previousKeys = keys;
	}


	private void CheckDuplicate(ItemList<DataRow2> page, int index, CacheDictionary<string, string> hashes, CacheDictionary<string, string> keys) {
		DataRow2 row = page.ItemAt(index);
		bool hasKey;
		KeyHasher hasher;
		SqlTextBuilder builder;
		string value;
		string hash;
		bool isSchema = StringUtil.ToBool(row.GetValue("@isschema"), false);
		if (isSchema) {
			return;
		}
		hasKey = false;
		hasher = new KeyHasher();
		builder = new SqlTextBuilder();
		for (int o = 0; o < keyColumns.GetCount(); o++) {
			value = row.GetValue(keyColumns.ItemAt(o));
			if ( !StringUtil.IsNullOrEmpty(value)) {
				hasKey = true;
				builder.Append(value);
				hasher.Add(value);
			}
		}
		if (hasKey) {
			value = builder.ToString();
			hash = hasher.GetHash();
			if (previousHashes.ContainsKey(hash) && previousKeys.ContainsKey(value)) {
				page.Remove(row);
			}
			hashes.Put(hash, hash);
			keys.Put(value, value);
		}
	}
}
}
namespace DevOpsConnector {
internal class IndexInfoLoader: IOperation {
	private IRequestContext context;

	private DevOpsConnection connection;

	public string GetDefaultName() {
		return null;
	}

	/// <summary>
	/// Fills the request with one row per key column of the table named by catalogName, schemaName
	/// and tableName. Each is reported as a key, unique, with IndexType 3. Any failure is rethrown
	/// wrapped in DataAccessException.
	/// </summary>
	public void PopulateIndexes(IRequestContext request) {
		this.context = request;
		this.connection = (DevOpsConnection) request.GetObject("connection");
		string catalog = this.context.GetString("catalogName");
		string schema = this.context.GetString("schemaName");
		string table = this.context.GetString("tableName");
		IndexCollection indexes;
		EvdeFen.Sql.ColumnInfo[] columns;
		int count;
		EvdeFen.Sql.ColumnInfo column;
		try {
			indexes = new IndexCollection();
			columns = this.connection.QueryColumnInfos(catalog, schema, table, indexes);
			count = columns.Length;
			for (int l = 0; l < count; l++) {
				column = columns[l];
				if (column.GetIsKey()) {
					request.SetColumn("IndexName", ColumnLister.GetIndexName(column));
					request.SetColumn("ColumnName", column.GetColumnName());
					request.SetColumn("BaseCatalogName", column.GetCatalogName());
					request.SetColumn("BaseSchemaName", column.GetSchemaName());
					request.SetColumn("TableName", column.GetTableName());
					request.SetColumn("IsKey", "true");
					request.SetColumn("IsUnique", "true");
					request.SetColumn("IndexType", "" + 3);
					request.AddRow();
				}
			}
		}
		catch(System.Exception ex) {
			throw new DataAccessException("Core", StringUtil.GetMessage(ex), ex);
		}
	}
}
}
namespace DevOpsConnector {
internal class SharedLockHolder {

	public SharedLockHolder() {
	}


}

}
