/*
 * Holds process-wide facts about the data provider. These are identity strings, lists of
 * connection property names that carry passwords, secrets or OAuth tokens, a capability list, the
 * supported filter operators and a name-keyed lookup of further values. The static constructor
 * fills every field before first use. The capability string and the filter operators are built on
 * first request and then reused. Host lookups pass straight through to HostRegistry.Resolve.
 */
namespace rds210v {
internal sealed class ProviderInfo {
  public static string BuildNumber;
  public static string DataSourceName;
  public static string ProductCode;
  public static string AssemblyName;
  public static string Edition;
  public static string Version;
  public static string ProductName;
  private static string[] passwordProperties;
  private static string[] secretProperties;
  private static string[] oauthTokenProperties;
  private static string[] oauthAccessTokenProperties;
  private static string[] filterOperators;
  /// <summary>
  /// Lock object used only by GetCapabilities. The static constructor creates it, so it exists
  /// before any call.
  /// </summary>
  private static object syncRoot;
  /// <summary>
  /// Null until the first GetCapabilities call, then the cached comma-separated list.
  /// </summary>
  private static string capabilities;
  public static bool Enabled;
  /// <summary>
  /// Builds the string once under syncRoot and returns the same instance afterwards. The lockTaken
  /// flag lets the finally block release the monitor only if Enter actually acquired it.
  /// </summary>
  public static string GetCapabilities()
  {
    bool lockTaken = false;
    string result;
    object lockObject = default;
    bool skip;
    try{
      System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
      skip = !(capabilities == null);
      if(!skip){
        capabilities = ("oauth,transactions,assignedid,count,offset,limit,orderby,like,select,insert,update,delete,replicate,bulkinsert,bulkupdate,bulkdelete,");
      }
      result = capabilities;
    }
    finally{
      skip = !lockTaken;
      if(!skip){
        System.Threading.Monitor.Exit(lockObject);
      }
    }
    return result;
  }
  /// <summary>
  /// Built without a lock, so two threads making the first call at once may each build a list, and
  /// the last assignment is kept. Both arrays hold the same twelve entries in the same order.
  /// </summary>
  public static string[] GetFilterOperators()
  {
    System.Collections.Generic.List<string> operators;
    string[] result;
    bool built = !(filterOperators == null);
    if(!built){
      operators = new System.Collections.Generic.List<string>();
      operators.Add(("="));
      operators.Add(("!="));
      operators.Add((">"));
      operators.Add(("<"));
      operators.Add((">="));
      operators.Add(("<="));
      operators.Add(("IN"));
      operators.Add(("IS NULL"));
      operators.Add(("IS NOT NULL"));
      operators.Add(("LIKE"));
      operators.Add(("AND"));
      operators.Add(("OR"));
      filterOperators = operators.ToArray();
    }
    // The cached array itself is returned, so a caller that writes into it changes what every
    // later caller sees. The four property-name getters below behave the same way.
    result = filterOperators;
    return result;
  }
  public static ResolvedHost GetHost(string name)
  {
    return HostRegistry.Resolve(name);
  }
  public static string[] GetSecretProperties()
  {
    return secretProperties;
  }
  public static string[] GetPasswordProperties()
  {
    return passwordProperties;
  }
  public static string[] GetOAuthTokenProperties()
  {
    return oauthTokenProperties;
  }
  public static string[] GetOAuthAccessTokenProperties()
  {
    return oauthAccessTokenProperties;
  }
  /// <summary>
  /// Passes a single key=value setting string to the Load method of a newly created settings store.
  /// What that enables depends on the store.
  /// </summary>
  public static void EnableFipsMode()
  {
    new ProviderSettingsStore().Load(("UseFIPSCompliantAPI=true"));
  }
  /// <summary>
  /// Tests the requested name against each known name in a fixed order using Rw.sM and returns the
  /// value of the first match. An unrecognised name returns null. "Version" returns a literal
  /// rather than the Version field, though the static constructor gives that field the same text.
  /// </summary>
  public static string GetProperty(string name)
  {
    string value;
    bool other = !Rw.sM(("Product"), name);
    if(!other){
      value = ProductName;
    }else{
      other = !Rw.sM(("Edition"), name);
      if(!other){
        value = Edition;
      }else{
        other = !Rw.sM(("Version"), name);
        if(!other){
          value = ("21.0.8091.0");
        }else{
          other = !Rw.sM(("Datasource"), name);
          if(!other){
            value = DataSourceName;
          }else{
            other = !Rw.sM(("NodeId"), name);
            if(!other){
              value = ThN.R();
            }else{
              other = !Rw.sM(("HelpURL"), name);
              if(!other){
                value = ("https://docs.provider.example/help/RDG/ado/default.htm");
              }else{
                other = !Rw.sM(("SKU"), name);
                if(!other){
                  value = ("RDG");
                }else{
                  other = !Rw.sM(("Lang"), name);
                  if(!other){
                    value = ("en");
                  }else{
                    other = !Rw.sM(("License"), name);
                    if(!other){
                      value = PNO.H();
                    }else{
                      other = !Rw.sM(("Location"), name);
                      if(!other){
                        // Path of the assembly containing this code, as reported by reflection.
                        value = System.Reflection.Assembly.GetExecutingAssembly().Location;
                      }else{
                        other = !Rw.sM(("Environment"), name);
                        if(!other){
                          // Runtime version from System.Environment, not the provider's own
                          // version.
                          value = System.Environment.Version.ToString();
                        }else{
                          other = !Rw.sM(("DataSyncVersion"), name);
                          if(!other){
                            value = ("Standard");
                          }else{
                            other = !Rw.sM(("DataSyncCategory"), name);
                            if(!other){
                              value = ("Source");
                            }else{
                              other = !Rw.sM(("AppCfg"), name);
                              if(!other){
                                value = ("CHECK_COLUMN_SUPPORTED");
                              }else{
                                other = !Rw.sM(("DefaultLocation"), name);
                                if(!other){
                                  value = GetDefaultSchemaLocation();
                                }else{
                                  other = !Rw.sM(("RealDB"), name);
                                  if(!other){
                                    value = ("false");
                                  }else{
                                    other = !Rw.sM(("MarketingCategory"), name);
                                    if(!other){
                                      value = ("file");
                                    }else{
                                      other = !Rw.sM(("SNO"), name);
                                      if(!other){
                                        // Any exception from PNO.K is swallowed and reported as
                                        // null, the same result an unknown name gives.
                                        try{
                                          value = PNO.K(null, null, null);
                                        }catch (System.Exception){
                                          value = (null);
                                        }
                                      }else{
                                        value = (null);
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
    return value;
  }
  public static Nek GetLicenseDetails()
  {
    Nek result = PNO.t();
    return result;
  }
  /// <summary>
  /// The %APPDATA% token stays literal and nothing here expands it. A caller needing a real
  /// directory has to expand it first, for example with Environment.ExpandEnvironmentVariables.
  /// </summary>
  private static string GetDefaultSchemaLocation()
  {
    return "%APPDATA%\\CData\\OData Data Provider\\Schema";
  }

  static ProviderInfo()
  {
    BuildNumber = ("8091");
    DataSourceName = ("OData");
    ProductCode = ("RDRGA");
    AssemblyName = ("System.Data.CData.OData");
    Edition = ("ADO.NET Provider .NET 4.0");
    Version = ("21.0.8091.0");
    ProductName = ("CData ADO.NET Provider for OData 2021");
    // One local array variable is reused for each list. Each field is assigned before the variable
    // points at a new array, so every field keeps its own array.
    string[] names = new string[6];
    names[0] = ("FirewallPassword");
    names[1] = ("OdaPassword");
    names[2] = ("Password");
    names[3] = ("ProxyPassword");
    names[4] = ("PWD");
    names[5] = ("SSLClientCertPassword");
    passwordProperties = names;
    names = new string[11];
    names[0] = ("AuthKey");
    names[1] = ("AuthToken");
    names[2] = ("OAuthAccessToken");
    names[3] = ("OAuthAccessTokenSecret");
    names[4] = ("OAuthClientSecret");
    names[5] = ("OAuthEncryptKey");
    names[6] = ("OAuthRefreshToken");
    names[7] = ("OAuthVerifier");
    names[8] = ("OEMKey");
    names[9] = ("PLI");
    names[10] = ("SSLClientCert");
    secretProperties = names;
    // Both OAuth token lists are subsets of secretProperties, since every name in them also
    // appears there.
    names = new string[3];
    names[0] = ("OAuthAccessToken");
    names[1] = ("OAuthAccessTokenSecret");
    names[2] = ("OAuthRefreshToken");
    oauthTokenProperties = names;
    names = new string[2];
    names[0] = ("OAuthAccessToken");
    names[1] = ("OAuthAccessTokenSecret");
    oauthAccessTokenProperties = names;
    syncRoot = new object();
    Enabled = true;
  }
}
}
