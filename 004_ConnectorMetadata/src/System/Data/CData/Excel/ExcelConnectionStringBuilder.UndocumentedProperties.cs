/*
 * Adds two lazily created collections to the Excel connection string builder: a mutable dictionary
 * of name/value pairs, and a list of lowercase property names built once from a fixed array. Each
 * getter creates its collection on first read and caches it in a backing field, so every later
 * read on the same builder instance returns the same object. Changes made through either getter
 * therefore persist for the life of the builder. No particular order of calls is needed, because
 * either getter works as the first access.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace System.Data.CData.Excel
{
    public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Holds name/value pairs for this builder instance and is exposed as the live dictionary,
        /// not a copy. The dictionary is built with the default string comparer, so keys are
        /// case-sensitive, and "Pwd" and "pwd" would be stored as two separate entries.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties
        {
            get
            {
                // A null backing field means the dictionary has not been read yet; the check means
                // it is allocated only once, on first access.
                if (_undocumentedProperties == null)
                {
                    _undocumentedProperties = new Dictionary<string, string>();
                }
                // Returns the cached instance, so a caller that adds entries here sees them on
                // every later read.
                return _undocumentedProperties;
            }
        }

        /// <summary>
        /// Returns the per-instance cached copy of the default name list, so changes to it affect
        /// only this builder and not the list returned by later calls to
        /// GetDefaultUndocumentedPropertyList.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList
        {
            get
            {
                // The list is built only when the backing field is still null, which avoids
                // rebuilding the large name array on each read.
                if (_providerUndocumentedPropertyList == null)
                {
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
                }
                return _providerUndocumentedPropertyList;
            }
        }

        /// <summary>
        /// Builds a new list on every call from a fixed array of names. Every entry is all
        /// lowercase with no spaces or separators. A Contains lookup with the default string
        /// comparer therefore matches only that exact spelling: "batchsize" is found, but
        /// "BatchSize" and "batch size" are not unless the caller normalizes them first.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList()
        {
            // Wrapping the array in a List gives the caller a resizable collection that it can
            // change without affecting later calls. Each call creates a separate list instance.
            return new List<string>(
                new string[]
                {
                    "accept",
                    "acceptcontenttype",
                    "allowloadlocalinfile",
                    "allowlocalinfile",
                    "allownormalizebitasbool",
                    "allowreadonlycolumnsinupdate",
                    "autoreopenfile",
                    "azureaccount",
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
                    "checkpromptmode",
                    "class",
                    "connectonopen",
                    "connecttimeout",
                    "contentbidiformatstr",
                    "convertdatetimetogmt",
                    "database",
                    "datestringformat",
                    "datetimestringformat",
                    "dbtable",
                    "defaultcolumnsize",
                    "defaultdecimalprecision",
                    "defaultdecimalscale",
                    "defaultdomain",
                    "defaulttimestampscale",
                    "dimension",
                    "directquerylimit",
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
                    "encodepostdata",
                    "exceldirectory",
                    "excludeembeddedschemas",
                    "executestoredprocforschema",
                    "fetchsize",
                    "hideconnectionstringinlog",
                    "hideproperties",
                    "ignoredimensionlimit",
                    "ignoretypeerrors",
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
                    "scope",
                    "selectmethod",
                    "setbigstringtryclob",
                    "sharepointurl",
                    "sslcert",
                    "ssopassword",
                    "ssoprovider",
                    "ssouser",
                    "supportaccesslinkedmode",
                    "supportnativedatatype",
                    "supportscatalogsintabledefinitions",
                    "supportsschemasintabledefinitions",
                    "throwskeynotfound",
                    "timestringformat",
                    "transactionasbatch",
                    "uid",
                    "uppercaseidentifiers",
                    "url",
                    "usecacheinaccesslinkedmode",
                    "useinternalsecurityapi",
                    "userdefinedviews",
                    "username",
                    "userviewsschemaname",
                    "usesimplenames",
                    "usesso",
                    "validatestoredprocedureparameters"
                });
        }
    }
}
