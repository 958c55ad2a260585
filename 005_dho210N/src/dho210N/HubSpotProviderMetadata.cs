/*
 * Builds the table list for the HubSpot v3 provider and handles its select, update,
 * connection-test and file-upload calls. The list handler starts from a fixed map of standard CRM
 * objects in p(). It can add custom object schemas fetched from the crm-object-schemas endpoint,
 * whose items arrive one by one in fv, and link their associations. It then pushes one metadata
 * row per table and per association table. LtE carries one table's names, type id and related
 * object types; the select handler spaces paged requests about a second apart, the update handler
 * sends single or batch writes, and LwF posts a hand-built multipart body to the file upload
 * endpoint.
 */
using System;
using System.Linq;
using EvdeFen.Sql;


namespace dho210N{
internal class HubSpotV3ListTablesHandler : HubSpotCallHandler, IO, Om {
private string schemaName;
private string catalogName;
private bool useDisplayNames;
private bool useSimpleNames;
/// <summary>
/// Keyed by map key for standard tables and by fullyQualifiedName for custom ones; those keys equal
/// each table's L, which is why object types held in W can be looked up here.
/// </summary>
private KeyValueTable tables;
private bool expandAssociations;
/// <summary>
/// Seeded in p() from HubSpotV3Urls.cov and passed to every LtE.J call.
/// </summary>
private JavaStyleList<string> usedTableNames = new JavaStyleList<string>();
/// <summary>
/// Holds only the first-direction name of each emitted pair, so when b_to_a comes up after a_to_b,
/// the check in AddTables skips it.
/// </summary>
private JavaStyleList<string> addedAssociations = new JavaStyleList<string>();
/// <summary>
/// Association name to {fromobjecttypeid, toobjecttypeid}, filled by CollectAssociations while
/// schema items arrive.
/// </summary>
private KeyValueTable customAssociations=new KeyValueTable();
/// <summary>
/// Lower-cased singular pairs such as x_to_y mapped to a custom association's name; AddTables uses
/// it as the internal name of expanded association tables, and SetAssociationInfo sends it out.
/// </summary>
private KeyValueTable associationNameMap=new KeyValueTable();
/// <summary>
/// Pairs of {object type, singular name}; line_items is stored as "line items".
/// </summary>
private JavaStyleList<string[]> objectTypeSingulars=new JavaStyleList<string[]>();
/// <summary>
/// Standard objects with their type ids and default related types; the engagement tables also get
/// an internal name as a seventh argument. The first constructor argument is the table name before
/// normalization, so it can differ from the key, as lineitems does for line_items.
/// </summary>
public KeyValueTable p(){KeyValueTable tableMap=new KeyValueTable();
tableMap.E("contacts",new LtE("contacts","contacts","Contact","0-1",new string[]{"companies","tickets","deals","quotes","tasks","notes","meetings","emails","calls"},"static"));
tableMap.E("companies",new LtE("companies","companies","Company","0-2",new string[]{"contacts","tickets","deals","quotes","tasks","notes","meetings","emails","calls"},"static"));
tableMap.E("tickets",new LtE("tickets","tickets","Ticket","0-5",new string[]{"contacts","companies","deals"},"static"));
tableMap.E("deals",new LtE("deals","deals","Deal","0-3",new string[]{"contacts","companies","tickets","quotes","line_items","tasks","notes","meetings","emails","calls"},"static"));
tableMap.E("quotes",new LtE("quotes","quotes","Quote","0-14",new string[]{"contacts","companies","deals","line_items"},"static"));
// Products pass null associations, so W stays empty and AddTables emits no association table for
// them.
tableMap.E("products",new LtE("products","products","Product","0-7",null,"static"));
tableMap.E("line_items",new LtE("lineitems","line_items","Line_item","0-8",new string[]{"deals","quotes"},"static"));
tableMap.E("feedback_submissions",new LtE("feedbacksubmissions","feedback_submissions","FeedbackSubmission","0-19",new string[]{"contacts","tickets"},"static"));
tableMap.E("tasks",new LtE("tasks","tasks","Tasks","0-27",null,"static","EngagementsTasks"));
tableMap.E("emails",new LtE("emails","emails","Email","0-49",null,"static","EngagementsEmails"));
tableMap.E("meetings",new LtE("meetings","meetings","Meeting","0-47",null,"static","EngagementsMeetings"));
tableMap.E("calls",new LtE("calls","calls","Call","0-48",null,"static","EngagementsCalls"));
tableMap.E("notes",new LtE("notes","notes","Note","0-46",null,"static","EngagementsNotes"));
usedTableNames.AddAll(ax.kh(HubSpotV3Urls.cov));
return tableMap;}
/// <summary>
/// Returns with no output when gg.Xv(dB) is false. Options are read before p() runs.
/// LinkCustomAssociations reads what fv and CollectAssociations stored from the schema response, so
/// it must follow RequestCustomSchemas. BuildSingularMap comes after both so custom tables reach
/// the singular map.
/// </summary>
public void ez(HubSpotOperationContext dB){if(!gg.Xv(dB))return;
TakeCall(dB);
schemaName=B.GetSchemaName();
catalogName=B.GetCatalogName();
useDisplayNames=B.xR("UseDisplayNames",false);
useSimpleNames=B.xR("UseSimpleNames",false);
bool includeCustomTables=B.xR("IncludeCustomTables",true);
expandAssociations=B.xR("ExpandAssociations",false);
tables=p();
if(includeCustomTables){RequestCustomSchemas(dB);LinkCustomAssociations();}
BuildSingularMap();
AddTables(tables,dB);}
/// <summary>
/// Runs over the final table map, custom tables included.
/// </summary>
private void BuildSingularMap(){foreach(string key in ax.k(tables,true)){LtE table=(LtE)tables.C(key);
objectTypeSingulars.Add(new string[]{ax.fc("line_items",table.L)?"line items":table.L,table.d});}}
/// <summary>
/// Emits each object table, then its association rows. In expanded mode there is one table per
/// unordered pair of related objects; otherwise there is one table per source object that covers
/// all its related types.
/// </summary>
private void AddTables(KeyValueTable tableMap,HubSpotOperationContext dB){foreach(string key in ax.k(tableMap,true)){LtE table=(LtE)tableMap.C(key);table.J(usedTableNames,useSimpleNames);
// Object tables get list, search, {Id} and batch endpoints, filter and sort support with the
// operator list, and projection; their name comes from ax.fJ over i and Q.
AddTable(dB,ax.fJ(table.i,table.Q),schemaName,catalogName,"/objects/"+table.L,"/objects/"+table.L+"/search","/objects/"+table.L,"/json/properties/","/objects/"+table.L+"/{Id}","/objects/"+table.L+"/{Id}","/objects/"+table.L+"/batch/","/json/results, /json/results/properties",true,true,"=, !=, >, <, >=, <=","Retrieve the available "+table.Q+" in HubSpot.",true,table.k,"",table.d,table.L,"",true);
if(table.W.Size()>0){if(expandAssociations){TypedItemEnumeration<string> related=table.W.Elements();
try{while(related.MoveNext()){string relatedType=related.Current;
// J runs only once per instance, so normalizing the related table here and again in its own pass
// keeps one result.
LtE other=(LtE)tables.C(relatedType);other.J(usedTableNames,useSimpleNames);
// For deals related to contacts this gives deal_to_contact and contact_to_deal.
string[] names=new string[2]{table.d.ToLower()+"_to_"+other.d.ToLower(), other.d.ToLower()+"_to_"+table.d.ToLower()};
if(addedAssociations.Contains(names[0])||addedAssociations.Contains(names[1]))continue;
addedAssociations.Add(names[0]);
// Both names pass through ax.Ux with "__c" before being joined as <table>To<other>Associations.
string tableName=ax.Ux(table.Q,"__c","")+"To"+ax.Ux(other.Q,"__c","")+"Associations";
// Custom associations use the name stored by LinkCustomAssociations; standard pairs keep the
// x_to_y form.
string internalName=associationNameMap.ContainsKey(names[0])?(string)associationNameMap.C(names[0]):names[0];
// Called before every association row, so the current maps are set on that row before AddTable
// pushes it.
this.SetAssociationInfo(dB);
// Read through ?associations=<type> on the source object and written through batch create and
// archive for this pair; no filters, sorting or projection, and associatedTable is
// "<table>|<other>".
AddTable(dB,tableName,schemaName,catalogName,"/objects/"+table.L+"?associations="+relatedType,"","/associations/"+table.L+"/"+other.L+"/batch/create","/json/","","/associations/"+table.L+"/"+other.L+"/batch/archive","","/json, /json/results, /json/results/associations",false,false,"","Retrieve the IDs of all the "+other.Q+" objects associated to specific "+table.Q+" objects in HubSpot.",false,"associations",table.L,table.d,internalName,table.Q+"|"+other.Q,false);}}
finally{if(related!=null)((IDisposable)related).Dispose();}}
else{string relatedTypes=table.b();
// Custom tables build the name from Q, standard ones from the singular name d.
string tableName=(table.g?ax.Ux(table.Q,"__c",""):ax.Ux(table.d, "_", "")) + "Associations";
this.SetAssociationInfo(dB);
AddTable(dB,tableName,schemaName,catalogName,"/objects/"+table.L+"?associations="+relatedTypes,"","/associations/{fromObjectType}/{toObjectType}/batch/create","/json/","","/associations/{fromObjectType}/{toObjectType}/batch/archive","","/json, /json/results, /json/results/associations",false,false,"","Retrieve the IDs of all the objects associated to specific "+table.Q+" objects in HubSpot.",false,"associations",table.L,table.d,tableName,table.Q,false);}}}}
private void SetAssociationInfo(HubSpotOperationContext dB){dB.SetOutput("other:customAssociationNameMaps",HubSpotCallHandler.V(associationNameMap));
dB.SetOutput("other:objectTypeSingularMap",HubSpotCallHandler.p(objectTypeSingulars));}
/// <summary>
/// Writes one metadata row. Booleans become strings by concatenation ("True"/"False"), TableType is
/// fixed to TABLE, and PushItem closes the row, so any SetOutput made before it, including
/// SetAssociationInfo's, lands in this row.
/// </summary>
private void AddTable(HubSpotOperationContext dB,string tableName,string baseSchemaName,string baseCatalogName,string selectEndpointGet,string selectEndpointPost,string insertEndpoint,string insertXPath,string updateEndpoint,string deleteEndpoint,string commonBatchEndpoint,string selectXPaths,bool supportsFilters,bool supportsSorting,string supportedOperators,string description,bool isObjectsApiTable,string tableType,string objectType,string objectTypeSingular,string internalTableName,string associatedTable,bool supportsProjection){dB.SetOutput("TableName",tableName);
dB.SetOutput("BaseSchemaName",baseSchemaName);
dB.SetOutput("BaseCatalogName",baseCatalogName);
dB.SetOutput("other:selectEndpointGet",selectEndpointGet);
dB.SetOutput("other:selectEndpointPost",selectEndpointPost);
dB.SetOutput("other:insertEndpoint",insertEndpoint);
dB.SetOutput("other:insertXPath",insertXPath);
dB.SetOutput("other:updateEndpoint",updateEndpoint);
dB.SetOutput("other:deleteEndpoint",deleteEndpoint);
dB.SetOutput("other:commonBatchEndpoint",commonBatchEndpoint);
dB.SetOutput("other:selectXPaths",selectXPaths);
dB.SetOutput("other:supportsFilters",""+ supportsFilters);
dB.SetOutput("other:supportsSorting",""+ supportsSorting);
dB.SetOutput("other:isObjectsApiTable",""+ isObjectsApiTable);
dB.SetOutput("Description",description);
dB.SetOutput("other:objectTypeSingular",objectTypeSingular);
dB.SetOutput("other:objectType",objectType);
dB.SetOutput("other:hubspottabletype",tableType);
dB.SetOutput("InternalTableName",internalTableName);
dB.SetOutput("TableType","TABLE");
dB.SetOutput("other:associatedTable",associatedTable);
dB.SetOutput("other:supportedoperators",supportedOperators);
dB.SetOutput("other:supportsProjection",""+ supportsProjection);
dB.PushItem();}
/// <summary>
/// Each element under /json/results is a repeating item; this handler is passed as the receiver,
/// and fv consumes the schema items.
/// </summary>
private void RequestCustomSchemas(HubSpotOperationContext dB){string apikey=B.GetConnectionProperty("apikey");
O.SetValue("repeatElementXpath","/json/results");
// Appends ?hapikey=<key> unless ax.LZ(apikey) holds.
O.SetValue("url","https://api.hubapi.com/crm-object-schemas/v3/schemas"+(ax.LZ(apikey)?"":"?hapikey="+apikey));
O.SetValue("requesttype","GET");
dB.SendRequest(new HandlerHttpClient(),O,this);}
/// <summary>
/// Adds one custom table per schema item, named from labels.plural or name in lower case.
/// fullyQualifiedName serves as key, object type and singular name.
/// </summary>
public void fv(HubSpotScriptItem stS){string displayName=(useDisplayNames?stS.GetValue("labels.plural"):stS.GetValue("name")).ToLower();
string qualifiedName=stS.GetValue("fullyQualifiedName");
tables.E(qualifiedName,new LtE(displayName, qualifiedName, qualifiedName, stS.GetValue("objectTypeId"), null, "custom"));
CollectAssociations(stS);}
/// <summary>
/// Reads associations.0, associations.1 and so on, stopping at the first index whose name fails the
/// ax.LZ check; a name already collected keeps its first from/to ids.
/// </summary>
private void CollectAssociations(HubSpotScriptItem stS){for(int index=0;!ax.LZ(stS.GetValue("associations."+index+".name"));index++){string associationName = stS.GetValue("associations."+index+".name");
if(!customAssociations.ContainsKey(associationName))customAssociations.E(associationName,new string[]{stS.GetValue("associations."+index+".fromobjecttypeid"),stS.GetValue("associations."+index+".toobjecttypeid")});}}
/// <summary>
/// Associations with an id missing from tables are skipped. In the first branch only from.L is
/// added, to from, under the key x_to_x. Otherwise each side gets the other's object type, and both
/// directions map to the association name.
/// </summary>
private void LinkCustomAssociations(){foreach(string associationName in ax.k(customAssociations,true)){string[] typeIds=(string[])customAssociations.C(associationName);LtE[] pair=this.FindTables(typeIds[0],typeIds[1]);if(pair==null)continue;LtE from=pair[0],to=pair[1];if(ax.fc(from.Q,to.Q)){from.w(from.L);associationNameMap.E(from.d.ToLower()+"_to_"+from.d.ToLower(),associationName);}else{to.w(from.L);from.w(to.L);associationNameMap.E(from.d.ToLower()+"_to_"+to.d.ToLower(),associationName);associationNameMap.E(to.d.ToLower()+"_to_"+from.d.ToLower(),associationName);}}}
/// <summary>
/// Returns as soon as both ids are matched against h, or null if either never matches; one table
/// can fill both slots when the two ids are equal.
/// </summary>
private LtE[] FindTables(string fromTypeId,string toTypeId){ItemEnumeration list=tables.q();LtE from=null,to=null;while(list.vy()){
LtE table=(LtE)tables.C((string)list.vx());
if(ax.fc(table.h,fromTypeId))from=table;
if(ax.fc(table.h,toTypeId))to=table;
if(from!=null&&to!=null)return new LtE[]{from,to};}
return null;}
public string fl(){string e = null;
return e;}
}
/// <summary>
/// One table: Q table name, L object type used in URLs, d singular name, h type id, k table type, i
/// optional internal name, W related object types.
/// </summary>
internal sealed class LtE{
public string Q,L,d,k,h,i;
public bool g;
/// <summary>
/// Makes J idempotent, so the flags of the first call decide the final name.
/// </summary>
private bool normalized = false;
public JavaStyleList<string> W = new JavaStyleList<string>();
internal LtE(string name,string objectType,string singularName,string objectTypeId,string[] associations,string tableType,string internalName):this(name,objectType,singularName,objectTypeId,associations,tableType){i = internalName;
}
/// <summary>
/// g comes from comparing k with "custom" and selects the custom-table path in J and in AddTables.
/// </summary>
internal LtE(string name, string objectType, string singularName, string objectTypeId, string[] associations, string tableType){Q=name;L=objectType;d=singularName;h=objectTypeId;k=tableType;this.g=ax.fc(k,"custom");
// Without associations, W stays the empty list from its initializer; w can still append to it
// later.
if(associations!=null)W=ax.kh(associations);}
public void w(string objectType){W.Add(objectType);}
public string b(){
string joined=ax.VI(",", ax.kS(W));return joined;}
/// <summary>
/// Tables with g set first pass Q, through ax.dh when useSimpleNames is set, with usedNames to
/// ax.D; every Q then goes through HubSpotCallHandler.g.
/// </summary>
public void J(JavaStyleList<string> usedNames,bool useSimpleNames){if(!normalized){if(this.g)Q=ax.D(usedNames,useSimpleNames?ax.dh(Q):Q,true);
Q=HubSpotCallHandler.g(Q,true,this.g);
normalized=true;}}
}
internal class HubSpotV3SelectHandler : V3SelectHandlerBase {
/// <summary>
/// Time of the last paged request; hK compares against it to keep search requests at least 1000 ms
/// apart.
/// </summary>
private long lastRequestTime=0;
private bool usesSearch,isAssociationsTable;
protected internal override void vW(){
// Caps the page size: an f above 100 resets both f and base.V to 100.
if(f>100)f=base.V=100;
// The search flag is set only for objects-API tables that are not archived and whose statement has
// criteria.
if(ciz!=null){
bool archived=B.xR("Archived",false);
bool isObjectsApiTable=ax.fM(ciy.GetExtraInfo("other:isObjectsApiTable"),false);
isAssociationsTable=ax.fc(ciy.GetExtraInfo("other:hubspottabletype"),"associations");
((HubSpotObjectsRequestBuilder)(object)ciz).g(archived);
((HubSpotObjectsRequestBuilder)(object)ciz).w(isObjectsApiTable&&!archived&&((CallHandlerBase)this).V.GetStatement().GetCriteria()!=null);}
base.vW();}
/// <summary>
/// The request URL comes from the builder. Then either a POST search body, URL parameters or a
/// plain GET is used; NextOffset maps to the paging cursor.
/// </summary>
public override void va(){
((CallHandlerBase)this).r=ciz.p();
((CallHandlerBase)this).c=null;
string[] xpaths=((HubSpotObjectsRequestBuilder)(object)ciz).L();
foreach(string xpath in xpaths)W.Y(xpath);
if(((HubSpotObjectsRequestBuilder)(object)ciz).E()){
W.Y("/json");
W.Y("/json/properties");}
usesSearch=((HubSpotObjectsRequestBuilder)(object)ciz).D();
if(usesSearch){
Q="post";
string body=((HubSpotObjectsRequestBuilder)(object)ciz).V(((CallHandlerBase)this).V,false);
W.C(body);}
else if(ax.fM(ciy.GetExtraInfo("other:supportsUrlParameters"),false))AppendUrlParameters();
else Q="get";
W.X("NextOffset","/json/paging/next/after");
// The wait comes before lastRequestTime is stamped, so the stamp records the delayed send.
WaitForRateLimit();
lastRequestTime = Fdw.L();}
/// <summary>
/// Values of data type 6 are passed through ParsedDateTime before going into the URL; other types
/// are unchanged.
/// </summary>
public static string V(string value,int dataType){
return dataType==6?ParsedDateTime.H(value).b("",true):value;}
/// <summary>
/// Each parameter uses "?" when r has none yet and "&amp;" after that. ObjectProperty values must
/// split into exactly two parts on "=", else a 500 error is thrown; "email=x" becomes key
/// ObjectProperty.email with value x. Other columns go in as internalname=value.
/// </summary>
private void AppendUrlParameters(){
wQJ<string, RequestValue> parameters=ciz.X();
ItemEnumeration list=parameters.b();
while(list.vy()){
RequestValue parameter=parameters.V((string)list.vx());
string internalName=parameter.M().GetExtraInfo("other:internalname"),val=V(parameter.b(), v.I(parameter.L()).GetDataType());
if(ax.fc(internalName,"ObjectProperty")){
string[] parts=ax.Vf(val,"=");
if(parts.Length!=2)throw ErrorFactory.jn("500","Please specify the value of ObjectProperty column in the correct format : 'propertyName=propertyValue'");
((CallHandlerBase)this).r+=(((CallHandlerBase)this).r.Contains("?")?"&":"?")+ax.dd(internalName+"."+parts[0])+"="
+ax.dd(parts[1]);}
else ((CallHandlerBase)this).r+=(((CallHandlerBase)this).r.Contains("?")?"&":"?")+ax.dd(internalName)
+"="+ax.dd(val);
}}
/// <summary>
/// Paging stops when t differs from f or for association tables. Without search, the response's
/// NextOffset is handed on. With search, the next offset is M plus base.V, sent only once more than
/// 1000 ms have passed; otherwise it sleeps the rest plus 50 ms and retries. For example, at 400 ms
/// it sleeps 650 ms.
/// </summary>
public override void hK(HubSpotScriptItem stS){if(t!=f||isAssociationsTable)return;
if(!usesSearch){M=stS.GetValue("NextOffset");
this.g.xd(M);}
else {
long now=Fdw.L();
if(now-lastRequestTime>1000){this.g.xd(""+(int.Parse(M)+base.V));
lastRequestTime=Fdw.L();}
else {try{
System.Threading.Thread.Sleep((int)((1000-(now-lastRequestTime))+50));
hK(stS);}
catch(Exception){}}}}
/// <summary>
/// Does nothing when _timeSentLastRequest is unset. Otherwise, within 1000 ms of the last send it
/// sleeps the remainder plus 50 ms; a send 300 ms ago gives a 750 ms sleep.
/// </summary>
private void WaitForRateLimit(){
string lastSent=B.GetConnectionProperty("_timeSentLastRequest");
if(ax.LZ(lastSent))return;
long now=Fdw.L(),lastSentTime=ax.fV(lastSent,now-1000);
if((now-lastSentTime)<=1000){
try{
System.Threading.Thread.Sleep((int)((1000-(now-lastSentTime))+50));}
catch(Exception){}}}
/// <summary>
/// Maps each column to its internalname path in the response, or "" via ax.fJ.
/// </summary>
public override void hj(EvdeFen.Sql.ColumnInfo stV){W.X(stV.GetColumnName(),ax.fJ(stV.GetExtraInfo("other:internalname"),""));}
}
internal class HubSpotV3TestConnectionHandler : V3TestConnectionHandlerBase {
/// <summary>
/// Requests one contact's id as the cheapest check of credentials; hapikey is added only when the
/// apikey property is set.
/// </summary>
public override void vl(){Q="GET";
((CallHandlerBase)this).r="https://api.hubapi.com/crm/v3/objects/contacts?limit=1&properties=id";
string apikey=B.GetConnectionProperty("apikey");
if(!ax.LZ(apikey))((CallHandlerBase)this).r+="&hapikey="+apikey;}
}
internal class HubSpotV3UpdateHandler : V3UpdateHandlerBase {
/// <summary>
/// Single-row update: URL and JSON body both come from the builder after ciz.w().
/// </summary>
public override void vT(){vQ();
ciz.w();
((CallHandlerBase)this).r=ciz.p();
W.C(((HubSpotObjectsRequestBuilder)(object)ciz).V());}
/// <summary>
/// Batch mode: t(true) is set on the builder before the URL is built, the call is a POST, and
/// per-row results are read from /json/results; D is cleared afterward.
/// </summary>
public override void vR(gz batch){JsonBodyBuilder handler=new JsonBodyBuilder();
((HubSpotObjectsRequestBuilder)(object)ciz).t(true);
ciz.w();
((CallHandlerBase)this).r=ciz.p();
Q="POST";
c="/json/results";
W.Yj(((CallHandlerBase)this).r);
W.q(Q);
W.Y("/json");
W.Y(c);
gE batchRequest=new gE(batch,((CallHandlerBase)this).V,B);
F(batch,batchRequest,handler,this);
D=null;}
public override void vz(HubSpotScriptItem stS){stS.SetValue("Success","true");
((CallHandlerBase)this).F.Add(stS);}
/// <summary>
/// One row per batch result: Success is true only when status is "complete", message is copied to
/// ErrorMessage, and AffectedRows is 1 for each row.
/// </summary>
public override void vG(HubSpotScriptItem stS){stS.SetValue("ErrorMessage",stS.GetValue("message"));
stS.SetValue("Success",ax.fc(stS.GetValue("status"),"complete")?"true":"false");
stS.SetValue("AffectedRows","1");
j.Add(stS);}
}
internal class LwF : HubSpotCallHandler, IO, ReplyListener, FP {
/// <summary>
/// access is required, plus fileLocation or encodedFileData. Encoded data also needs fileName; with
/// a file location, a missing name is taken from the path.
/// </summary>
public void ez(HubSpotOperationContext dB){TakeCall(dB);
string apiKey=dB.GetInput("APIKey");
string fileLocation=dB.GetInput("fileLocation");
string encodedFileData=dB.GetInput("encodedFileData");
string fileName=dB.GetInput("fileName");
byte[] content;
if(ax.LZ(dB.GetInput("access"))||(ax.LZ(fileLocation)&&ax.LZ(encodedFileData)))throw new VC("500","At least FileLocation or EncodedFileData and FileName, along with the Access level attribute are required when uploading a file.");
if(ax.LZ(fileLocation)){
if(ax.LZ(fileName))throw new VC("500","The FileName attribute is required when setting the EncodedFileData.");
content=ax.dg(encodedFileData);}
else{
if(ax.LZ(fileName))fileName=new LocalFilePath(fileLocation).V();
content=LocalFiles.J(dB,fileLocation,2);}
((CallHandlerBase)this).r="https://api.hubapi.com/filemanager/api/v3/files/upload"+(ax.LZ(apiKey)?"":"?hapikey="+apiKey);
W.Y("/json/objects");
// Stores the settings holding /json/objects so the response is read from there.
dB.SetObject("opsettings",W);
D=new HandlerHttpClient(dB);
D.p((string)null,((CallHandlerBase)this).r);
D.hv(BuildMultipartBody(content,fileName,dB));
// This boundary must match the delimiter literals in BuildMultipartBody and AppendFormField;
// changing one means changing all three.
D.ckd.bY("multipart/form-data; boundary=----WebKitFormBoundaryrMEjIeGw54BEZCXncec1644ffcdf47ffbb51a537926680ea");
((HttpRequestPart)(object)D.ckd).w(D.f.V());
// Registers this handler so R receives the upload response.
D.f.ho(this);
// A VC thrown by the send becomes a Success=False row with its reason instead of propagating.
try{D.hB("post");}
catch(VC ex){dB.SetOutput("Success","False");
dB.SetOutput("Reason",ex.O());
dB.PushItem();}}
public string fl(){string e = null;
return e;}
/// <summary>
/// The file part is written first, then the form fields that were collected in sb, then the closing
/// delimiter ending in "--". Each field starts with CRLF, so it cleanly follows the raw file bytes.
/// </summary>
private byte[] BuildMultipartBody(byte[] content,string fileName,HubSpotOperationContext dB){
TextBuilder sb=new TextBuilder();
AppendFormField(sb,"folderPath",dB.GetInput("uploadfolderpath"));
AppendFormField(sb,"folderId",dB.GetInput("uploadfolderid"));
AppendFormField(sb,"charsetHunch",dB.GetInput("charsethunch"));
AppendFormField(sb,"options",BuildOptions(dB));
ByteCollector stream=new ByteCollector();
try{stream.Write(ax.kY("------WebKitFormBoundaryrMEjIeGw54BEZCXncec1644ffcdf47ffbb51a537926680ea\r\n"+"Content-Disposition: form-data; name=\"file\"; filename=\""+fileName+"\"\r\n"+"Content-Type: application/octet-stream\r\n\r\n"));
stream.Write(content);
stream.Write(ax.kY(sb.ToString()));
stream.Write(ax.kY("\r\n------WebKitFormBoundaryrMEjIeGw54BEZCXncec1644ffcdf47ffbb51a537926680ea--\r\n"));}
catch(System.IO.IOException ex){throw new VC("500",ax.kc(ex));}
return stream.ToArray();}
/// <summary>
/// Empty values are skipped, so folderPath, folderId, charsetHunch and options appear only when
/// given.
/// </summary>
private void AppendFormField(TextBuilder sb,string key,string value){if(ax.LZ(value))return;
sb.va("\r\n------WebKitFormBoundaryrMEjIeGw54BEZCXncec1644ffcdf47ffbb51a537926680ea\r\n"+"Content-Disposition: form-data; name=\""+key+"\"\r\n"+"Content-Type: text/strings\r\n\r\n");
sb.va(value);}
/// <summary>
/// access and overwrite are always written; ttl and the duplicate-validation settings are added
/// only when provided.
/// </summary>
private string BuildOptions(HubSpotOperationContext dB){Lt options=new Lt();options.g(true);
options.L("/json/access",dB.GetInput("access"));
options.L("/json/overwrite",dB.GetInput("overwrite").Le());
if(!ax.LZ(dB.GetInput("timetolive")))options.L("/json/ttl",dB.GetInput("timetolive"));
if(!ax.LZ(dB.GetInput("duplicatevalidationstrategy")))options.L("/json/duplicateValidationStrategy",dB.GetInput("duplicatevalidationstrategy"));
if(!ax.LZ(dB.GetInput("duplicatevalidationscope")))options.L("/json/duplicateValidationScope",dB.GetInput("duplicatevalidationscope"));
return options.ToString();}
/// <summary>
/// FileId comes from the response id, and Success is based on that id. The response row's columns
/// and values are then replaced by the input row's before pushing, so the output has the input
/// row's shape.
/// </summary>
public void R(HubSpotOperationContext dB){HubSpotScriptItem result=dB.GetInputItem();
result.vy(true);
HubSpotScriptItem last=dB.GetOutputItem();
result.SetValue("FileId",last.GetValue("id"));
result.SetValue("Success",""+!ax.LZ(last.GetValue("id")));
last.SetColumns(result.GetColumns());
last.SetRowValues(result.GetRowValues());
dB.PushItem();}
public void G(JavaStyleList<HubSpotScriptItem> rows){}
}
}
