using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The native (engine) connection behind a SalesforceConnection: its settings, state, limits,
    /// transaction calls and the audit session that the operations write to.
    /// </summary>
    internal abstract class IAuditContext : ConnectionSettings, IDataConnection
    {
        private static object tokenStoreFactory;

        public int MaxRows = -1;

        public static void SetTokenStoreFactory(object factory) { tokenStoreFactory = factory; }

        public static object GetTokenStoreFactory() { return tokenStoreFactory; }

        public abstract string GetCatalogName();
        public abstract string GetSchemaName();
        public abstract ItemList<string> ListConnectionPropertyNames();
        public abstract string GetConnectionProperty(string name);
        public abstract void SetConnectionProperty(string name, string value);
        public abstract CatalogInfo[] GetCatalogs();
        public abstract SchemaInfo[] GetSchemas(string catalog);
        public abstract TableInfo[] GetTables(string catalog, string schema, string table);
        public abstract TableInfo[] GetViews(string catalog, string schema, string view);
        public abstract ColumnInfo[] GetColumns(string catalog, string schema, string table);
        public abstract SpInfo[] GetProcedures(string catalog, string schema, string procedure);
        public abstract SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
        public abstract object GetDbOption(DbOptions option);
        public abstract void RegisterFunction(IFunction function);
        public abstract IFunctionResolver GetFunctionResolver(SqlStatement statement);
        public abstract ILogger GetLogger();

        public abstract bool IsConnected();
        public abstract int GetTimeout();
        public abstract void SetIsolationLevel(int level);
        public abstract void BeginTransaction();
        public abstract void Commit();
        public abstract void Rollback();
        public abstract int GetInt(string name, int defaultValue);
        public abstract bool GetOption(DbOptions option, bool defaultValue);
        public abstract void SetLog(object log);
        public abstract void SetSchemaDefinition(object schemaDefinition);
        /// <summary>Records that the operation ran under the constraint type.</summary>
        public abstract void i(string constraintType, string operationName);
        /// <summary>The audit session of the connection.</summary>
        public abstract AuditSession Kd();
        /// <summary>Writes a message to the log at the level given.</summary>
        public abstract void aY(string message, int level);
        /// <summary>The folder the schema files are written to (Location).</summary>
        public abstract string Gi();
        /// <summary>The objects kept between calls of the connection.</summary>
        public abstract ConnectionStore GM();
        /// <summary>The in-memory (temporary) tables of the connection.</summary>
        public abstract TableCatalog GetCatalog();
        /// <summary>How values are read and written (culture, number parsing).</summary>
        public abstract ParserSettings KK();
        /// <summary>The widest types the source supports.</summary>
        public abstract DataTypeResolver k();
        /// <summary>The tables of the catalog and schema.</summary>
        public abstract TableCollection D(string catalog, string schema, string table);
    }
}
