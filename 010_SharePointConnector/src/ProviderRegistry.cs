/*
 * Builds the data-access layers for a SharePoint connector, registers its operation types and
 * options, and copies connection settings onto request items. ProviderRegistry's static
 * constructor fills two shared static maps and a shared option builder once, before any static
 * member of the class is first used. CreateDataAccess nests access objects so that each one wraps
 * the previous one, and it returns the outermost. ConnectionAttributeMapper reads the connection
 * stored in a context and fills the item's attributes from that connection's properties. For most
 * attributes it does this only where the item has no value, so values already on the item take
 * precedence.
 */
namespace SharePointConnector {
/// <summary>
/// Holds process-wide static state: the map from operation names to types and the option builder
/// configured for this provider.
/// </summary>
internal class ProviderRegistry {
/// <summary>
/// Keys are fully upper-case dotted operation names, and values are the types registered for them.
/// The static constructor fills this map.
/// </summary>
public static StringMap < string, System.Type >OperationTypes = new StringMap < string, System.Type >() ;
public static StringMap < string, System.Type >FallbackOperation = null ;
/// <summary>
/// Starts empty and receives all of its settings in the static constructor, so it is only fully
/// configured after this class has been initialized.
/// </summary>
public static EvdeFen.Sql.DbOptionBuilder OptionBuilder = new EvdeFen.Sql.DbOptionBuilder() ;
/// <summary>
/// Builds a chain in which each layer gets the connection and the layer created before it. The
/// connection layer is the innermost and has a null inner layer, and the result layer is the
/// outermost and is returned. With EnhancedQuery the chain has five layers, with the enhanced-query
/// layer sitting between the request and result layers. Any other options value gives four layers.
/// </summary>
public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
EvdeFen.Sql.IDataAccess baseAccess;
EvdeFen.Sql.IDataAccess schemaAccess;
EvdeFen.Sql.IDataAccess requestAccess;
EvdeFen.Sql.IDataAccess enhancedAccess;
EvdeFen.Sql.IDataAccess resultAccess;
EvdeFen.Sql.IDataAccess result;
// An exact equality test, so only the EnhancedQuery value selects the longer chain.
bool m = options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery;
if(m) {
baseAccess = new ConnectionDataAccess(connection, null);
schemaAccess = new SchemaDataAccess(connection, baseAccess);
requestAccess = new RequestDataAccess(connection, schemaAccess);
enhancedAccess = new EnhancedQueryAccess(connection, requestAccess);
resultAccess = new ResultDataAccess(connection, enhancedAccess);
result = resultAccess;
} else {
baseAccess = new ConnectionDataAccess(connection, null);
schemaAccess = new SchemaDataAccess(connection, baseAccess);
requestAccess = new RequestDataAccess(connection, schemaAccess);
resultAccess = new ResultDataAccess(connection, requestAccess);
result = resultAccess;
}
return result;
}
/// <summary>
/// The runtime runs this once per application domain, before the first static member is used.
/// Callers that read OperationTypes or OptionBuilder through this class therefore see the completed
/// registrations.
/// </summary>
static ProviderRegistry() {
ProviderFeatures.Enable(2, true);
ProviderFeatures.Enable(10, true);
OptionBuilder.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
OptionBuilder.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "Token");
OptionBuilder.Config(EvdeFen.Sql.DbOptions.RequiresInputArgs, (object) true);
OptionBuilder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations(""));
OptionBuilder.Config(EvdeFen.Sql.DbOptions.CreateSchemaFile, new string[] {
	"CreateSchema.RSB"});
OptionBuilder.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, (object) true);
OptionBuilder.Config(EvdeFen.Sql.DbOptions.FlexibleSchema, (object) true);
OptionBuilder.Config(EvdeFen.Sql.DbOptions.LocationProperties, new string[] {
	"Location"});
