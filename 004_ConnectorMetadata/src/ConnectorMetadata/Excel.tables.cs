/*
 * ListColumnsCommand and ListTablesCommand produce schema metadata rows. ListColumnsCommand runs
 * the factory's insert operation with HeaderOnly and a limit of 1, and writes one output row for
 * each record that comes back. ListTablesCommand runs the sheet lister with custom names included
 * and turns each sheet or named range into a table row with a description. It then writes one row
 * for each defined table name left in the request. Both commands finish by setting BaseCatalogName
 * and BaseSchemaName on the context.
 */
using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
 internal class ListColumnsCommand:
ExcelOperationBase,
ICommand,
IRecordSink{



public 
string 

GetSummary()
{
return "";
}



public 
void Execute(CommandContext context)
{

ExecutionContext=context;

ResultRecord request=RecordFactory.Create();


this.Initialize(request);

request.SetValue("HeaderOnly","true");

request.SetValue("limit","1");

ResultInfo info=OperationSelector.CreateOperationFactory();

ICommand command=info.CreateInsertOperation();

((IRequestExecutor)ExecutionContext).RunOperation(command,request,
this);

ExecutionContext.SetValue( "BaseCatalogName",Connection.GetCatalogName());
ExecutionContext.SetValue( "BaseSchemaName",Connection.GetSchemaName());
}

public 



void HandleRecord
(
ResultRecord record)
{
ExecutionContext.WriteRow();
}
}


internal class ListTablesCommand:
ExcelOperationBase,ICommand,IRecordSink{



public 
string 

GetSummary()
{
return "";
}


public 

void Execute(CommandContext  context)
{
// When the context has no connection, the command returns without writing anything.
if(!StatementHelper.HasConnection(context))
{
return;
}

ExecutionContext=context;

ResultRecord request=RecordFactory.Create();

this.Initialize(request);

string tableName=ExecutionContext.GetValue("TableName");

if(!StringUtil.IsNullOrEmpty(tableName))
{
request.SetValue("TableName",tableName);
}

request.SetValue( "includecustomnames","true");

((IRequestExecutor)ExecutionContext).RunOperation(new FastListSheetsCommand(),request,this);

  // Defined names are read back from the request only after the sheet listing has run, so their
  // rows follow all sheet rows.
  int definedCount=request.GetValueCount("DefineTableName");

  for(int k=0;k<definedCount;k++)
  {
    string definedName=request.GetValueAt("DefineTableName",k);

    ExecutionContext.SetValue("tablename",definedName);
    ExecutionContext.SetValue("TableType","TABLE");
    ExecutionContext.SetValue("description","Retrieve data from the \""+definedName+"\" defined table.");

    ExecutionContext.WriteRow();
  }

ExecutionContext.SetValue( "BaseCatalogName",Connection.GetCatalogName());
ExecutionContext.SetValue( "BaseSchemaName",Connection.GetSchemaName());
}




public 
void HandleRecord
(
ResultRecord record)
{
string sheetName=record.GetValue("sheet");

record.SetValue("tablename",sheetName);
record.SetValue("TableType","TABLE");

// A missing or unparsable value counts as false, and the result is stored as "True" or "False".
record.SetValue("ishidden",

""+(StringUtil.ToBoolean(record.GetValue("ishidden"),false) )
);

// A non-empty value marks a named range, and its range text is put into the description.
string range=record.GetValue("value");

if(StringUtil.IsNullOrEmpty(range))
{
ExecutionContext.SetValue("description",
"Retrieve data from the \""+sheetName+"\" sheet. "
);
}
else
{
ExecutionContext.SetValue("description",
"Retrieve data from the \""+sheetName+"\" named range. The range is \""+range+"\""
);
}

ExecutionContext.WriteRow();
}



}
}
