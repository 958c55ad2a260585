/*
 * Converts between CLR types, DbType values and integer type codes, and supports query execution
 * in a SQL provider: it walks parsed condition trees for column values, binds named parameters
 * into a parsed statement and writes execution log lines. Two long routines read largely the same
 * connection properties for different consumers: AddConnectionOptions writes them as named entries
 * into a ConnectionSettings, while BuildHttpRequest applies them to an HttpRequestSettings, each
 * parsing custom headers, cookies, Kerberos ticket caches and intconfig entries by the same rules.
 * BuildApiScript turns table and column metadata into an api:script text whose attribute columns
 * line up through a width table shared by all columns. Further helpers resolve table, column,
 * index and foreign-key metadata, pick replicate check columns per table, hash data and read
 * environment variables.
 */
using System;
using EvdeFen.Sql;
using System.Data;

namespace ProviderMetadata {
/// <summary>
/// Every member is static and the class declares no fields, so calls share nothing through it; all
/// state lives in the arguments and the objects they reach.
/// </summary>
internal class DataHelper
{
  /// <summary>
  /// Maps a CLR type to a DbType through its TypeCode. Enums resolve to the code of their
  /// underlying integer type, and any type whose code is Object, such as Nullable&lt;int&gt; or
  /// Guid, yields DbType.Object. Char is not listed and throws, as does a null type, whose code is
  /// Empty.
  /// </summary>
  public static DbType ToDbType (
   Type type )
  {
    DbType result ;
    // TimeSpan is tested before the switch because its TypeCode is Object; without this check it
    // would come out as DbType.Object instead of Time.
    if ( type == typeof ( TimeSpan ) ) {
      result = System . Data . DbType . Time ;
    } else {
      switch ( Type . GetTypeCode ( type ) ) {
                case TypeCode.SByte: result = DbType.SByte; break;
                case TypeCode.UInt16: result = DbType.UInt16; break;
                case TypeCode.UInt32: result = DbType.UInt32; break;
                case TypeCode.UInt64: result = DbType.UInt64; break;
                case TypeCode.Object: result = DbType.Object; break;
                // DBNull shares the Object result, so typeof(DBNull) maps rather than throws.
                case TypeCode.DBNull: result = DbType.Object; break;
                case TypeCode.Boolean: result = DbType.Boolean; break;
                case TypeCode.Byte: result = DbType.Byte; break;
                case TypeCode.Int16: result = DbType.Int16; break;
                case TypeCode.Int32: result = DbType.Int32; break;
                case TypeCode.Int64: result = DbType.Int64; break;
                case TypeCode.Single: result = DbType.Single; break;
		case TypeCode.Double: result = DbType.Double; break;
                case TypeCode.Decimal: result = DbType.Decimal; break;
                case TypeCode.DateTime: result = DbType.DateTime; break;
                case TypeCode.String: result = DbType.String; break;
                // Empty is grouped with default, so a null type and unlisted codes such as Char
                // fail the same way, with a SystemException.
                case TypeCode.Empty:
                default:
                        throw new SystemException ( ProcedureException . J ( "Invalid data type" ) ) ;
      }
    }
    return result ;
  }
  /// <summary>
  /// Turns a DbType into a short type-name string. Widths are not kept one to one: SByte and Int16
  /// both give int, while Byte, UInt16 and UInt32 all give uint. Every value not listed, including
  /// String, Object, Guid, Date and DateTimeOffset, falls through to string, so the method never
  /// throws.
  /// </summary>
  public static string ToTypeName (
   DbType type )
  {
    string result ;
    switch ( type ) {
            case DbType.SByte: result = "int"; break;
            case DbType.UInt16: result = "uint"; break;
            case DbType.UInt32: result = "uint"; break;
            case DbType.UInt64: result = "ulong"; break;
            case DbType.Boolean: result = "boolean"; break;
            case DbType.Byte: result = "uint"; break;
            case DbType.Int16: result = "int"; break;
            case DbType.Int32: result = "int"; break;
            case DbType.Int64: result = "long"; break;
            case DbType.Single: result = "float"; break;
            case DbType.Double: result = "double"; break;
            case DbType.Decimal: result = "decimal"; break;
            case DbType.DateTime: result = "datetime"; break;
            case DbType.Time: result = "time"; break;
            default: result = "string"; break;
    }
    return result ;
  }
  /// <summary>
  /// Returns the raw flag bits of a CommandBehavior, with combined flags kept combined: SchemaOnly
  /// (2) together with KeyInfo (4) gives 6, and Default gives 0.
  /// </summary>
  public static int CommandBehaviorToInt (
   System . Data . CommandBehavior behavior )
  {
    int result = ( int ) behavior ;
    return result ;
  }
  /// <summary>
  /// Reads a loose boolean after trimming and lower-casing, so " YES " and "True" are both true.
  /// Null, empty and any word outside the two accepted lists, such as "on", give false, so the
  /// method never throws.
  /// </summary>
  public static bool ParseBool (
   string value )
  {
    if ( ! ( value != null && value . Length > 0 ) ) return false ;
    value = value . Trim ( ) . ToLower ( ) ;
    if ( value . Equals ( "1" ) || value . Equals ( "y" ) || value . Equals ( "yes" ) || value . Equals ( "true" ) ) return true ;
    if ( value . Equals ( "0" ) || value . Equals ( "n" ) || value . Equals ( "no" ) || value . Equals ( "false" ) ) return false ;
    return false ;
  }
  /// <summary>
  /// Builds an ArgumentDictionary from the pairs a LicenseLocator yields for the query text,
  /// reading until b() returns null. A pair with a null B is dropped; when the same B appears twice
  /// the ContainsKey test keeps the first value, and a null X is stored as an empty string.
  /// </summary>
  public static ArgumentDictionary ParseQueryString (
   string query )
  {
    ArgumentDictionary result = new ArgumentDictionary ( ) ;
    LicenseLocator reader = new LicenseLocator ( query ) ;
    for ( LicenseRecord pair ;
 ( pair = reader . b ( ) ) != null ; ) {
      if ( pair . B != null && ! result . ContainsKey ( pair . B ) ) result . S ( pair . B , pair . X == null ? "" : pair . X ) ;
    }
    return result ;
  }
  /// <summary>
  /// Copies connection properties into settings, mostly one property per key and often under a
  /// renamed lower-case key, such as FirewallServer to firewall_server or Timeout to timeout.
  /// Nearly every copy is guarded by a negated StringUtil.BH test on the property, so a property
  /// for which BH holds adds nothing. Some entries are derived rather than copied: header pairs,
  /// cookies, intconfig entries, the sensitive-name list and the app flag. settings is changed in
  /// place and nothing is returned.
  /// </summary>
  public static void AddConnectionOptions (
   ConnectionSettings settings ,
   EvdeFen . Sql . IDataConnection connection )
  {
    // usehttpkeepalive is always seeded with true; a UseHTTPKeepAlive property on the connection
    // is passed later under the key useHTTPKeepAlive.
    settings . Tr ( "usehttpkeepalive" , "true" ) ;
    // connectionid is written without a guard, taking whatever the _userconnection property
    // returns, blank or not.
    settings . Tr ( "connectionid" , connection . GetConnectionProperty ( "_userconnection" ) ) ;
    // Only a ConnectionContext supplies a pool key, read through Cr().Yr(); other IDataConnection
    // implementations skip this key.
    if ( connection is ConnectionContext ) settings . Tr ( "connectionpoolkey" , ( ( ConnectionContext ) ( object ) connection ) . Cr ( ) . Yr ( ) ) ;
    // The option is unboxed with an int cast, so it must be stored as a boxed int; any other boxed
    // type throws InvalidCastException here.
    if ( connection . GetDbOption ( DbOptions . HttpInBufferSize ) != null ) settings . Tr ( "HttpInBufferSize" , "" + ( int ) connection . GetDbOption ( DbOptions . HttpInBufferSize ) ) ;
    // PageSize is passed only when BH holds for settings.BB("PageSize") and not for the connection
    // property, so a page size already present in settings takes precedence over the connection's.
    if ( StringUtil . BH ( settings . BB ( "PageSize" ) ) && ! StringUtil . BH ( connection . GetConnectionProperty ( "PageSize" ) ) ) settings . Tr ( "PageSize" , connection . GetConnectionProperty ( "PageSize" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLCert" ) ) ) settings . Tr ( "SSLCert" , connection . GetConnectionProperty ( "SSLCert" ) ) ;
    // SSLServerCert is passed under the same SSLCert key, after the SSLCert copy, so when both
    // properties are set both values reach Tr for that key in this order.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLServerCert" ) ) ) settings . Tr ( "SSLCert" , connection . GetConnectionProperty ( "SSLServerCert" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "Logfile" ) ) ) settings . Tr ( "Logfile" , connection . GetConnectionProperty ( "Logfile" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "Verbosity" ) ) ) settings . Tr ( "Verbosity" , connection . GetConnectionProperty ( "Verbosity" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "charset" ) ) ) settings . Tr ( "charset" , connection . GetConnectionProperty ( "charset" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "FirewallServer" ) ) ) settings . Tr ( "firewall_server" , connection . GetConnectionProperty ( "FirewallServer" ) ) ;
    string firewallType ;
    firewallType = connection . GetConnectionProperty ( "FirewallType" ) ;
    // FirewallType is upper-cased before it is stored, and NONE in any letter case counts as no
    // firewall and is skipped; "socks5", for example, is stored as SOCKS5.
    if ( ! StringUtil . BH ( firewallType ) && ! firewallType . ToUpper ( ) . Equals ( "NONE" ) ) settings . Tr ( "firewall_type" , firewallType . ToUpper ( ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "FirewallUser" ) ) ) settings . Tr ( "firewall_user" , connection . GetConnectionProperty ( "FirewallUser" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "FirewallPassword" ) ) ) settings . Tr ( "firewall_password" , connection . GetConnectionProperty ( "FirewallPassword" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "FirewallPort" ) ) ) settings . Tr ( "firewall_port" , connection . GetConnectionProperty ( "FirewallPort" ) ) ;
    // ProxyAutoDetect and, on the next line, ProxyAuthScheme are upper-cased as well; the other
    // proxy values are copied as given.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyAutoDetect" ) ) ) settings . Tr ( "proxy_auto" , connection . GetConnectionProperty ( "ProxyAutoDetect" ) . ToUpper ( ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyAuthScheme" ) ) ) settings . Tr ( "proxy_authscheme" , connection . GetConnectionProperty ( "ProxyAuthScheme" ) . ToUpper ( ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxySSLType" ) ) ) settings . Tr ( "proxy_ssltype" , connection . GetConnectionProperty ( "ProxySSLType" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyServer" ) ) ) settings . Tr ( "proxy_server" , connection . GetConnectionProperty ( "ProxyServer" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyUser" ) ) ) settings . Tr ( "proxy_user" , connection . GetConnectionProperty ( "ProxyUser" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyPassword" ) ) ) settings . Tr ( "proxy_password" , connection . GetConnectionProperty ( "ProxyPassword" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyPort" ) ) ) settings . Tr ( "proxy_port" , connection . GetConnectionProperty ( "ProxyPort" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ProxyExceptions" ) ) ) settings . Tr ( "proxy_exceptions" , connection . GetConnectionProperty ( "ProxyExceptions" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "Timeout" ) ) ) settings . Tr ( "timeout" , connection . GetConnectionProperty ( "Timeout" ) ) ;
    // The three HTTP test-file properties are passed under keys that begin with two underscores.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "HTTPTestFile" ) ) ) settings . Tr ( "__httptestfile" , connection . GetConnectionProperty ( "HTTPTestFile" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "GenerateHTTPTestFile" ) ) ) settings . Tr ( "__genhttptestfile" , connection . GetConnectionProperty ( "GenerateHTTPTestFile" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "GenerateHTTPTestFileParams" ) ) ) settings . Tr ( "__genhttptestfileparams" , connection . GetConnectionProperty ( "GenerateHTTPTestFileParams" ) ) ;
    // UseHTTPLight is carried over under the different key UsePlatformHTTP.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UseHTTPLight" ) ) ) settings . Tr ( "UsePlatformHTTP" , connection . GetConnectionProperty ( "UseHTTPLight" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UseManagedSecurityAPI" ) ) ) settings . Tr ( "useManagedSecurityAPI" , connection . GetConnectionProperty ( "UseManagedSecurityAPI" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UseInternalSecurityAPI" ) ) ) settings . Tr ( "useInternalSecurityAPI" , connection . GetConnectionProperty ( "UseInternalSecurityAPI" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UseNTLMv1" ) ) ) settings . Tr ( "useNTLMv1" , connection . GetConnectionProperty ( "UseNTLMv1" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UseHTTPKeepAlive" ) ) ) settings . Tr ( "useHTTPKeepAlive" , connection . GetConnectionProperty ( "UseHTTPKeepAlive" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "RecordToFile" ) ) ) settings . Tr ( "recordtofile" , connection . GetConnectionProperty ( "RecordToFile" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "kerberosspn" ) ) ) settings . Tr ( "kerberosspn" , connection . GetConnectionProperty ( "kerberosspn" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "kerberostoken" ) ) ) settings . Tr ( "kerberostoken" , connection . GetConnectionProperty ( "kerberostoken" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "kerberoskeytabfile" ) ) ) settings . Tr ( "kerberoskeytabfile" , connection . GetConnectionProperty ( "kerberoskeytabfile" ) ) ;
    // An explicit KerberosTicketCache property comes first; only when BH holds for it does the
    // else branch fall back to the KRB5CCNAME environment variable.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosTicketCache" ) ) ) settings . Tr ( "KerberosTicketCache" , connection . GetConnectionProperty ( "KerberosTicketCache" ) ) ; else {
 string ticketCache ;
 ticketCache = GetEnvironmentValue ( "KRB5CCNAME" , null , connection . GetLogger ( ) ) ;
 // The environment value is used only when BH does not hold for it and StringUtil.R accepts it.
 if ( ! StringUtil . BH ( ticketCache ) && StringUtil . R ( ticketCache ) ) settings . Tr ( "KerberosTicketCache" , ticketCache ) ;
    }
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosKDC" ) ) ) settings . Tr ( "KerberosKDC" , connection . GetConnectionProperty ( "KerberosKDC" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosKDCPort" ) ) ) settings . Tr ( "KerberosKDCPort" , connection . GetConnectionProperty ( "KerberosKDCPort" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosRealm" ) ) ) settings . Tr ( "KerberosRealm" , connection . GetConnectionProperty ( "KerberosRealm" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosServiceKDC" ) ) ) settings . Tr ( "KerberosServiceKDC" , connection . GetConnectionProperty ( "KerberosServiceKDC" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosServiceKDCPort" ) ) ) settings . Tr ( "KerberosServiceKDCPort" , connection . GetConnectionProperty ( "KerberosServiceKDCPort" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosServiceRealm" ) ) ) settings . Tr ( "KerberosServiceRealm" , connection . GetConnectionProperty ( "KerberosServiceRealm" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosIntermediateRealms" ) ) ) settings . Tr ( "KerberosIntermediateRealms" , connection . GetConnectionProperty ( "KerberosIntermediateRealms" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosIntermediateKDCHosts" ) ) ) settings . Tr ( "KerberosIntermediateKDCHosts" , connection . GetConnectionProperty ( "KerberosIntermediateKDCHosts" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosIntermediateKDCPorts" ) ) ) settings . Tr ( "KerberosIntermediateKDCPorts" , connection . GetConnectionProperty ( "KerberosIntermediateKDCPorts" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KerberosUseTCP" ) ) ) settings . Tr ( "KerberosUseTCP" , connection . GetConnectionProperty ( "KerberosUseTCP" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "OAuthTokenLeaseTime" ) ) ) settings . Tr ( "OAuthTokenLeaseTime" , connection . GetConnectionProperty ( "OAuthTokenLeaseTime" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "webservertimeout" ) ) ) settings . Tr ( "webservertimeout" , connection . GetConnectionProperty ( "webservertimeout" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLClientCertType" ) ) ) settings . Tr ( "SSLClientCertType" , connection . GetConnectionProperty ( "SSLClientCertType" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLClientCert" ) ) ) settings . Tr ( "SSLClientCert" , connection . GetConnectionProperty ( "SSLClientCert" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLClientCertPassword" ) ) ) settings . Tr ( "SSLClientCertPassword" , connection . GetConnectionProperty ( "SSLClientCertPassword" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SSLClientCertSubject" ) ) ) settings . Tr ( "SSLClientCertSubject" , connection . GetConnectionProperty ( "SSLClientCertSubject" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "SupportEnhancedSQL" ) ) ) settings . Tr ( "SupportEnhancedSQL" , connection . GetConnectionProperty ( "SupportEnhancedSQL" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ReturnCatalog" ) ) ) settings . Tr ( "ReturnCatalog" , connection . GetConnectionProperty ( "ReturnCatalog" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "ReturnSchema" ) ) ) settings . Tr ( "ReturnSchema" , connection . GetConnectionProperty ( "ReturnSchema" ) ) ;
    // Cookies are split and indexed by AddCookies rather than copied as one string.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "cookies" ) ) ) AddCookies ( connection . GetConnectionProperty ( "cookies" ) , settings ) ;
    // Only a grant mode equal to Basic under StringUtil.EX adds other_options; any other non-blank
    // mode adds nothing.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "oauthpasswordgrantmode" ) ) ) {
 string grantMode ;
 grantMode = connection . GetConnectionProperty ( "oauthpasswordgrantmode" ) ;
 if ( StringUtil . EX ( grantMode , "Basic" ) ) {
   settings . Tr ( "other_options" , "useBasicAuthToGetToken" ) ;
 }
    }
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "OEMOAuthSuccess" ) ) ) settings . Tr ( "OEMOAuthSuccess" , connection . GetConnectionProperty ( "OEMOAuthSuccess" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "OEMOAuthFailure" ) ) ) settings . Tr ( "OEMOAuthFailure" , connection . GetConnectionProperty ( "OEMOAuthFailure" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "UserAgent" ) ) ) settings . Tr ( "UserAgent" , connection . GetConnectionProperty ( "UserAgent" ) ) ;
    {
 // Every connection property whose name begins with the lower-case text intconfig (StartsWith is
 // case sensitive) becomes an internalconfig# entry, with the first nine characters, the length of
 // IntConfig, cut off: intconfigFoo with value 1 becomes Foo=1. An empty suffix or value throws
 // DataAccessException, leaving the keys written earlier in this method in settings.
 foreach ( string propertyName in connection . ListConnectionPropertyNames ( ) )
 {
   if ( propertyName != null && propertyName . StartsWith ( "intconfig" ) ) {
     string configName ;
     string configValue ;
     configName = StringCutter . SubstringFrom ( propertyName , "IntConfig" . Length ) ;
     configValue = connection . GetConnectionProperty ( propertyName ) ;
     if ( ! StringUtil . BH ( configName ) && ! StringUtil . BH ( configValue ) ) settings . Tr ( "internalconfig#" , configName + "=" + configValue ) ; else throw new DataAccessException ( "Connection Exception" , "Internal config name and value cannot be empty." ) ;
   }
 }
    }
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "RetryStatusCodes" ) ) ) settings . Tr ( "retryStatusCodes" , connection . GetConnectionProperty ( "RetryStatusCodes" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "KeyNotFoundStatusCodes" ) ) ) settings . Tr ( "keyNotFoundStatusCodes" , connection . GetConnectionProperty ( "KeyNotFoundStatusCodes" ) ) ;
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "PlatformErrors" ) ) ) settings . Tr ( "platformErrors" , connection . GetConnectionProperty ( "PlatformErrors" ) ) ;
    // customheaders holds one header per line. The text goes through StringUtil.eg with the
    // escaped \r\n sequence and a newline, and the result through StringUtil.WE with the newline
    // character.
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "customheaders" ) ) ) {
 string [ ] headers ;
 headers = StringUtil . WE ( StringUtil . eg ( connection . GetConnectionProperty ( "customheaders" ) , "\\r\\n" , "\n" ) , '\n' ) ;
 for ( int i = 0 ;
 i < headers . Length ;
 i ++ ) {
   // Carriage returns are removed from each piece so CRLF input leaves no trailing \r inside a
   // header value.
   headers [ i ] = headers [ i ] . Replace ( "\r" , "" ) ;
   int colon ;
   colon = headers [ i ] . IndexOf ( ':' ) ;
   // A line is kept only when its colon is past position 0 and at least one character follows it:
   // "Accept: text/plain" gives name Accept and value text/plain, while ":x" and "X-Flag:" are
   // skipped.
   if ( colon > 0 && headers [ i ] . Length > colon + 1 ) {
     // Each name and value goes under the repeating keys header:name# and header:value#, one call
     // each, in header order.
     settings . Tr ( "header:name#" , headers [ i ] . Substring ( 0 , colon ) ) ;
     // One space right after the colon is skipped; any further spaces stay part of the value.
     if ( headers [ i ] [ colon + 1 ] == ' ' ) colon ++ ;
     settings . Tr ( "header:value#" , headers [ i ] . Substring ( colon + 1 ) ) ;
   }
 }
    }
    if ( ! StringUtil . BH ( connection . GetConnectionProperty ( "customurlparams" ) ) ) settings . Tr ( "customurlparams" , connection . GetConnectionProperty ( "customurlparams" ) ) ;
    {
 // Builds one comma-separated list of the secret property names followed by the password property
 // names; with secrets [s1] and passwords [p1, p2] the text is s1,p1,p2. The comma is written only
 // once I() is above zero, so the first name has none before it.
 SqlTextBuilder sensitiveNames ;
 sensitiveNames = new SqlTextBuilder ( ) ;
 {
   string [ ] names ;
   names = ProviderInfo . GetSecretPropertyNames ( ) ;
   for ( int i = 0 ;
   i < names . Length ;
   i ++ ) {
     string name ;
     name = names [ i ] ;
     if ( sensitiveNames . I ( ) > 0 ) {
       sensitiveNames . sK ( "," ) ;
     }
     sensitiveNames . sK ( name ) ;
   }
   names = ProviderInfo . GetPasswordPropertyNames ( ) ;
   for ( int i = 0 ;
   i < names . Length ;
   i ++ ) {
     string name ;
     name = names [ i ] ;
     if ( sensitiveNames . I ( ) > 0 ) {
       sensitiveNames . sK ( "," ) ;
     }
     sensitiveNames . sK ( name ) ;
   }
 }
 // The list is stored under sensitiveurlparams even when both name arrays are empty.
 settings . Tr ( "sensitiveurlparams" , sensitiveNames . ToString ( ) ) ;
    }
    string appName ;
    appName = connection . GetConnectionProperty ( "EvdeFenApp" ) ;
    // Only the four application names listed here set isEvdeFenApp and echo the name under
    // EvdeFenApp; each test goes through StringUtil.EX.
    if ( StringUtil . EX ( appName , "CloudHub" ) || StringUtil . EX ( appName , "DataSync" ) || StringUtil . EX ( appName , "ArcESB" ) || StringUtil . EX ( appName , "APIServer" ) ) {
 settings . Tr ( "isEvdeFenApp" , "true" ) ;
 settings . Tr ( "EvdeFenApp" , appName ) ;
    }
  }
  /// <summary>
  /// Splits the cookie text on semicolons and passes each name=value piece to AddCookie with its
  /// position in the split list. Pieces without '=' are skipped but still use up an index, so
  /// "a=1;junk;b=2" gives a at index 0 and b at index 2. The name is the text before the first '='
  /// and the value the text after it, so "b=" gives an empty value and a value may itself contain
  /// '='.
  /// </summary>
  public static void AddCookies (
   string cookies ,
   ConnectionSettings settings )
  {
    string [ ] parts = StringUtil . WE ( cookies , ';' ) ;
    for ( int i = 0 ;
 i < parts . Length ;
 i ++ ) {
      // Trimming keeps the space in "a=1; b=2" out of the name b.
      string part = parts [ i ] . Trim ( ) ;
      if ( part . IndexOf ( '=' ) > - 1 ) {
 string name , value ;
 name = StringCutter . SubstringBetween ( part , 0 , part . IndexOf ( '=' ) ) ;
 value = "" ;
 // When '=' is the last character the value stays empty instead of being cut past the end.
 if ( part . IndexOf ( '=' ) < part . Length - 1 ) {
   value = StringCutter . SubstringFrom ( part , part . IndexOf ( '=' ) + 1 ) ;
 }
 AddCookie ( settings , name , value , i ) ;
      }
    }
  }
  /// <summary>
  /// With an index of zero or more the name and value go to settings.CC under cookiename and
  /// cookievalue with that index; a negative index uses Tr with the repeating keys cookiename# and
  /// cookievalue#. AddCookies always passes a loop index, so from there only the CC branch runs.
  /// </summary>
  private static void AddCookie (
   ConnectionSettings settings ,
   string name ,
   string value ,
   int index )
  {
    if ( index > - 1 ) {
       settings . CC ( "cookiename" , name , index ) ;
       settings . CC ( "cookievalue" , value , index ) ;
    } else {
       settings . Tr ( "cookiename#" , name ) ;
       settings . Tr ( "cookievalue#" , value ) ;
    }
  }
  /// <summary>
  /// Collects every value compared against columnName anywhere in a condition tree. Nodes are taken
  /// from pending at position 0 through q, and each SqlCondition adds both of its children to
  /// pending, so the tree is walked without recursion. A matching IN criteria adds each list
  /// element and any other operator adds its single right side, so col = 5 OR col IN (6, 7)
  /// collects the three values 5, 6 and 7. A null node gives null rather than an empty array.
  /// </summary>
  internal static EvdeFen . Sql . SqlExpression [ ] FindInExpressions (
   EvdeFen . Sql . SqlConditionNode node ,
   string columnName )
  {
    if ( node == null ) return null ;
    CachedList < EvdeFen . Sql . SqlExpression > pending = new CachedList < EvdeFen . Sql . SqlExpression > ( ) ;
    pending .
    Add (
     node ) ;
    ExpressionList < EvdeFen . Sql . SqlExpression > results = new ExpressionList < EvdeFen . Sql . SqlExpression > ( ) ;
    while ( pending . I ( ) > 0 ) {
      EvdeFen . Sql . SqlExpression expr = pending . q ( 0 ) ;
      if ( expr is EvdeFen . Sql . SqlCriteria ) {
 EvdeFen . Sql . SqlCriteria criteria = ( EvdeFen . Sql . SqlCriteria ) ( object ) expr ;
 // Only a left side that is a SqlGeneralColumn counts, so a criteria written as 5 = col is not
 // matched; the name test is SqlColumn.Equals called with the string.
 if ( criteria . GetLeft ( ) is EvdeFen . Sql . SqlGeneralColumn && ( ( EvdeFen . Sql . SqlColumn ) ( object ) criteria . GetLeft ( ) ) . Equals ( columnName ) ) {
   if ( criteria . GetOperator ( ) == EvdeFen . Sql . ComparisonType . IN ) {
     // An IN criteria is expected to carry a SqlExpressionList on its right, as the cast requires.
     EvdeFen . Sql . SqlExpression [ ] values = ( ( EvdeFen . Sql . SqlExpressionList ) ( object ) criteria . GetRight ( ) ) . GetExprList ( ) ;
     for ( int i = 0 ;
 i < values . Length ;
 i ++ ) {
       results . Add ( values [ i ] ) ;
     }
   } else {
     results . Add ( criteria . GetRight ( ) ) ;
   }
 }
      } else if ( expr is EvdeFen . Sql . SqlCondition ) {
 EvdeFen . Sql . SqlCondition condition = ( EvdeFen . Sql . SqlCondition ) ( object ) expr ;
 pending . Add ( condition . GetLeft ( ) ) ;
 pending . Add ( condition . GetRight ( ) ) ;
      }
    }
    return results . t ( ) ;
  }
  /// <summary>
  /// Walks the condition tree like FindInExpressions but returns the right side of the first
  /// matching criteria and stops. With likeOnly set only a LIKE comparison matches, so for col =
  /// 'a' AND col LIKE 'b%' it returns 'b%'; without it the first matching criteria reached wins,
  /// and for IN that is the whole list expression. A null node, or no match, gives null.
  /// </summary>
  public static EvdeFen . Sql . SqlExpression FindComparisonValue (
   EvdeFen . Sql . SqlConditionNode node ,
   string columnName ,
   bool likeOnly )
  {
    if ( node == null ) return null ;
    CachedList < EvdeFen . Sql . SqlExpression > pending = new CachedList < EvdeFen . Sql . SqlExpression > ( ) ;
    pending .
    Add (
     node ) ;
    while ( pending . I ( ) > 0 ) {
      EvdeFen . Sql . SqlExpression expr = pending . q ( 0 ) ;
      if ( expr is EvdeFen . Sql . SqlCriteria ) {
 EvdeFen . Sql . SqlCriteria criteria = ( EvdeFen . Sql . SqlCriteria ) ( object ) expr ;
 if ( criteria . GetLeft ( ) is EvdeFen . Sql . SqlGeneralColumn && ( ( EvdeFen . Sql . SqlColumn ) ( object ) criteria . GetLeft ( ) ) . Equals ( columnName ) ) {
   if ( ! likeOnly || ( likeOnly && criteria . GetOperator ( ) == EvdeFen . Sql . ComparisonType . LIKE ) ) {
     return criteria . GetRight ( ) ;
   }
 }
      } else if ( expr is EvdeFen . Sql . SqlCondition ) {
 EvdeFen . Sql . SqlCondition condition = ( EvdeFen . Sql . SqlCondition ) ( object ) expr ;
 pending . Add ( condition . GetLeft ( ) ) ;
 pending . Add ( condition . GetRight ( ) ) ;
      }
    }
    return null ;
  }
  /// <summary>
  /// Finds the parameter whose name matches the expression's parameter name through StringUtil.y,
  /// called with the expression name, a start offset, the parameter's name and 0. A leading @ is
  /// skipped on the expression side only when the name is longer than one character, so the lone
  /// name "@" is compared whole. The parameter's own name is always compared from 0, and entries
  /// must be non-null here, unlike in FindParameterByName, which skips null ones.
  /// </summary>
  public static EvdeFen . Sql . QueryParameter FindParameter (
   EvdeFen . Sql . QueryParameterCollection parameters ,
   EvdeFen . Sql . SqlValueExpression expression )
  {
    int count = parameters . Size ( ) ;
    for ( int i = 0 ;
 i < count ;
 i ++ ) {
      EvdeFen . Sql . QueryParameter parameter = parameters . Get ( i ) ;
      string name = expression . GetParameterName ( ) ;
      if ( name . Length > 1 && '@' == name [ 0 ] ) {
 if ( StringUtil . y ( name , 1 , parameter . GetName ( ) , 0 ) ) return parameter ;
      } else {
 if ( StringUtil . y ( name , 0 , parameter . GetName ( ) , 0 ) ) return parameter ;
      }
    }
    return null ;
  }
  /// <summary>
  /// Pushes values from the parameter collection into each parameter placeholder of the parsed
  /// statement. Entries of the statement's parameter list that are not parameters are skipped; each
  /// remaining one is matched by name through FindParameterByName and receives a new SqlValue built
  /// from the parameter's data type and original value, read with the given formats. A name with no
  /// match throws DataAccessException, and placeholders bound earlier in the loop stay updated. A
  /// null parser, statement or parameter list makes the call do nothing.
  /// </summary>
  public static void BindParameters (
   EvdeFen . Sql . SqlParser parser ,
   EvdeFen . Sql . QueryParameterCollection parameters ,
   EvdeFen . Sql . SourceDataTimeFormats formats )
  {
    if ( parser == null || parser . GetStatement ( ) == null ) return ;
    EvdeFen . Sql . SqlCollection < EvdeFen . Sql . SqlValueExpression > parameterList = parser . GetStatement ( ) . GetParameterList ( ) ;
    if ( parameterList != null ) {
      using ( EvdeFen . Sql . SqlCollectionEnum < EvdeFen . Sql . SqlValueExpression > enumerator = parameterList . GetEnumerator ( ) ) {
 while ( enumerator .
 MoveNext ( ) ) {
   EvdeFen . Sql . SqlValueExpression expression = enumerator . Current ;
   if ( ! expression . IsParameter ( ) ) {
     continue ;
   }
   EvdeFen . Sql . QueryParameter parameter = FindParameterByName ( parameters , expression . GetParameterName ( ) ) ;
   if ( parameter == null ) {
     throw new DataAccessException ( "EvdeFenStatement" , ProcedureException . J ( "Unable to bind the parameter: {0}." , expression . GetParameterName ( ) ) ) ;
   }
   expression . UpdateValue ( new EvdeFen . Sql . SqlValue ( parameter . GetDataType ( ) , parameter . GetOriginalValue ( ) , formats ) ) ;
 }
      }
    }
  }
  /// <summary>
  /// Writes one page-completion line at level 2 under EXEC and Page. The elapsed figure is
  /// ArrayCopier.L() at log time minus startTime and is labelled ms, so startTime must come from
  /// the same call: a count of 50 and a difference of 120 print "Page successful: 50 results (120
  /// ms)". A non-null nextPage is appended after passing through StringUtil.Jz.
  /// </summary>
  public static void LogPageResult (
   ExtendedConnection connection ,
   string nextPage ,
   long count ,
   long startTime )
  {
    SqlTextBuilder message = new SqlTextBuilder ( ) ;
    message .
    sK (
     StringFormatter . W ( "Page successful: {0} results ({1} ms)" , count ,
     ArrayCopier . L ( ) - startTime ) ) ;
    if ( nextPage != null ) {
      message . sK ( " " ) . sK (
       StringFormatter . W ( "NextPage: [{0}]" , StringUtil . Jz ( nextPage ) ) ) ;
    }
    connection . i ( message . ToString ( ) , 2 , "EXEC" , "Page  " ) ;
  }
  /// <summary>
  /// Logs the query text before execution at level 2 under EXEC and Parsed. At most one mode label
  /// is added, tested in the order m, P, F on CommandModes, so a mode for which m holds is shown as
  /// Schema Only even if P or F would also hold.
  /// </summary>
  public static void LogQueryExecution (
   ConnectionContext context ,
   string query ,
   int mode )
  {
    SqlTextBuilder message = new SqlTextBuilder ( ) ;
    message .
    sK (
     StringFormatter . W ( "Executing query: [{0}]" , query ) ) ;
    if ( CommandModes . m ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Schema Only]" ) ) ;
    else if ( CommandModes . P ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Key Info]" ) ) ;
    else if ( CommandModes . F ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Single Row]" ) ) ;
    context . i ( message . ToString ( ) , 2 , "EXEC" , "Parsed" ) ;
  }
  /// <summary>
  /// Logs the finished query at level 1 under EXEC and Messag, using GetQueryText for the text and
  /// the same mode labels as LogQueryExecution. A result count is printed only for a statement
  /// whose GetSelect is non-null and only when count is zero or more; a count of -1, or a
  /// non-select, prints just the time, as in "Success: (35 ms)".
  /// </summary>
  public static void LogQueryExecuted (
   ConnectionContext context ,
   EvdeFen . Sql . SqlParser parser ,
   int mode ,
   long count ,
   long startTime )
  {
    SqlTextBuilder message = new SqlTextBuilder ( ) ;
    message .
    sK (
     StringFormatter . W ( "Executed query: [{0}]" , GetQueryText ( parser ) ) ) ;
    if ( CommandModes . m ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Schema Only]" ) ) ;
    else if ( CommandModes . P ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Key Info]" ) ) ;
    else if ( CommandModes . F ( mode ) ) message . sK ( " " ) . sK ( StringFormatter . W ( "Mode: [Single Row]" ) ) ;
    bool isSelect ;
    isSelect = parser . GetSelect ( ) != null ;
    if ( isSelect && count >= 0 ) {
      message . sK ( " " ) . sK ( StringFormatter . W ( "Success: {0} results ({1} ms)" , count , ArrayCopier . L ( ) - startTime ) ) ;
    } else {
      message . sK ( " " ) . sK ( StringFormatter . W ( "Success: ({0} ms)" , ArrayCopier . L ( ) - startTime ) ) ;
    }
    context . i ( message . ToString ( ) , 1 , "EXEC" , "Messag" ) ;
  }
  /// <summary>
  /// Prefers the original SQL text; when BH holds for it and a statement exists, the statement's
  /// ToString is used. Without a statement the original value is returned as it is.
  /// </summary>
  public static string GetQueryText (
   EvdeFen . Sql . SqlParser parser )
  {
    string text = parser . GetOriginal ( ) ;
    if ( StringUtil . BH ( text ) && parser . GetStatement ( ) != null ) {
      text = parser . GetStatement ( ) . ToString ( ) ;
    }
    return text ;
  }
  public static EvdeFen . Sql . QueryParameter FindParameterByName (
   EvdeFen . Sql . QueryParameterCollection parameters ,
   string name )
  {
    for ( int i = 0 ;
 i < parameters . Size ( ) ;
 i ++ ) {
      EvdeFen . Sql . QueryParameter parameter = parameters . Get ( i ) ;
      if ( parameter == null ) {
 continue ;
      }
      int offset ;
      // The name-side offset is the same on every pass; only the parameter-side offset changes per
      // entry.
      offset = name . StartsWith ( "@" ) ? 1 : 0 ;
      string parameterName ;
      parameterName = parameter . GetName ( ) ;
      int parameterOffset ;
      parameterOffset = parameterName . StartsWith ( "@" ) ? 1 : 0 ;
      if ( StringUtil . y ( name , offset , parameterName , parameterOffset ) ) return parameter ;
    }
    return null ;
  }
  /// <summary>
  /// Adds up the UTF-16 code unit values of the text and returns the sum in decimal: "ab" gives 97
  /// + 98 = 195, and an empty string gives 0. Each unit is at most 65535, so the long total cannot
  /// overflow for any string length .NET allows.
  /// </summary>
  public static string ComputeCharSum (
   string text )
  {
    long sum = 0L ;
    for ( int i = 0 ;
 i < text . Length ;
 i ++ ) {
      char c = text [ i ] ;
      sum += ( int ) c ;
    }
    string result ;
    result = "" + sum ;
    return result ;
  }
  /// <summary>
  /// Derives a column name for a formula by joining the function name and its argument names with
  /// underscores through AppendFormulaName. A name longer than 15 characters is replaced by rsbexpr
  /// plus its ComputeCharSum value; a 16-letter name abcdefghijklmnop, for example, sums to 1672
  /// and becomes rsbexpr1672. Names of 15 characters or fewer are returned as built.
  /// </summary>
  public static string GetFormulaColumnName (
   EvdeFen . Sql . SqlFormulaColumn column )
  {
    SqlTextBuilder builder = new SqlTextBuilder ( ) ;
    AppendFormulaName ( column , builder ) ;
    string name = builder . ToString ( ) ;
    if ( name . Length > 15 ) {
      name = "rsbexpr" + ComputeCharSum ( name ) ;
    }
    return name ;
  }
  /// <summary>
  /// Appends the formula's column name and then one _value part per argument, recursing into nested
  /// formulas with the same builder. Wildcard arguments add nothing, column arguments add their
  /// column name, and any other argument is evaluated to a string. An exception during evaluation
  /// is caught and leaves the value empty, so that argument still adds "_" plus EscapeIdentifier of
  /// the empty string.
  /// </summary>
  private static void AppendFormulaName (
   EvdeFen . Sql . SqlFormulaColumn column ,
   SqlTextBuilder builder )
  {
    if ( builder . I ( ) > 0 ) {
      builder . sK ( "_" ) ;
    }
    builder . sK (
     column . GetColumnName ( ) ) ;
    using ( EvdeFen . Sql . SqlCollectionEnum < EvdeFen . Sql . SqlExpression > enumerator = column .
    GetParameters ( ) . GetEnumerator ( ) ) {
      while ( enumerator . MoveNext ( ) ) {
 EvdeFen . Sql . SqlExpression parameter = enumerator . Current ;
 if ( parameter is EvdeFen . Sql . SqlFormulaColumn ) {
   AppendFormulaName (
    ( EvdeFen . Sql . SqlFormulaColumn ) ( object ) parameter , builder ) ;
 } else if ( !( parameter is EvdeFen . Sql . SqlWildcardColumn ) ) {
   string value = "" ;
   if ( parameter is EvdeFen . Sql . SqlColumn ) {
     value = (
     ( EvdeFen . Sql . SqlColumn ) ( object ) parameter ) . GetColumnName ( ) ;
   } else {
     try {
       value = parameter . Evaluate ( ) . GetValueAsString ( "" ) ;
     } catch ( Exception ) {
     }
   }
   builder . sK (
    "_" + EscapeIdentifier ( value ) ) ;
 }
      }
    }
  }
  /// <summary>
  /// Passes the name through StringUtil.QQ, the same call FormatName and BuildColumnAttributes make
  /// when quoting is on.
  /// </summary>
  private static string EscapeIdentifier (
   string name )
  {
    String result = StringUtil . QQ ( name ) ;
    return result ;
  }
  /// <summary>
  /// True only for a boxed value of one of the eleven built-in integer, floating-point or decimal
  /// types. Null, char, bool, a digit string such as "12" and BigInteger all give false.
  /// </summary>
  public static bool IsNumeric (
   Object value )
  {
    bool result =
    value is sbyte || value is byte || value is short || value is ushort ||
    value is int || value is uint || value is long || value is ulong ||
    value is float || value is double || value is decimal ;
    return result ;
  }
  /// <summary>
  /// Parses with int.Parse under the current culture, which accepts surrounding whitespace and a
  /// leading sign. Every failure is wrapped in DataAccessException with code rsb:parseint and the
  /// original as inner exception; null, "abc", "1.5" and "2147483648", one past int.MaxValue, all
  /// end up there.
  /// </summary>
  public static int ParseInt (
   string value )
  {
    try {
      return int . Parse ( value ) ;
    } catch (
    Exception ex ) {
      throw new DataAccessException ( "rsb:parseint" , ProcedureException . J ( "The value {0} is not a valid integer." , value ) , ex ) ;
    }
  }
  /// <summary>
  /// Groups integer type codes into SqlValueType classes: 3 gives BOOLEAN; 2, 7, 8, 10, 11, 12 and
  /// 15 give NUMBER; 5, 6 and 17 give DATETIME; anything else gives STRING. TypeCodeToDbType and
  /// GetSizeInfo switch on these same numbers, so adding a code means checking all three switches.
  /// </summary>
  public static SqlValueType ToSqlValueType (
   int typeCode )
  {
    SqlValueType result;
    switch ( typeCode ) {
      case 3 : result = SqlValueType . BOOLEAN;
        break;
      case 2 :
      case 7 :
      case 8 :
      case 10 :
      case 11 :
      case 12 :
      case 15:
        result = SqlValueType . NUMBER;
        break;
      case 5 :
      case 6 :
      case 17:
        result = SqlValueType . DATETIME;
        break;
      // 1, 13 and 16 get the same result as the default branch.
      case 1 :
      case 13 :
      case 16:
        result = SqlValueType . STRING;
        break;
      default:
        result = SqlValueType . STRING;
        break;
    }
    return result ;
  }
  /// <summary>
  /// Drops from a SELECT's column list each column whose name matches, under StringUtil.EX, a
  /// column in the catalog, and returns a new SQLQuery only when at least one was dropped. The
  /// remaining columns are set on the parser's Clone(), and the new query keeps the command type,
  /// batch id, query id and settings. A null catalog, a statement without a select, a SELECT * or a
  /// select with no column list returns the same query instance, as does a select where nothing
  /// matched.
  /// </summary>
  public static SQLQuery RemoveDuplicateColumns (
   SQLQuery query ,
   ColumnCatalog catalog )
  {
    if ( catalog != null ) {
      EvdeFen . Sql . SqlParser parser;
      parser = query . GetQuery ( ) ;
      if ( parser . GetSelect ( ) != null && !parser . GetSelect ( ) . IsAsteriskQuery ( ) && parser . GetSelect ( ) . GetColumns ( ) != null ) {
 EvdeFen . Sql . SqlCollection < EvdeFen . Sql . SqlColumn > columns;
 columns = parser . GetSelect ( ) . GetColumns ( ) ;
 EvdeFen . Sql . SqlCollection < EvdeFen . Sql . SqlColumn > remaining;
 remaining = new EvdeFen . Sql . SqlCollection < EvdeFen . Sql . SqlColumn > ( ) ;
 using ( EvdeFen . Sql . SqlCollectionEnum < EvdeFen . Sql . SqlColumn > enumerator = columns . GetEnumerator ( ) ) {
   while ( enumerator .
   MoveNext ( ) ) {
     EvdeFen . Sql . SqlColumn column = enumerator . Current ;
     bool found = false ;
     // catalog.g() is read on every pass, and the catalog is scanned only until the first match.
     for ( int i = 0 ;
 i < catalog . g ( ) ;
 i ++ ) {
       if ( StringUtil . EX ( catalog . P ( i ) . GetColumnName ( ) , column . GetColumnName ( ) ) ) {
 found = true ;
 break ;
       }
     }
     if ( !found ) {
       remaining .
Add (
column ) ;
     }
   }
 }
 // Comparing sizes detects whether anything was removed: SELECT a, b, c with b in the catalog
 // leaves 2 of 3 columns, so a new query is built from the clone.
 if ( columns . Size ( ) != remaining . Size ( ) ) {
   EvdeFen . Sql . SqlParser copy = ( EvdeFen . Sql . SqlParser ) parser . Clone ( ) ;
   copy . GetSelect ( ) . SetColumns ( remaining ) ;
   SQLQuery result = new SQLQuery ( copy , query . GetCommandType ( ) , query . GetBatchId ( ) , query . GetQueryId ( ) ) ;
   result . SetSettings ( query . GetSettings ( ) ) ;
   return result ;
 }
      }
    }
    return query ;
  }
  /// <summary>
  /// Maps the integer codes used by ToSqlValueType to DbType: 3 Boolean, 7 Decimal, 8 and 15
  /// Double, 2 and 10 Int16, 11 Int32, 12 Int64, 5 Date, 6 DateTime, 17 Time, 13 Object and
  /// anything else String. Code 13 is grouped differently from ToSqlValueType, which gives STRING
  /// for it.
  /// </summary>
  public static DbType TypeCodeToDbType (
   int typeCode )
  {
    DbType result;
    switch ( typeCode ) {
      case 3 : result = DbType . Boolean;
        break;
      case 7 : result = DbType . Decimal;
        break;
      case 8 :
      case 15:
        result = DbType . Double;
        break;
      case 2 :
      case 10:
        result = DbType . Int16;
        break;
      case 11:
        result = DbType . Int32;
        break;
      case 12:
        result = DbType . Int64;
        break;
      case 5:
        result = DbType . Date;
        break;
      case 6:
        result = DbType . DateTime;
        break;
      case 17:
        result = DbType . Time;
        break;
      case 13:
        result = DbType . Object;
        break;
      default:
        result = DbType . String;
        break;
    }
    return result ;
  }
  /// <summary>
  /// Fetches the columns of one table and treats both a failure and an empty answer as errors. An
  /// exception from GetColumns is rethrown as DataAccessException tagged ListColumns with the
  /// original inside; a null or zero-length array raises the error built by ProcedureException.c
  /// with the table name. An array that is returned therefore has at least one element.
  /// </summary>
  public static ColumnInfo [ ] GetColumnInfos (
   IDataConnection connection ,
   string catalog ,
   string schema ,
   string table )
  {
    ColumnInfo [ ] columns = null ;
    try {
      columns = connection . GetColumns ( catalog , schema , table ) ;
    } catch ( Exception ex ) {
      throw new DataAccessException ( "ListColumns" , StringUtil . ExceptionMessage ( ex ) , ex ) ;
    }
    if ( columns == null || columns . Length == 0 ) {
      throw ProcedureException . c ( "ListColumns" , "A table could not be found that matches {0}." , table ) ;
    }
    return columns ;
  }
  /// <summary>
  /// Wraps the non-empty array from GetColumnInfos in a ColumnCatalog, so it raises the same
  /// exceptions.
  /// </summary>
  public static ColumnCatalog GetColumnList (
   IDataConnection connection ,
   string catalog ,
   string schema ,
   string table )
  {
    ColumnCatalog result = new ColumnCatalog ( GetColumnInfos ( connection , catalog , schema , table ) ) ;
    return result ;
  }
  /// <summary>
  /// Resolves exactly one table or view description by name. An ExtendedConnection is asked through
  /// p with views or D without, and views stays empty on that path; other connections use GetTables
  /// and, when includeViews is set, GetViews, with any failure rethrown as DataAccessException
  /// tagged ListTables. The name must be found by S in tables or, with views included, in views,
  /// else a not-found error is thrown; found in both is also an error.
  /// </summary>
  public static TableInfo GetTableInfo (
   IDataConnection connection ,
   string catalog ,
   string schema ,
   string table ,
   bool includeViews ,
   bool allTables )
  {
    TableInfoSet tables = new TableInfoSet ( ) ;
    TableInfoSet views = new TableInfoSet ( ) ;
    if ( connection is ExtendedConnection ) {
      ExtendedConnection extended = ( ExtendedConnection ) ( object ) connection ;
      if ( includeViews ) {
 tables = extended .
 p ( catalog , schema , table , true ) ;
 if ( !allTables ) {
   // Without allTables the set returned by either call goes through D(1001, "") before the name is
   // looked up.
   tables . D ( 1001 , "" ) ;
 }
      } else {
 tables = extended .
 D ( catalog , schema , table ) ;
 if ( !allTables ) {
   tables . D ( 1001 , "" ) ;
 }
      }
    } else {
      try {
 tables = new TableInfoSet ( connection . GetTables ( catalog , schema , table ) ) ;
 views = includeViews ? new TableInfoSet ( connection . GetViews ( catalog , schema , table ) ) : new TableInfoSet ( ) ;
      } catch ( Exception ex ) {
 throw new DataAccessException ( "ListTables" , StringUtil . ExceptionMessage ( ex ) , ex ) ;
      }
    }
    // views counts only when includeViews is true, so a view-only match with includeViews false
    // still fails.
    if ( !tables . S ( table ) && !( includeViews && views . S ( table ) ) ) {
      throw ProcedureException . c ( "ListTables" , "A table could not be found that matches {0}." , table ) ;
    }
    if ( tables . S ( table ) && views . S ( table ) ) {
      throw ProcedureException . c ( "ListTables" , "Only one table was requested, yet information for multiple tables was returned when searching for {0}" , table ) ;
    }
    TableInfo info ;
    if ( tables . S ( table ) ) {
      info = tables . Y ( table ) ;
    } else {
      info = views . Y ( table ) ;
    }
    return info ;
  }
  /// <summary>
  /// BuildQueryBody with encoding on, so every value goes through StringUtil.Bs.
  /// </summary>
  public static string BuildQueryString (
   ExpressionList < QueryStringPair > items )
  {
    String result = BuildQueryBody ( items , true ) ;
    return result ;
  }
  /// <summary>
  /// Joins items as name=value pairs after a leading ?, separated by &amp;: items (a, 1) and (b, 2)
  /// give ?a=1&amp;b=2, and no items give an empty string with no ?. When encode is set only values
  /// go through StringUtil.Bs; names are used as given.
  /// </summary>
  public static string BuildQueryBody (
   ExpressionList < QueryStringPair > items ,
   bool encode )
  {
    string query = "" ;
    int count = items . Tr ( ) ;
    if ( count > 0 ) {
      query += "?" ;
    }
    for ( int i = 0 ;
 i < count ;
 i ++ ) {
      string pair = items . jC ( i ) . Name + "=" + ( encode ? StringUtil . Bs ( items . jC ( i ) . Value ) : items . jC ( i ) . Value ) ;
      query += ( i ==
 count - 1 ) ? pair : ( pair + "&" ) ;
    }
    string result ;
    result = query ;
    return result ;
  }
  /// <summary>
  /// A name for which BH holds is returned unchanged, so a missing catalog or schema stays blank
  /// and is left out later; otherwise the name goes through StringUtil.QQ when quote is set or
  /// StringUtil.eX(name, false, true) when not.
  /// </summary>
  private static string FormatName (
   bool quote ,
   string name )
  {
    if ( StringUtil . BH ( name ) ) {
      return name ;
    } else {
      return quote ? StringUtil . QQ ( name ) : StringUtil . eX ( name , false , true ) ;
    }
  }
  /// <summary>
  /// Produces the api:script text for one table: an api:info header with title, catalog, schema,
  /// description and extra attributes, one aligned line per column, an api:set line per setting,
  /// and a block per operation. Columns flagged IsPseudoColumn are listed after a blank line as
  /// input elements and the rest as attr elements, and both groups use one widths table so their
  /// attributes line up. Operation blocks come from BuildMethodScript, which leaves out an
  /// operation whose name fails the BH test.
  /// </summary>
  public static string BuildApiScript (
   TableInfo table ,
   ColumnInfo [ ] columns ,
   ConnectionSettings settings ,
   string getOperation ,
   string postOperation ,
   string mergeOperation ,
   string deleteOperation ,
   string getDeletedOperation ,
   bool quote )
  {
    // Names are formatted once here; blank catalog and schema are then left out of the header.
    string catalog = FormatName ( quote , table . GetCatalogName ( ) ) ;
    string schema = FormatName ( quote , table . GetSchemaName ( ) ) ;
    string tableName = FormatName ( quote , table . GetTableName ( ) ) ;
    SqlTextBuilder extraInfo = new SqlTextBuilder ( ) ;
    AppendTableExtraInfo ( table , extraInfo ) ;
    if ( extraInfo . I ( ) > 0 ) {
      extraInfo . sK ( " " ) ;
    }
    // A version attribute with the fixed value 20 always follows any table extra attributes.
    extraInfo . sK ( " other:version=\"" ) . sK ( "20" ) . sK ( "\"" ) ;
    SqlTextBuilder script ;
    script = new SqlTextBuilder ( columns . Length * 200 ) ;
    script .
    sK (
     "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/ns?v1\">\r\n" ) ;
    script .
    sK ( "  <api:info title=\"" + tableName + "\" " ) ;
    if ( !StringUtil . BH ( catalog ) ) {
      script . sK ( "other:catalog=\"" + catalog + "\" " ) ;
    }
    if ( !StringUtil . BH ( schema ) ) {
      script . sK ( "other:schema=\"" + schema + "\" " ) ;
    }
    // The table remark passes through StringUtil.Qc twice, as column extra values do, while table
    // extra attributes from AppendTableExtraInfo pass through it once.
    script .
    sK ( "description=\"" + StringUtil . Qc ( StringUtil . Qc ( table . GetRemark ( ) ) ) + "\"" + extraInfo . ToString ( ) + ">\r\n" ) ;
    ConnectionProperties < string , int > widths ;
    widths = new ConnectionProperties < string , int > ( ) ;
    ExpressionList < ConnectionProperties < string , string >> attributes ;
    attributes = new ExpressionList < ConnectionProperties < string , string >> ( ) ;
    ExpressionList < ConnectionProperties < string , string >> pseudoAttributes ;
    pseudoAttributes = new ExpressionList < ConnectionProperties < string , string >> ( ) ;
    // Each column is classified by its IsPseudoColumn extra info; an exception from ParseBoolean
    // is caught and the column is treated as a regular one.
    foreach ( ColumnInfo column in columns ) {
      bool isPseudo ;
      isPseudo = false ;
      try {
 isPseudo = StringUtil .
 ParseBoolean ( column . GetExtraInfo ( "IsPseudoColumn" ) , false ) ;
      } catch ( Exception ) {
      }
      if ( isPseudo ) {
 pseudoAttributes . Add ( BuildColumnAttributes ( widths , column , table . GetTableType ( ) , quote ) ) ;
      } else {
 attributes . Add ( BuildColumnAttributes ( widths , column , table . GetTableType ( ) , quote ) ) ;
      }
    }
    ExpressionList < string > order ;
    order = new ExpressionList < string > ( ) ;
    // Attribute order is fixed for the eleven standard attributes, then any other key found in
    // widths is appended in the order P() enumerates them; those keys are the lower-cased other:
    // extras added by BuildColumnAttributes.
    order .
    Add (
     "name" ) ;
    order . Add ( "xs:type" ) ;
    order . Add ( "key" ) ;
    order . Add ( "isrequired" ) ;
    order . Add ( "columnsize" ) ;
    order . Add ( "precision" ) ;
    order . Add ( "scale" ) ;
    order . Add ( "readonly" ) ;
    order . Add ( "references" ) ;
    order . Add ( "description" ) ;
    order . Add ( "isnullable" ) ;
    JsonEnumerator keys;
    for ( keys = widths . P ( ) ;
 keys . sd ( ) ;
 ) {
      string key = ( string ) keys . sX ( ) ;
      if ( !order . Contains ( key ) ) {
 order . Add ( key ) ;
      }
    }
    // Three spaces separate the widest text of an attribute from the start of the next attribute.
    int padding = 3 ;
    for ( int i = 0 ;
 i < attributes . Tr ( ) ;
 i ++ ) {
      script . sK ( FormatColumnLine ( padding , widths , order , attributes . jC ( i ) , false ) ) ;
    }
    // The blank line and the input group appear only when at least one column is a pseudo column.
    if ( pseudoAttributes . Tr ( ) > 0 ) {
      script . sK ( "\r\n" ) ;
      for ( int i = 0 ;
 i < pseudoAttributes . Tr ( ) ;
 i ++ ) {
 script . sK ( FormatColumnLine ( padding , widths , order , pseudoAttributes . jC ( i ) , true ) ) ;
      }
    }
    script . sK ( "  </api:info>\r\n\r\n" ) ;
    // Each setting becomes an api:set line; when BB(name) throws DataAccessException the value
    // written is the text NULL. Values only get their backslashes doubled, while names go through
    // StringUtil.eX(name, false, true).
    if ( settings != null ) {
      string [ ] names ;
      names = settings . BB ( ) ;
      for ( int i = 0 ;
 i < names . Length ;
 i ++ ) {
 string name ;
 name = names [ i ] ;
 string value ;
 value = "NULL" ;
 try {
   value = settings . BB ( name ) ;
 } catch ( DataAccessException ) {
 }
 value = EscapeBackslashes ( value ) ;
 script . sK ( "  <api:set attr=\"" ) . sK ( StringUtil . eX ( name , false , true ) ) . sK ( "\" value=\"" ) . sK ( value ) . sK ( "\" />\r\n" ) ;
      }
    }
    script . sK ( BuildMethodScript ( "GET" , getOperation ) ) ;
    // A table type equal to VIEW under StringUtil.EX gets only the GET block; any other type gets
    // all five.
    if ( !StringUtil . EX ( table . GetTableType ( ) , "VIEW" ) ) {
      script . sK ( BuildMethodScript ( "POST" , postOperation ) ) ;
      script . sK ( BuildMethodScript ( "MERGE" , mergeOperation ) ) ;
      script . sK ( BuildMethodScript ( "DELETE" , deleteOperation ) ) ;
      script . sK ( BuildMethodScript ( "GETDELETED" , getDeletedOperation ) ) ;
    }
    script . sK ( "</api:script>" ) ;
    string result ;
    result = script . ToString ( ) ;
    return result ;
  }
  /// <summary>
  /// Builds the attribute texts of one column keyed by attribute name and records each text's
  /// length in widths. name, xs:type and description are always added, even when empty; key,
  /// isrequired, the three size fields, readonly, references and isnullable are added only when
  /// non-empty. Extra infos whose names start with other: in any case are added under the
  /// lower-cased name, with the value passed through Qc twice.
  /// </summary>
  private static ConnectionProperties < string , string > BuildColumnAttributes (
   ConnectionProperties < string , int > widths ,
   ColumnInfo
   column ,
   string tableType ,
   bool quote )
  {
    ConnectionProperties < string , string > attributes = new ConnectionProperties < string , string > ( ) ;
    string name = "name" ;
    // The column name is quoted with QQ or passed through eX as FormatName does for table names,
    // but here without FormatName's blank-name shortcut.
    string value =
    quote ? StringUtil . QQ ( column . GetColumnName ( ) ) : StringUtil . eX ( column . GetColumnName ( ) , false , true ) ;
    AddAttribute ( widths , attributes , name , value , true ) ;
    name = "xs:type" ;
    value = SqlTypeMapper . D ( column . GetDataType ( ) ) ;
    AddAttribute ( widths , attributes , name , value , true ) ;
    name = "key" ;
    // key and isnullable become true or an empty string, so a false flag omits the attribute
    // rather than writing false.
    value = column . GetIsKey ( ) ? "true" : "" ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "isrequired" ;
    value = StringUtil . Ef ( column . GetExtraInfo ( "IsRequired" ) , "" ) ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    string [ ] sizes = GetSizeInfo ( column ) ;
    name = "columnsize" ;
    value = sizes [ 0 ] ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "precision" ;
    value = sizes [ 1 ] ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "scale" ;
    value = sizes [ 2 ] ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "readonly" ;
    // readonly is empty for views and otherwise true or false, so for a table it is always
    // written, unlike the other flags.
    value = GetReadonlyValue ( column , tableType ) ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "references" ;
    value = StringUtil . Ef ( column . GetReference ( ) , "" ) ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    name = "description" ;
    value = StringUtil . Qc ( StringUtil . Ef ( column . GetDescription ( ) , "" ) ) ;
    AddAttribute ( widths , attributes , name , value , true ) ;
    name = "isnullable" ;
    value = column . GetIsNullable ( ) ? "true" : "" ;
    AddAttribute ( widths , attributes , name , value , false ) ;
    string [ ] extraNames = column . ListExtraInfoNames ( ) ;
    foreach ( string extraName in extraNames ) {
      string lowerName = extraName . ToLower ( ) ;
      if ( lowerName . StartsWith ( "other:" ) ) {
 string extraValue = column . GetExtraInfo ( extraName ) ;
 AddAttribute ( widths , attributes , lowerName , StringUtil . Qc ( StringUtil . Qc ( extraValue ) ) , true ) ;
      }
    }
    return attributes ;
  }
  /// <summary>
  /// Stores name="value" with backslashes in the value doubled, then widens that name's entry in
  /// widths. An empty value is dropped unless always is set, and value must be non-null because its
  /// Length is read first. For a column Id the stored text is name="Id", nine characters.
  /// </summary>
  private static void AddAttribute (
   ConnectionProperties < string , int > widths ,
   ConnectionProperties < string , string > attributes ,
   string name ,
   string value ,
   bool always )
  {
    if ( value . Length > 0 || always ) {
      value = EscapeBackslashes ( value ) ;
      string attribute = name + "=\"" + value + "\"" ;
      UpdateMaxWidth ( widths , name , attribute ) ;
      attributes . P ( name , attribute ) ;
    }
  }
  /// <summary>
  /// Keeps, per attribute name, the length of the longest full attribute text seen across all
  /// columns: after name="Id" (9) and name="CustomerName" (19) the width for name is 19.
  /// </summary>
  private static void UpdateMaxWidth (
   ConnectionProperties < string , int > widths ,
   string name ,
   string attribute )
  {
    int current = 0 ;
    if ( widths . ContainsKey ( name ) ) {
      current = widths . E ( name ) ;
    }
    widths . P (
     name , System . Math . Max ( attribute . Length , current ) ) ;
  }
  /// <summary>
  /// Renders one column as an element line whose attributes follow order and are padded to the
  /// shared widths. A present attribute is followed by width + padding minus its own length in
  /// spaces, and an attribute this column lacks but others have is replaced by width + padding
  /// spaces, so later attributes stay aligned. With width 19, padding 3 and name="Id", 13 spaces
  /// follow it.
  /// </summary>
  private static string FormatColumnLine (
   int padding ,
   ConnectionProperties < string , int > widths ,
   ExpressionList < string > order ,
   ConnectionProperties < string , string > attributes ,
   bool isInput )
  {
    // Both prefixes are 12 characters long, so input and attr lines start their attributes in the
    // same column.
    SqlTextBuilder line = new SqlTextBuilder ( isInput ? "    <input  " : "    <attr   " ) ;
    foreach ( string name in order ) {
      if ( attributes . ContainsKey ( name ) ) {
 string attribute = attributes . E ( name ) ;
 line . sK ( attribute ) .
 sK ( Spaces ( widths . E ( name ) + padding - attribute . Length ) ) ;
      } else if ( widths . ContainsKey ( name ) && widths . E ( name ) > 0 ) {
 line . sK ( Spaces ( widths . E ( name ) + padding ) ) ;
      }
    }
    line . sK ( "/>\r\n" ) ;
    string result ;
    result = line . ToString ( ) ;
    return result ;
  }
  /// <summary>
  /// Returns columnsize, precision and scale as strings, leaving empty those that do not apply to
  /// the column's data type code; AddAttribute then drops the empty ones. Codes 2, 8, 10, 11, 12
  /// and 15 get size and precision; 1, 3, 5 and 16 size only; 6 and 17 size and scale; 7, 21 and
  /// any unlisted code all three. A code 1 column of size 50 gives ["50", "", ""].
  /// </summary>
  private static string [ ] GetSizeInfo (
   EvdeFen . Sql . ColumnInfo column )
  {
    int dataType = column . GetDataType ( ) ;
    string [ ] sizes;
    string [ ] result;
    string [ ] initial = new string [ 3 ] ;
    initial [ 0 ] = "" ;
    initial [ 1 ] = "" ;
    initial [ 2 ] = "";
    sizes = initial ;
    switch ( dataType ) {
        case 2 :
        case 8 :
        case 10 :
        case 11 :
        case 12 :
        case 15 :
            sizes [ 0 ] = "" + column . GetColumnSize ( ) ;
            sizes [ 1 ] = "" + column . GetPrecision ( ) ;
            break;
        case 1 :
        case 3 :
        case 5 :
        case 16 :
            sizes [ 0 ] = "" + column . GetColumnSize ( ) ;
            break;
        case 7 :
        case 21 :
            sizes [ 0 ] = "" + column . GetColumnSize ( ) ;
            sizes [ 1 ] = "" + column . GetPrecision ( ) ;
            sizes [ 2 ] = "" + column . GetScale ( ) ;
            break;
        case 6 :
        case 17 :
            sizes [ 0 ] = "" + column . GetColumnSize ( ) ;
            sizes [ 2 ] = "" + column . GetScale ( ) ;
            break;
      default:
        sizes [ 0 ] = "" + column . GetColumnSize ( ) ;
        sizes [ 1 ] = "" + column . GetPrecision ( ) ;
        sizes [ 2 ] = "" + column . GetScale ( ) ;
        break;
    }
    result = sizes ;
    return result ;
  }
  /// <summary>
  /// Returns an empty string, which AddAttribute drops, for a table type equal to VIEW, and
  /// otherwise the column's readonly flag as true or false.
  /// </summary>
  private static string GetReadonlyValue (
   EvdeFen . Sql . ColumnInfo column ,
   string tableType )
  {
    string result = "";
    if ( !StringUtil . EX ( tableType , "VIEW" ) ) {
      result = column . GetIsReadonly ( ) ? "true" : "false";
    }
    return result ;
  }
  /// <summary>
  /// Builds a string of count spaces by creating a char array of count NUL characters and replacing
  /// each with a space. Every column is measured before any line is formatted, so widths already
  /// holds the maximum and the count from FormatColumnLine is never negative.
  /// </summary>
  private static string Spaces (
   int count )
  {
    string result ;
    result = ( new string ( new char [ count ] ) ) .
    Replace ( '\0' , ' ' ) ;
    return result ;
  }
  /// <summary>
  /// Appends one space-prefixed attribute for each table extra info whose name starts with other:
  /// in any case, using the lower-cased name and the value passed once through StringUtil.Qc.
  /// builder.U(0) runs before anything is appended.
  /// </summary>
  private static void AppendTableExtraInfo (
   EvdeFen . Sql . TableInfo table ,
   SqlTextBuilder builder )
  {
    builder . U ( 0 ) ;
    string [ ] names = table . ListExtraInfoNames ( ) ;
    foreach ( string name in names ) {
      if ( name . ToLower ( ) . StartsWith ( "other:" ) ) {
 string value = table . GetExtraInfo ( name ) ;
 builder .
 sK (
  " " + name . ToLower ( ) + "=\"" + StringUtil . Qc ( value ) + "\"" ) ;
      }
    }
  }
  /// <summary>
  /// Returns a block with an api:script element for the HTTP method wrapping an api:call of the
  /// operation and an api:push, or an empty string when BH holds for either argument. The operation
  /// is inserted as a string.Format argument, so braces in it are copied literally rather than read
  /// as placeholders.
  /// </summary>
  private static string BuildMethodScript (
   string method ,
   string operation )
  {
    string script = "" ;
    if ( !StringUtil . BH ( method ) && !StringUtil . BH ( operation ) ) {
      script = "\r\n  <api:script method=\"{0}\">\r\n    <api:call op=\"{1}\">\r\n      <api:push/>\r\n    </api:call>\r\n  </api:script>\r\n" ;
      script = string . Format ( script , method , operation ) ;
    }
    return script ;
  }
  /// <summary>
  /// True when the statement is an insert, update, delete or upsert that carries a select, as in
  /// INSERT ... SELECT. A plain SELECT, any other statement type and null all give false.
  /// </summary>
  public static bool HasSelectClause (
   EvdeFen . Sql . SqlStatement statement )
  {
    if ( statement is EvdeFen . Sql . SqlInsertStatement && ( ( EvdeFen . Sql . SqlInsertStatement ) ( object ) statement ) . GetSelect ( ) != null ) {
      return true ;
    } else if ( statement is EvdeFen . Sql . SqlUpdateStatement && ( ( EvdeFen . Sql . SqlUpdateStatement ) ( object ) statement ) . GetSelect ( ) != null ) {
      return true ;
    } else if ( statement is EvdeFen . Sql . SqlDeleteStatement && ( ( EvdeFen . Sql . SqlDeleteStatement ) ( object ) statement ) . GetSelect ( ) != null ) {
      return true ;
    } else if ( statement is EvdeFen . Sql . SqlUpsertStatement && ( ( EvdeFen . Sql . SqlUpsertStatement ) ( object ) statement ) . GetSelect ( ) != null ) {
        return true ;
    }
    return false ;
  }
  /// <summary>
  /// A stored procedure is always direct. Otherwise the query is direct only when it is not
  /// pass-through and the parser produced no statement, so text left without a statement counts as
  /// direct unless IsPassThroughQuery holds.
  /// </summary>
  public static bool IsDirectQuery (
   EvdeFen . Sql . SQLQuery query ,
   ExtendedConnection connection )
  {
    bool passThrough = IsPassThroughQuery ( connection , query ) ;
    bool direct ;
    direct = query . GetQuery ( ) . IsStoredProcedure ( ) ;
    bool result ;
    if ( !direct ) {
      direct = !passThrough && query . GetQuery ( ) . GetStatement ( ) == null ;
    }
    result = direct ;
    return result ;
  }
  /// <summary>
  /// Requires command type 1 and then either the connection's YB() result or a statement that is a
  /// SqlPassThroughStatement; with any other command type the result is false.
  /// </summary>
  public static bool IsPassThroughQuery (
   ExtendedConnection connection ,
   EvdeFen . Sql . SQLQuery query )
  {
    bool result = query .
    GetCommandType ( ) == 1 && ( connection . YB ( ) || query . GetQuery ( ) . GetStatement ( ) is EvdeFen . Sql . SqlPassThroughStatement ) ;
    return result ;
  }
  /// <summary>
  /// Combines the connection's ReplicateTimeCheckColumns property with the global default list,
  /// joined by StringUtil.Wf with a comma, and narrows both to the given table through
  /// ResolveReplicateColumns.
  /// </summary>
  public static string [ ] GetReplicateColumns (
   EvdeFen . Sql . IDataConnection connection ,
   EvdeFen . Sql . SqlTable table ,
   EvdeFen . Sql . ILogger logger )
  {
    string columns = StringUtil . Ef (
     connection . GetConnectionProperty ( "ReplicateTimeCheckColumns" ) , "" ) ;
    string defaults = StringUtil . Wf ( "," , GlobalConfig . F . GetConfigAsStringArray ( DbOptions . ReplicateTimeCheckColumns , new string [ ] { ""
     } ) ) ;
    string [ ] result ;
    result = ResolveReplicateColumns ( connection , table , logger , columns , defaults ) ;
    return result ;
  }
  /// <summary>
  /// Returns the replicate check columns for a table: the configured list first, then the defaults,
  /// each narrowed by ParseColumnList. A table without its own catalog or schema takes the
  /// connection's. Both lists are parsed before either is added, so a failure in either leaves the
  /// result empty; it is logged as a warning at level 2 under META and Schema when a logger is
  /// given, and the method still returns normally.
  /// </summary>
  public static string [ ] ResolveReplicateColumns (
   EvdeFen . Sql . IDataConnection connection ,
   EvdeFen . Sql . SqlTable table ,
   EvdeFen . Sql . ILogger logger ,
   string columns ,
   string defaults )
  {
    string catalog = table . GetCatalog ( ) ;
    if ( catalog == null ) {
      catalog = connection . GetCatalogName ( ) ;
    }
    string schema = table . GetSchema ( ) ;
    if ( schema == null ) {
      schema = connection . GetSchemaName ( ) ;
    }
    string name = table . GetName ( ) ;
    ExpressionList < string > result = new ExpressionList < string > ( ) ;
    try {
      ExpressionList < string > configured = ParseColumnList ( columns , catalog , schema , name , ',' ) ;
      ExpressionList < string > defaultList = ParseColumnList ( defaults , catalog , schema , name , ',' ) ;
      result . m ( configured ) ;
      result . m ( defaultList ) ;
    } catch ( Exception ex ) {
      if ( logger != null ) {
 logger . Log ( 2 , "[ |Q-Id]\t[META|Schema] " , StringFormatter . W ( "Warning: {0}" , StringUtil . ExceptionMessage ( ex ) ) , "META" , "Schema" ) ;
      }
    }
    string [ ] array ;
    array = result . W ( typeof ( String ) ) ;
    return array ;
  }
  /// <summary>
  /// Reads value as separator-delimited entries through a LicenseLocator. An entry with a null X is
  /// a plain column name collected into a general list; an entry with X has its r part read as a
  /// table name and stores X as that table's columns. Lookup tries the table key with catalog and
  /// schema, then with schema only, then the bare name, and the first key present wins. On a match
  /// only that table's columns are returned and the general list is ignored; otherwise the general
  /// list is returned.
  /// </summary>
  public static ExpressionList < string > ParseColumnList (
   string value ,
   string catalog ,
   string schema ,
   string table ,
   char separator )
  {
    LicenseLocator reader = new LicenseLocator ( value ) ;
    // E(true) and b(separator) are applied to the reader before its first b() read.
    reader . E ( true ) ;
    reader . b ( separator ) ;
    LicenseRecord pair = reader . b ( ) ;
    ExpressionList < string > plain = new ExpressionList < string > ( ) ;
    ArgumentDictionary map = new ArgumentDictionary ( ) ;
    String tableCatalog, tableSchema, tableName ;
    EvdeFen . Sql . SqlBuilder builder = EvdeFen . Sql . SqlBuilder . CreateBuilder ( ) ;
    while ( pair != null ) {
      if ( pair . X == null ) {
 plain . Add ( pair . r ) ;
      } else {
 // The table part is split by SqlParameterParser.D; a single part is a bare table name, and
 // otherwise the parts are taken as catalog, schema and table in that order.
 string [ ] parts = SqlParameterParser . D ( new EvdeFen . Sql . SqlTokenizer ( pair . r ) ) ;
 tableCatalog = tableSchema = tableName = null ;
 if ( parts . Length == 1 ) {
   tableName = parts [ 0 ] ;
 } else {
   tableCatalog = parts [ 0 ] ;
   tableSchema = parts [ 1 ] ;
   tableName = parts [ 2 ] ;
 }
 string key ;
 // Stored keys are built by SqlBuilder.BuildTable and then StringUtil.Bp, the same way as the
 // lookup keys below, so both sides are formatted alike.
 key = StringUtil . Bp ( builder . BuildTable ( new EvdeFen . Sql . SqlTable ( tableCatalog , tableSchema , tableName ) ) ) ;
 map . S (
  ( object ) key , ( object ) pair . X ) ;
      }
      pair = reader . b ( ) ;
    }
    string lookupKey ;
    lookupKey = StringUtil . Bp (
     builder . BuildTable ( new EvdeFen . Sql . SqlTable ( catalog , schema , table ) ) ) ;
    bool found = false ;
    if ( map . ContainsKey ( lookupKey ) ) {
      found = true ;
    }
    if ( !found ) {
      lookupKey = StringUtil . Bp ( builder . BuildTable ( new EvdeFen . Sql . SqlTable ( ( string ) null , schema , table ) ) ) ;
      if ( map . ContainsKey ( lookupKey ) ) {
 found = true ;
      }
    }
    if ( !found ) {
      lookupKey = StringUtil . Bp ( builder . BuildTable ( new EvdeFen . Sql . SqlTable ( table ) ) ) ;
      if ( map . ContainsKey ( lookupKey ) ) {
 found = true ;
      }
    }
    if ( found ) {
      ExpressionList < string > list;
      list = new ExpressionList < string > ( ) ;
      string columns ;
      columns = ( string ) map . D ( lookupKey ) ;
      // A semicolon in the stored value marks several columns, handed to StringUtil.eb with true
      // and ";", and a null result adds nothing; without a semicolon the whole value is one
      // column.
      if ( columns . Contains ( ";" ) ) {
 string [ ] names ;
 names = StringUtil . eb ( columns , true , ";" ) ;
 if ( names != null ) {
   for ( int i = 0 ;
 i < names . Length ;
 i ++ ) {
     list . Add ( names [ i ] ) ;
   }
 }
      } else {
 list . Add ( columns ) ;
      }
      return list ;
    } else {
      return plain ;
    }
  }
  /// <summary>
  /// Compares value with Equals against a fixed series of ProtocolIds fields and returns the uint
  /// paired with the first equal one. A value for which BH holds, or one equal to none of the
  /// fields, gives defaultValue.
  /// </summary>
  public static uint ParseProtocolId (
   string value ,
   uint defaultValue )
  {
    uint result;
    if ( StringUtil . BH ( value ) ) result = defaultValue ;
    else if ( ProtocolIds . u . Equals ( value ) ) result = ProtocolIds . h ;
    else if ( ProtocolIds . S . Equals ( value ) ) result = ProtocolIds . J ;
    else if ( ProtocolIds . bep . Equals ( value ) ) result = ProtocolIds . X ;
    else if ( ProtocolIds . a . Equals ( value ) ) result = ProtocolIds . r ;
    else if ( ProtocolIds . bes . Equals ( value ) ) result = ProtocolIds . f ;
    else if ( ProtocolIds . B . Equals ( value ) ) result = ProtocolIds . y ;
    else if ( ProtocolIds . V . Equals ( value ) ) result = ProtocolIds . s ;
    else if ( ProtocolIds . p . Equals ( value ) ) result = ProtocolIds . i ;
    else if ( ProtocolIds . beu . Equals ( value ) ) result = ProtocolIds . U ;
    else if ( ProtocolIds . c . Equals ( value ) ) result = ProtocolIds . K ;
    else if ( ProtocolIds . bew . Equals ( value ) ) result = ProtocolIds . M ;
    else if ( ProtocolIds . Y . Equals ( value ) ) result = ProtocolIds . D ;
    else if ( ProtocolIds . e . Equals ( value ) ) result = ProtocolIds . A ;
    else if ( ProtocolIds . w . Equals ( value ) ) result = ProtocolIds . N ;
    else if ( ProtocolIds . t . Equals ( value ) ) result = ProtocolIds . L ;
    else result = defaultValue ;
    return result ;
  }
  /// <summary>
  /// Builds primary-key index entries from a column listing fetched with option H set and u and m
  /// cleared. Each key column becomes one IndexInfo named by GetIndexName, with ordinals counted
  /// from 0 per index name in column order; non-key columns are skipped. Key columns id and line of
  /// table ORDERS in schema S with no catalog both go to S_ORDERS_PRIMARYKEY_INDEX, with ordinals 0
  /// and 1.
  /// </summary>
  public static EvdeFen . Sql . IndexInfo [ ] GetIndexInfos (
   ExtendedConnection connection ,
   string catalog ,
   string schema ,
   string table )
  {
    ColumnQueryOptions options = new ColumnQueryOptions ( ) ;
    options . H = true ;
    options . u = false ;
    options . m = false ;
    EvdeFen . Sql . ColumnInfo [ ] columns = connection . L ( catalog , schema , table , options ) ;
    IndexList indexes = new IndexList ( ) ;
    ConnectionProperties < string , int > ordinals = new ConnectionProperties < string , int > ( ) ;
    for ( int i = 0 ;
 i < columns . Length ;
 i ++ ) {
      EvdeFen . Sql . ColumnInfo column = columns [ i ] ;
      if ( column . GetIsKey ( ) ) {
 string indexName = GetIndexName ( column ) ;
 int ordinal ;
 if ( ordinals . ContainsKey ( indexName ) ) {
   ordinal = ordinals . E ( indexName ) + 1 ;
 } else {
   ordinal = 0 ;
 }
 ordinals . P ( indexName , ordinal ) ;
 indexes . m ( new EvdeFen . Sql . IndexInfo ( column . GetCatalogName ( ) , column . GetSchemaName ( ) , column . GetTableName ( ) , indexName , column . GetColumnName ( ) , true , true , 3 , "A" , ordinal , null ) ) ;
      }
    }
    EvdeFen . Sql . IndexInfo [ ] result ;
    result = indexes . x ( ) ;
    return result ;
  }
  /// <summary>
  /// Builds the request settings for HTTP calls from largely the same connection properties
  /// AddConnectionOptions reads, passing them to methods of the request instead of named keys, and
  /// adds options of its own such as user, password, authscheme and Kerberos encryption types.
  /// Header, cookie, ticket-cache and intconfig handling follow the same parsing rules as in
  /// AddConnectionOptions. Several flags and internal options are added as name=value texts through
  /// BB.
  /// </summary>
  public static HttpRequestSettings BuildHttpRequest (
   ExtendedConnection connection )
  {
    HttpRequestSettings request = new HttpRequestSettings ( ) ;
    request . Jp ( StringUtil . ParseBoolean (
     connection . GetConnectionProperty ( "UseHTTPKeepAlive" ) , true ) ) ;
    string url = connection . GetConnectionProperty ( "url" ) ;
    if ( !StringUtil . BH ( url ) ) {
      if ( !url . ToLower ( ) . StartsWith ( "http://" ) && !url . ToLower ( ) . StartsWith ( "https://" ) ) {
 throw ErrorFactory . g (
  "HttpException" , ErrorFactory . E ) ;
      }
      request . JI ( url ) ;
    }
    request . BQ ( connection . YQ ( ) ) ;
    request . BJ ( connection . Yr ( ) ) ;
    // Timeout uses the request's own Er() value as the default argument of StringUtil.ToInt;
    // ProxyPort and FirewallPort use 0 the same way.
    request . Jy ( StringUtil . ToInt ( connection . GetConnectionProperty ( "Timeout" ) , request . Er ( ) ) ) ;
    request . QF ( connection . GetConnectionProperty ( "ProxyServer" ) ) ;
    request . Qp ( connection . GetConnectionProperty ( "ProxyAutoDetect" ) ) ;
    request . Qu ( StringUtil . ToInt ( connection . GetConnectionProperty ( "ProxyPort" ) , 0 ) ) ;
    request . Qk ( connection . GetConnectionProperty ( "ProxyUser" ) ) ;
    request . QM ( connection . GetConnectionProperty ( "ProxyPassword" ) ) ;
    request . QR ( StringUtil . Ef (
     connection . GetConnectionProperty ( "ProxySSLType" ) , "auto" ) ) ;
    request . QA ( connection . GetConnectionProperty ( "ProxyAuthScheme" ) ) ;
    request . QN ( connection . GetConnectionProperty ( "ProxyExceptions" ) ) ;
    request . BI ( connection . GetConnectionProperty ( "FirewallServer" ) ) ;
    request . By ( StringUtil . ToInt ( connection . GetConnectionProperty ( "FirewallPort" ) , 0 ) ) ;
    request . BV ( connection . GetConnectionProperty ( "FirewallUser" ) ) ;
    request . Be ( connection . GetConnectionProperty ( "FirewallPassword" ) ) ;
    request . Bg ( StringUtil . Ef ( connection . GetConnectionProperty ( "FirewallType" ) , "" ) ) ;
    string sslCert ;
    // Here SSLServerCert is preferred, and SSLCert is read only when BH holds for SSLServerCert.
    sslCert = connection . GetConnectionProperty ( "SSLServerCert" ) ;
    if ( StringUtil . BH ( sslCert ) ) {
      sslCert = connection . GetConnectionProperty ( "SSLCert" ) ;
    }
    request . JJ ( sslCert ) ;
    request . Jc ( connection . GetConnectionProperty ( "SSLClientCert" ) ) ;
    request . JW ( connection . GetConnectionProperty ( "SSLClientCertPassword" ) ) ;
    // A blank client certificate subject is passed as *.
    request . Jd ( StringUtil . BH ( connection . GetConnectionProperty (
     "SSLClientCertSubject" ) ) ? "*" : connection . GetConnectionProperty ( "SSLClientCertSubject" ) ) ;
    request . JL ( connection . GetConnectionProperty ( "SSLClientCertType" ) ) ;
    request . BR ( connection . GetConnectionProperty ( "httpverions" ) ) ;
    // Same boxed-int requirement for the buffer size option as in AddConnectionOptions.
    if ( connection . GetDbOption ( DbOptions . HttpInBufferSize ) != null ) {
      request . Je ( ( int ) connection . GetDbOption ( DbOptions . HttpInBufferSize ) ) ;
    }
    request . Qy ( connection . GetConnectionProperty ( "localhost" ) ) ;
    request . JV ( connection . GetConnectionProperty ( "UserAgent" ) ) ;
    // The code list is split with StringUtil.Wm on commas and each piece converted by
    // StringUtil.BI into one slot of an int array of the same length; KeyNotFoundStatusCodes below
    // is handled the same way.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "RetryStatusCodes" ) ) ) {
      string [ ] codes ;
      codes = StringUtil . Wm (
       connection . GetConnectionProperty ( "RetryStatusCodes" ) , "," ) ;
      int [ ] values = new int [ codes . Length ] ;
      for ( int i = 0 ;
 i < codes . Length ;
 i ++ ) {
 values [ i ] = StringUtil . BI ( codes [ i ] ) ;
      }
      request . Jt ( values ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "KeyNotFoundStatusCodes" ) ) ) {
      string [ ] codes ;
      codes = StringUtil . Wm (
       connection . GetConnectionProperty ( "KeyNotFoundStatusCodes" ) , "," ) ;
      int [ ] values = new int [ codes . Length ] ;
      for ( int i = 0 ;
 i < codes . Length ;
 i ++ ) {
 values [ i ] = StringUtil . BI ( codes [ i ] ) ;
      }
      request . Qx ( values ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "PlatformErrors" ) ) ) {
      request . Qz ( StringUtil . Wm (
       connection . GetConnectionProperty ( "PlatformErrors" ) , "," ) ) ;
    }
    // Custom headers follow the same rules as in AddConnectionOptions: a colon past position 0
    // with at least one character after it, and one space after the colon skipped, before the pair
    // goes to request.E.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "customheaders" ) ) ) {
      string [ ] headers ;
      headers = StringUtil . WE ( StringUtil . eg ( connection . GetConnectionProperty ( "customheaders" ) , "\\r\\n" , "\n" ) , '\n' ) ;
      for ( int i = 0 ;
 i < headers . Length ;
 i ++ ) {
 headers [ i ] = headers [ i ] . Replace ( "\r" , "" ) ;
 int colon ;
 colon = headers [ i ] . IndexOf ( ':' ) ;
 if ( colon > 0 && headers [ i ] . Length > colon + 1 ) {
   string headerName ;
   headerName = headers [ i ] . Substring ( 0 , colon ) ;
   if ( headers [ i ] [ colon + 1 ] == ' ' ) colon ++ ;
   string headerValue ;
   headerValue = headers [ i ] . Substring ( colon + 1 ) ;
   request . E ( headerName , headerValue ) ;
 }
      }
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "charset" ) ) ) {
      request . k ( connection . GetConnectionProperty ( "charset" ) ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "retryoncommonerror" ) ) ) {
      request . Qs ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "retryoncommonerror" ) , true ) ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "platformerrors" ) ) ) {
      string [ ] errors;
      errors = StringUtil . WW ( connection . GetConnectionProperty ( "platformerrors" ) , true ) ;
      request . Qz ( errors ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "encodingsensitiveattributes" ) ) ) {
      request . BL ( StringUtil . ParseBoolean (
       connection . GetConnectionProperty ( "encodingsensitiveattributes" ) , false ) ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "encodingsensitivepostdata" ) ) ) {
      request . Bd ( StringUtil . ParseBoolean (
       connection . GetConnectionProperty ( "encodingsensitivepostdata" ) , false ) ) ;
    }
    request . Bu ( connection . GetConnectionProperty ( "HTTPTestFile" ) ) ;
    request . BF ( StringUtil . ParseBoolean (
     connection . GetConnectionProperty ( "HttpTestFileIsByteData" ) , request . qL ( ) ) ) ;
    string testFile, testFileParams;
    testFile = connection . GetConnectionProperty ( "GenerateHTTPTestFile" ) ;
    testFileParams = connection . GetConnectionProperty ( "GenerateHTTPTestFileParams" ) ;
    if ( !StringUtil . BH ( testFile ) ) {
      request . Qg ( HttpTestFile . Create ( testFile , testFileParams ) ) ;
    }
    request . Jg ( connection . GetConnectionProperty ( "user" ) ) ;
    request . QV ( connection . GetConnectionProperty ( "password" ) ) ;
    request . BH ( connection . du ( "UseNTLMv1" , false ) ) ;
    request . F ( connection . GetConnectionProperty ( "authscheme" ) ) ;
    request . Bz ( connection . GetConnectionProperty ( "kerberosspn" ) ) ;
    request . Qt ( connection . GetConnectionProperty ( "KerberosRealm" ) ) ;
    request . QB ( connection . GetConnectionProperty ( "KerberosKDC" ) ) ;
    request . QQ ( connection . GetConnectionProperty ( "KerberosServiceRealm" ) ) ;
    request . QJ ( connection . GetConnectionProperty ( "KerberosServiceKDC" ) ) ;
    request . Qc ( connection . GetConnectionProperty ( "kerberostoken" ) ) ;
    // Same ticket cache order as in AddConnectionOptions: the property first, then KRB5CCNAME when
    // StringUtil.R accepts it.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "KerberosTicketCache" ) ) ) {
      request . QW ( connection . GetConnectionProperty ( "KerberosTicketCache" ) ) ;
    } else {
      string ticketCache ;
      ticketCache =
       GetEnvironmentValue ( "KRB5CCNAME" , null , connection . GetLogger ( ) ) ;
      if ( !StringUtil . BH ( ticketCache ) && StringUtil . R ( ticketCache ) ) {
 request . QW ( ticketCache ) ;
      }
    }
    request . Qd ( connection . GetConnectionProperty ( "kerberoskeytabfile" ) ) ;
    // Without KerberosEncryptionTypes a fixed list of four encryption types is passed, in the
    // order shown.
    request . QL ( StringUtil . Ef (
     connection . GetConnectionProperty ( "KerberosEncryptionTypes" ) , "aes256-cts-hmac-sha1-96,aes128-cts-hmac-sha1-96,rc4-hmac,des-cbc-md5" ) ) ;
    request . Qo ( StringUtil . EE ( connection . GetConnectionProperty ( "KerberosUseTCP" ) , true ) ) ;
    // Cookies are parsed by the AddCookies rules but go to request.m as plain name and value,
    // without indexes.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "cookies" ) ) ) {
      string [ ] cookies;
      cookies = StringUtil . WE ( connection . GetConnectionProperty ( "cookies" ) , ';' ) ;
      for ( int i = 0 ;
 i < cookies . Length ;
 i ++ ) {
 string cookie ;
 cookie = cookies [ i ] . Trim ( ) ;
 if ( cookie . IndexOf ( '=' ) > - 1 ) {
   string cookieName ;
   cookieName = StringCutter . SubstringBetween ( cookie , 0 , cookie . IndexOf ( '=' ) ) ;
   string cookieValue;
   cookieValue = "";
   if ( cookie . IndexOf ( '=' ) < cookie . Length - 1 ) {
     cookieValue = StringCutter . SubstringFrom ( cookie , cookie . IndexOf ( '=' ) + 1 ) ;
   }
   request . m ( cookieName , cookieValue ) ;
 }
      }
    }
    // Logfile, the two hiding flags and the sensitive-name list are applied only when Verbosity is
    // set; without it those properties are not read.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "Verbosity" ) ) ) {
      request . QI ( connection . GetConnectionProperty ( "Logfile" ) ) ;
      request . JA ( connection . GetConnectionProperty ( "Verbosity" ) ) ;
      request . BN ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "hidingrequest" ) , false ) ) ;
      request . BM ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "hidingreponse" ) , false ) ) ;
      // Same secret-then-password comma list as in AddConnectionOptions.
      SqlTextBuilder sensitiveNames;
      sensitiveNames = new SqlTextBuilder ( ) ;
      {
 string [ ] names;
 names = ProviderInfo . GetSecretPropertyNames ( ) ;
 for ( int i = 0 ;
 i < names . Length ;
 i ++ ) {
   string name ;
   name = names [ i ] ;
   if ( sensitiveNames . I ( ) > 0 ) {
     sensitiveNames . sK ( "," ) ;
   }
   sensitiveNames . sK ( name ) ;
 }
 names = ProviderInfo . GetPasswordPropertyNames ( ) ;
 for ( int i = 0 ;
 i < names . Length ;
 i ++ ) {
   string name ;
   name = names [ i ] ;
   if ( sensitiveNames . I ( ) > 0 ) {
     sensitiveNames . sK ( "," ) ;
   }
   sensitiveNames . sK ( name ) ;
 }
      }
      if ( !StringUtil . BH ( sensitiveNames . ToString ( ) ) ) {
 request . JB (
  sensitiveNames . ToString ( ) ) ;
 if ( request . E ( ) != null && StringUtil . EX ( request . E ( ) , "basic" ) ) {
   request . Ey ( ) . Add ( "Authorization" ) ;
 }
      }
    }
    string recordToFile;
    recordToFile = connection . GetConnectionProperty ( "recordtofile" ) ;
    // The record file is wrapped in double quotes inside the option text, as in
    // RecordToFile="out.txt".
    if ( !StringUtil . BH ( recordToFile ) ) {
      request . BB ( "RecordToFile=\"" + recordToFile + "\"" ) ;
    }
    // UseInternalSecurityAPI comes first; UseManagedSecurityAPI is added only when the internal
    // flag does not parse as true.
    if ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "UseInternalSecurityAPI" ) , false ) ) {
      request . BB ( "UseInternalSecurityAPI=true" ) ;
    } else if ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "UseManagedSecurityAPI" ) , false ) ) {
      request . BB ( "UseManagedSecurityAPI=true" ) ;
    }
    // The flag is read from the property UsePlatformHTTP and sent as UsePlatformHTTPClient=true.
    if ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "UsePlatformHTTP" ) , false ) ) {
      request . BB ( "UsePlatformHTTPClient=true" ) ;
    }
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "SSLEnabledProtocols" ) ) ) {
      request . BB ( "SSLEnabledProtocols=" + connection . GetConnectionProperty ( "SSLEnabledProtocols" ) ) ;
    }
    if ( StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "PreAuthenticate" ) , false ) ) {
      request . BB ( "PreAuthenticate=true" ) ;
    }
    // PostDataAfterNegotiate is sent only when set, with ParseBoolean defaulting to true; a bool
    // concatenated into a string reads True or False, capitalised.
    if ( !StringUtil . BH ( connection . GetConnectionProperty ( "PostDataAfterNegotiate" ) ) ) {
      request . BB ( "PostDataAfterNegotiate=" + StringUtil .
      ParseBoolean ( connection . GetConnectionProperty ( "PostDataAfterNegotiate" ) , true ) ) ;
    }
    // AlwaysFireStartTransfer is sent on every request and defaults to True.
    request . BB ( "AlwaysFireStartTransfer=" + StringUtil . ParseBoolean ( connection . GetConnectionProperty ( "AlwaysFireStartTransfer" ) , true ) ) ;
    {
 // intconfig properties become name=value options through BB with the same nine-character cut as
 // in AddConnectionOptions; an empty name or value throws DataAccessException and no request is
 // returned.
 foreach ( string propertyName in connection . ListConnectionPropertyNames ( ) )
 {
   if ( propertyName != null && propertyName . StartsWith ( "intconfig" ) ) {
     string configName ;
     string configValue ;
     configName = StringCutter . SubstringFrom ( propertyName , "IntConfig" . Length ) ;
     configValue = connection . GetConnectionProperty ( propertyName ) ;
     if ( !StringUtil . BH ( configName ) && !StringUtil . BH ( configValue ) ) request . BB (
     configName + "=" + configValue ) ; else throw new DataAccessException ( "Connection Exception" , "Internal config name and value cannot be empty." ) ;
   }
 }
    }
    return request ;
  }
  /// <summary>
  /// Looks up the QueryFullMetadata option as a string array through context.QX with null as
  /// fallback, and reports whether StringUtil.Eu gives a position above -1 for option; a null or
  /// empty array gives false.
  /// </summary>
  public static bool HasQueryOption (
   ConnectionContext context ,
   string option )
  {
    string [ ] values = context . QX ( EvdeFen . Sql . DbOptions . QueryFullMetadata , null ) ;
    if ( values != null && values . Length > 0 ) {
      return StringUtil . Eu ( values , option ) > - 1 ;
    } else {
      return false ;
    }
  }
  /// <summary>
  /// Uses PRIMARYKEY in place of the column name for key columns, so all key columns of a table
  /// share one index name, while a non-key column gets a name of its own.
  /// </summary>
  public static string GetIndexName (
   EvdeFen . Sql . ColumnInfo column )
  {
    string name = FormatIndexName ( column . GetCatalogName ( ) , column . GetSchemaName ( ) , column . GetTableName ( ) , column . GetIsKey ( ) ? "PRIMARYKEY" : column . GetColumnName ( ) ) ;
    return name ;
  }
  /// <summary>
  /// Joins catalog, schema, table and column with underscores, skipping catalog and schema when BH
  /// holds for them, appends _INDEX and upper-cases the result. No catalog, schema dbo, table
  /// Orders and column PRIMARYKEY give DBO_ORDERS_PRIMARYKEY_INDEX.
  /// </summary>
  public static string FormatIndexName (
   string catalog ,
   string schema ,
   string table ,
   string column )
  {
    SqlTextBuilder builder = new SqlTextBuilder ( ) ;
    if ( !StringUtil . BH ( catalog ) ) {
      builder . sK ( catalog ) . sK ( "_" ) ;
    }
    if ( !StringUtil . BH ( schema ) ) {
      builder . sK ( schema ) . sK ( "_" ) ;
    }
    builder . sK ( table ) . sK ( "_" ) . sK ( column ) . sK ( "_INDEX" ) ;
    string result = builder . ToString ( ) . ToUpper ( ) ;
    return result ;
  }
  /// <summary>
  /// Lists the connection's IntConfig properties as name=value texts, dropping the first nine
  /// characters of each property name, the length of IntConfig. Returns null when CX gives null;
  /// unlike the intconfig loops above, empty names or values are kept and nothing is thrown.
  /// </summary>
  public static ExpressionList < string > GetIntConfigEntries (
   ConnectionContext context )
  {
    ExpressionList < string > names = context . CX ( "IntConfig" ) ;
    if ( names == null ) {
      return null ;
    }
    ExpressionList < string > entries ;
    entries = new ExpressionList < string > ( ) ;
    foreach ( string name in names ) {
      entries .
      Add (
       StringCutter . SubstringFrom ( name , 9 ) + "=" + context . GetConnectionProperty ( name ) ) ;
    }
    return entries ;
  }
  /// <summary>
  /// MD5 digest through ComputeHash; the name MD5 passes through its name mapping unchanged.
  /// </summary>
  public static byte [ ] ComputeMd5 (
   byte [ ] data )
  {
    byte [ ] hash ;
    hash = ComputeHash ( "MD5" , data ) ;
    return hash ;
  }
  /// <summary>
  /// Hashes data with a HashComputer after mapping hyphenated algorithm names to other spellings:
  /// SHA-1 becomes SHA1, SHA-256 becomes SHA256, and the SHA3 names take an underscore, as SHA3-256
  /// becomes SHA3_256. The SHA3 names also pass SHA3Version=2 to hasher.D. Names outside the list,
  /// matched through StringUtil.EX, are passed on unchanged, and any exception in the whole
  /// sequence is wrapped in TestConnectionException.
  /// </summary>
  public static byte [ ] ComputeHash (
   string algorithm ,
   byte [ ] data )
  {
    try {
      HashComputer hasher;
      hasher = new HashComputer ( );
      if ( StringUtil . EX (
      algorithm , "SHA-1" ) ) {
 algorithm = "SHA1" ;
      } else if ( StringUtil . EX ( algorithm , "SHA-256" ) ) {
 algorithm = "SHA256" ;
      } else if ( StringUtil . EX ( algorithm , "SHA-384" ) ) {
 algorithm = "SHA384" ;
      } else if ( StringUtil . EX ( algorithm , "SHA-512" ) ) {
 algorithm = "SHA512" ;
      } else if ( StringUtil . EX ( algorithm , "SHA3-224" ) ) {
 hasher . D ( "SHA3Version=2" ) ;
 algorithm = "SHA3_224" ;
      } else if ( StringUtil . EX ( algorithm , "SHA3-256" ) ) {
 hasher . D ( "SHA3Version=2" ) ;
 algorithm = "SHA3_256" ;
      } else if ( StringUtil . EX ( algorithm , "SHA3-384" ) ) {
 hasher . D ( "SHA3Version=2" ) ;
 algorithm = "SHA3_384" ;
      } else if ( StringUtil . EX ( algorithm , "SHA3-512" ) ) {
 hasher . D ( "SHA3Version=2" ) ;
 algorithm = "SHA3_512" ;
      }
      hasher . O ( false ) ;
      hasher . k ( algorithm ) ;
      hasher . W ( data ) ;
      hasher . a ( ) ;
      byte [ ] hash ;
      hash = hasher . O ( ) ;
      return hash ;
    } catch (
    Exception ex ) {
      throw new TestConnectionException ( ex ) ;
    }
  }
  /// <summary>
  /// Returns what h() yields from a ByteWriter after L(length), I(3) and J() are called on it in
  /// that order.
  /// </summary>
  public static byte [ ] GetRandomBytes ( int length)
  {
    ByteWriter writer = new ByteWriter ( ) ;
    writer . L ( length ) ;
    writer . I ( 3 ) ;
    writer . J ( ) ;
    byte [ ] bytes;
    bytes = writer . h ( ) ;
    return bytes ;
  }
  /// <summary>
  /// Turns a column's reference text into foreign-key entries, one per comma-separated item. An
  /// item may begin with name = to name the key, and the dotted identifiers that follow are read
  /// right to left as column, table, schema and catalog. FK_A = sales.orders.id gives key FK_A on
  /// column id of table orders in schema sales, with no catalog. When BH holds for the reference,
  /// SqlTypeMapper.o is returned.
  /// </summary>
  public static ForeignKeyInfo [ ] ParseForeignKeys (
   ColumnInfo column ,
   ArgumentDictionary counters )
  {
    string reference = column . GetReference ( ) ;
    if ( StringUtil . BH ( reference ) ) {
      return SqlTypeMapper . o ;
    }
    ForeignKeyList keys;
    keys = new ForeignKeyList ( );
    EvdeFen . Sql . SqlTokenizer tokenizer = new EvdeFen . Sql . SqlTokenizer ( reference ) ;
    while ( true ) {
      string keyName = null ;
      EvdeFen . Sql . SqlCollection < string > parts;
      parts = new EvdeFen . Sql . SqlCollection < string > ( 4 ) ;
      EvdeFen . Sql . SqlToken token = tokenizer . NextIdentifier ( ) ;
      // Looking one token ahead decides whether the first identifier is a key name: only an =
      // operator next makes it one, and the = is then consumed.
      EvdeFen . Sql . SqlToken next = tokenizer . LookaheadToken2 ( ) ;
      if ( next . Kind == EvdeFen . Sql . TokenKind . Operator && next . Value . Equals ( "=" ) ) {
 keyName = token . Value ;
 tokenizer . NextToken ( ) ;
 token = tokenizer . NextIdentifier ( ) ;
      }
      // Identifiers are collected while a Dot follows; afterwards token holds the lookahead that
      // ended the path, which the comma test below reuses.
      do {
 parts . Add ( token . Value ) ;
 token = tokenizer . LookaheadToken2 ( ) ;
 if ( !token .
 Equals ( EvdeFen . Sql . SqlToken . Dot ) ) {
   break ;
 }
 tokenizer . NextToken ( ) ;
 token = tokenizer . NextIdentifier ( ) ;
      } while ( token != null && !token . IsEmpty ( ) ) ;
      string refCatalog = null ;
      string refSchema = null ;
      string refTable = null ;
      string refColumn = null ;
      int count = parts . Size ( ) ;
      if ( count > 0 ) {
 refColumn = parts . Get ( count - 1 ) ;
      }
      if ( count > 1 ) {
 refTable = parts . Get ( count - 2 ) ;
      }
      if ( count > 2 ) {
 refSchema = parts . Get ( count - 3 ) ;
      }
      if ( count > 3 ) {
 refCatalog = parts . Get ( count - 4 ) ;
      }
      string refName = SqlTypeMapper . S ( refCatalog , refSchema , refTable , refColumn ) ;
      // Without an explicit name the key name comes from SqlTypeMapper.t, given this column and
      // the referenced parts.
      if ( StringUtil . BH ( keyName ) ) {
 keyName = SqlTypeMapper . t ( column , refCatalog , refSchema , refTable , refColumn ) ;
      }
      // counters outlives the call, so items sharing a key name, even from different columns, get
      // sequences 1, 2, 3 in turn. The count is stored as a boxed short and read back with a short
      // unboxing cast, so the dictionary must hold exactly that type under these names.
      short sequence = 1 ;
      if ( counters . ContainsKey ( keyName ) ) {
 sequence += ( short ) counters . D ( keyName ) ;
      }
      counters . S ( (
         Object ) keyName , ( object ) sequence ) ;
      keys . m ( new EvdeFen . Sql . ForeignKeyInfo ( sequence , refCatalog , refSchema , refTable , refColumn , column .
         GetCatalogName ( ) , column . GetSchemaName ( ) , column . GetTableName ( ) , column . GetColumnName ( ) , refName , keyName , 7 ,
         null
        ) ) ;
      // A comma after the path starts the next item; any other token ends the parse.
      if ( token != null && token . Value . Equals ( "," ) ) {
 tokenizer . NextToken ( ) ;
 continue ;
      }
      break ;
    }
    EvdeFen . Sql . ForeignKeyInfo [ ] result;
    result = keys . P ( );
    return result ;
  }
  /// <summary>
  /// Casts the object returned by handle.BH("connection") to ExtendedConnection and returns the
  /// fileutil entry from HH on its Yo() result; either cast throws InvalidCastException when the
  /// object is of another type.
  /// </summary>
  public static FileUtilities GetFileUtilFromContext (
   ExecutionHandle handle )
  {
    FileUtilities result;
    result = (FileUtilities) ( object ) ( ( ExtendedConnection ) handle . BH ( "connection" ) ) . Yo ( ) . HH ( "fileutil" ) ;
    return result ;
  }
  /// <summary>
  /// Same lookup as GetFileUtilFromContext, starting from a connection already at hand.
  /// </summary>
  public static FileUtilities GetConnectionFileUtil ( ExtendedConnection connection )
  {
    FileUtilities result;
    result = (FileUtilities) ( object ) connection . Yo ( ) . HH ( "fileutil" ) ;
    return result ;
  }
  /// <summary>
  /// Reads an environment variable. defaultValue is used only when the read throws, as with a
  /// SecurityException; an unset variable gives null, not defaultValue. A failure is logged at
  /// level 2 under INFO and Messag when a logger is given.
  /// </summary>
  public static string GetEnvironmentValue (
   string name ,
   string defaultValue ,
   EvdeFen . Sql . ILogger logger )
  {
    string value ;
    try {
      value= System . Environment . GetEnvironmentVariable ( name ) ;
    } catch ( Exception ex ) {
      value = defaultValue;
      if ( logger != null ) {
 logger .
 Log (
  2 , "[ |Q-Id]\t[INFO|Messag] " , StringFormatter . W ( "Warning: {0}" , StringUtil . ExceptionMessage ( ex ) ) , "INFO" , "Messag" ) ;
      }
    }
    string result ;
    result = value;
    return result ;
  }
  /// <summary>
  /// Doubles every backslash, so a\b becomes a\\b; a value for which BH holds comes back unchanged.
  /// BuildApiScript applies it to attribute and setting values.
  /// </summary>
  private static string EscapeBackslashes ( string value )
  {
    if ( StringUtil . BH ( value ) ) {
      return value ;
    }
    SqlTextBuilder builder ;
    builder = new SqlTextBuilder ( ) ;
    for ( int i = 0 ;
 i < value . Length ;
 i ++ ) {
      char c = value [ i ] ;
      if ( c == '\\' ) {
 builder . sK ( '\\' ) ;
      }
      builder . sK ( c ) ;
    }
    return builder . ToString ( ) ;
  }
}
}
