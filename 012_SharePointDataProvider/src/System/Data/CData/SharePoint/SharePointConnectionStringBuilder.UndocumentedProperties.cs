/*
 * Keeps two lazily built collections on the connection string builder: a string-to-string
 * dictionary of undocumented property values and a list of the lowercase property names the
 * provider treats as undocumented. Both getters create their collection on first read and store it
 * in a backing field. Every later read returns that same instance, so callers share it and may
 * change it. The name list is seeded from a fixed static table, built anew for each builder
 * instance.
 */
using System.Collections.Generic;

namespace System.Data.CData.SharePoint {
  /// <summary>
  /// Extends the DbConnectionStringBuilder to allow strongly-typed connection strings to be created for SharePoint.
  /// </summary>
  public partial class SharePointConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
    /// <summary>
    /// Created empty on first access. It uses the default string comparer, so keys that differ only
    /// in case, such as "Foo" and "foo", are stored as two separate entries.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties {
      get {
        if(_undocumentedProperties == null) {
          _undocumentedProperties = new Dictionary<string, string>();
        }
        return _undocumentedProperties;
      }
    }

    /// <summary>
    /// Filled from GetDefaultUndocumentedPropertyList the first time it is read. Later reads return
    /// the same list, so names added or removed through it persist, but only for this builder
    /// instance.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList {
      get {
        if(_providerUndocumentedPropertyList == null) {
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        
        return _providerUndocumentedPropertyList;
      }
    }

    /// <summary>
    /// Builds a new list on every call from a fresh array, so changes one builder makes to its list
    /// never reach another builder's list.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList() {
      // Every entry is lowercase with no separators. List.Contains uses case-sensitive default
      // string equality, so a property name such as "BatchSize" matches the entry "batchsize" only
      // after it has been lowercased. A spaced name such as "Batch Size" would also need its
      // spaces removed before it could match.
      return new List<string>(new string[] {
        "accesstoken",
        "allowloadlocalinfile",
        "allowlocalinfile",
        "allownormalizebitasbool",
        "allowreadonlycolumnsinupdate",
        "appendinternalname",
        "authcookie",
        "batchsize",
        "booleanasbit",
        "booleancolumnsize",
        "cachecommandtimeout",
        "cachedriver",
        "cacheoptions",
        "cacheschema",
        "cachestatusconnection",
        "cachestatusprovider",
        "cachetransactionsize",
        "charset",
        "checkpromptmode",
        "class",
        "clientculture",
        "connectonopen",
        "connecttimeout",
        "contentbidiformatstr",
        "convertdatetimetogmt",
        "createmultilookupidcolumns",
        "culture",
        "database",
        "datestringformat",
        "datetimestringformat",
        "dbtable",
        "defaultcolumnsize",
        "defaultdecimalprecision",
        "defaultdecimalscale",
        "defaultdomain",
        "defaulttimestampscale",
        "directquerylimit",
        "disablefilterlimit",
        "disabletelemetry",
        "driver",
        "emptydatevalue",
        "enabledscripttypes",
        "enableforeignkeydetection",
        "enableloosecriteriaevaluation",
        "enablemultipesyncs",
        "enablepowerbicriteriamodifier",
        "encalgo",
        "enciv",
        "enckey",
        "enckeylen",
        "excludeembeddedschemas",
        "executestoredprocforschema",
        "fetchsize",
        "fullclientfilter",
        "hideconnectionstringinlog",
        "hideproperties",
        "ignoretypeerrors",
        "ignoretypes",
        "ignoreviewfilter",
        "includedualtable",
        "includesynonyms",
        "invariantdecimalstring",
        "jar",
        "jdbcdriverclassname",
        "jdbcurl",
        "limitkeysize",
        "logprefix",
        "mapbiginttovarchar",
        "maptoint",
        "maptolongvarchar",
        "maptowvarchar",
        "maximumcolumnsize",
        "maxkeycolumnsize",
        "maxprecision",
        "maxthreads",
        "metadatabidiformatstr",
        "minimumdatetime",
        "oauthencryptkey",
        "odadriverclass",
        "odajndiname",
        "odapassword",
        "odapropertyconfigid",
        "odaurl",
        "odauser",
        "oemkey",
        "pli",
        "preferreddateformats",
        "preloaddatalocation",
        "prompt",
        "providerpermissions",
        "pwd",
        "query",
        "querycache",
        "remarksreporting",
        "replaceinvaliddateswithnull",
        "replaceinvalidtypeswithnull",
        "replicateignoredeletederrors",
        "replicateinterval",
        "replicatestartdate",
        "reportmetadataexceptions",
        "returncatalog",
        "returnschema",
        "returnviewsastables",
        "schemacacheduration",
        "selectmethod",
        "setbigstringtryclob",
        "sslcert",
        "ssopassword",
        "ssoprovider",
        "ssouser",
        "supportaccesslinkedmode",
        "supportnativedatatype",
        "supportscatalogsintabledefinitions",
        "supportsschemasintabledefinitions",
        "tenant",
        "throwskeynotfound",
        "timestringformat",
        "transactionasbatch",
        "uid",
        "uppercaseidentifiers",
        "usecacheinaccesslinkedmode",
        "useinternalsecurityapi",
        "userdefinedviews",
        "username",
        "userviewsschemaname",
        "usesso",
        "validatestoredprocedureparameters"
      });
    }
  }
}
