/*
 * Builds the column list for a table. For "custom" and "static" tables, va points the request at
 * the property-list endpoint, and fv turns each returned property row into a MetadataColumn with a
 * mapped type and a unique name. For "associations" tables, va adds fixed columns instead. vP then
 * writes each collected column as one output item. vh lets two specific scope errors pass with
 * only a log entry, and vd maps every table to a shared column script only for the custom and
 * static types.
 */
using System;
using EvdeFen.Sql;
using System.Data.Common;
namespace dho210N {
internal class HubSpotV3ListColumnsHandler:ColumnHandlerBase {
private bool useDisplayNames=false;
private bool useSimpleNames=false;
private waV tables;
/// <summary>
/// Names already handed out. fv fills it and MakeUniqueName reads it, so within one handler
/// instance no two columns share a name.
/// </summary>
private KeyValueTable usedNames=new KeyValueTable();
private string tableType="";
private string numberType="";
public override void hQ(HubSpotOperationContext context){
base.hQ(context);
tables=B.D(B.GetCatalogName(),B.GetSchemaName(),null,false);
}
public override void vh(){
try{
base.vh();
}
catch(VC ex){
// Only errors whose text matches one of these two scope messages are logged at level 1 and
// swallowed. Any other VC is rethrown.
if((ax.US(ex.O(),"This app hasn't been granted all required scopes to make this call. Read more about required scopes here: https://developers.hubspot.com/scopes. One or more of the following scopes are required.",true))||(ax.US(ex.O(),"The scope needed for this API call isn't available for public use. If you have questions, contact support or post in our developer forum.",true))){
if(B.GetLogger()!=null){
B.GetLogger().Log(1,"META",ex.O());
}
} else throw;
}
}
public override void va(){
this.ciy=tables.b(p);
tableType=ciy.GetExtraInfo("other:hubspottabletype");
numberType=ax.fJ(O.GetValue("NumberColumnMode"),"decimal");
// Table types other than custom or static get no property request. Only "associations" adds
// columns here, and any other type adds none.
if(!(ax.UO(new string[] { "custom","static" },tableType,true))){
if(ax.fc(tableType,"associations")){
cjx=false;
AddAssociationColumns(B.xR("ExpandAssociations",false));
}
}else{
string internalName=ciy.GetExtraInfo("InternalTableName");
string apiKey=B.GetConnectionProperty("apikey");
// Uses the table's InternalTableName and falls back to the lowercased table name when it is empty.
// The hapikey query is added only when an apikey connection property is set.
r="https://api.hubapi.com/crm/v3/properties/"+(ax.LZ(internalName) ? ciy.GetTableName().ToLower() : internalName)+(ax.LZ(apiKey) ? "" : "?hapikey="+apiKey);
W.Y("/json/results");
useDisplayNames=B.xR("UseDisplayNames",false);
useSimpleNames=B.xR("UseSimpleNames",false);
}
}
public override KeyValueTable vd(){
KeyValueTable result=new KeyValueTable();
// Other table types return an empty table.
if(ax.UO(new string[] { "custom","static" },tableType,true)){
foreach(TableInfo table in tables.L()){
result.E(table.GetTableName().ToLower(),"SharedColumnsInternal.rsd");
}
}
return result;
}
public override void vP(){
using(TypedItemEnumeration<MetadataColumn> columns=m.Elements()){
while(columns.MoveNext()){
MetadataColumn column=columns.Current;
// Clears the previous column's values so that each pushed item carries only the current column.
if(ciw.GetOutputItem().HasValues()){
ciw.GetOutputItem().GetColumns().Clear();
}
// A missing table, schema or catalog name is filled from this handler's table and the connection.
if(ax.LZ(column.Wr())){
column.w(p);
}
if(ax.LZ(column.X())){
column.q(B.GetSchemaName());
}
if(ax.LZ(column.Z())){
column.F(B.GetCatalogName());
}
ciw.SetOutput("TableName",column.Wr());
ciw.SetOutput("BaseSchemaName",column.X());
ciw.SetOutput("BaseCatalogName",column.Z());
ciw.SetOutput("IsKey",column.u()+"");
ciw.SetOutput("IsReadOnly",column.N()+"");
ciw.SetOutput("IsRequired",column.p()+"");
ciw.SetOutput("IsHidden",column.Wm()+"");
ciw.SetOutput("ColumnName",column.E());
ciw.SetOutput("DataTypeName",column.WW());
ciw.SetOutput("IsPseudoColumn",column.k()+"");
ciw.SetOutput("other:internalname",column.Wd());
ciw.SetOutput("other:filterable",column.Wu()+"");
ciw.SetOutput("other:filtername",column.WN());
ciw.SetOutput("other:aggregate",column.Wo());
ciw.SetOutput("Description",column.WQ());
ciw.SetOutput("Values",column.r());
ciw.SetOutput("References",column.J());
// ColumnSize is written only when a size is known (not -1 or lower).
if(column.Ws()>-1){
ciw.SetOutput("ColumnSize",column.Ws()+"");
}
// Every extra-info key on the column is copied as an output of the same name.
ItemEnumeration keys=column.Wh().q();
while(keys.vy()){
string key=(string)keys.vx();
ciw.SetOutput(key,(string)column.Wh().C(key));
}
ciw.PushItem();
}
}
}
public override void fv(HubSpotScriptItem row){
string columnName="";
string name=row.GetValue("name");
// Display names come from label, falling back to name when label is empty. The result goes through
// HubSpotCallHandler.g, while name is still kept as the internal name.
if(!(useDisplayNames)){
columnName=name;
}else{
string label=row.GetValue("label");
if(ax.LZ(label)){
label=name;
}
columnName=HubSpotCallHandler.g(label,false,false);
}
if(useSimpleNames){
columnName=ax.dh(columnName);
}
MetadataColumn column=new MetadataColumn(columnName);
string type=row.GetValue("type");
// Matching ignores case. "number" becomes the NumberColumnMode value (default "decimal") and
// "bool" becomes "boolean". "string", "datetime" and "date" are kept, and any other type, for
// example "enumeration", becomes "string".
if(JavaStrings.EqualsIgnoreCase(type,"number")){
type=numberType;
}else if(JavaStrings.EqualsIgnoreCase(type,"bool")){
type="boolean";
}else if((!JavaStrings.EqualsIgnoreCase(type,"string"))&&(!JavaStrings.EqualsIgnoreCase(type,"datetime"))&&(!JavaStrings.EqualsIgnoreCase(type,"date"))){
type="string";
}
column.k(type);
column.g(name);
string description=row.GetValue("description");
// A created or updated user id marks the property as a custom field in the description.
if((!ax.LZ(row.GetValue("createdUserId")))||(!ax.LZ(row.GetValue("updatedUserId")))){
description="This column is a custom field. "+description;
}
column.A(description);
column.J(true);
column.D=ax.fM(row.GetValue("modificationmetadata.readonlyvalue"),false);
// The name is made unique before it is registered, so a later duplicate sees this final name.
MakeUniqueName(column,usedNames);
usedNames.E(column.E(),true);
m.Add(column);
}
/// <summary>
/// Appends the smallest free number from 2 upward. With "Email" and "Email2" taken, a new "Email"
/// becomes "Email3".
/// </summary>
private void MakeUniqueName(MetadataColumn column, KeyValueTable names){
if(names.ContainsKey(column.E())){
int suffix=2;
while(names.ContainsKey(column.E()+suffix)){
suffix++;
}
column.H(column.E()+suffix);
}
}
/// <summary>
/// With expand set, other:associatedTable is split on "|" into a from table and a to table (at
/// least two parts are expected), giving one Id column per side. If both sides are the same table,
/// they are suffixed "1" and "2" so the two column names differ. Without expand, fixed Id,
/// AssociationId and Type columns are added.
/// </summary>
private void AddAssociationColumns(bool expand){
string associated=ciy.GetExtraInfo("other:associatedTable");
if(expand){
string[] parts=ax.Vf(associated,"|");
string toTable=tables.yv(parts[1],"InternalTableName");
// The to-table lookup result "line_items" is stored as "line items".
if(ax.fc(toTable,"line_items")){
toTable="line items";
}
if(ax.fc(parts[0],parts[1])){
parts[0]=parts[0]+"1";
parts[1]=parts[1]+"2";
}
AddColumn(ax.Ux(parts[0],"__c","")+"Id","long",true,false,false,true,true,"",parts[0]+".Id",parts[0]+" ID","/from/id","");
AddColumn(ax.Ux(parts[1],"__c","")+"Id","long",true,false,false,true,true,"",parts[1]+".Id",parts[1]+" ID","/to/id",toTable);
}else{
AddColumn("Id","long",true,false,false,true,true,"id",associated+".Id",associated+" ID","","");
AddColumn("AssociationId","long",true,false,false,true,true,"","","ID of the object that this "+associated+" object is associated with.","","");
AddColumn("Type","string",true,false,false,true,true,"","","Type of the associated object, which can be a contact, deal etc.","","");
}
}
/// <summary>
/// The boolean flags are stored as strings in extra info ("True" or "False"). insertRequired is the
/// flag that CheckRequiredColumns in the insert handler reads.
/// </summary>
private void AddColumn(string name, string dataType, bool isKey, bool isReadOnly, bool isHidden, bool insertRequired, bool isPathParameter, string internalName, string references, string description, string insertXPath, string toAssociatedTable){
MetadataColumn column=new MetadataColumn(name,p,B.GetSchemaName(),B.GetCatalogName());
column.m=isKey;
column.W=dataType;
column.D=isReadOnly;
column.cjj=isHidden;
column.cjk=description;
column.v=internalName;
column.cjl=references;
column.E("other:insertRequired",insertRequired+"");
column.E("other:isPathParameter",isPathParameter+"");
column.E("other:insertXPath",insertXPath);
column.E("other:toAssociatedTable",toAssociatedTable);
m.Add(column);
}
}
}
