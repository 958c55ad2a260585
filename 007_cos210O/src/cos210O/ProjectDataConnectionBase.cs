using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DevOpsConnector;
using EvdeFen.Driver.Integration.Operations;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
	/// <summary>
	/// The data connection behind MicrosoftProjectConnection: the connection properties (stored
	/// under their lower-case names), the provider options, the open state, the row limit (axn)
	/// and the data-access chain that runs the part's operations.
	/// </summary>
	internal abstract class ProjectDataConnectionBase : IDataConnection {
		/// <summary>The token store factory shared by every connection.</summary>
		internal static ID tokenStoreFactory;

		/// <summary>The row limit; -1 for none.</summary>
		internal int axn = -1;
		/// <summary>The format settings of the connection.</summary>
		internal FormatSettings axr = new FormatSettings();

		/// <summary>How values are formatted: t is set when they follow the local culture.</summary>
		internal class FormatSettings {
			public bool t;
		}

		protected readonly gcY<string, string> properties = new gcY<string, string>();
		protected readonly DbOptionBuilder options;
		protected bool open;
		protected IDataAccess access;
		protected hW log;
		protected cl schemaDefinition;
		protected int isolationLevel;
		protected Hashtable lastResult = new Hashtable();

		protected ProjectDataConnectionBase(DbOptionBuilder options) {
			this.options = options ?? new DbOptionBuilder();
		}

		public static void X(ID factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>The connection properties the designer lists, in their order.</summary>
		public static qU[] p(object integration) {
			string[] table = new UBK().eM();
			System.Collections.Generic.List<qU> names = new System.Collections.Generic.List<qU>();
			for (int i = 0; i + 15 < table.Length; i += 16) {
				qU property = new qU();
				property.Q = table[i];
				names.Add(property);
			}
			return names.ToArray();
		}

		/// <summary>Takes the connection's properties.</summary>
		public void p(gcY<string, object> values) {
			foreach (KeyValuePair<string, object> entry in values) {
				properties.T(Bc.hg(entry.Key), entry.Value == null ? null : Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
			}
		}

		public string GetConnectionProperty(string name) {
			string key = Bc.hg(name);
			return properties.ContainsKey(key) ? properties.n(key) : null;
		}

		public void SetConnectionProperty(string name, string value) {
			properties.T(Bc.hg(name), value);
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		/// <summary>A property as an integer, or the default.</summary>
		public int gj(string name, int defaultValue) {
			int value;
			return int.TryParse(GetConnectionProperty(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>A property as a boolean, or the default.</summary>
		public bool gS(string name, bool defaultValue) {
			return Bc.GetBoolean(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>A provider option as a boolean.</summary>
		public bool Bg(DbOptions option, bool defaultValue) {
			return OptionSet(option).GetConfigAsBoolean(option, defaultValue);
		}

		/// <summary>A provider option as text.</summary>
		public string gZ(DbOptions option, string defaultValue) {
			return OptionSet(option).GetConfigAsString(option, defaultValue);
		}

		public object GetDbOption(DbOptions option) {
			return OptionSet(option).GetConfigAsObject(option);
		}

		private EvdeFen.Tabular.ProviderOptionsExtensionBase extension;

		/// <summary>
		/// The options that hold the option: the set the provider's extension class
		/// (ProviderOptionsExtensionClass) gives the connection's schema, else the connection's own.
		/// </summary>
		private DbOptionBuilder OptionSet(DbOptions option) {
			Type extensionClass = options.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass) as Type;
			if (extensionClass != null && option != DbOptions.ProviderOptionsExtensionClass) {
				if (extension == null) {
					extension = (EvdeFen.Tabular.ProviderOptionsExtensionBase)Activator.CreateInstance(extensionClass, true);
				}
				DbOptionBuilder schemaOptions = extension.OptionsFor(this);
				if (schemaOptions != null && schemaOptions.HasConfig(option)) {
					return schemaOptions;
				}
			}
			return options;
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return Bc.Coalesce(GetConnectionProperty("schema"), "odatav2");
		}

		/// <summary>The connection timeout in seconds.</summary>
		public int jA() {
			return gj("timeout", 60);
		}

		/// <summary>Whether the connection is open.</summary>
		public bool b() {
			return open;
		}

		public virtual void Open() {
			Bq();
			open = true;
		}

		public virtual void Close() {
			open = false;
		}

		/// <summary>The data-access chain, made on first use.</summary>
		public IDataAccess Bq() {
			if (access == null) {
				access = CreateDataAccess();
			}
			return access;
		}

		/// <summary>The statement factory of the connection.</summary>
		public CommandStatementFactory BZ() {
			return new CommandStatementFactory();
		}

		/// <summary>The batch operation engine of the connection.</summary>
		public mV ld() {
			if (bulk == null) {
				bulk = new mV();
			}
			return bulk;
		}

		private mV bulk;

		protected abstract IDataAccess CreateDataAccess();

		/// <summary>Sets the log listener.</summary>
		public void c(hW listener) {
			log = listener;
		}

		/// <summary>Sets the schema definition supplied by the caller.</summary>
		public void HO(cl definition) {
			schemaDefinition = definition;
		}

		/// <summary>Sets the isolation level of the next transaction.</summary>
		public void L(int level) {
			isolationLevel = level;
		}

		/// <summary>Begins a transaction.</summary>
		public void H() {
		}

		/// <summary>The information of the last executed query.</summary>
		public Hashtable m() {
			return lastResult;
		}

		/// <summary>The date format settings.</summary>
		public FormatSettings jy() {
			return axr;
		}

		/// <summary>The tables, as the list operations see them.</summary>
		public DataConnectionTables m(string catalog, string schema, string table, bool refresh) {
			return new DataConnectionTables(Bq().GetTables(catalog, schema, table, null));
		}

		public DataConnectionTables E(string catalog, string schema, string table, bool refresh) {
			return m(catalog, schema, table, refresh);
		}

		public CatalogInfo[] GetCatalogs() {
			return Bq().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Bq().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Bq().GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return Bq().GetTables(catalog, schema, view, new string[] { "VIEW" });
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Bq().GetColumns(catalog, schema, table);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Bq().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Bq().GetProcedureParameters(catalog, schema, procedure);
		}

		public void RegisterFunction(IFunction function) {
			ex.H(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}
}
