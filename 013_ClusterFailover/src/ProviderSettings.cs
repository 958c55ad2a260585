/*
 * Holds static identity strings and several groups of setting names for the provider, all set by
 * the static constructor. It also serves a keyword string, a list of comparison operators and
 * name-based property lookups. CreateConnection passes straight through to
 * ProviderResolver.Resolve. Initialized becomes true only once the static constructor has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Cluster.Failover {
  internal sealed class ProviderSettings {
    public static string BuildNumber;
    public static string DataSourceName;
    public static string ProviderAlias;
    public static string InvariantName;
    public static string EditionName;
    public static string ProductVersion;
    public static string ProductName;
    private static string[] passwordSettingNames;
    private static string[] tokenSettingNames;
    private static string[] oauthSettingNames;
    private static string[] emptyNames;
    private static string[] comparisonOperators;
    private static object keywordsLock;
    private static string keywords;
    public static bool Initialized;

    /// <summary>
    /// Sets the comma-separated keyword string, which ends with a trailing comma, once under
    /// keywordsLock. Every call returns that same string.
    /// </summary>
    public static string GetKeywords() {
      lock (keywordsLock) {
        if (keywords == null) {
          keywords = "oauth,assignedid,transactions,like,select,insert,update,delete,replicate,";
        }
        return keywords;
      }
    }

    /// <summary>
    /// The array is built on the first call, and later calls return that same instance. Callers
    /// therefore share it, and any change made through one reference is seen by all.
    /// </summary>
    public static string[] GetComparisonOperators() {
      if (comparisonOperators == null) {
        List<string> operators = new List<string>();
        operators.Add("=");
        operators.Add(">");
        operators.Add("<");
        operators.Add(">=");
        operators.Add("<=");
        operators.Add("<>");
        operators.Add("!=");
        operators.Add("LIKE");
        operators.Add("AND");
        operators.Add("OR");
        comparisonOperators = operators.ToArray();
      }
      return comparisonOperators;
    }

    /// <summary>
    /// Returns null for an alias that ProviderResolver does not know, or whose kind yields no
    /// connector.
    /// </summary>
    public static DataConnection CreateConnection(string alias) {
      return ProviderResolver.Resolve(alias);
    }

    /// <summary>
    /// This getter and the three below return the stored arrays themselves, not copies.
    /// </summary>
    public static string[] GetTokenSettingNames() {
      return tokenSettingNames;
    }

    public static string[] GetPasswordSettingNames() {
      return passwordSettingNames;
    }

    public static string[] GetOAuthSettingNames() {
      return oauthSettingNames;
    }

    public static string[] GetEmptyNames() {
      return emptyNames;
    }

    public static void EnableFipsCompliance() {
      new FipsSetter().Apply("UseFIPSCompliantAPI=true");
    }

    /// <summary>
    /// The branches are tested in order and the first match wins. A name that matches none of them
    /// returns null.
    /// </summary>
    public static string GetProperty(string name) {
      if (StringHelper2.EqualsIgnoreCase("Product", name)) {
        return ProductName;
      } else if (StringHelper2.EqualsIgnoreCase("Edition", name)) {
        return EditionName;
      } else if (StringHelper2.EqualsIgnoreCase("Version", name)) {
        // This is the same text the static constructor assigns to ProductVersion. The two are kept
        // separately, so editing one does not change the other.
        return "21.0.8091.0";
      } else if (StringHelper2.EqualsIgnoreCase("Datasource", name)) {
        return DataSourceName;
      } else if (StringHelper2.pO("NodeId", name)) {
        return NodeIdProvider.p();
      } else if (StringHelper2.EqualsIgnoreCase("HelpURL", name)) {
        return "https://help.example/DXG/ado/default.htm";
      } else if (StringHelper2.EqualsIgnoreCase("SKU", name)) {
        return "DXG";
      } else if (StringHelper2.EqualsIgnoreCase("Lang", name)) {
        return "en";
      } else if (StringHelper2.pO("License", name)) {
        return LicenseProvider.x();
      } else if (StringHelper2.EqualsIgnoreCase("Location", name)) {
        // This is the file path of the assembly that contains this code.
        return Assembly.GetExecutingAssembly().Location;
      } else if (StringHelper2.EqualsIgnoreCase("Environment", name)) {
        return Environment.Version.ToString();
      } else if (StringHelper2.EqualsIgnoreCase("DataSyncVersion", name)) {
        return "Starter";
      } else if (StringHelper2.EqualsIgnoreCase("DataSyncCategory", name)) {
        return "Source";
      } else if (StringHelper2.EqualsIgnoreCase("AppCfg", name)) {
        return "OAUTH_WEB";
      } else if (StringHelper2.EqualsIgnoreCase("DefaultLocation", name)) {
        // The %APPDATA% token is returned unexpanded, so expanding it is left to the caller.
        return GetDefaultLocation();
      } else if (StringHelper2.EqualsIgnoreCase("RealDB", name)) {
        return "false";
      } else if (StringHelper2.EqualsIgnoreCase("MarketingCategory", name)) {
        return "accounting";
      } else if (StringHelper2.pO("SNO", name)) {
        // Any exception thrown by LicenseProvider.h is swallowed and becomes null, the same result
        // as an unknown name.
        try {
          return LicenseProvider.h((bool[])null, (bool[])null, (int[])null);
        } catch (Exception) {
          return null;
        }
      }
      return null;
    }

    public static ProviderMetadata GetMetadata() {
      return LicenseProvider.h();
    }

    private static string GetDefaultLocation() {
      return "%APPDATA%\\CData\\Xero Data Provider\\Schema";
    }

    /// <summary>
    /// Runs before any static member is first used, so the name arrays and keywordsLock are never
    /// null when the getters run.
    /// </summary>
    static ProviderSettings() {
      BuildNumber = "8091";
      DataSourceName = "Xero";
      ProviderAlias = "DXRGA";
      InvariantName = "System.Data.CData.Xero";
      EditionName = "ADO.NET Provider .NET 4.0";
      ProductVersion = "21.0.8091.0";
      ProductName = "CData ADO.NET Provider for Xero 2021";
      passwordSettingNames = new string[] {
        "FirewallPassword",
        "OdaPassword",
        "Password",
        "ProxyPassword",
        "PWD"
      };
      tokenSettingNames = new string[] {
        "AuthToken",
        "OAuthAccessToken",
        "OAuthAccessTokenSecret",
        "OAuthClientSecret",
        "OAuthEncryptKey",
        "OAuthRefreshToken",
        "OAuthVerifier",
        "OEMKey",
        "PLI"
      };
      oauthSettingNames = new string[] {
        "OAuthAccessToken",
        "OAuthAccessTokenSecret",
        "OAuthExpiresIn",
        "OAuthRefreshToken",
        "OAuthTokenTimestamp"
      };
      // An empty array rather than null, so callers can loop over it without a null check.
      emptyNames = new string[0];
      keywordsLock = new object();
      // Set last, so it reads true only after every field above has been assigned.
      Initialized = true;
    }
  }
}
