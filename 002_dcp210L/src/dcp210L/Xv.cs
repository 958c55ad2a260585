using System;
using System.Collections;
using System.Globalization;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The data connection: the connection's properties and options, and the chain of data
	/// accesses that statements run on (the SQL engine SqlEngineDataAccess first, the Access file access AccessFileDataAccess
	/// behind it). It is the data accesses' logger too: their lines go to the connection's Log
	/// event.
	/// </summary>
	public class Xv : IDataConnection, ILogger {
		static PP tokenStores;

		readonly string provider;
		readonly Rki<string, string> properties = new Rki<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly Hashtable lastResult = new Hashtable();
		IDataAccess first;
		bool open;
		QC.Sp log;
		kO schemaDefinition;
		CX compareMode;
		YA views;
		CommandStatementFactory statements;

		/// <summary>Row limit of every result; -1 for none.</summary>
		internal int aui = -1;

		/// <summary>Value conversion settings of the connection (dates to UTC and such).</summary>
		internal CX aul {
			get { return vB(); }
		}

		internal Xv(string provider) {
			this.provider = provider;
		}

		internal static void y(PP store) {
			tokenStores = store;
		}

		/// <summary>Takes the properties set on the connection.</summary>
		internal void c(Rki<string, object> values) {
			foreach (var pair in values) {
				properties.Put(pair.Key, pair.Value == null ? null : Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			compareMode = null;
		}

		internal bool F() {
			return open;
		}

		/// <summary>Opens the data access chain.</summary>
		internal void Open() {
			if (open) {
				return;
			}
			IDataAccess access = BD();
			access.Connect();
			int maxRows = Ox("MaxRows", -1);
			if (maxRows > 0 && (aui < 0 || maxRows < aui)) {
				aui = maxRows;
			}
			open = true;
		}

		internal void Close() {
			if (!open) {
				return;
			}
			open = false;
			for (IDataAccess access = first; access != null; access = access.GetNext()) {
				access.Disconnect();
			}
		}

		/// <summary>The first data access of the chain.</summary>
		internal IDataAccess BD() {
			if (first == null) {
				first = new SqlEngineDataAccess(this, new AccessFileDataAccess(this));
			}
			return first;
		}

		/// <summary>The statement factory.</summary>
		internal CommandStatementFactory Bz() {
			if (statements == null) {
				statements = new CommandStatementFactory();
			}
			return statements;
		}

		/// <summary>The saved queries of the database, run as views.</summary>
		internal YA vY() {
			if (views == null) {
				views = new YA(this);
			}
			return views;
		}

		/// <summary>How rows compare and values convert on this connection.</summary>
		internal CX vB() {
			if (compareMode == null) {
				compareMode = CX.f.t();
				compareMode.A(BH(DbOptions.CaseSensitive, false));
				compareMode.vA(CultureInfo.CurrentCulture);
				compareMode.o(tZ.sh(GetConnectionProperty("replaceinvaliddateswithnull"), false));
				compareMode.t(an());
			}
			return compareMode;
		}

		/// <summary>Whether dates are handed out as universal time.</summary>
		internal bool an() {
			return tZ.sh(GetConnectionProperty("convertdatetimetogmt"), false);
		}

		internal void d(QC.Sp handler) {
			log = handler;
		}

		/// <summary>The connect timeout in seconds.</summary>
		internal int aG() {
			return Ox("Timeout", 60);
		}

		internal bool BH(DbOptions option, bool defaultValue) {
			object value = GetDbOption(option);
			return value == null ? defaultValue : tZ.sh(Convert.ToString(value, CultureInfo.InvariantCulture), defaultValue);
		}

		internal string ON(DbOptions option, string defaultValue) {
			object value = GetDbOption(option);
			return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal int Ox(string name, int defaultValue) {
			return tZ.sx(GetConnectionProperty(name), defaultValue);
		}

		internal void V(int isolationLevel) {
			BD().SetIsolationLevel(isolationLevel);
		}

		internal void G() {
			BD().BeginTransaction();
		}

		internal void l(kO definition) {
			schemaDefinition = definition;
		}

		/// <summary>Information on the last executed query.</summary>
		internal Hashtable h() {
			return lastResult;
		}

		public string GetCatalogName() {
			return null;
		}

		public string GetSchemaName() {
			return null;
		}

		public DevOpsConnector.ItemList<string> ListConnectionPropertyNames() {
			return new RtR<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return name == null ? null : properties.Get(tZ.JC(name));
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(tZ.JC(name), value);
		}

		public CatalogInfo[] GetCatalogs() {
			return BD().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return BD().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return BD().GetTables(catalog, schema, table, new string[] { "TABLE" });
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return BD().GetTables(catalog, schema, view, new string[] { "VIEW" });
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return BD().GetColumns(catalog, schema, table);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return BD().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return BD().GetProcedureParameters(catalog, schema, procedure);
		}

		/// <summary>The options of the Access provider; options it does not set read as null.</summary>
		public object GetDbOption(DbOptions option) {
			return AccessProviderOptions.n.GetConfig(option);
		}

		public void RegisterFunction(IFunction function) {
			GlobalFunctionRegistry.E(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		/// <summary>The logger of the data accesses: this connection, when a Log handler is set.</summary>
		public ILogger GetLogger() {
			return log == null ? null : this;
		}

		public void Log(int logLevel, string code, string message) {
			QC.Sp handler = log;
			if (handler != null) {
				handler(this, message);
			}
		}

		public void Log(int logLevel, string code, string message, string module, string subModule) {
			Log(logLevel, code, message);
		}

		public void Log(int logLevel, string code, byte[] message) {
			Log(logLevel, code, message, 0, message.Length);
		}

		public void Log(int logLevel, string code, byte[] message, string module, string subModule) {
			Log(logLevel, code, message, 0, message.Length);
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length) {
			Log(logLevel, code, System.Text.Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) {
			Log(logLevel, code, message, offset, length);
		}

		public void Log(int logLevel, string code, string format, string[] args) {
			Log(logLevel, code, string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) {
			Log(logLevel, code, format, args);
		}

		public void LogException(int verbosity, string code, Exception ex) {
			Log(verbosity, code, ex.Message);
		}
	}
}
