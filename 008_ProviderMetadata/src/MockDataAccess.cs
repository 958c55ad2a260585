/*
 * Answers data access calls from values that callers put in its public fields and in ResultSets,
 * instead of reaching a database. Instances are shared through a static registry keyed by
 * lower-cased alias. Looking up an alias, or opening a connection whose connection string carries
 * the same mockname, returns the same object and every value set on it. GetColumns and
 * ExecuteQuery record their arguments through TraceLogger before answering.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlClient;
using System.Transactions;

namespace ProviderMetadata
{
    class MockDataAccess : RealDbDataAccess
    {
        public CacheResult CachedResult;
        public ColumnInfo[] Columns;
        public TableInfo[] Tables;
        public SchemaOptions Keywords;

        private String alias;
        public ConnectionProperties<String, IResultSet> ResultSets = new ConnectionProperties<String, IResultSet>();

        /// <summary>
        /// Returns the registered instance for the alias, ignoring case. On a miss it creates one
        /// with no connection, keeps the alias as passed and registers it under the lower-cased
        /// key, so "Orders" and "orders" share one instance. A null alias throws at ToLower.
        /// </summary>
        public static MockDataAccess GetParameterDirection(String alias)
        {
            String lowerAlias = alias.ToLower();
            if (instances.ContainsKey(lowerAlias))
            {
                return instances.E(lowerAlias);
            }
            else
            {
                MockDataAccess mockResultSet = new MockDataAccess(null);
                mockResultSet.alias = alias;
                instances.P(alias.ToLower(), mockResultSet);
                return mockResultSet;
            }
        }

        /// <summary>
        /// Without a mockname in the connection string, every call gets a new unregistered instance
        /// bound to c. With one, the shared instance from GetParameterDirection is returned; when
        /// that method creates it, it is built with no connection rather than c.
        /// </summary>
        public static MockDataAccess ForConnection(EvdeFen.Sql.IDataConnection c)
        {
            String mockName = GetMockName(c);
            if (mockName == null)
            {
                return new MockDataAccess(c);
            }
            String lowerAlias = mockName.ToLower();
            MockDataAccess mockResultSet = MockDataAccess.GetParameterDirection(lowerAlias);
            if (mockResultSet == null)
            {
                mockResultSet = new MockDataAccess(c);
                mockResultSet.alias = lowerAlias;
                instances.P(lowerAlias.ToLower(), mockResultSet);
            }
            return mockResultSet;
        }

        private static ConnectionProperties<String, MockDataAccess> instances = new ConnectionProperties<String, MockDataAccess>();

        protected internal MockDataAccess(EvdeFen.Sql.IDataConnection c) :
            base(c)
        {
            // Each instance gets its own Keywords array, which GetStatementFilter hands back as
            // is.
            Keywords = new SchemaOptions();

            Keywords.I = new string[] { "CREATE", "ALTER", "DROP", "INSERT", "UPDATE", "DELETE", "MERGE", "BULKINSERT", "BULKUPDATE", "BULKDELETE", "ORDERBY", "LIMIT" };
        }

        public override void Connect()
        {
             
        }
        /// <summary>
        /// The arguments are only traced: the same Columns array is returned for any table, and it
        /// is null until a caller sets it.
        /// </summary>
        public override ColumnInfo[] GetColumns(String catalog, String schema, String table)
        {
            String methodName = "getColumns";
            TraceLogger.Write(methodName, new Object[] { catalog, schema, table });
            return Columns;
        }

        public override TableInfo[] GetTables(String catalog, String schema, String table, String[] tableType)
        {
            return Tables;
        }

        /// <summary>
        /// Results are keyed by the original text of the statement's query, and d only goes to the
        /// trace. Text never added to ResultSets gives null.
        /// </summary>
        public override IResultSet ExecuteQuery(IDataStatement c, QueryParameterCollection d, int f)
        {
            String queryStr = c.GetQuery().GetQuery().GetOriginal();
            String methodName = "executeQuery";
            Object[] args = new Object[] { c.GetQuery().GetQuery().GetOriginal(), d };
            TraceLogger.Write(methodName, args);

            if (ResultSets.ContainsKey(queryStr))
                return ResultSets.E(queryStr);
            else
                return null;
        }

        protected internal override string GetProviderName()
        {
            return "TestDataAccess";
        }

        protected internal override string BuildConnectionString(ConnectionProperties<string, string> ct)
        {
            return null;
        }

        protected internal override ProviderTypeInfo CreateDialect(String ct, String cu, ConnectionProperties<String, String> cv)
        {
            return null;
        }

        protected internal override QueryModifier CreateQueryModifier()
        {
            return null;
        }

        public override SchemaOptions GetStatementFilter()
        {
            return Keywords;
        }

        /// <summary>
        /// Reads ct to the end by calling Next until it returns false, then returns CachedResult
        /// whatever the rows held; a null ct throws.
        /// </summary>
        public override CacheResult AdjustResultSet(IResultSet ct, SqlTable cu, QueryContext cv)
        {
            while (ct.Next());
            return CachedResult;
        }


        /// <summary>
        /// False at once when StringUtil.BH(key) is true; otherwise true only when
        /// StringUtil.NameEquals matches key against "test".
        /// </summary>
        public static Boolean IsTestConnection(String key)
        {
            return !ProviderMetadata.StringUtil.BH(key) && ProviderMetadata.StringUtil.NameEquals(key, "test");
        }

        /// <summary>
        /// Walks every record the parser yields from the connection string. Each record passing
        /// StringUtil.EX against "mockname" overwrites value with its lower-cased X, so the last
        /// match wins. Any exception is swallowed, and the result is then whatever was found before
        /// it, or null.
        /// </summary>
        private static String GetMockName(IDataConnection dataConnection)
        {
            String value = null;
            try
            {
                String connectionString = dataConnection.GetConnectionProperty("connectionstring");
                LicenseLocator connectionStringBuilder = new LicenseLocator(connectionString);

                LicenseRecord urlProperties;
                while ((urlProperties = connectionStringBuilder.b()) != null)
                {
                    if (ProviderMetadata.StringUtil.EX("mockname", urlProperties.B))
                    {
                        value = urlProperties.X.ToLower();
                    }
                }
            }
            catch (Exception) { }

            return value;
        }
    }
}
