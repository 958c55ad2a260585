/*
 * Lazily supplies two per-builder collections: a dictionary of string keys and values, and a list
 * of lowercase property names taken from a fixed default set. Each collection is created the first
 * time its property is read, and the same instance is returned on every later read, so entries
 * added to either persist for the life of the builder. The name list comes from a static factory
 * that builds a fresh list on each call, so one builder's copy can change without affecting the
 * defaults or other builders.
 */
using System.Collections.Generic;
using System.Data.Common;

using RSSBus;

namespace System.Data.CData.REST{
/// <summary>
///   Provides a simple way to create and manage the contents of connection strings used by
///   the System.Data.CData.REST.RESTConnection class.
/// </summary>
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder
  {
    /// <summary>
    /// Internal, so other code in the assembly can read and add entries; on the first read the
    /// getter creates an empty dictionary, and it returns that same dictionary afterwards.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties
    {
      get{
        if (_undocumentedProperties == null){
          _undocumentedProperties = new Dictionary<string, string>();
        }
        return _undocumentedProperties;
      }
    }
    /// <summary>
    /// Private list of property names for this builder only, filled from the default set the first
    /// time it is read.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList
    {
      get{
        if (_providerUndocumentedPropertyList == null){
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        return _providerUndocumentedPropertyList;
      }
    }

    /// <summary>
    /// Static and stateless: every call allocates a new list from the array literal, so changing
    /// one builder's list cannot change another builder's list or the defaults.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList(){
      // Every name is lowercase with no separators, and List<string>.Contains compares ordinally
      // by default, so "BatchSize" would not match "batchsize" unless the caller lowercases the
      // key first.
      List<string> UndocumentedPropertyList = new List<string>(new string[]{ 
        "accept","acceptcontenttype","allowloadlocalinfile","allowlocalinfile","allownormalizebitasbool","allowreadonlycolumnsinupdate",
        "azureaccount","batchsize","booleanasbit","booleancolumnsize","cachecommandtimeout","cachedriver","cacheoptions","cacheschema",
        "cachestatusconnection","cachestatusprovider","cachetransactionsize","checkpromptmode","class","columnprefixdelimiter",
        "connectonopen","connecttimeout","contentbidiformatstr","convertdatetimetogmt","datestringformat","datetimestringformat","dbtable",
        "defaultcolumnsize","defaultdecimalprecision","defaultdecimalscale","defaultdomain","defaulttimestampscale","directquerylimit",
        "disabletelemetry","driver","emptydatevalue","enabledscripttypes","enableforeignkeydetection","enableloosecriteriaevaluation",
        "enablemultipesyncs","enablepaging","enablepowerbicriteriamodifier","encalgo","enciv","enckey","enckeylen","encodepostdata",
        "errormsgxpath","excludeembeddedschemas","executestoredprocforschema","fetchsize","followredirects","generateschemaoptions",
        "hideconnectionstringinlog","hideproperties","ignorecontenttype","ignoretypeerrors","includedualtable","includeresourcecolumns",
        "includesubdirectories","includesynonyms","invariantdecimalstring","jar","jdbcdriverclassname","jdbcurl","keycolumnname","limitkeysize",
        "logprefix","mapbiginttovarchar","maptoint","maptolongvarchar","maptowvarchar","maximumcolumnsize","maxkeycolumnsize","maxprecision",
        "maxthreads","metadatabidiformatstr","minimumdatetime","oauthencryptkey","odadriverclass","odajndiname","odapassword","odapropertyconfigid",
        "odaurl","odauser","oemkey","pathdelimiter","pli","preferreddateformats","prefixcolumns","preloaddatalocation","profile","profilesettings","prompt",
        "providerpermissions","pushkeycolumn","pushrowsfornullrepeat","pwd","query","querycache","region","remarksreporting",
        "replaceinvaliddateswithnull","replaceinvalidtypeswithnull","replicateignoredeletederrors","replicateinterval",
        "replicatestartdate","reportmetadataexceptions","resultcodexpath","resultsuccesscode","returncatalog","returnschema",
        "returnviewsastables","rolearn","schemacacheduration","scope","selectmethod","setbigstringtryclob","sharepointurl",
        "sorttablecolumns","sorttablecolumnsordinal","sslcert","ssopassword","ssoprovider","ssouser","supportaccesslinkedmode",
        "supportnativedatatype","supportscatalogsintabledefinitions","supportsschemasintabledefinitions","tableidentificationoptions",
        "tablename","throwskeynotfound","timestringformat","transactionasbatch","uid","uppercaseidentifiers","url","usecacheinaccesslinkedmode",
        "useec2roles","useinternalsecurityapi","userdefinedviews","username","userviewsschemaname","usesso","validatestoredprocedureparameters"
      });
      // The caller owns the returned list; this method keeps no reference to it.
      return UndocumentedPropertyList;
    }


  }    
}
