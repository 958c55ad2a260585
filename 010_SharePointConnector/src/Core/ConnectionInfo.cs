using System;
using System.Collections.Generic;
using DevOpsConnector;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// The connection as the operations see it (the "connection" object of every script context):
    /// its properties by name in any letter case, its metadata and its log.
    /// </summary>
    internal abstract class ConnectionInfo : IDataConnection
    {
        private static object store;
        protected readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<IFunction> functions = new List<IFunction>();
        private ILogger logger;

        /// <summary>
        /// The most rows a query returns; 0 or less means no limit.
        /// </summary>
        internal int maxRows = -1;

        /// <summary>
        /// The store that OAuth tokens are kept in, shared by every connection.
        /// </summary>
        public static void SetStore(object tokenStore)
        {
            store = tokenStore;
        }

        /// <summary>
        /// The documented connection properties (the display names of RESTConnectionStringBuilder's
        /// properties) whose names start with the prefix; all of them for null.
        /// </summary>
        public static StoredProperty[] GetConnectionProperties(string prefix)
        {
            List<StoredProperty> result = new List<StoredProperty>();
            foreach (System.Reflection.PropertyInfo property in typeof(System.Data.CData.REST.RESTConnectionStringBuilder).GetProperties())
            {
                object[] names = property.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), false);
                if (names.Length == 0)
                {
                    continue;
                }
                string name = ((System.ComponentModel.DisplayNameAttribute)names[0]).DisplayName;
                if (prefix == null || name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(new StoredProperty(name));
                }
            }
            return result.ToArray();
        }

        public static object GetStore()
        {
            return store;
        }

        public string GetConnectionProperty(string name)
        {
            string value;
            return name != null && properties.TryGetValue(name, out value) ? value : "";
        }

        public void SetConnectionProperty(string name, string value)
        {
            properties[name] = value;
            logger = null;
        }

        public int GetConnectionPropertyInt(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
        }

        /// <summary>The property as a number, or the default when it is empty or not one.</summary>
        public int xZ(string name, int defaultValue)
        {
            return GetConnectionPropertyInt(name, defaultValue);
        }

        /// <summary>The property as a flag, or the default when it is empty.</summary>
        public bool xv(string name, bool defaultValue)
        {
            string value = GetConnectionProperty(name).Trim();
            if (value.Length == 0)
            {
                return defaultValue;
            }
            return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase);
        }

        DevOpsConnector.ItemList<string> IDataConnection.ListConnectionPropertyNames()
        {
            return ListConnectionPropertyNames();
        }

        /// <summary>The names of the connection properties set.</summary>
        public StringList<string> ListConnectionPropertyNames()
        {
            StringList<string> names = new StringList<string>();
            names.AddRange(properties.Keys);
            return names;
        }

        /// <summary>
        /// The Location folder (the .rsd/.rsb scripts), as a full path with %APPDATA% (the
        /// builder's default) as this user's application-data folder; "" when unset.
        /// </summary>
        public string st()
        {
            string location = GetConnectionProperty("location");
            return string.IsNullOrEmpty(location) ? "" : System.IO.Path.GetFullPath(location.Replace("%APPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)));
        }

        public string ResolveLocation()
        {
            return st();
        }

        public int GetConnectionTimeout()
        {
            return GetConnectionPropertyInt("timeout", 60);
        }

        public virtual string GetCatalogName()
        {
            return "CData";
        }

        public virtual string GetSchemaName()
        {
            return "REST";
        }

        public CatalogInfo[] GetCatalogs()
        {
            return new[] { new CatalogInfo(GetCatalogName(), null) };
        }

        public SchemaInfo[] GetSchemas(string catalog)
        {
            return new[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
        }

        public abstract TableInfo[] GetTables(string catalog, string schema, string table);

        public TableInfo[] GetViews(string catalog, string schema, string view)
        {
            return new TableInfo[0];
        }

        public abstract ColumnInfo[] GetColumns(string catalog, string schema, string table);

        /// <summary>The columns of the table.</summary>
        public ColumnSet z(string catalog, string schema, string table)
        {
            return new ColumnSet(GetColumns(catalog, schema, table));
        }

        public abstract SpInfo[] GetProcedures(string catalog, string schema, string procedure);

        public abstract SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);

        public object GetDbOption(DbOptions option)
        {
            return ProviderRegistry.OptionBuilder.GetConfig(option);
        }

        public void RegisterFunction(IFunction function)
        {
            functions.Add(function);
        }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement)
        {
            return null;
        }

        public ILogger GetLogger()
        {
            if (logger == null)
            {
                logger = new LogFile(GetConnectionProperty("logfile"), GetConnectionPropertyInt("verbosity", 1));
            }
            return logger;
        }

        /// <summary>Writes a step of the named job to the log.</summary>
        public void Trace(string step, string job)
        {
            GetLogger().Log(3, "", job + ": " + step);
        }
        public SharePointConnector.ListService AE()
        {
            throw new System.NotImplementedException("ConnectionInfo.AE");
        }

        public bool GetAttr(string arg0, bool arg1)
        {
            throw new System.NotImplementedException("ConnectionInfo.GetAttr");
        }

        public object O(string arg0)
        {
            throw new System.NotImplementedException("ConnectionInfo.O");
        }

        public void Register(SharePointConnector.FeatureType arg0, string arg1)
        {
            throw new System.NotImplementedException("ConnectionInfo.Register");
        }

        private SharePointConnector.SessionStore session;

        /// <summary>The connection's session store, made on first use.</summary>
        public SharePointConnector.SessionStore sC()
        {
            return session ?? (session = new SharePointConnector.SessionStore());
        }
        public bool IsUnrestricted()
        {
            throw new System.NotImplementedException("ConnectionInfo.IsUnrestricted");
        }
    }
}
