/*
 * Handles inserts into a table. vT checks the statement's columns against the table's
 * required-column flags, adds extra settings to the request builder for "associations" tables, and
 * picks the JSON path that results are read from. vR does the same for a batch and sends it as a
 * POST. vz collects response rows (only the first one for association tables), and vG turns each
 * result row into Success, ErrorMessage and AffectedRows values.
 */
using EvdeFen.Sql;
using System.Data.Common;
namespace dho210N {
internal class HubSpotV3InsertHandler:V3InsertHandlerBase {
/// <summary>
/// Set by vT and read by vz; it stays false until vT has run.
/// </summary>
bool isAssociations=false;
public override void vT(){
vQ();
SqlCollection<SqlColumn> columns=this.V.GetInsert().GetColumns();
if(columns.Size()>0){
w(columns,v);
CheckRequiredColumns(columns,v);
}
// The required-column check above runs only when the statement names columns, so an insert with no
// column list skips it.
isAssociations=ax.fc(ciy.GetExtraInfo("other:hubspottabletype"),"associations");
if(isAssociations){
((HubSpotObjectsRequestBuilder)ciz).F(B.xR("ExpandAssociations",false));
((HubSpotObjectsRequestBuilder)ciz).H(HubSpotCallHandler.M(O.GetValue("customAssociationNameMaps")));
}
ciz.w();
r=ciz.p();
W.C(((HubSpotObjectsRequestBuilder)ciz).V());
// Association responses are read from the results array; other responses are read from the
// document root.
c=isAssociations ? "/json/results" : "/json/";
}
public override void vR(gz batch){
// Reads the table type again instead of using isAssociations, so the rejection does not depend on
// vT having run first.
if(ax.fc(ciy.GetExtraInfo("other:hubspottabletype"),"associations")){
throw HubSpotErrors.D("500","Table [{0}] does not support batch operations.",new string[] { p });
}
gE request=new gE(batch,V,(IDataConnection)B);
if(batch.fc()>0){
w(request.bap,v);
}
JsonBodyBuilder results=new JsonBodyBuilder();
((HubSpotObjectsRequestBuilder)ciz).t(true);
ciz.w();
r=ciz.p();
Q="POST";
O.SetValue("url",r);
O.SetValue("requestType",Q);
W.Y("/json/results");
F(batch,request,results,(Om)this);
base.D=null;
}
public override void vz(HubSpotScriptItem row){
// For association tables, rows after the first are dropped once F holds an entry.
if(!(isAssociations&&((CallHandlerBase)this).F.Size()!=0)){
((CallHandlerBase)this).F.Add(row);
}
}
public override void vG(HubSpotScriptItem row){
row.SetValue("ErrorMessage",row.GetValue("message"));
// Success is "true" only when the row has no message value. AffectedRows is "1" whatever the
// outcome.
row.SetValue("Success",(row.GetValueCount("message")==0) ? "true" : "false");
row.SetValue("AffectedRows","1");
base.t.Add((object)row);
}
/// <summary>
/// Walks every table column flagged other:insertRequired (AddColumn in the column handler sets this
/// flag) and searches the supplied columns for its name. Each missing name is appended with ", ",
/// and one error lists them all.
/// </summary>
private void CheckRequiredColumns(SqlCollection<SqlColumn> columns, TableColumns tableColumns){
TextBuilder missing=new TextBuilder();
for(int index=0;index<tableColumns.r();index++){
ColumnInfo column=tableColumns.D(index);
if(ax.fM(column.GetExtraInfo("other:insertRequired"),false)){
bool found=false;
for(int position=0;position<columns.Size();position++){
SqlColumn given=columns.Get(position);
if(ax.fc(given.GetColumnName(),column.GetColumnName())){
found=true;
break;
}
}
if(!(found)){
missing.va(column.GetColumnName()).va(", ");
}
}
}
if(missing.t()>0){
string names=missing.ToString();
// Removes the trailing separator, so "Id, Type, " becomes "Id, Type".
names=JavaStrings.Substring(names,0,names.Length-2);
string code="500";
string message="The following columns are required when inserting into {0} table, but were not found: {1}.";
string[] arguments=new string[2];
arguments[0]=p;
arguments[1]=names;
throw ErrorFactory.Y(code,message,arguments);
}
}
}
}
