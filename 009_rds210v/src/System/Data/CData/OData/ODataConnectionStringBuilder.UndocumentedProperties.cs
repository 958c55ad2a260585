/*
 * Keeps two lazily created collections on the provider's connection string builder: a
 * string-to-string dictionary named UndocumentedProperties and a private list of property names.
 * Each property creates its backing field on first read and returns that same instance afterwards,
 * so callers never receive null. The name list is filled from a fixed set of lowercase names.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Security;
using System.Security.Cryptography;

namespace System.Data.CData.OData {
	/// <summary>
	/// This class is used to construct a connection string specific to the provider.
	/// </summary>
	public partial class ODataConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {

		/// <summary>
		/// The dictionary is created on first access and then reused, so entries added through one
		/// read are seen by every later read on the same builder instance.
		/// </summary>
		internal Dictionary<string, string> UndocumentedProperties { get { if (_undocumentedProperties == null) _undocumentedProperties = new Dictionary<string, string>(); return _undocumentedProperties; } }

		/// <summary>
		/// On first access this caches the result of GetDefaultUndocumentedPropertyList, so any
		/// later change made through this property alters the cached list for this builder.
		/// </summary>
		private List<string> ProviderUndocumentedPropertyList { get { if (_providerUndocumentedPropertyList == null) _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList(); return _providerUndocumentedPropertyList; } }

		/// <summary>
		/// Each call builds a new list, so changes to one returned list never reach another
		/// builder's list or a later call. The default List.Contains comparison is case-sensitive,
		/// so a lookup only matches a name spelled in lowercase with no spaces.
		/// </summary>
		private static List<string> GetDefaultUndocumentedPropertyList() {
			// Copying the array into a List gives a resizable collection that callers can add to
			// or remove from.
			return new List<string>(new string[] { 
"aggregationformulas","allowloadlocalinfile","allowlocalinfile","allownormalizebitasbool","allowreadonlycolumnsinupdate","applytransformations","azureadresource","batchsize","bindonnavigations","booleanasbit","booleancolumnsize","cachecommandtimeout","cachedriver","cacheoptions","cacheschema","cachestatusconnection"
,"cachestatusprovider","cachetransactionsize","charset","checkpromptmode","class","clientculture","collectionfiltermode","collectionformat","columnsize","connectonopen","connecttimeout","contentbidiformatstr","convertdatetimetogmt","culture","database","dateformat"
,"datestringformat","datetimeformat","datetimeoffsetformat","datetimestringformat","dbtable","defaultcolumnsize","defaultdecimalprecision","defaultdecimalscale","defaultdomain","defaulttimestampscale","directquerylimit","disabletelemetry","driver","emptydatevalue","enabledscripttypes","enableforeignkeydetection"
,"enableloosecriteriaevaluation","enablemultipesyncs","enablepowerbicriteriamodifier","encalgo","enciv","enckey","enckeylen","excludeembeddedschemas","excludeselect","executestoredprocforschema","fetchsize","hideconnectionstringinlog","hideproperties","ignoretypeerrors","ignoretypes","includederivedcolumns"
,"includedualtable","includelinkedcolumns","includenavigationkeys","includesynonyms","invariantdecimalstring","jar","jdbcdriverclassname","jdbcurl","limitkeysize","logprefix","mapbiginttovarchar","maptoint","maptolongvarchar","maptowvarchar","maximumcolumnsize","maxkeycolumnsize"
,"maxprecision","maxthreads","metadatabidiformatstr","minimumcolumnsize","minimumdatetime","oauthencryptkey","odadriverclass","odajndiname","odapassword","odapropertyconfigid","odaurl","odauser","oemkey","onlybindonnavigations","pli","preferreddateformats"
,"preloaddatalocation","prompt","providerpermissions","pwd","query","querycache","remarksreporting","replaceinvaliddateswithnull","replaceinvalidtypeswithnull","replicateignoredeletederrors","replicateinterval","replicatestartdate","reportmetadataexceptions","returncatalog","returnschema","returnviewsastables"
,"sapcompanydb","schemacacheduration","selectmethod","setbigstringtryclob","sortcolumns","sslcert","supportaccesslinkedmode","supportnativedatatype","supportsbinds","supportscatalogsintabledefinitions","supportsgetonpkfilter","supportslike","supportsschemasintabledefinitions","throwskeynotfound","timestringformat"
,"transactionasbatch","uid","updatehttpmethod","uppercaseidentifiers","usecacheinaccesslinkedmode","usecsrftoken","usedotnetspaceescape","usedynamicstoredprocedures","useidurl","useinternalsecurityapi","uselowercaseforbearertoken","userdefinedviews","username","userviewsschemaname","validatestoredprocedureparameters"
});
		}
	}
}
