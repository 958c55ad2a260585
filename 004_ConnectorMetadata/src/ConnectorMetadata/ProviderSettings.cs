/*
 * Holds fixed identity and capability settings for a data provider and maps connector type names
 * to connection-property providers. ProviderSettings keeps its strings and key lists in static
 * fields filled by its static constructor and hands them out through getters. GetSettingValue
 * answers a name by walking a chain of case-insensitive comparisons: the first match wins, and any
 * other name yields null. GetConnection hands off to ConnectorLookup, which finds the name's
 * position in one array and uses the same position in a parallel key array to choose which
 * provider class to construct and wrap in a Connection. Both classes keep all their state in
 * statics, so every caller in the process shares it.
 */
using ConnectorMetadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConnectorMetadata
{
    /// <summary>
    /// Every member is static, so every caller reads and writes the same values.
    /// </summary>
    sealed class ProviderSettings
    {
        /// <summary>
        /// These public strings are not readonly, so any code can overwrite them after the static
        /// constructor sets them. GetSettingValue reads ProductName, EditionName and DataSource at
        /// call time and returns whatever value is current.
        /// </summary>
        public static string BuildNumber;

        public static string DataSource;

        public static string ProductCode;

        public static string ProviderInvariantName;

        public static string EditionName;

        public static string ProviderVersion;

        public static string ProductName;

        /// <summary>
        /// Setting names treated as passwords. GetPasswordSettingNames returns this array as it
        /// stands.
        /// </summary>
        private static String[] passwordSettingNames;

        /// <summary>
        /// The same name can sit in several lists. OAuthAccessToken, for example, is in this one,
        /// oauthSavedKeys and oauthTokenKeys, so editing one list does not change the others.
        /// </summary>
        private static String[] secretKeys;

        /// <summary>
        /// Five names, of which oauthTokenKeys holds a two-name subset.
        /// </summary>
        private static String[] oauthSavedKeys;

        private static String[] oauthTokenKeys;

        /// <summary>
        /// Not set by the static constructor; it stays null until the first GetComparisonOperators
        /// call fills it.
        /// </summary>
        private static String[] comparisonOperators;

        /// <summary>
        /// Filled on first use inside GetSupportedFeatures, under the syncRoot lock.
        /// </summary>
        private static String supportedFeatures;

        /// <summary>
        /// Runs once, before any static member of the class is first used. That guarantees syncRoot
        /// holds an object before GetSupportedFeatures locks on it.
        /// </summary>
        static ProviderSettings()
        {
            BuildNumber = "8091";
            DataSource = "Excel";
            ProductCode = "RXRGA";
            ProviderInvariantName = "System.Data.CData.Excel";
            EditionName = "ADO.NET Provider .NET 4.0";
            ProviderVersion = "21.0.8091.0";
            ProductName = "CData ADO.NET Provider for Excel 2021";
            passwordSettingNames = new string[]
            {
                "FirewallPassword",
                "OAuthJWTCertPassword",
                "OdaPassword",
                "Password",
                "ProxyPassword",
                "PWD",
                "SSHClientCertPassword",
                "SSLClientCertPassword",
                "SSOPassword"
            };
            secretKeys = new string[]
            {
                "AuthKey",
                "AuthToken",
                "AWSAccessKey",
                "AWSSecretKey",
                "AWSSessionToken",
                "AzureAccessKey",
                "AzureSharedAccessSignature",
                "MFAToken",
                "OAuthAccessToken",
                "OAuthAccessTokenSecret",
                "OAuthClientSecret",
                "OAuthEncryptKey",
                "OAuthJWTCert",
                "OAuthRefreshToken",
                "OAuthVerifier",
                "OEMKey",
                "PLI",
                "SSLClientCert"
            };
            oauthSavedKeys = new string[]
            {
                "OAuthAccessToken",
                "OAuthAccessTokenSecret",
                "OAuthExpiresIn",
                "OAuthRefreshToken",
                "OAuthTokenTimestamp"
            };
            oauthTokenKeys = new string[]
            {
                "OAuthAccessToken",
                "OAuthAccessTokenSecret"
            };
            // syncRoot is declared at the bottom of the class but must be assigned here. Locking
            // on a null reference throws ArgumentNullException.
            syncRoot = new object();
            IsEnabled = true;
        }

        /// <summary>
        /// The lock makes the null check and the assignment happen as one step. The result ends
        /// with a comma, so String.Split(',') yields 13 entries: the 12 feature names followed by
        /// an empty string.
        /// </summary>
        public static String GetSupportedFeatures()
        {
            lock (syncRoot)
            {
                bool obj = supportedFeatures == null;
                if (obj)
                {
                    supportedFeatures = "oauth,assignedid,limit,select,insert,update,delete,bulkinsert,bulkupdate,bulkdelete,create,drop,";
                }
                return supportedFeatures;
            }
        }

        /// <summary>
        /// Built on the first call without taking syncRoot. Concurrent first calls may each build
        /// an array, but every array holds the same four operators in the order &gt;, &lt;, &gt;=,
        /// &lt;=. Later calls return the cached array itself, so a change to an element is seen by
        /// every later caller.
        /// </summary>
        public static String[] GetComparisonOperators()
        {
            bool obj = comparisonOperators == null;
            if (obj)
            {
                List<string> list = new List<string>();
                list.Add(">");
                list.Add("<");
                list.Add(">=");
                list.Add("<=");
                comparisonOperators = list.ToArray();
            }
            return comparisonOperators;
        }

        /// <summary>
        /// Returns null when the name is not a known connector type, as FindConnection decides.
        /// </summary>
        public static Connection GetConnection(String name)
        {
            return ConnectorLookup.FindConnection(name);
        }

        /// <summary>
        /// Like the three getters below, this returns the field's array itself rather than a copy.
        /// A caller who changes an element changes it for everyone who reads the list afterwards.
        /// </summary>
        public static String[] GetSecretKeys()
        {
            return secretKeys;
        }

        public static String[] GetPasswordSettingNames()
        {
            return passwordSettingNames;
        }

        public static String[] GetOAuthSavedKeys()
        {
            return oauthSavedKeys;
        }

        public static String[] GetOAuthTokenKeys()
        {
            return oauthTokenKeys;
        }

        /// <summary>
        /// Passes a single name=value string to a new SettingsParser and keeps no reference to the
        /// parser. Any lasting effect therefore comes from what Load does, and each call builds a
        /// fresh parser.
        /// </summary>
        public static void EnableFipsMode()
        {
            new SettingsParser().Load("UseFIPSCompliantAPI=true");
        }

        /// <summary>
        /// Looks up a fixed setting by name, compared through ConnectionUtils.EqualsIgnoreCase. Checks run in
        /// this order and the first match wins. An unrecognised name returns null rather than
        /// throwing, so callers must handle null.
        /// </summary>
        public static String GetSettingValue(String name)
        {
            // Example: "VERSION" fails the Product and Edition checks, matches the third and
            // returns the version literal. "Foo" fails every check and ends in the final else with
            // null.
            bool obj = ConnectionUtils.EqualsIgnoreCase("Product", name);
            String result;
            if (obj)
            {
                result = ProductName;
            }
            else
            {
                bool flag = ConnectionUtils.EqualsIgnoreCase("Edition", name);
                if (flag)
                {
                    result = EditionName;
                }
                else
                {
                    bool flag2 = ConnectionUtils.EqualsIgnoreCase("Version", name);
                    if (flag2)
                    {
                        // This literal has the same text as ProviderVersion but is kept
                        // separately. Changing the ProviderVersion field does not change what the
                        // "Version" lookup returns.
                        result = "21.0.8091.0";
                    }
                    else
                    {
                        bool flag3 = ConnectionUtils.EqualsIgnoreCase("Datasource", name);
                        if (flag3)
                        {
                            result = DataSource;
                        }
                        else
                        {
                            // NodeId, License and SNO are matched through jI rather than
                            // EqualsIgnoreCase, so whether these names match depends on jI.
                            bool flag4 = ConnectionUtils.jI("NodeId", name);
                            if (flag4)
                            {
                                result = NodeIdProvider.A();
                            }
                            else
                            {
                                bool flag5 = ConnectionUtils.EqualsIgnoreCase("HelpURL", name);
                                if (flag5)
                                {
                                    result = "https://docs.provider.example/help/RXG/ado/default.htm";
                                }
                                else
                                {
                                    bool flag6 = ConnectionUtils.EqualsIgnoreCase("SKU", name);
                                    if (flag6)
                                    {
                                        result = "RXG";
                                    }
                                    else
                                    {
                                        bool flag7 = ConnectionUtils.EqualsIgnoreCase("Lang", name);
                                        if (flag7)
                                        {
                                            result = "en";
                                        }
                                        else
                                        {
                                            bool flag8 = ConnectionUtils.jI("License", name);
                                            if (flag8)
                                            {
                                                result = LicenseKeyGenerator.t();
                                            }
                                            else
                                            {
                                                bool flag9 = ConnectionUtils.EqualsIgnoreCase("Location", name);
                                                if (flag9)
                                                {
                                                    // Read through reflection on every call. It gives
                                                    // the file path of the assembly that contains this
                                                    // class.
                                                    result = System.Reflection.Assembly.GetExecutingAssembly().Location;
                                                }
                                                else
                                                {
                                                    bool flag10 = ConnectionUtils.EqualsIgnoreCase("Environment", name);
                                                    if (flag10)
                                                    {
                                                        // The common language runtime version as text, for
                                                        // example "4.0.30319.42000".
                                                        result = Environment.Version.ToString();
                                                    }
                                                    else
                                                    {
                                                        bool flag11 = ConnectionUtils.EqualsIgnoreCase("DataSyncVersion", name);
                                                        if (flag11)
                                                        {
                                                            result = "Starter";
                                                        }
                                                        else
                                                        {
                                                            bool flag12 = ConnectionUtils.EqualsIgnoreCase("DataSyncCategory", name);
                                                            if (flag12)
                                                            {
                                                                result = "Source";
                                                            }
                                                            else
                                                            {
                                                                bool flag13 = ConnectionUtils.EqualsIgnoreCase("AppCfg", name);
                                                                if (flag13)
                                                                {
                                                                    result = "";
                                                                }
                                                                else
                                                                {
                                                                    bool flag14 = ConnectionUtils.EqualsIgnoreCase("DefaultLocation", name);
                                                                    if (flag14)
                                                                    {
                                                                        // Comes back with the %APPDATA% token unexpanded,
                                                                        // exactly as GetDefaultSchemaLocation returns it.
                                                                        result = ProviderSettings.GetDefaultSchemaLocation();
                                                                    }
                                                                    else
                                                                    {
                                                                        bool flag15 = ConnectionUtils.EqualsIgnoreCase("RealDB", name);
                                                                        if (flag15)
                                                                        {
                                                                            result = "false";
                                                                        }
                                                                        else
                                                                        {
                                                                            bool flag16 = ConnectionUtils.EqualsIgnoreCase("MarketingCategory", name);
                                                                            if (flag16)
                                                                            {
                                                                                result = "file";
                                                                            }
                                                                            else
                                                                            {
                                                                                bool flag17 = ConnectionUtils.jI("SNO", name);
                                                                                if (flag17)
                                                                                {
                                                                                    // Any exception from this call is caught and turned
                                                                                    // into null. A caller therefore cannot tell a
                                                                                    // failure here from an unrecognised name.
                                                                                    try
                                                                                    {
                                                                                        result = LicenseKeyGenerator.D(null, null, null);
                                                                                    }
                                                                                    catch (Exception)
                                                                                    {
                                                                                        result = null;
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Reached by every name that matched none of the
                                                                                    // checks above.
                                                                                    result = null;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public static LicenseInfo GetLicenseInfo()
        {
            LicenseInfo licenseInfo = LicenseKeyGenerator.V();
            return licenseInfo;
        }

        /// <summary>
        /// The %APPDATA% token is returned as literal text, not expanded. A caller needs
        /// Environment.ExpandEnvironmentVariables or an equivalent to turn it into a real folder
        /// path.
        /// </summary>
        private static String GetDefaultSchemaLocation()
        {
            return "%APPDATA%\\CData\\Excel Data Provider\\Schema";
        }

        /// <summary>
        /// Public and writable. The static constructor sets it to true, and nothing in this class
        /// reads it.
        /// </summary>
        public static bool IsEnabled;

        /// <summary>
        /// Used only by the lock in GetSupportedFeatures. It is assigned in the static constructor.
        /// </summary>
        private static Object syncRoot;
    }
    /// <summary>
    /// Resolves a connector type name to a Connection. The name is matched against
    /// ConnectorTypeNames, and the matching position selects an entry in providerKeys, which
    /// decides the provider class.
    /// </summary>
    class ConnectorLookup
    {
        /// <summary>
        /// The field is readonly but the array is public, so callers can still replace its
        /// elements. Position j must line up with providerKeys[j].
        /// </summary>
        public static readonly string[] ConnectorTypeNames;

        /// <summary>
        /// Parallel to ConnectorTypeNames: the entry at each index is the key CreateProvider
        /// receives for the type name at the same index.
        /// </summary>
        private static readonly string[] providerKeys;

        /// <summary>
        /// Example: "CloudHub" matches index 1 ignoring case, providerKeys[1] is "datahubh", and
        /// the result is a Connection wrapping a new ConnectionPropertyMetadata. A null name makes
        /// every Equals call return false, so the method returns null.
        /// </summary>
        public static Connection FindConnection(string name)
        {
            int i = -1;
            // A linear scan that stops at the first match. i stays -1 when no name matches.
            for (int j = 0; j < ConnectorTypeNames.Length; j++)
            {
                bool flag = ConnectorTypeNames[j].Equals(name, StringComparison.CurrentCultureIgnoreCase);
                if (flag)
                {
                    i = j;
                    break;
                }
            }
            bool flag2 = i == -1;
            Connection result;
            if (flag2)
            {
                result = null;
            }
            else
            {
                // Relies on both arrays having the same length. If providerKeys were shorter,
                // indexing it with i would throw IndexOutOfRangeException.
                ConnectionPropertyProviderBase provider = ConnectorLookup.CreateProvider(ConnectorLookup.providerKeys[i]);
                bool flag3 = provider == null;
                if (flag3)
                {
                    result = null;
                }
                else
                {
                    result = new Connection(provider);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a key to a concrete provider class and creates a new instance on every call. Each
        /// of the eight keys in providerKeys has its own branch, so a key that comes through
        /// FindConnection never reaches the null branch.
        /// </summary>
        private static ConnectionPropertyProviderBase CreateProvider(string key)
        {
            bool flag = "ado".Equals(key, StringComparison.CurrentCultureIgnoreCase);
            ConnectionPropertyProviderBase result;
            if (flag)
            {
                result = new ConnectionPropertyCatalog();
            }
            else
            {
                bool flag2 = "datahubh".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                if (flag2)
                {
                    result = new ConnectionPropertyMetadata();
                }
                else
                {
                    bool flag3 = "odatah".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                    if (flag3)
                    {
                        result = new ProviderPropertyCatalog();
                    }
                    else
                    {
                        bool flag4 = "synch".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                        if (flag4)
                        {
                            result = new ConnectionPropertyCatalog3();
                        }
                        else
                        {
                            bool flag5 = "connector".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                            if (flag5)
                            {
                                result = new ConnectionPropertyCatalog4();
                            }
                            else
                            {
                                bool flag6 = "xls".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                                if (flag6)
                                {
                                    result = new ConnectionPropertyCatalog2();
                                }
                                else
                                {
                                    bool flag7 = "rssis".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                                    if (flag7)
                                    {
                                        result = new ExcelConnectionProperties();
                                    }
                                    else
                                    {
                                        bool flag8 = "bt".Equals(key, StringComparison.CurrentCultureIgnoreCase);
                                        if (flag8)
                                        {
                                            result = new PropertyCatalog();
                                        }
                                        else
                                        {
                                            // Only keys outside the eight handled above end here.
                                            // For example, "sync" lands here because only "synch"
                                            // is mapped.
                                            result = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs type names with keys by position. Four pairs are identical (ado, xls, rssis, bt)
        /// and four differ, for example "sync" to "synch" and "arcesb" to "connector". Lookups must
        /// therefore go through FindConnection rather than passing a type name straight to
        /// CreateProvider.
        /// </summary>
        static ConnectorLookup()
        {
            string[] array = new string[]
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
            string[] typeNames = array;
            ConnectorLookup.ConnectorTypeNames = typeNames;
            // Must keep the same order and length as the type-name array above. Inserting or
            // reordering an entry in only one array silently pairs names with the wrong provider.
            ConnectorLookup.providerKeys = new string[]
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
        }
    }
}
