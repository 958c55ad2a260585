/*
 * Base operation that writes a new TableName.rsd script into the location folder, leaving column,
 * parameter and per-method XML to subclasses. CreateSchemaFile stores the context and connection
 * in fields before calling the abstract hooks, so subclasses read their inputs through them.
 * Before building, it checks that the folder exists, that the path stays inside it, and that all
 * per-column input lists have equal counts. An existing file yields AffectedTables "0" when
 * CreateNotExist is true and raises an error otherwise.
 */
using System;

using RSSBus;

using EvdeFen.Sql;

namespace SharePointConnector {
internal abstract class SchemaGeneratorBase : RSBOperation {
	
	/// <summary>
	/// The order here sets the order of the api:script blocks, and MethodBody is called once per
	/// entry.
	/// </summary>
	public static String[] Methods = {"GET", "POST", "MERGE", "DELETE"};
	/// <summary>
	/// Assigned at the start of CreateSchemaFile and holding meaningful values only after that
	/// call.
	/// </summary>
	protected internal RSBContext context;
	
	protected internal ConnectionInfo connection;
	
	protected internal abstract String ColumnsXml();
	protected internal abstract String ParametersXml();
	protected internal abstract String MethodBody(String method);
	
	public string Info() {
		return null;
	}
	public void Exec(RSBContext context) {
		CreateSchemaFile(context);
	}
	
	public void CreateSchemaFile(RSBContext context) {
		//This is the main Execute for the operation.  This is what is called by the processing engine when this
		//operation is invoked.
		
		//marshal any connection strings and the operation context as follows
		this.context = context;
		this.connection = (ConnectionInfo)context.GetObject("connection");

		String location = context.GetInput("location");
		String tableName = context.GetInput("TableName");
		String remark = "";
		bool createNotExist = StringUtil.GetBool(context.GetInput("CreateNotExist"), false);
		String path = StringUtil.BuildPath(location, tableName + ".rsd");

		if (!StringUtil.DirectoryExists(location)) {
			throw SchemaException.Create("CreateSchemaBase", "The {0} folder does not exist.", new String [] {location});
		}
		
		// A TableName such as "..\x" would resolve outside location, so it is rejected here.
		if (!IsInsideFolder(location, path)) {
			throw SchemaException.Create("CreateSchemaBase", "The {0} file is not inside the {1} folder.", new String [] {path, location});
		}
		
		if (StringUtil.FileExists(path)) {
			if (createNotExist) {
				context.SetOutput("AffectedTables", "0");
				context.PushItem();
			}
			else {
				throw SchemaException.Create("CreateSchemaBase", "The {0} file exists.", new String [] {path});
			}
		}
		else {
			PathBuilder buf = new PathBuilder();
			buf.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:other=\"http://apiscript.com/ns?v1\">\n\n");
			buf.Append("  <api:info title=\"" + tableName + "\" desc=\"" + remark + "\" other:version=\"20\" " + ExtraAttributes());
			buf.Append(">\n");
			buf.Append("    <!-- You can modify the name, type, and column size here.  The name must match the values in the api:script block below -->\n");
			
			// Every column list must match ColumnNames in count; with three names, each of the
			// other seven inputs also needs three values.
			int num = this.context.GetInputCount("ColumnNames");
			if (!(
			      num == context.GetInputCount("ColumnAutoIncrements")
			      && num == context.GetInputCount("ColumnDataTypes")
			      && num == context.GetInputCount("ColumnSizes")
			      && num == context.GetInputCount("ColumnScales")
			      && num == context.GetInputCount("ColumnIsKeys")
			      && num == context.GetInputCount("ColumnIsNulls")
			      && num == context.GetInputCount("ColumnDefaults")
			     )) {
				throw SchemaException.Create("Create SchemaBase", "The count of attribute for columns does not match.", new String [0]);
			}
			
			buf.Append(ColumnsXml());
			buf.Append("  </api:info>\n\n");
			buf.Append(ParametersXml());
			
			for (int i = 0; i < Methods.Length; i++) {
				String c = MethodBody(Methods[i]);
				// A method whose body is null or whitespace gets no api:script block at all.
				if (!StringUtil.IsNullOrWhiteSpace(c)) {
					buf.Append("  <api:script method=\"").Append(Methods[i]).Append("\">\n");
					buf.Append(c);
					buf.Append("  </api:script>\n");
				}
			}
			buf.Append("</api:script>");
			
			// AffectedTables "1" is set only after a successful write; any write error is rethrown
			// as a SchemaException carrying the original error text.
			try {
				FileWriter.EmitTextFile(context, buf.ToString(), path, 2, false);
				context.SetOutput("AffectedTables", "1");
				context.PushItem();
			}
			catch (Exception ex) {
				throw SchemaException.Create("CreateSchemaBase", "Writing CreateSchema script is failed. Error:{0}", new String [] {StringUtil.ConvertToString(ex)});
			}
		}
	}
	
	/// <summary>
	/// Returned text is inserted raw into the api:info start tag, just after the version attribute.
	/// </summary>
	protected internal virtual String ExtraAttributes() {
		return "";
	}
	
	/// <summary>
	/// Compares full paths case-insensitively; the trailing separator stops "C:\a" from matching
	/// "C:\ab\x", and an empty folder means the current directory.
	/// </summary>
	private static bool IsInsideFolder(String folder, String file) {
		String baseDir = System.IO.Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
		if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
			baseDir += System.IO.Path.DirectorySeparatorChar;
		}
		return System.IO.Path.GetFullPath(file).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
	}
	
	

}


}
