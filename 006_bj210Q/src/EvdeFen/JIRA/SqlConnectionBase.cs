using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>
    /// A connection's properties (from its connection string) and its shared memory: the data
    /// connection that BaseDataConnection, the actions and the operations are handed.
    /// </summary>
    class SqlConnectionBase : IDataConnection {
        /// <summary>
        /// Names ignore case, so "User" and "user" are one property.
        /// </summary>
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly SharedMemory _sharedMemory = new SharedMemory();

        /// <summary>
        /// Pairs are separated by ';', so a value cannot itself contain ';'. Parts with no '=' or
        /// an empty name are skipped, a repeated name keeps its last value, and null gives no
        /// properties.
        /// </summary>
        public SqlConnectionBase(string connectionString) {
            foreach (var part in (connectionString ?? "").Split(';')) {
                int eq = part.IndexOf('=');
                if (eq > 0) {
                    _properties[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                }
            }
        }

        public string GetConnectionProperty(string name) {
            string value;
            // An unknown name gives null, not an error.
            return _properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetConnectionProperty(string name, string value) {
            _properties[name] = value;
        }

        public SharedMemory GetSharedMemory() {
            return _sharedMemory;
        }

        /// <summary>
        /// Catalog and schema names are fixed. The metadata getters below return empty arrays, and
        /// GetFunctionResolver and GetLogger return null, so callers must allow for both.
        /// </summary>
        public string GetCatalogName() { return "CData"; }
        public string GetSchemaName() { return "JIRA"; }
        public DevOpsConnector.ItemList<string> ListConnectionPropertyNames() { return new DevOpsConnector.ItemList<string>(_properties.Keys); }
        public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }
        public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[0]; }
        public TableInfo[] GetTables(string catalog, string schema, string table) { return new TableInfo[0]; }
        public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
        public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return new ColumnInfo[0]; }
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
        public virtual object GetDbOption(DbOptions option) { return null; }
        public void RegisterFunction(IFunction function) { }
        public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
        public ILogger GetLogger() { return null; }
    }
}