// Registers the slicer as a Type object rather than an instance, so whatever reads this option has
// to create the instance itself.
OptionBuilder.Config(EvdeFen.Sql.DbOptions.QuerySlicer, (typeof(SliceColumnLoader)));
OptionBuilder.Config(EvdeFen.Sql.DbOptions.ConnectionProperties, new string[] {
	"XPath=other:path"});
// Names come from several groups (REST, XML, JSON, CSV, OAuth, file, HTTP, utility), and each maps
// to exactly one type. The TESTCONNECTION key maps to TestConnectionOperation2.
OperationTypes.Add("MELMETRO.RESTADOOPS.TESTCONNECTION", typeof(TestConnectionOperation2));
OperationTypes.Add("MELMETRO.RESTADOOPS.DISCONNECT", typeof(DisconnectOperation));
OperationTypes.Add("MELMETRO.RESTADOOPS.SYSTABLES", typeof(SysTablesOperation));
OperationTypes.Add("MELMETRO.RESTADOOPS.SYSTABLECOLUMNS", typeof(SysTableColumnsOperation));
OperationTypes.Add("MELMETRO.RESTADOOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
OperationTypes.Add("MELMETRO.RESTADOOPS.GET", typeof(GetOperation));
OperationTypes.Add("MELMETRO.XMLPROVIDEROPS.GET", typeof(XmlSelectOperation));
OperationTypes.Add("MELMETRO.JSONPROVIDEROPS.GET", typeof(JsonGetOperation));
OperationTypes.Add("MELMETRO.CSVV3OPS.CSVCLOUDREAD", typeof(TextQueryOperation));
OperationTypes.Add("MELMETRO.OAUTHOPS.GETACCESSTOKEN", typeof(GetAccessTokenOp));
OperationTypes.Add("MELMETRO.OAUTHOPS.GETUSERAUTHORIZATIONURL", typeof(GetAuthUrlOp));
OperationTypes.Add("MELMETRO.FILEOPS.DELETE", typeof(FileDeleteOp));
OperationTypes.Add("MELMETRO.FILEOPS.READ", typeof(FileReadOp));
OperationTypes.Add("MELMETRO.FILEOPS.WRITE", typeof(FileWriteOp));
OperationTypes.Add("MELMETRO.HTTPOPS.GET", typeof(HttpGetOp));
OperationTypes.Add("MELMETRO.HTTPOPS.POST", typeof(HttpPostOp));
OperationTypes.Add("MELMETRO.HTTPOPS.UPLOAD", typeof(HttpUploadOp));
OperationTypes.Add("MELMETRO.UTILADOOPS.PUSHPAGETOKEN", typeof(PushPageTokenOperation));
OperationTypes.Add("MELMETRO.UTILADOOPS.SLEEP", typeof(SleepOperation));
OperationTypes.Add("MELMETRO.UTILADOOPS.CLOUDOAUTH", typeof(ConnectOperation));}
}
/// <summary>
/// Fills a request item's attributes from the current connection's properties before the item is
/// processed.
/// </summary>
internal class ConnectionAttributeMapper {
/// <summary>
/// Most blocks follow one rule: copy a connection property to the item only if the item's attribute
/// is empty and the property is not. For example, if an item already has pagesize 50 and the
/// connection has PageSize 100, the item keeps 50. The exceptions are uriseparator, which is always
/// set, and the two validated values, which can throw.
/// </summary>
public static void ApplyConnectionProperties(RSSBus.RSBContext context, RSSBus.RSBItem item) {
// The context object stored under "connection" must implement IDataConnection. Any other type
// makes this cast throw InvalidCastException.
EvdeFen.Sql.IDataConnection connection = ((EvdeFen.Sql.IDataConnection) (context.GetObject("connection")) );
// Runs before the copying below, so any attribute it sets counts as an item value and is not
// replaced afterwards.
TableLookup.ApplyDefaults(item, connection);
string dataModel;
string jsonFormat;
string resultCodePath;
string successCode;
string errorMessagePath;
bool m = StringUtil.IsEmpty(item.GetAttr("filelocation")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("Location"));
if(m) {
// Goes through object to cast to ConnectionInfo, so a connection that is not a ConnectionInfo
// throws InvalidCastException here.
item.SetAttr("filelocation", ((ConnectionInfo) (object) (connection) ).ResolveLocation());
}
m = StringUtil.IsEmpty(item.GetAttr("backwardscompatibilitymode")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("BackwardsCompatibilityMode"));
if(m) {
item.SetAttr("backwardscompatibilitymode", connection.GetConnectionProperty("BackwardsCompatibilityMode"));
}
// Always overwritten, even when the item already has a value. An empty URISeparator property gives
// ",".
item.SetAttr("uriseparator", StringUtil.DefaultIfEmpty(connection.GetConnectionProperty("URISeparator"), ","));
m = StringUtil.IsEmpty(item.GetAttr("uri")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("URI"));
if(m) {
item.SetAttr("uri", connection.GetConnectionProperty("URI"));
}
// Runs before the jsonpath fallback, so any xpath attribute on the item after this call can become
// the jsonpath.
PathResolver.ConfigureConnection(context, item, connection);
// Fallback order when jsonpath is empty: first the item's xpath, then the connection's JSONPath,
// then the connection's XPath. For example, with no item xpath, JSONPath empty and XPath "/rows",
// jsonpath becomes "/rows". If all three are empty, jsonpath stays empty.
m = StringUtil.IsEmpty(item.GetAttr("jsonpath"));
if(m) {
if(!StringUtil.IsEmpty(item.GetAttr("xpath"))) {
item.SetAttr("jsonpath", item.GetAttr("xpath"));
} else if(!StringUtil.IsEmpty(connection.GetConnectionProperty("JSONPath"))) {
item.SetAttr("jsonpath", connection.GetConnectionProperty("JSONPath"));
} else if(!StringUtil.IsEmpty(connection.GetConnectionProperty("XPath"))) {
item.SetAttr("jsonpath", connection.GetConnectionProperty("XPath"));
}
}
m = StringUtil.IsEmpty(item.GetAttr("flattenarrays")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("FlattenArrays"));
if(m) {
item.SetAttr("flattenarrays", connection.GetConnectionProperty("FlattenArrays"));
}
m = StringUtil.IsEmpty(item.GetAttr("flattenobjects")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("FlattenObjects"));
if(m) {
item.SetAttr("flattenobjects", connection.GetConnectionProperty("FlattenObjects"));
}
m = StringUtil.IsEmpty(item.GetAttr("qualifycolumns")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("QualifyColumns"));
if(m) {
item.SetAttr("qualifycolumns", connection.GetConnectionProperty("QualifyColumns"));
}
m = StringUtil.IsEmpty(item.GetAttr("dropprefixcount")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("DropPrefixCount"));
if(m) {
item.SetAttr("dropprefixcount", connection.GetConnectionProperty("DropPrefixCount"));
}
m = StringUtil.IsEmpty(item.GetAttr("datamodel")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("DataModel"));
if(m) {
// ToUpperInvariant() ignores the current culture, so "relational" becomes "RELATIONAL" under any
// culture and passes the check below.
dataModel = connection.GetConnectionProperty("DataModel").ToUpperInvariant();
// Only three upper-cased values are accepted. For example, "Document" becomes "DOCUMENT" and is
// stored, while "tree" throws with "Invalid DataModel Specified: TREE". The check runs only when
// the item has no datamodel of its own.
m = dataModel.Equals("DOCUMENT") || dataModel.Equals("FLATTENEDDOCUMENTS") || dataModel.Equals("RELATIONAL");
if(! (m)) {
throw new  RSSBus.RSBException("ProviderJSON","Invalid DataModel Specified: "+dataModel);
}
item.SetAttr("datamodel", dataModel);
}
m = StringUtil.IsEmpty(item.GetAttr("jsonformat")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("JSONFormat"));
if(m) {
// Upper-cased with the invariant culture in the same way as DataModel. "ldjson" becomes "LDJSON"
// and passes, and anything outside the three values throws before the item is changed.
jsonFormat = connection.GetConnectionProperty("JSONFormat").ToUpperInvariant();
m = jsonFormat.Equals("JSON") || jsonFormat.Equals("JSONROWS") || jsonFormat.Equals("LDJSON");
if(! (m)) {
throw new  RSSBus.RSBException("ProviderJSON","Invalid JSONFormat Specified: "+jsonFormat);
}
item.SetAttr("jsonformat", jsonFormat);
}
m = StringUtil.IsEmpty(item.GetAttr("rowscandepth")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("RowScanDepth"));
if(m) {
item.SetAttr("rowscandepth", connection.GetConnectionProperty("RowScanDepth"));
}
m = StringUtil.IsEmpty(item.GetAttr("pagesize")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("PageSize"));
if(m) {
item.SetAttr("pagesize", connection.GetConnectionProperty("PageSize"));
}
m = StringUtil.IsEmpty(item.GetAttr("metadatadiscoveryuri")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("MetadataDiscoveryURI"));
if(m) {
item.SetAttr("metadatadiscoveryuri", connection.GetConnectionProperty("MetadataDiscoveryURI"));
}
m = StringUtil.IsEmpty(item.GetAttr("tableidentificationoptions")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("TableIdentificationOptions"));
if(m) {
// ToUpper follows the current culture, unlike the ToUpperInvariant calls used for DataModel and
// JSONFormat above.
item.SetAttr("tableidentificationoptions", connection.GetConnectionProperty("TableIdentificationOptions").ToUpper());
}
m = StringUtil.IsEmpty(item.GetAttr("pushkeycolumn")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("PushKeyColumn"));
if(m) {
item.SetAttr("pushkeycolumn", connection.GetConnectionProperty("PushKeyColumn").ToUpper());
}
m = StringUtil.IsEmpty(item.GetAttr("keycolumnname")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("KeyColumnName"));
if(m) {
item.SetAttr("keycolumnname", connection.GetConnectionProperty("KeyColumnName"));
}
m = StringUtil.IsEmpty(item.GetAttr("columnprefixdelimiter")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("ColumnPrefixDelimiter"));
if(m) {
item.SetAttr("columnprefixdelimiter", connection.GetConnectionProperty("ColumnPrefixDelimiter"));
}
m = StringUtil.IsEmpty(item.GetAttr("prefixcolumns")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("PrefixColumns"));
if(m) {
item.SetAttr("prefixcolumns", connection.GetConnectionProperty("PrefixColumns").ToUpper());
}
m = StringUtil.IsEmpty(item.GetAttr("pathdelimiter")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("PathDelimiter"));
if(m) {
item.SetAttr("pathdelimiter", connection.GetConnectionProperty("PathDelimiter"));
}
m = StringUtil.IsEmpty(item.GetAttr("pushrepeatelementname")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("PushRepeatElementName"));
if(m) {
item.SetAttr("pushrepeatelementname", connection.GetConnectionProperty("PushRepeatElementName"));
}
// The item attribute and the connection property have different names here. The connection's
// TableName fills roottablename.
m = StringUtil.IsEmpty(item.GetAttr("roottablename")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("TableName"));
if(m) {
item.SetAttr("roottablename", connection.GetConnectionProperty("TableName"));
}
// This block and the similar ones after it look up connection properties by all-lowercase names.
m = StringUtil.IsEmpty(item.GetAttr("enablepaging")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("enablepaging"));
if(m) {
item.SetAttr("enablepaging", connection.GetConnectionProperty("enablepaging"));
}
m = StringUtil.IsEmpty(item.GetAttr("sorttablecolumns")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("sorttablecolumns"));
if(m) {
item.SetAttr("sorttablecolumns", connection.GetConnectionProperty("sorttablecolumns"));
}
m = StringUtil.IsEmpty(item.GetAttr("sorttablecolumnsordinal")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("sorttablecolumnsordinal"));
if(m) {
item.SetAttr("sorttablecolumnsordinal", connection.GetConnectionProperty("sorttablecolumnsordinal"));
}
m = StringUtil.IsEmpty(item.GetAttr("includeresourcecolumns")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("includeresourcecolumns"));
if(m) {
item.SetAttr("includeresourcecolumns", connection.GetConnectionProperty("includeresourcecolumns"));
}
m = StringUtil.IsEmpty(item.GetAttr("encodepostdata")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("encodepostdata"));
if(m) {
item.SetAttr("encodepostdata", connection.GetConnectionProperty("encodepostdata"));
}
m = StringUtil.IsEmpty(item.GetAttr("generateschemaoptions")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("generateschemaoptions"));
if(m) {
item.SetAttr("generateschemaoptions", connection.GetConnectionProperty("generateschemaoptions"));
}
m = StringUtil.IsEmpty(item.GetAttr("typedetectionscheme")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("typedetectionscheme"));
if(m) {
item.SetAttr("typedetectionscheme", connection.GetConnectionProperty("typedetectionscheme"));
}
m = StringUtil.IsEmpty(item.GetAttr("flattenrowlimit")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("flattenrowlimit"));
if(m) {
item.SetAttr("flattenrowlimit", connection.GetConnectionProperty("flattenrowlimit"));
}
m = StringUtil.IsEmpty(item.GetAttr("pushrowsfornullrepeat")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("pushrowsfornullrepeat"));
if(m) {
item.SetAttr("pushrowsfornullrepeat", connection.GetConnectionProperty("pushrowsfornullrepeat"));
}
// Read once into a local, so the same value goes into both resultcodexpath and errorcodepath.
resultCodePath = connection.GetConnectionProperty("resultcodexpath");
m = StringUtil.IsEmpty(item.GetAttr("resultcodexpath")) && !StringUtil.IsEmpty(resultCodePath);
if(m) {
item.SetAttr("resultcodexpath", resultCodePath);
// Also added to errorcodepath through AppendAttr, but only when the item had no resultcodexpath.
// An item that already has one leaves errorcodepath unchanged.
item.AppendAttr("errorcodepath", resultCodePath);
}
successCode = connection.GetConnectionProperty("resultsuccesscode");
m = StringUtil.IsEmpty(item.GetAttr("resultsuccesscode")) && !StringUtil.IsEmpty(successCode);
if(m) {
item.SetAttr("resultsuccesscode", successCode);
// Like the result code path, the success code is also added to successcodepath, and only when
// resultsuccesscode was empty on the item.
item.AppendAttr("successcodepath", successCode);
}
errorMessagePath = connection.GetConnectionProperty("errormsgxpath");
m = StringUtil.IsEmpty(item.GetAttr("errormsgxpath")) && !StringUtil.IsEmpty(errorMessagePath);
if(m) {
item.SetAttr("errormsgxpath", errorMessagePath);
// Also added to errormessagepath, under the same empty-item condition.
item.AppendAttr("errormessagepath", errorMessagePath);
}
// Accept and AcceptContentType are copied as-is, with no case change or validation.
m = StringUtil.IsEmpty(item.GetAttr("accept")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("Accept"));
if(m) {
item.SetAttr("accept", connection.GetConnectionProperty("Accept"));
}
m = StringUtil.IsEmpty(item.GetAttr("acceptcontenttype")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("AcceptContentType"));
if(m) {
item.SetAttr("acceptcontenttype", connection.GetConnectionProperty("AcceptContentType"));
}
m = StringUtil.IsEmpty(item.GetAttr("ignorecontenttype")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("ignorecontenttype"));
if(m) {
item.SetAttr("ignorecontenttype", connection.GetConnectionProperty("IgnoreContentType"));
}
// This is the last property copied, and like the others it leaves an existing item value
// unchanged.
m = StringUtil.IsEmpty(item.GetAttr("followredirects")) && !StringUtil.IsEmpty(connection.GetConnectionProperty("FollowRedirects"));
if(m) {
item.SetAttr("followredirects", connection.GetConnectionProperty("FollowRedirects"));
}}
}
}
