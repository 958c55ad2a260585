/*
 * Reads a table's metadata from the connection and writes it out as a schema file at the
 * caller-supplied path. Exec builds the schema text through GenerateSchema, writes it with
 * FileWriter, and pushes one item with result "success". GenerateSchema gathers table and column
 * info, renames the table after the target file, copies prefixed inputs onto an item, and lets
 * TableLookup render the text.
 */
using System;
using System.Text;

using RSSBus;

using System.Data;
using EvdeFen.Sql;

namespace SharePointConnector {
internal class CreateSchemaOperation2 : RSBOperation {
	/// <summary>
	/// Returns the operation's metadata as an rsb:info XML fragment listing the accepted inputs and
	/// the Result output.
	/// </summary>
	public string Info() {
		string info = "<rsb:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table.\">\r\n" +
		              "  <input name=\"TableName\"       desc=\"The name of the table.\" required=\"True\"/>\r\n" +
		              "  <input name=\"FileName\"        desc=\"The full file path and name of the schema to generate.\" required=\"True\"/>\r\n" +
		              "  <input name=\"SimplifyNames\"   desc=\"Whether to output simple names for columns or not. Default is to simplify.\"/>\r\n" +
		              "  <input name=\"GetOp\"           desc=\"The name of the op used for executing a get.\"/>\r\n" +
		              "  <input name=\"PostOp\"          desc=\"The name of the op used for executing an insert.\"/>\r\n" +
		              "  <input name=\"MergeOp\"         desc=\"The name of the op used for executing an update.\"/>\r\n" +
		              "  <input name=\"DeleteOp\"        desc=\"The name of the op used for executing a delete.\"/>\r\n" +
		              "  <input name=\"GetDeletedOp\"    desc=\"The name of the op used for executing a getdeleted.\"/>\r\n" +
		              "  <output name=\"Result\"      desc=\"Returns Success or Failure.\"/>\r\n" +
		              "</rsb:info>";
		return info;
	}
	
	public virtual void Exec(RSBContext context) {
		
		//start with your connection and associated information
		ConnectionInfo conn = (ConnectionInfo)context.GetObject("connection");
		
		conn.Trace("createschema", "CreateSchema");
		
		// The schema text is fully built before anything is written, so a failed lookup leaves no
		// file behind.
		String buffer = GenerateSchema(context);
		
		FileWriter.EmitTextFile(context, buffer, context.GetInput("FileName"), 2, false);
		
		context.SetOutput("result", "success");
		context.PushItem();
	}
	
	private String GenerateSchema(RSBContext context) {
		IDataConnection conn = (IDataConnection)context.GetObject("connection");
		
		String Catalog = StringUtil.GetString(context.GetInput("CatalogName"), null);
		String Schema = StringUtil.GetString(context.GetInput("SchemaName"), null);
		String TableName = (String)context.GetInput("TableName");
		
		try {
			// The property is true only around the table and column lookups and is set back to
			// false after them; errors while setting it are ignored so the lookups still run.
			conn.SetConnectionProperty("_ignore_generateschemafiles", "true");
		}
		catch (Exception ex) {
			
		}
		
		TableInfo tableInfo = TableLookup.GetTableInfo(conn, Catalog, Schema, TableName, true, false);
		
		// The schema's table name comes from the output file name rather than the source table.
		tableInfo = RenameTable(tableInfo, context.GetInput("FileName"));
		
		ColumnInfo[] columnInfo = TableLookup.GetColumnsInfo(conn, null, Schema, TableName);
		
		try {
			conn.SetConnectionProperty("_ignore_generateschemafiles", "false");
		}
		catch (Exception ex) {
			
		}
		
		RSBItem ritem = context.CreateItem();
		
		string[] list = context.GetInputItem().ListAttrs("rsdattr:*");
		
		// Each input named like "rsdattr:title" becomes attribute "title" on ritem, with the
		// prefix length cut off the front.
		for(int i=0; i<list.Length; i=i+1) {
			String attr = list[i];
			ritem.SetAttr(StringSlicer.Substring(attr, "rsdattr:".Length), context.GetInput(attr));
		}
		
		// Names are simplified only when both the SimplifyNames input and the connection's
		// UseSimpleNames property are true, each defaulting to true; a false input skips the
		// property check.
		bool simplifyNames = StringUtil.GetBool(context.GetInput("SimplifyNames"), true);
		if (simplifyNames) {
			simplifyNames = StringUtil.GetBool(conn.GetConnectionProperty("UseSimpleNames"), true);
		}
		
		String buffer = TableLookup.WriteSchemaFileContent(tableInfo, columnInfo, ritem,
		                                                   context.GetInput("GetOp"), context.GetInput("PostOp"),
		                                                   context.GetInput("MergeOp"), context.GetInput("DeleteOp"),
		                                                   context.GetInput("GetDeletedOp"), simplifyNames);
		
		return buffer;
	}
	
	/// <summary>
	/// Returns a copy whose table name is derived from the file path and which keeps every other
	/// field; a blank path, or any exception while deriving the name, returns tableInfo unchanged.
	/// </summary>
	public EvdeFen.Sql.TableInfo RenameTable(EvdeFen.Sql.TableInfo tableInfo, String file) {
		if (StringUtil.IsNullOrWhiteSpace(file)) {
			return tableInfo;
		}
		
		try {
			String tableName = StringUtil.GetQualifiedTableName(file);
			return EvdeFen.Sql.TableInfo.CreateFrom(tableInfo, tableInfo.GetCatalogName(), tableInfo.GetSchemaName(), tableName, tableInfo.GetTableType(), tableInfo.GetProperties(), tableInfo.GetRemark(), tableInfo.GetIsHidden());
		}
		catch (Exception ex) {
			return tableInfo;
		}
	}
	

}


}
