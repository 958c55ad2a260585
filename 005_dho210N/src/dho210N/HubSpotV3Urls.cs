using System;
using EvdeFen.Sql;
using System.Data.Common;
namespace dho210N {
internal class HubSpotV3Urls {
public static string[] P = { "string", "number", "date", "enumeration", "datetime" };
public static string[] d = { "textarea", "text", "date", "file", "number", "select", "radio", "checkbox", "booleancheckbox" };
public static string[] cov = { "contacts", "companies", "tickets", "deals", "quotes", "products", "lineitems" };
public static string J(TableInfo table, wQJ<string,RequestValue> values, bool usePost, bool legacyApi, int pageSize, string after, bool archived, SqlStatement statement, TableColumns columns, string pathSuffix){
string baseUrl=N(legacyApi);
string endpoint;
string url;
// An after value matched against the v3 base is treated as a full next-page link, so it only gets
// limit and archived through w.
if(ax.US(after,N(false),true)){
url=w(after,pageSize,archived);
}else if(!(usePost)){
endpoint=table.GetExtraInfo("other:selectEndpointGet");
// A non-empty pathSuffix is appended after a "/".
if(!(ax.LZ(pathSuffix))){
endpoint=endpoint+"/"+pathSuffix;
}
url=baseUrl+BuildListUrl(endpoint,table,pageSize,after,archived,statement,columns);
}else{
endpoint=table.GetExtraInfo("other:selectEndpointPost");
url=baseUrl+RequestBuilderBase.b(values,new string[] { endpoint },true,false);
}
return url;
}
public static string t(TableInfo table, wQJ<string,RequestValue> values, bool legacyApi){
string endpoint=table.GetExtraInfo("other:updateEndpoint");
string url;
url=N(legacyApi)+RequestBuilderBase.r(values,new string[] { endpoint },true,false,false,true);
return url;
}
public static string E(TableInfo table, wQJ<string,RequestValue> values, string operation, bool legacyApi, bool keepObjectTypes){
// The endpoint key is built from the lowercased operation, so "Delete" reads other:deleteEndpoint.
string endpoint=table.GetExtraInfo("other:"+operation.ToLower()+"Endpoint");
string url;
if(ax.fc(table.GetExtraInfo("other:hubspottabletype"),"associations")){
// With keepObjectTypes set, the {fromObjectType} and {toObjectType} placeholders stay in the URL.
// Otherwise they are passed to ax.Ux with the table's objectType and the lowercased "type" value.
if(!(keepObjectTypes)){
endpoint=ax.Ux(endpoint,"{fromObjectType}",table.GetExtraInfo("other:objectType"));
endpoint=ax.Ux(endpoint,"{toObjectType}",values.V("type").b().ToLower());
}
url=N(legacyApi)+endpoint;
}else{
url=N(legacyApi)+RequestBuilderBase.b(values, new string[] { endpoint},true,false);
}
return url;
}
private static string BuildListUrl(string endpoint, TableInfo table, int pageSize, string after, bool archived, SqlStatement statement, TableColumns columns){
JavaStyleList<string> added=new JavaStyleList<string>();
TextBuilder builder=new TextBuilder(endpoint);
// The endpoint's own "?" decides whether the first parameter is joined with "&" or "?".
string separator=ax.US(endpoint,"?",false) ? "&" : "?";
builder.va(separator);
builder.va("limit=").va((object)pageSize);
// An after of "0" means the first page, so no after parameter is sent.
if(!ax.fc(after,"0")){
builder.va("&after=").va(after);
}
builder.va("&archived=").va(archived ? "true" : "false");
if(table!=null){
bool supportsProjection=ax.fM(table.GetExtraInfo("other:supportsProjection"),true);
// Properties are listed only with a statement, projection support (default true) and no "*". A
// column named twice in different case, such as Email and email, adds its internal name only once.
if((statement!=null)&&(supportsProjection)&&(!statement.GetColumnNames().Contains("*"))){
builder.va("&properties=");
foreach(string columnName in statement.GetColumnNames()){
if(!(added.Contains(columnName.ToLower()))){
ColumnInfo column=columns.I(columnName);
builder.va(column.GetExtraInfo("other:internalname")).va(",");
added.Add(columnName.ToLower());
}
}
// Drops the trailing comma of the properties list.
builder.t(builder.t()-1,builder.t());
}
}
endpoint=builder.ToString();
return endpoint;
}
/// <summary>
/// Adds limit and archived only when the URL does not already carry them, which keeps next-page
/// links from getting duplicate parameters.
/// </summary>
public static string w(string url, int pageSize, bool archived){
TextBuilder builder=new TextBuilder(url);
string separator=ax.US(url,"?",false) ? "&" : "?";
if(!(ax.US(url,"limit=",true))){
builder.va(separator).va("limit=").va((object)pageSize);
}
if(!(ax.US(url,"archived=",true))){
builder.va("&archived=").va(archived ? "true" : "false");
}
return builder.ToString();
}
public static string N(bool legacyApi){
return legacyApi ? "https://api.hubapi.com" : "https://api.hubapi.com/crm/v3";
}
/// <summary>
/// With a table name, a column matches only if its alias is empty or equal to that name and its
/// table name is equal too, ignoring case. If no column matches, the lookup falls back to columns.I
/// by column name alone.
/// </summary>
public static ColumnInfo F(TableColumns columns, string tableName, string columnName){
for(int index=0;index<columns.r();index++){
ColumnInfo column=columns.g(index);
if(!(ax.LZ(tableName))){
if(!((ax.LZ(column.GetTableAlias()))||(JavaStrings.EqualsIgnoreCase(tableName,column.GetTableAlias())))){
continue;
}
if(!(JavaStrings.EqualsIgnoreCase(tableName,column.GetTableName()))){
continue;
}
}
if((columnName==null)||!(JavaStrings.EqualsIgnoreCase(columnName,column.GetColumnName()))){
continue;
}
return column;
}
return columns.I(columnName);
}
/// <summary>
/// Each scope list comes from the context input, then from the connection property, then from the
/// fixed defaults. Required scopes are sent as "scope" and optional scopes as "optional_scope".
/// </summary>
public static void I(HubSpotOperationContext context, OAuthRequest request){
CC connection=(CC)context.GetObject("connection");
string requiredScopes=context.GetInput("RequiredScopes");
if(ax.LZ(requiredScopes)){
requiredScopes=ax.Ux(connection.GetConnectionProperty("OAuthRequiredScopes"),","," ");
}
if(ax.LZ(requiredScopes)){
requiredScopes="crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write";
}
string optionalScopes=context.GetInput("OptionalScopes");
if(ax.LZ(optionalScopes)){
optionalScopes=ax.Ux(connection.GetConnectionProperty("OAuthOptionalScopes"),","," ");
}
if(ax.LZ(optionalScopes)){
optionalScopes="content social automation files forms timeline e-commerce business-intelligence integration-sync tickets sales-email-read crm.objects.custom.read crm.schemas.custom.read crm.objects.feedback_submissions.read";
}
request.am().E("scope",requiredScopes);
request.am().E("optional_scope",optionalScopes);
}
}
}
