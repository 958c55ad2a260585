/*
 * SelectCommand prepares and runs a sheet select. It copies the RowId and rows@next paging values
 * from the input, clears the query, adds column metadata, and runs the factory's select operation
 * so that its rows go straight to the output. The column metadata lists each table column's
 * internal name and type name, and only RTF formula columns with one column argument are accepted.
 */
using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
 internal class SelectCommand:
ExcelOperationBase,
ICommand{

public 
void Execute(CommandContext context)
{
ExecutionContext=context;

ResultRecord request=RecordFactory.Create();

this.Initialize(request);

CopyPagingAttributes(request);

request.SetValue(
"query","");

ResultInfo info=OperationSelector.CreateOperationFactory();

AddColumnAttributes(request);

context.RunOperationAsOwnRows(info.CreateSelectOperation(),request);
}


public 
string 

GetSummary()
{
return "";
}


private 
void CopyPagingAttributes(ResultRecord target)
{
ResultRecord	source=ExecutionContext.GetInput();

string[] names=source.GetNames();

for(int i=0;i<names.Length;i++)

{
if(StringUtil.EqualsIgnoreCase(names[i],ExcelOperationBase.RowIdColumn) )
{
target.SetValue(ExcelOperationBase.RowIdColumn,source.GetValue(names[i] ));
}
else if( StringUtil.EqualsIgnoreCase(names[i],"rows@next"))
{
target.SetValue("rows@next",source.GetValue(names[i]) );
}
}

}

private 
void AddColumnAttributes(ResultRecord target)
{


// Table is tried first, then TableName; when both are empty, no column attributes are added.
string tableName=ExecutionContext.GetValue("Table");

if(StringUtil.IsNullOrEmpty(tableName) )
{

tableName=ExecutionContext.GetValue("TableName");
}


if(!StringUtil.IsNullOrEmpty(tableName))
{

DelimitedBuilder rtfColumns=new DelimitedBuilder();
DelimitedBuilder rtfMappings=new DelimitedBuilder();
DelimitedBuilder internalColumns=new DelimitedBuilder();
DelimitedBuilder columnTypes=new DelimitedBuilder();

EvdeFen.Sql.SqlCollection<
EvdeFen.Sql.SqlColumn>selectColumns=QueryParser.GetSelect().GetColumns();


ColumnInfo[] tableColumns=StatementHelper.GetColumns(Connection,tableName);

int count=tableColumns.Length;

for(int i=0;i<
count;i++)
{
// The column whose internal name equals the RowId column is left out of both lists.
if(StringUtil.EqualsIgnoreCase(ExcelOperationBase.RowIdColumn,tableColumns[i].GetExtraInfo("internalcolumnname")) )
{
continue;
}

// Separators go before every entry after the first, so three columns give "a;b;c"; the type list
// is kept in step with the name list.
if(internalColumns.GetLength()!=0)
{
internalColumns.Append(";");
columnTypes.Append(";");
}

internalColumns.Append(tableColumns[i].GetExtraInfo("internalcolumnname")
);
columnTypes.Append(DataTypeNames.FromCode(tableColumns[i].GetDataType()) );
}

target.SetValue( "internalcolumns",internalColumns.ToString());
target.SetValue( "columntypes",columnTypes.ToString());



 for(int i=0;i<selectColumns.Size();i++)
 {
  SqlColumn column=selectColumns.Get(i);

  

    // Plain columns pass through unchanged; any other formula column, or an RTF call that cannot
    // be resolved, ends the loop with an exception.
    if(! (column is SqlFormulaColumn))
    {
     continue;
    }

  SqlFormulaColumn formula=(SqlFormulaColumn)column;



  if(StringUtil.EqualsIgnoreCase(column.GetColumnName(),"RTF"))
  {
   EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>parameters=formula.GetParameters();

   string internalName=null;

   if(parameters.Size()==1 && (parameters.Get(0) is EvdeFen.Sql.SqlGeneralColumn))
   {
    string sourceName=((EvdeFen.Sql.SqlGeneralColumn)parameters.Get(0)).GetColumnName();


    for(int k=0;k<tableColumns.Length;k++)
    {
      // This lookup uses a case-sensitive Equals, unlike the case-insensitive comparisons
      // elsewhere in this class.
      if( tableColumns[k].GetColumnName().Equals(
sourceName))
      {
       internalName=tableColumns[k].GetExtraInfo("internalcolumnname");
       break;
      }
    }



    if(!StringUtil.IsNullOrEmpty(sourceName) && !StringUtil.IsNullOrEmpty(internalName))
    {

    // These lists end with a trailing semicolon, so two RTF columns give "x;y;" and
    // "alias1;alias2;".
    rtfColumns.Append(internalName).Append(";");
    rtfMappings.Append(formula.GetAlias() ).Append(";");


    continue;

    }
   }
  }

  throw new ExcelFastException("ExcelException","The '"+formula.GetColumnName()+"' is not supported.");
 }


 // RTFColumns and RTFMappingColumns are set only when at least one RTF column was found.
 if(rtfColumns.GetLength()>0)
 {
 target.SetValue(
 "RTFColumns",rtfColumns.ToString()
);
 target.SetValue(
 "RTFMappingColumns",rtfMappings.ToString()
);

 }
}
}

}
}
