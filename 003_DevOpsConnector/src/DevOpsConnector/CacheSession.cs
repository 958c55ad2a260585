using System;
using System.IO;
using System.Reflection;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Finds and runs the part's table and system scripts (.rsd) for one connection. k/Find read a
	/// script by file name or path (from the Location folder, else the Tables folder shipped beside
	/// the assembly) and keep it; CreateContext makes the request context an operation or script
	/// runs in; LoadEntry/E run a script there. The scripts call the operations AzureDevOpsSettings
	/// registers ("azuredevopsadoSelect" is MELMETRO.AZUREDEVOPSADOOPS.SELECT).
	/// </summary>
	internal class CacheSession {
		private static readonly CacheDictionary<string, CacheEntry> scripts = new CacheDictionary<string, CacheEntry>(StringComparer.OrdinalIgnoreCase);
		private static readonly object scriptsLock = new object();
		private readonly DataConnection connection;
		private readonly DataAccessBase access;

		public CacheSession(DataConnection connection, DataAccessBase access) {
			this.connection = connection;
			this.access = access;
		}

		/// <summary>
		/// The script of that file name ("sys_tables.rsd", "Projects.rsd"), or null when there is
		/// none.
		/// </summary>
		public CacheEntry k(string fileName) {
			string path = Path.Combine(Folder(), fileName);
			if (!File.Exists(path) && Directory.Exists(Folder())) {
				// Table names are not case-sensitive: "projects" is Projects.rsd.
				foreach (string file in Directory.GetFiles(Folder())) {
					if (string.Equals(Path.GetFileName(file), fileName, StringComparison.OrdinalIgnoreCase)) path = file;
				}
			}
			return Find(path);
		}

		/// <summary>
		/// The folder the scripts are read from: Location, else Tables beside the assembly.
		/// </summary>
		public string Folder() {
			string folder = connection == null ? null : connection.AsConnection() == null ? null : connection.AsConnection().PW();
			if (StringUtil.QL(folder)) {
				folder = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "Tables");
				// The Analytics schema (Schema=Analytics) ships its own system scripts.
				if (connection != null && StringUtil.yr(connection.GetConnectionProperty("schema"), "Analytics")) folder = Path.Combine(folder, "Analytics");
			}
			return folder;
		}

		/// <summary>
		/// The table scripts of the folder (every .rsd but the sys_ scripts), ordered by name.
		/// </summary>
		public string[] TableScripts() {
			if (!Directory.Exists(Folder())) return new string[0];
			string[] paths = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(Directory.GetFiles(Folder(), "*.rsd"), path => !Path.GetFileName(path).StartsWith("sys_", StringComparison.OrdinalIgnoreCase)));
			Array.Sort(paths, StringComparer.OrdinalIgnoreCase);
			return paths;
		}

		/// <summary>
		/// The kind of script X looks for: a procedure script (.rsb).
		/// </summary>
		public const int bff = 1;

		/// <summary>
		/// The script of that file name, of the kind given; procedure scripts sit with the table
		/// scripts.
		/// </summary>
		public CacheEntry X(string fileName, int kind) {
			return k(fileName);
		}

		/// <summary>
		/// The script at the path, read once and kept; null when the file does not exist.
		/// </summary>
		public CacheEntry Find(string path) {
			if (StringUtil.QL(path)) return null;
			lock (scriptsLock) {
				CacheEntry entry = scripts.Get(path);
				if (entry != null && File.Exists(path)) return entry;
				if (!File.Exists(path)) return null;
				ScriptDocument script = ScriptDocument.Parse(Path.GetFileName(path), File.ReadAllText(path));
				entry = new CacheEntry(path, script);
				scripts.Put(path, entry);
				return entry;
			}
		}

		/// <summary>
		/// The context a request runs in: the connection and the request's query as its objects,
		/// the request's settings as its input row, and the rows it pushes handed to rows.
		/// </summary>
		public IRequestContext CreateContext(global::ConnectionSettings2 request, RowCollection rows) {
			RequestContext context = new RequestContext();
			context.Operations = Operations();
			context.SetObject("connection", connection);
			context.SetObject("dataaccess", access);
			if (request != null) {
				context.SetObject("request", request);
				// The operations read the statement's parser under "query".
				if (request.GetQuery() != null) context.SetObject("query", request.GetQuery().GetQuery());
				MutableRow input = context.CreateItem();
				ObjectDictionary options = request.GetOptions();
				foreach (string key in options.Keys) {
					object value = options.Get(key);
					// A list (TableType) is handed on as its comma-separated items.
					System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
					input.SetAttr(key, value == null ? null : list != null && !(value is string) ? string.Join(",", System.Linq.Enumerable.Cast<object>(list)) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
				}
				context.SetInputItem(input);
			}
			if (rows != null) context.SetSink(row => rows.Dispatch((DataRow2)row));
			return context;
		}

		public IRequestContext k(global::ConnectionSettings2 request, RowCollection rows) {
			return CreateContext(request, rows);
		}

		/// <summary>
		/// Runs the script in the context.
		/// </summary>
		public void LoadEntry(IRequestContext context, CacheEntry entry) {
			entry.Script.Run((ScriptContext)context);
		}

		/// <summary>
		/// Runs the script on its own in @info mode and returns the rows it pushed: its summary
		/// and one row per field (info:name, info:type...).
		/// </summary>
		public ItemList<DataRow2> X(CacheEntry entry) {
			RowCollection rows = new RowCollection();
			IRequestContext context = CreateContext(null, rows);
			MutableRow input = ((RequestContext)context).CreateItem();
			input.SetAttr("@info", "1");
			((RequestContext)context).SetInputItem(input);
			LoadEntry(context, entry);
			return rows.TakeRows();
		}

		public void E(IRequestContext context, CacheEntry entry) {
			LoadEntry(context, entry);
		}

		private static ScriptOperationRegistry Operations() {
			ScriptOperationRegistry registry = new ScriptOperationRegistry();
			foreach (string name in AzureDevOpsSettings.OperationTypes.Keys) {
				registry.Register(name, AzureDevOpsSettings.OperationTypes.Get(name));
			}
			return registry;
		}
	}
}
