/*
 * ExecuteOperationCommand applies a single UpdateRow, AppendRow or DeleteRow request, named by the
 * context's "operation" value, to a sheet. Execute builds a request record and then takes one of
 * two paths. ExecuteByAttributes copies the statement's own column values and criteria into the
 * request. ExecuteByQuery first selects the target rows and packs all of them into indexed value
 * attributes. Each sub-operation runs with this object as its record sink, so HandleRecord gathers
 * their replies into the shared results list, and both paths read that list afterwards to report
 * affected rows and RowIds.
 */
using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
 
    
internal class ExecuteOperationCommand:
ExcelOperationBase,ICommand,IRecordSink{

private string operationName;


public 
void Execute(CommandContext context)
{

// A missing or empty operation name fails here, before any request is built or connection
// initialized.
operationName=context.GetValue("operation");

if(operationName==null||
operationName.Length
==0)
{
throw ErrorFactory.Create("ExecuteOperationException","The operation to execute was not specified.");
}

// Must be set before CopyRowAttributes runs, since that method reads the input record through
// ExecutionContext.
ExecutionContext=context;
ResultRecord request=RecordFactory.Create();
this.Initialize(request);


// With no parsed query, or when the statement needs no rows fetched first, values come straight
// from the statement; otherwise the matching rows are selected and handled in one batch.
if(
QueryParser==null||!StatementHelper.NeedsRowFetch(QueryParser.GetStatement())
)
{
ExecuteByAttributes(ExecutionContext,operationName,request);
}
else
{
ExecuteByQuery(ExecutionContext,operationName,request);
}

// ToBoolean is passed false as its fallback, so the file stays open unless the request's CloseFile
// value reads as true.
bool closeFile=StringUtil.ToBoolean(request.GetValue("CloseFile"),false);

if(closeFile)
{
ExecutionContext.RunOperation
( new CloseFileOperation(),request,new ExcelSuccessResult());
}

}



public 
string 

GetSummary()
{
return "";
}



/// <summary>
/// Records returned by sub-operations through HandleRecord; callers read only the count and the
/// first entry.
/// </summary>
private ObjectList results=new ObjectList();

public 
void HandleRecord (ResultRecord record)
{
results.Add(record);

}





private
void CopyRowAttributes(ResultRecord target)
{
ResultRecord source=ExecutionContext.GetInput();

string[]names=source.GetNames();

for(int k=0;k<
names.Length;
k++)
{
if( 
StringHelper.EqualsIgnoreCase(names[k],"table")||StringHelper.EqualsIgnoreCase(names[k],"@x-http-method")||
StringHelper.EqualsIgnoreCase(names[k],"operation")

){
continue;
}

if(StringHelper.EqualsIgnoreCase(names[k],ExcelOperationBase.RowIdColumn) )
{
target.SetValue(ExcelOperationBase.RowIdColumn,source.GetValue(names[k]));
}
else if( 
StringHelper.EqualsIgnoreCase(names[k],"rows@next")

)
{
target.SetValue("rows@next",source.GetValue(names[k]));
}
}
}



/// <summary>
/// For each statement column, sets cell#, dataType# and value#, matching the column
/// case-insensitively against the table schema. Any failure is rethrown as an ExcelFastException
/// that wraps the cause.
/// </summary>
private void AddColumnValues(ResultRecord record,bool appending)
{
try
{
SqlStatement statement=QueryParser.GetStatement();
SqlTable table=statement.GetTable();

TableSchema schema=StatementHelper.GetTableSchema(Connection,table.GetCatalog(),table.GetSchema(),table.GetName()) ;
SqlCollection<SqlColumn>columns=statement.GetColumns();

bool useInternalName=ProviderRegistry.dbOptionBuilder.GetConfigAsBoolean(DbOptions.UseInternalName);

bool hasHeader=Connection.GetBoolProperty("Header",true);


int columnCount=schema.GetColumnCount();

bool found=
false;
bool lastColumnSet=
false;

// The schema's final column; an append that never names it gets a placeholder entry for it after
// the loop.
ColumnInfo lastColumn=schema.GetColumn(columnCount-1);


for(int 
k=0;k<columns.Size();

k++)
{
SqlColumn column=columns.Get(
k);
string name=
column.GetColumnName();



// value keeps the omitted-value marker unless the statement supplies a non-null value; dataType
// stays 16 unless a writable schema column matches.
string value=
CellValues.OmittedColumnValue.ToString();
int dataType=16;




found=
false;
for(int x=0;x<columnCount;

x++)
{
ColumnInfo info=schema.GetColumn(x);
if(StringUtil.EqualsIgnoreCase(name,info.GetColumnName() ) )
{
found=
true;

// From here on, name is the internal name, so the last-column and RowId checks below compare
// against that.
if(useInternalName)
{
name=info.GetExtraInfo("internalcolumnname");
}

if(info!=null&&
!
info.GetIsReadonly()
)
{
dataType=
info.GetDataType();
}
break;
}
}

if(!column.IsValueNull())
{
value=column.EvaluateValue().GetValueAsString(null);
}





// Both the display name and the internal name of the last column are checked, because name may
// have been swapped to the internal name above.
if( 

StringUtil.EqualsIgnoreCase(name,lastColumn.GetColumnName()) ||
StringUtil.EqualsIgnoreCase(name,lastColumn.GetExtraInfo("internalcolumnname") )
)
{
lastColumnSet=
true;
}

// On append, a RowId value goes to the RowId column instead of into the cell entries.
if(appending&&
StringUtil.EqualsIgnoreCase("RowId",name )
&&
value!=null
)
{
record.SetValue( ExcelOperationBase.RowIdColumn,value);
continue;
}


// Columns with no schema match are written only on an append with the Header property off;
// otherwise they are dropped.
if(found||
(appending&&!hasHeader)
)
{
record.SetValue("cell#",name);
record.SetValue("dataType#",""+dataType);
record.SetValue("value#",value
);
}

}


// For schema columns A, B, C and an append that names only A, the loop writes A and this block
// adds C with the omitted marker, so the last column is always present on append.
if(appending&&
!lastColumnSet)
{
string lastName=lastColumn.GetColumnName();

if(useInternalName)
{
lastName=lastColumn.GetExtraInfo("internalcolumnname");
}


int lastType=lastColumn.GetDataType();

record.SetValue("cell#",lastName);
record.SetValue("dataType#",""+lastType);
record.SetValue("value#",CellValues.OmittedColumnValue.ToString());
}






// An equality on the RowId column in the criteria names the target row; its evaluated value is
// stored as the request's RowId.
SqlExpression rowIdCriteria=StatementHelper.FindEqualsValue(statement.GetCriteria(),ExcelOperationBase.RowIdColumn ,false);

if(rowIdCriteria!=null)
{
record.SetValue(ExcelOperationBase.RowIdColumn,rowIdCriteria.Evaluate().GetValueAsString(null)
);
}


}
catch(Exception ex)
{
throw new ExcelFastException("ExcelException","The retrieving columns operation failed.",ex);
}

}



/// <summary>
/// For each statement column that matches a writable table column by name, sets cell#, columnname#
/// and dataType#. The cell is the internal name when UseInternalName is on and that name is
/// non-empty, else the display name. Returns without changes when the table's columns cannot be
/// resolved.
/// </summary>
private void AddColumnMappings(ResultRecord record,SqlParser parser
)
{
try
{
SqlCollection<SqlColumn>columns=parser.GetStatement().GetColumns();
ColumnInfo[]tableColumns=StatementHelper.GetColumns(Connection,parser.GetStatement().GetTableName() );

bool
useInternalName= ProviderRegistry.dbOptionBuilder.GetConfigAsBoolean(DbOptions.UseInternalName);

if(tableColumns==null)
{
return;
}

for(int 
k=0;k<columns.Size();k++)
{
SqlColumn column=columns.Get(k);

for(int x=0;x<tableColumns.Length;x++)
{
ColumnInfo info=tableColumns[x];


if( StringUtil.EqualsIgnoreCase(column.GetColumnName(),info.GetColumnName() )&&
!info.GetIsReadonly()
)
{
string cell=null;

if(useInternalName)
{
cell=info.GetExtraInfo("internalcolumnname");
}

if(StringUtil.IsNullOrEmpty(cell))
{
cell=info.GetColumnName();
}

record.SetValue("cell#",cell);
record.SetValue("columnname#",info.GetColumnName()
);

int dataType=info.GetDataType();

record.SetValue("dataType#",""+dataType
);
break;
}

}
}

}
catch(Exception ex)
{
throw new ExcelFastException("ExcelException","The retrieving columns operation failed.",ex);
}

}




/// <summary>
/// Row 0 writes to value, row 1 to value1, row 2 to value2, and so on. Each entry sits at the same
/// index as its columnname entry, so positions line up with the mappings, and a column missing from
/// a row is stored as an empty string.
/// </summary>
private void AddRowValues(ResultRecord record,ResultRecord[]rows)
{
if(rows!=null)
{

  int columnCount=record.GetValueCount("columnname");

  for(int row=0;row<
rows.Length;row++)
  {
    string
    valueAttr="value"+(row==0?"":(""+row));


    for(int col=0;col<
columnCount;
col++)
    {
      string columnName=record.GetValueAt("columnname",col);

      string value=rows[row].GetValue(columnName);

      record.SetValueAt(valueAttr,value==null?"":value,col);
    }
    record.SetValue("RowId#",rows[row].GetValue(ExcelOperationBase.RowIdColumn));
    record.SetValue("RowValueAttr#",valueAttr);
  }
}
}


/// <summary>
/// Builds and runs one operation from the statement itself; AppendRow goes through
/// FastInsertCommand when the connection's useFastInsert property is true.
/// </summary>
private
void ExecuteByAttributes(CommandContext context,string operation,ResultRecord record)
{

CopyRowAttributes(record);

if(
StringHelper.EqualsIgnoreCase(operation,"UpdateRow")
)
{
this.AddColumnValues(record,false);

context.RunOperation(new UpdateRowOperation(),record,this);
}
else if(
StringHelper.EqualsIgnoreCase(operation,"AppendRow")
)
{
this.AddColumnValues(record,true);

bool useFastInsert=Connection.GetBoolProperty("useFastInsert",false);

if(useFastInsert)
{
context.RunOperation(new FastInsertCommand(),record,this);
}
else
{
context.RunOperation(new AppendRowOperation(),record,this);
}
}
else if(
StringHelper.EqualsIgnoreCase(operation,"DeleteRow"
)
)
{
this.AddColumnValues(record,false);

record.SetValue("count","1");

context.RunOperation(new DeleteRowOperation(),record,this);
}
else
{
throw ErrorFactory.Create("ExcecuteOperationException","The operation [{0}] is not supported.",operation);
}


// Writes 0 or 1 affected rows depending on whether any reply came back, then, if one did, a second
// row holding the first reply's RowId.
context.SetValue("@affectedrows",results.Count()<1?"0":"1");
context.WriteRow();

if(results.Count()>0)
{
context.SetValue(ExcelOperationBase.RowIdColumn,((ResultRecord)results.Get(0)).GetValue(ExcelOperationBase.RowIdColumn));
context.WriteRow();
}
}






/// <summary>
/// Selects the target rows, applies the operation to all of them in one sub-operation, then adds
/// one LastResultInfo result per fetched row. If the select returns no rows, nothing is run and no
/// results are added.
/// </summary>
private void ExecuteByQuery(CommandContext context,string operation,ResultRecord record)
{

string query=StatementHelper.BuildRowSelect(QueryParser.GetStatement());

ProviderConnection con=Connection.GetProviderConnection();


ResultRecord[]rows;
try
{
rows=con.RunQuery(query);
}
catch( Exception ex)
{
throw new ExcelFastException("ExecuteOperation",StringUtil.GetMessage(ex));
}

if(rows!=null&&rows.Length!=0
)
{

if( 

StringHelper.EqualsIgnoreCase(operation,"UpdateRow")
)
{

AddColumnMappings(record,QueryParser);

AddRowValues(record,rows);

context.RunOperation(new UpdateRowOperation(),record,this);

}
else if( 

StringHelper.EqualsIgnoreCase(operation,"AppendRow")
)
{

AddColumnMappings(record,QueryParser);

AddRowValues(record,rows);

bool useFastInsert=Connection.GetBoolProperty("useFastInsert",false);

if(useFastInsert)
{
// Flagged as a batch because every fetched row has been packed into this one request.
record.SetValue("batchInsert","true");
context.RunOperation(new FastInsertCommand(),record,this);
}
else
{
context.RunOperation(new AppendRowOperation(),record,this);
}

}
else if( 

StringHelper.EqualsIgnoreCase(operation,"DeleteRow")
)
{

record.SetValue("count","1");

// Every matched RowId is added, so a single delete request covers all fetched rows.
for(int s=0;s<rows.Length;s++)
  record.SetValue("RowId#",rows[s].GetValue(ExcelOperationBase.RowIdColumn));

context.RunOperation(new DeleteRowOperation(),record,this);

}
else
{
throw ErrorFactory.Create("ExcecuteOperationException","The operation [{0}] is not supported.",operation);
}

try
{
con.StartResults(null);
}
catch(Exception ex)
{
throw new ExcelFastException("",ExceptionMessages.GetInnermostMessage(ex));
}


// Fixed positions 0 to 5 for the result columns; each values list built below must add its entries
// in this same order.
ObjectMap resultColumns=new ObjectMap();

int index=0;
resultColumns.Put("Success",index++);
resultColumns.Put("ErrorStatusCode",index++);
resultColumns.Put("ErrorMessage",index++);
resultColumns.Put("ErrorDescription",index++);
resultColumns.Put(ExcelOperationBase.RowIdColumn,index++);
resultColumns.Put("AffectedRows",index++);



// RowIds that came back in the first reply; a fetched row counts as successful only if its RowId
// is among them.
ObjectList affectedIds=new ObjectList();

if(results.Count()>0)
{
ResultRecord result=(ResultRecord)results.Get(0);

int idCount=result.GetValueCount(ExcelOperationBase.RowIdColumn);

for(int k
=0;k<idCount;
k++)
{
affectedIds.Add(result.GetValueAt(ExcelOperationBase.RowIdColumn,k));
}

}


for(int r=0;r<rows.Length;r++)
{
ResultRecord row=rows[r];




ResultRecord info=RecordFactory.Create();

info.SetUseIndexes(true);


ObjectList values=new ObjectList();


string rowId=row.GetValue(ExcelOperationBase.RowIdColumn);
// Appends always report "true"; update and delete report "True" or "False" from bool.ToString,
// depending on whether the row's RowId was returned.
if(StringHelper.EqualsIgnoreCase(operation,"AppendRow"))
{

values.Add("true");
}
else
{

values.Add( ""+(affectedIds.Contains(rowId))
);

}


// ErrorStatusCode, ErrorMessage and ErrorDescription are left empty.
values.Add(""

);

values.Add(""

);

values.Add(""

);

values.Add( rowId);

// AffectedRows is 1 for each row, whatever its Success value.
values.Add("1");





info.SetColumnIndexes(resultColumns);

info.AddRow(values);


try
{
con.AddResult("LastResultInfo",info);
}
catch(Exception ex)
{

throw new ExcelFastException("",ExceptionMessages.GetInnermostMessage(ex));
}
}



}

}



}
}
