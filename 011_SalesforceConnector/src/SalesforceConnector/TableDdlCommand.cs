/*
 * Turns a SQL CREATE TABLE into Salesforce metadata calls. It first creates a custom object named
 * after the lowercased table with __c added. When columns exist, it sends a field-creation call
 * for the first ten, then a profile update. Any columns beyond the tenth are passed to
 * AlterTableCommand as an ALTER TABLE ADD. Every metadata call goes through CreateObjectHandler
 * with RequestParams, and ReadResponse ignores the responses.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class TableDdlCommand:SalesforceStatementProcessor,ICommand,IExecutionContext {
  public void Execute(CommandContext context) {
    Initialize(context);
    if (ParsedStatement.GetStatementType()!=StatementType.CREATE) {
      throw ErrorFactory2.L("300","Only Tables can be used as DDL targets.");
    }
    var body=new TextBuilder();
    var extraColumns=BulkStatement.Md();
    SqlCollection<SqlColumnDefinition> overageColumns=new SqlCollection<SqlColumnDefinition>();
    // Moves every column after the first ten into overageColumns in order; for example, 23 columns
    // leave 10 here and 13 for the ALTER step.
    while (extraColumns.Size()>10) {
      var column=extraColumns.Get(10);
      overageColumns.Add(extraColumns.Get(10));
      extraColumns.Remove(column);
    }
    var actualTableName=ParsedStatement.GetStatement().GetTableName().ToLower();
    // Table Order becomes order__c as the object and name field fullName, while the label keeps
    // Order and the plural label is Orders.
    var customTableName=actualTableName+"__c";
    body.du("<createMetadata xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
    body.du("<metadata xsi:type=\"CustomObject\">");
    body.du("<fullName>"+customTableName+"</fullName>");
    body.du("<label>"+ParsedStatement.GetStatement().GetTableName()+"</label>");
    body.du("<pluralLabel>"+ParsedStatement.GetStatement().GetTableName()+"s</pluralLabel>");
    body.du("<deploymentStatus>Deployed</deploymentStatus>");
    body.du("<sharingModel>ReadWrite</sharingModel>");
    body.du("<enableActivities>true</enableActivities>");
    body.du("<nameField>");
    body.du("<fullName>"+customTableName+"</fullName>");
    body.du("<label>Name</label>");
    body.du("<type>Text</type>");
    body.du("</nameField>");
    body.du("</metadata>");
    body.du("</createMetadata>");
    RequestParams.SetValue("soapbody",body.ToString());
    RequestParams.SetValue("method","create");
    context.Execute(new CreateObjectHandler(),RequestParams,this);
    // Fields are created before the profile update, which uses the fieldNames filled by
    // BuildCreateMetadataXml.
    if (extraColumns.Size()>0) {
      var fieldNames=new ItemList<String>();
      var soapBody=BuildCreateMetadataXml(extraColumns,customTableName,fieldNames);
      RequestParams.SetValue("method","create");
      RequestParams.SetValue("soapbody",soapBody);
      context.Execute(new CreateObjectHandler(),RequestParams,this);
      soapBody=BuildUpdateProfileXml(fieldNames);
      RequestParams.SetValue("method","update");
      RequestParams.SetValue("soapbody",soapBody);
      context.Execute(new CreateObjectHandler(),RequestParams,this);
    }
    if (overageColumns.Size()>0) {
      var alterStatement=new SqlAlterTableStatement((Dialect)null);
      var addAction=new AddColumnAction(overageColumns,false,false);
      alterStatement.SetAlterTableAction(addAction);
      // The ALTER targets the name without __c when StripCustomSuffix is set, otherwise the __c
      // name.
      alterStatement.SetTable(StripCustomSuffix?new SqlTable(actualTableName):new SqlTable(customTableName));
      context.SetParameter("query",new SqlParser(alterStatement));
      context.ExecuteCommand(new AlterTableCommand(),RequestParams);
    }
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
  }
  public string GetRequestPath() {
    var path="";
    return path;
  }
}
}
