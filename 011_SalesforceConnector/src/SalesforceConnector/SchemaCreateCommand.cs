/*
 * Creates a .rsd schema file named after TableName in the folder returned from the connection.
 * Without a SOQL input, the file is built from the existing table's metadata. With SOQL, the query
 * runs with LIMIT 1, response column names are collected through OnRecord into resultColumns and
 * aliasMapping, and the file holds a script that reruns the full query. For the SOQL case, the
 * source table name comes from the parsed SELECT when the parser accepts it, or from a token scan
 * otherwise. Both paths emit result and schemafile columns.
 */
using System;
using System.Text.RegularExpressions;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class SchemaCreateCommand:SalesforceStatementProcessor,ICommand,IExecutionContext {
  public void Execute(CommandContext context) {
    Initialize(context);
    if ((Connection as IAuditContext)!=null) {
      ((IAuditContext)Connection).i(context.GetInput("ConstraintType"),"CreateSchema");
    }
    var tableName=context.GetInput("TableName");
    var sOQL=context.GetInput("SOQL");
    var locationDir=((IAuditContext)Connection).Gi();
    if (StringUtil.IsNullOrEmpty(tableName)) {
      throw ErrorFactory2.L("300","The attribute {0} is required by {1}.","TableName","CreateSchema");
    }
    // The value from DirectoryReader.g is appended only when the folder does not already end with
    // it, so folder and file name are joined exactly once.
    if (!locationDir.EndsWith(DirectoryReader.g())) {
      locationDir+=DirectoryReader.g();
    }
    locationDir=locationDir+tableName+".rsd";
    // Null or empty SOQL selects the metadata path, and any failure there is rewrapped as
    // ApiException carrying only the message.
    if (sOQL==null||sOQL.Equals("")) {
      try {
        CreateSchemaFromTable(context,locationDir,tableName);
      } catch (System.Exception ex) {
        throw new ApiException("CreateSchema",StringUtil.GetErrorMessage(ex));
      }
    } else {
      String originalTableName=null;
      var parseResult=SqlParser.Parse(sOQL);
      // The token scan is the fallback when parsing fails or the parsed statement has no SELECT.
      var useTokenizer=true;
      if (parseResult.failedParseException==null) {
        var select=parseResult.GetSelect();
        if (select!=null) {
          originalTableName=select.GetTableName();
          useTokenizer=false;
        }
      }
      if (useTokenizer) {
        try {
          originalTableName=ExtractTableName(sOQL);
        } catch (System.Exception ex) {
          throw new ConnectorException(ex);
        }
      }
      CreateSchemaFromQuery(context,tableName,sOQL,locationDir,originalTableName);
    }
  }
  /// <summary>
  /// Skips SELECT, then reads tokens until it reaches FROM with no "," or "." next to it on either
  /// side, as reported by LastToken and LookaheadToken2. This keeps a column called From in "a,
  /// From, b" or "t.From" from being taken as the keyword. The token after that FROM is returned as
  /// the table.
  /// </summary>
  private String ExtractTableName(string query) {
    var tokenizer=new SqlTokenizer(query);
    tokenizer.EnsureNextToken("SELECT");//skip select
    var found=false;
    while (!found) {
      var token=tokenizer.NextToken();
      found=!tokenizer.LastToken().Equals(",")&&!tokenizer.LastToken().Equals(".")&&!tokenizer.LookaheadToken2().Equals(".")&&!tokenizer.LookaheadToken2().Equals(",")&&token.Equals("FROM");
    }
    var tableName=tokenizer.NextToken().Value;
    return tableName;
  }
  private void CreateSchemaFromQuery(CommandContext context,String tableName,String soql,String schemaPath,String originalTableName) {
    if (StringUtil.IsNullOrEmpty(schemaPath)) {
      throw new ConnectorException("Please set the Location connection string property. The Location is the folder where schema files are created; it must be specified to define new schemas.");
    }
    // Finds the last whole-word limit, ignoring case. With no match, Index is 0, so the query is
    // sent unchanged plus LIMIT 1. A match at position p sends soql cut by StringHelper.S at 0 and
    // p, then LIMIT 1.
    var limitIndex=Regex.Match(soql,"\\blimit\\b",RegexOptions.IgnoreCase|RegexOptions.RightToLeft).Index;
    RequestParams.SetValue("query",limitIndex>0?StringHelper.S(soql,0,limitIndex)+" LIMIT 1":soql+" LIMIT 1");
    ResultRows.Clear();
    ((IRequestExecutor)context).Execute(new QueryRequestHandler(),RequestParams,this);
    // One row is enough, because only column names are read; with no columns there is nothing to
    // describe.
    if (resultColumns.n()<1) {
      throw new ApiException("500","No results returned. Cannot build schema file.");
    }
    var description=context.GetInput("TableDescription");
    if (description==null||description.Equals("")) {
      description="A view for a predefined SOQL query.";
    }
    var schema=new TextBuilder();
    schema.du("<api:script xmlns:api='http://apiscript.com/ns?v1'>\n\n");
    schema.du("  <api:info title='")
    .du(tableName)
    .du("' other:version='")
    .du("20")
    .du("' desc='")
    .du(StringUtil.XmlEscape(description.Replace("\\","\\\\")))
    .du("'>\n");
    schema.du("    <!-- You can modify the name, type, and column size here.  The name must match the values in the api:script block below -->\n");
    // rows@next is skipped here because it is declared below as an input. Every other column gets
    // the same type and size fragments.
    for (var i=0;i<resultColumns.n();i++) {
      var columnName=resultColumns.f(i);
      if (!columnName.ToLower().Equals("rows@next")) {
        schema
        .du("    <attr name='")
        .du(StringUtil.YF(columnName,false,true))
        .du("' xs:type='"+TypeMapper.b(16)+"'")
        .du(ConnectionStringParser2.X(16,2000,0,0))
        .du("/>\n");
      }
    }
    schema.du("\n    <input name='rows@next' xs:type='string' desc='This is a system column used to page through the results in Salesforce.'/>\n");
    schema.du("  </api:info>\n\n");
    // The script stores the original SOQL, not the LIMIT 1 version. AliasMapping is written only
    // when column names containing "/" were renamed, and OriginalTableName only when one was
    // found.
    schema.du("  <api:set attr='BatchSize' value='500'/>\n");
    schema.du("  <api:set attr='Query' value='")
    .du(StringUtil.XmlEscape(soql))
    .du("'/>\n");
    if (aliasMapping.x()>0) {
      schema.du("  <api:set attr='AliasMapping' value='")
      .du(aliasMapping)
      .du("'/>\n");
    }
    if (originalTableName!=null) {
      schema.du("  <api:set attr='OriginalTableName' value='")
      .du(originalTableName)
      .du("'/>\n");
    }
    schema.du("\n");
    schema.du("  <api:script method=\"GET\">\n");
    schema.du("    <api:call op=\"salesforceadoSelect\">\n");
    schema.du("      <api:push />\n");
    schema.du("    </api:call>\n");
    schema.du("  </api:script>\n\n");
    schema.du("</api:script>");
    FileReader.X(context,schema.ToString(),schemaPath,2,false,"utf-8");
    context.AddColumn("result","success");
    context.AddColumn("schemafile",schemaPath);
    context.BF("Schema: "+tableName+".rsd","The schema "+schemaPath+" was created.");
  }
  /// <summary>
  /// Rebuilds the extra info of the table and of each column, dropping names that start with rss:
  /// in any case and prefixing the rest with OTHER:. For example, label becomes OTHER:label and
  /// RSS:x is dropped. The rebuilt table and columns go to ConnectionStringParser2.Q, and its
  /// result to FileReader.o.
  /// </summary>
  private void CreateSchemaFromTable(CommandContext context,string schemaPath,string tableName) {
    var connection=(IDataConnection)context.GetObject("connection");
    var tableInfo=ConnectionStringParser2.n(context,tableName,false);
    var columns=ConnectionStringParser2.j(connection,tableName);
    var newColumns=new ColumnInfo[columns.Length];
    var extraNames=tableInfo.ListExtraInfoNames();
    var extraInfo=new ColumnMap();
    foreach (var name in extraNames) {
      if (!name.ToLower().StartsWith("rss:")) {
        extraInfo.L("OTHER:"+name,tableInfo.GetExtraInfo(name));
      }
    }
    tableInfo=new TableInfo(tableInfo.GetCatalogName(),tableInfo.GetSchemaName(),tableInfo.GetTableName(),tableInfo.GetTableType(),tableInfo.GetProperties(),tableInfo.GetRemark(),tableInfo.GetIsHidden(),InfoUtilities.CreateExtraInfo(null,extraInfo));
    var index=0;
    foreach (var column in columns) {
      extraInfo=new ColumnMap();
      extraNames=column.ListExtraInfoNames();
      foreach (var name in extraNames) {
        if (!name.ToLower().StartsWith("rss:")) {
          extraInfo.L("OTHER:"+name,column.GetExtraInfo(name));
        }
      }
      newColumns[index++]=new ColumnInfo(column,extraInfo);
    }
    var schema=ConnectionStringParser2.Q(tableInfo,newColumns,null,null,null,null,null,false);
    FileReader.o(context,schema,schemaPath,2,false);
    context.AddColumn("result","success");
    context.AddColumn("schemafile",schemaPath);
    context.BF("Schema: "+tableName+".rsd","The schema "+schemaPath+" was created.");
  }
  public string GetRequestPath() {
    string path=null;
    return path;
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  /// <summary>
  /// Skips names ending in querylocator, totalrecords, done or _size. A name containing _records_
  /// is rebuilt from the part before the marker (cut at index+1) and the part after it (from index
  /// plus the marker length).
  /// </summary>
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    string[] columnNames=StringUtil.cw(row2.U());
    foreach (string columnName in columnNames) {
      var name=columnName;
      if (name.EndsWith("querylocator")||name.EndsWith("totalrecords")||name.EndsWith("done")||name.EndsWith("_size")) {
        continue;
      }
      if (name.ToLower().Contains("_records_")) {
        var index=name.IndexOf("_records_");
        resultColumns.Add(StringHelper.S(name,0,index+1)+StringHelper.W(name,index+"_records_".Length));
      } else {
        // A name containing "/" is replaced by the StringUtil.YQ result, and the pair is added to
        // aliasMapping as original=renamed;. When StripCustomSuffix is set, a trailing __c is
        // removed, so Amount__c becomes Amount; the _records_ branch above does not strip it.
        if (name.Contains("/")) {
          var original=name;
          name=StringUtil.YQ(name,"/",".");
          aliasMapping.du(original).du("=").du(name).du(";");
        }
        resultColumns.Add(StripCustomSuffix&&name.EndsWith("__c")?StringHelper.S(name,0,name.Length-3):name);
      }
    }
  }
  /// <summary>
  /// Both fields are filled by ReadResponse and read by CreateSchemaFromQuery.
  /// </summary>
  private ObjectList<string> resultColumns=new ObjectList<string>();
  private TextBuilder aliasMapping=new TextBuilder();
}
}
