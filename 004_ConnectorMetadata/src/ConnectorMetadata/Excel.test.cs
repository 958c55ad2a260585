/*
 * TestConnectionCommand checks that the configured Excel source can be reached. It copies the
 * input, points the copy at GetTables with the service's connection object, and initializes. It
 * writes a success row if the file object is a readable stream, or if either file path names an
 * existing file. Any failure, including its own errors, is rethrown as a test-connection error
 * that carries the innermost message.
 */
using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
 internal class TestConnectionCommand:
ExcelOperationBase,ICommand

{

public 
void Execute(
CommandContext context
)
{

ExecutionContext=context;

ResultRecord request=RecordFactory.Copy(context.GetInput( ));



request.SetValue("operation","GetTables");

ConnectionService service=(ConnectionService)context.GetObject("language.service");

ResultRecord connection=service.GetRecord("_connection");

request.SetValue("connectionobject",connection.GetValue("connectionobject"));

try
{

this.Initialize(request);


// A stream object takes precedence over a file path, and a stream that cannot be read fails the
// test.
if(ExecutionContext.GetObject("file") is Stream )
{
Stream stream=(Stream)ExecutionContext.GetObject("file");

if(stream.CanRead)
{
context.SetValue("success","true");
context.WriteRow( );

}
else
{
throw ErrorFactory.Create("ExecuteOperationException","Error loading file: System error: Cannot access a closed file.");
}
}
else if(StringUtil.FileExists(ExecutionContext.GetValue("file"))||StringUtil.FileExists(request.GetValue("file")) )
{
context.SetValue("success","true");
context.WriteRow( );

}
else
{
throw ErrorFactory.Create("ExecuteOperationException","The excel file doesn't exist");
}

}
catch(Exception ex)
{
   throw ErrorFactory.Create("ExecuteOperationException","Test connection failed: {0}",ExceptionMessages.GetInnermostMessage(ex));
}
}



public 
string 
GetSummary()
{
return "";
}

}
}
