/*
 * Serves fixed metadata for a data provider and turns connector names into Connector objects.
 * ProviderInfo's static constructor fills the product strings and the groups of sensitive
 * connection-property names before any static member is used. The keyword string and the operator
 * array are built on first request and cached in static fields. GetConnector hands off to
 * ConnectorRegistry, which looks up a name in one array and takes the kind at the same index in a
 * second array. It then builds the property provider for that kind and wraps it in a Connector.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ProviderMetadata
{
    internal sealed class ProviderInfo
    {
        /// <summary>
        /// The cached string is one comma-separated list ending with a trailing comma. It is built
        /// under syncRoot, so concurrent first callers all get the same instance. The static
        /// constructor assigns syncRoot, so the lock object exists before any call can reach this
        /// line.
        /// </summary>
        public static string GetKeywords()
        {
            lock (syncRoot)
            {
                if (keywords == null)
                {
                    keywords = "transactions,assignedid,joins,aggs,count,distinct,countdistinct,orderby,offset,limit,like,groupby,having,groupbycollate,groupbynorelation,subqueries,union,unionall,select,insert,update,delete,merge,bulkinsert,bulkupdate,bulkdelete,create,alter,drop,multiplecats,";
                }

                return keywords;
            }
        }
        /// <summary>
        /// Every call after the first returns the same cached array instance, not a copy. Writing
        /// to its elements changes what later callers see.
        /// </summary>
        public static string[] GetOperators()
        {
            if (operators == null)
            {
                // The order of the Add calls below is the order of the returned array. Multi-word
                // operators such as "NOT LIKE" are single entries.
                List<string> collection = new List<string>();
                    collection.Add("=");
                    collection.Add(">");
                    collection.Add("<");
                    collection.Add(">=");
                    collection.Add("<=");
                    collection.Add("<>");
                    collection.Add("!=");
                    collection.Add("LIKE");
                    collection.Add("NOT LIKE");
                    collection.Add("IN");
                    collection.Add("NOT IN");
                    collection.Add("IS NULL");
                    collection.Add("IS NOT NULL");
                    collection.Add("ANY");
                    collection.Add("ALL");
                    collection.Add("EXISTS");
                    collection.Add("NOT EXISTS");
                operators = collection.ToArray();
            }
            return operators;
        }

        /// <summary>
        /// Returns null when the registry does not know the name, or when that name's kind has no
        /// property provider.
        /// </summary>
        public static Connector GetConnector(string name)
        {
            Connector connector = ConnectorRegistry.GetConnector(name);
            return connector;
        }


        /// <summary>
        /// This getter and the three below return the arrays set in the static constructor, as the
        /// same instances. The groups overlap: "OAuthAccessToken" is in the secret, OAuth and
        /// OAuth-token lists.
        /// </summary>
        public static string[] GetSecretPropertyNames()
        {
            return secretPropertyNames;
        }
        public static string[] GetPasswordPropertyNames()
        {
            return passwordPropertyNames;
        }
        public static string[] GetOAuthPropertyNames()
        {
            return oauthPropertyNames;
        }
        public static string[] GetOAuthTokenPropertyNames()
        {
            return oauthTokenPropertyNames;
        }
        /// <summary>
        /// Creates a new FipsConfigurator on each call and passes it one fixed setting string.
        /// </summary>
        public static void ApplyFipsSetting()
        {
            new FipsConfigurator().A("UseFIPSCompliantAPI=true");
        }

        /// <summary>
        /// Tests the key against each name in turn with StringUtil.EX, and the first match decides
        /// the result. A key that matches none returns null. Most values are constants or static
        /// fields. NodeId, License, Location, Environment and DefaultLocation are computed again on
        /// every call. Example: "Datasource" returns DatasourceName as set in the static
        /// constructor.
        /// </summary>
        public static string GetInfoValue(string key)
        {
            string strOut;
            if (StringUtil.EX("Product", key))
                strOut = ProductName;
            else if (StringUtil.EX("Edition", key))
                strOut = EditionName;
            else if (StringUtil.EX("Version", key))
                strOut = "21.0.8091.0";
            else if (StringUtil.EX("Datasource", key))
                strOut = DatasourceName;
            else if (StringUtil.EX("NodeId", key))
                strOut = NodeIdProvider.P();
            else if (StringUtil.EX("HelpURL", key))
                strOut = "https://docs.example/help/DMG/ado/default.htm";
            else if (StringUtil.EX("SKU", key))
                strOut = "DMG";
            else if (StringUtil.EX("Lang", key))
                strOut = "en";
            else if (StringUtil.EX("License", key))
                strOut = LicenseValidator.b();
            else if (StringUtil.EX("Location", key))
                strOut = Assembly.GetExecutingAssembly().Location;
            else if (StringUtil.EX("Environment", key))
                strOut = Environment.Version.ToString();
            else if (StringUtil.EX("DataSyncVersion", key))
                strOut = "Starter";
            else if (StringUtil.EX("DataSyncCategory", key))
                strOut = "Source,Destination";
            else if (StringUtil.EX("AppCfg", key))
                strOut = "CHECK_COLUMN_SUPPORTED";
            else if (StringUtil.EX("DefaultLocation", key))
                strOut = GetDefaultLocation();
            else if (StringUtil.EX("RealDB", key))
                strOut = "true";
            else if (StringUtil.EX("MarketingCategory", key))
                strOut = "database,relational";
            else if (StringUtil.EX("SNO", key))
            {
                // Any exception from LicenseValidator.m is caught and turned into null, so an
                // "SNO" lookup never throws from here. The other computed branches have no such
                // guard.
                try
                {
                    strOut = LicenseValidator.m(null, null, null);
                }
                catch (Exception)
                {
                    strOut = null;
                }
            }
            else
                strOut = null;

            return strOut;
        }
        public static LicenseInfo GetLicenseInfo()
        {
            LicenseInfo licenseInfo = LicenseValidator.S();
            return licenseInfo;
        }

        /// <summary>
        /// The %APPDATA% token is returned as is. Nothing here expands it into a real folder.
        /// </summary>
        private static string GetDefaultLocation()
        {
            string text = "%APPDATA%\\CData\\MySQL Data Provider\\Schema";
            return text;
        }

        public ProviderInfo()
        { }

        /// <summary>
        /// The runtime runs this once, before the first access to any static member. That is why
        /// GetKeywords can lock syncRoot without a null check. IsInitialized becomes true only
        /// after every assignment above it has run.
        /// </summary>
        static ProviderInfo()
        {
           BuildNumber = "8091";
            DatasourceName = "MySQL";
            ProductCode = "DMRGA";
            ProviderInvariantName = "System.Data.CData.MySQL";
            EditionName = "ADO.NET Provider .NET 4.0";
            VersionNumber = "21.0.8091.0";
            ProductName = "CData ADO.NET Provider for MySQL 2021";
            // The password-type property names, kept separate from the secret names assigned next.
            string[] array = new string[8]
            {
				"FirewallPassword",
				"OdaPassword",
				"Password",
				"ProxyPassword",
				"PWD",
				"SSHClientCertPassword",
				"SSHPassword",
				"SSLClientCertPassword"
            };
            passwordPropertyNames = array;
            array = new string[7]
            {
				"OAuthAccessToken",
				"OAuthClientSecret",
				"OAuthEncryptKey",
				"OAuthVerifier",
				"OEMKey",
				"PLI",
				"SSLClientCert"
            };
            secretPropertyNames = array;
            array = new string[3]
            {
				"OAuthAccessToken",
				"OAuthExpiresIn",
				"OAuthTokenTimestamp"
            };
            oauthPropertyNames = array;
            array = new string[1]
            {
				"OAuthAccessToken"
            };
            oauthTokenPropertyNames = array;
            syncRoot = new object();
            IsInitialized = true;
        }

        public static string BuildNumber;
        public static string DatasourceName;
        public static string ProductCode;
        public static string ProviderInvariantName;
        public static string EditionName;
        public static string VersionNumber;
        public static string ProductName;
        private static string[] passwordPropertyNames;
        private static string[] secretPropertyNames;
        private static string[] oauthPropertyNames;
        private static string[] oauthTokenPropertyNames;
        private static string[] operators;
        private static object syncRoot;
        private static string keywords;
        public static bool IsInitialized;

    }

    internal class ConnectorRegistry
    {
        /// <summary>
        /// ConnectorNames and connectorKinds are parallel arrays. The name at index i resolves to
        /// the kind at index i, so both must keep the same length and order.
        /// </summary>
        public static readonly string[] ConnectorNames;
        private static readonly string[] connectorKinds;

        /// <summary>
        /// A linear search that ignores case using the current culture. The first matching index
        /// wins.
        /// </summary>
        public static Connector GetConnector(string name)
        {
            int num = -1;
            for (int num2 = 0; num2 < ConnectorNames.Length; num2++)
            {
                if (ConnectorNames[num2].Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    num = num2;
                    break;
                }
            }
            // An unmatched name yields null rather than an exception.
            if (num == -1)
            {
                return null;
            }
            // Example: "Sync" matches "sync" at index 3. connectorKinds[3] is "synch", which
            // produces a ConnectionPropertyProvider.
            ConnectionPropertyBase provider = CreatePropertyProvider(connectorKinds[num]);
            // Returns null when the kind has no provider, so a null is never wrapped in a
            // Connector.
            if (provider == null)
            {
                return null;
            }

            Connector connector = new Connector(provider);
            return connector;
        }

        /// <summary>
        /// Maps a kind string to a new property-provider instance, ignoring case, and returns null
        /// for any kind not listed. A new instance is created on every call.
        /// </summary>
        private static ConnectionPropertyBase CreatePropertyProvider(string kind)
        {
            if ("ado".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new MySqlConnectionProperties();
            }
            if ("datahubh".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyProvider2();
            }
            if ("odatah".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyTable();
            }
            if ("synch".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyProvider();
            }
            if ("connector".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyMetadata();
            }
            if ("xls".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionSettingsCatalog();
            }
            if ("rssis".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog();
            }
            if ("bt".Equals(kind, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog2();
            }
            return null;
        }

        public ConnectorRegistry()
        { }

        static ConnectorRegistry()
        {
            // Four names equal their kinds: "ado", "xls", "rssis" and "bt". The other four map to
            // different kind strings at the same index.
            string[] array = new string[8]
            {
				"ado",
				"cloudhub",
				"apiserver",
				"sync",
				"arcesb",
				"xls",
				"rssis",
				"bt"
            };
            ConnectorNames = array;
            // Every entry here must have a matching branch in CreatePropertyProvider. Otherwise
            // GetConnector returns null for the paired name.
            array = new string[8]
            {
                "ado",
				"datahubh",
				"odatah",
				"synch",
				"connector",
				"xls",
				"rssis",
				"bt"
            };
            connectorKinds = array;
        }
    }
}
