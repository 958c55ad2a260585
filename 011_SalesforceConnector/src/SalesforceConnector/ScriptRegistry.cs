/*
 * Holds the embedded XML scripts that define the Salesforce tables and stored procedures, and
 * hands them out by file name. A static constructor fills one table of script texts keyed by
 * upper-cased names such as "CREATEJOB.RSB", and passes that table to Nv on scriptsByService under
 * the key "SALESFORCE". ForService upper-cases a provider name and gives a new registry the table
 * that U returns for it, but only when ContainsKey finds the key; ForSalesforce is that call with
 * a fixed name. GetScript, HasScript and GetScriptNames then work only on the instance's scripts
 * field, upper-casing requested names the way the keys are written.
 */
namespace SalesforceConnector {
        /// <summary>
        /// Code outside the class cannot create instances, because the constructor is private, so
        /// every registry comes from ForService. Each instance reads only through its own scripts
        /// reference, while the per-service tables live in the static field and are built once.
        /// </summary>
        internal class ScriptRegistry {
                /// <summary>
                /// Shared by every instance and filled once by the static constructor. Outer keys
                /// are upper-cased service names, and each value is a table of script texts keyed
                /// by upper-cased file names with their extension, such as "SYS_TABLES.RSD". The
                /// static constructor passes only one service key here, so ForService finds a table
                /// only for names that upper-case to SALESFORCE.
                /// </summary>
                private static NameDictionary<string, NameDictionary<string, string>> scriptsByService;
                /// <summary>
                /// Starts as a freshly constructed table, not the one the static constructor fills.
                /// ForService replaces it only when the provider name is found. A registry made for
                /// any other provider keeps this fresh table, and every lookup on that registry
                /// goes to it.
                /// </summary>
                private NameDictionary<string, string> scripts = new NameDictionary<string, string>();

                /// <summary>
                /// Private and empty, so a registry can only come from ForService or ForSalesforce.
                /// Those methods decide which script table the instance reads.
                /// </summary>
                private ScriptRegistry() {

                }
                /// <summary>
                /// Runs once, before the first use of ForService or any other static member, so
                /// scriptsByService is complete before any registry is handed out. It builds only
                /// the Salesforce table. Each script is a whole XML document that opens with the
                /// same rsb namespace declaration. The pieces joined with + form one string, and
                /// the source line breaks add no newline characters, so each script arrives as a
                /// single line. Spaces inside the quoted pieces are kept as written. Every entry
                /// except SYS_EXTENSIONCOLUMNS.RSD ends in an rsb:call or rsb:push of a named
                /// operation.
                /// </summary>
                static ScriptRegistry() {
                        // Created here and then passed exactly one service key below. Any later
                        // ForService call with a different upper-cased name leaves the new
                        // registry on its fresh default table.
                        scriptsByService = new NameDictionary<string, NameDictionary<string, string>>();
                        // Collects every script text for the Salesforce service. Keys are written
                        // already upper-cased and include the extension, because GetScript
                        // upper-cases the caller's name before asking ContainsKey. For example,
                        // GetScript("CreateJob.rsb") becomes "CREATEJOB.RSB" and matches, while
                        // GetScript("CreateJob") has no extension and finds nothing.
                        NameDictionary<string, string> tables = new NameDictionary<string, string>();
                        // The key comes from ToUpper on the same spelling that ForSalesforce later
                        // passes, so both sides go through one conversion: "Salesforce" becomes
                        // "SALESFORCE" on each side. The local table is handed over here before
                        // any entry is given to it, and the calls below pass their entries to this
                        // same local object afterwards.
                        scriptsByService.Nv("Salesforce".ToUpper(), tables);
                        // A scratch builder for the two entries that are assembled through Append.
                        // It is replaced with a new StringBuilder before each of them, so the
                        // second script text does not carry the first one in front of it.
                        System.Text.StringBuilder description = null;
// Formulas table. It declares read-only string columns TableName, ColumnName and Formula. Only
// TableName is required and marked filterable, so a query supplies the table name through its
// filter. PushTableNameAs is set to TableName outside the GET block, and PickListValues does the
// same. The GET block calls salesforceadoGetFormulas and uses a bare rsb:push, which names no
// item, to return what the call yields.
tables.Nv("FORMULAS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Formulas\"" +
             " desc=\"This table lists formulas for the specified TableName.\">" +
    "<attr name=\"TableName\"             xs:type=\"string\"       readonly=\"true\"      required=\"true\"     other:filterable=\"true\"  desc=\"The name of the table. This must be specified when retrieving data from Formulas.\"/>" +
    "<attr name=\"ColumnName\"            xs:type=\"string\"       readonly=\"true\"      required=\"false\"                             desc=\"The name of the column associated with the Formula.\"/>" +
    "<attr name=\"Formula\"               xs:type=\"string\"       readonly=\"true\"      required=\"false\"                             desc=\"The formula associated with this field.\"/>" +
  "</rsb:info>" +
  "<rsb:set attr=\"PushTableNameAs\"   value=\"TableName\" />" +
  "<rsb:script method=\"GET\">" +
	  "<rsb:call op=\"salesforceadoGetFormulas\">" +
      "<rsb:push/>" +
    "</rsb:call>" +
  "</rsb:script>" +
  "</rsb:script>");
// Per-record results of a V2 bulk job. ID is the key, and JobId, RecordState and ColumnDelimiter
// are all required and filterable, so all three must come from the query's filter. The
// descriptions list the allowed RecordState and delimiter values. Instead of a dedicated
// operation, the GET block sets operationname to salesforceJobRecordResultsV2 and calls
// salesforceadoExecuteOperation, as most procedures below do. This call names its result through
// an out attribute, and the push emits the item called toout.
tables.Nv("JOBRECORDRESULTSV2.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"JobRecordResultsV2\" description=\"Retrieves a list of records for a specific job.\">" +
    "<attr name=\"ID\"                    xs:type=\"string\"       readonly=\"true\"      key=\"true\"                                   desc=\"ID of the record that was successfully processed.\" /> " +
    "<attr name=\"Created\"               xs:type=\"boolean\"      readonly=\"true\"      required=\"false\"    other:filterable=\"true\"  desc=\"The name of the table. This must be specified when retrieving data from PickListInformation.\"/>" +
    "<attr name=\"RowFromOriginalCSV\"    xs:type=\"string\"       readonly=\"true\"      required=\"false\"                             desc=\"Truncated row that was provided in the original job data upload request.\" />" +
    "<attr name=\"JobId\"                 xs:type=\"string\"       readonly=\"true\"      required=\"true\"     other:filterable=\"true\"  desc=\"Specified the unique Id of the job.\" />" +
    "<attr name=\"RecordState\"           xs:type=\"string\"       readonly=\"true\"      required=\"true\"     other:filterable=\"true\"  desc=\"Specifies the type of the records that were processed by Salesforce. Valid values are 'Successful', 'Failed', 'Unprocessed'.\" />" +
    "<attr name=\"ColumnDelimiter\"       xs:type=\"string\"       readonly=\"true\"      required=\"true\"     other:filterable=\"true\"  desc=\"The column delimiter used for CSV job data. Valid values are 'BACKQUOTE','CARET','COMMA', 'PIPE', 'SEMICOLON', 'TAB'.\" />" +
  "</rsb:info>" +
  "<rsb:script method=\"GET\">" +
    "<rsb:set attr=\"operationname\"  value=\"salesforceJobRecordResultsV2\"/>" +
	"<rsb:call op=\"salesforceadoExecuteOperation\" out=\"toout\">" +
      "<rsb:push item=\"toout\" />" +
    "</rsb:call>" +
  "</rsb:script>" +
  "</rsb:script>");
// A fresh builder for the picklist script. The whole text is added with one Append, then turned
// back into a string with ToString at the end of the statement below, which gives the same string
// the literal spells out.
description = new System.Text.StringBuilder();
	// Picklist values per table. TableName is required, and it and ColumnName are the only
	// non-read-only columns, both filterable, so ColumnName can narrow the rows to one column. The
	// ID key combines column and value as ColumnName|Picklist_Value, following its description.
	// Like Formulas, it sets PushTableNameAs to TableName and has its GET block call
	// salesforceadoPickListValues with a bare push. The finished text is registered under
	// PICKLISTVALUES.RSD only after the Append, on the same source line.
	description.Append("<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"PickListValues\"" +
             " desc=\"This table lists picklist values for the specified TableName.\">" +
    "<attr name=\"ID\"                    xs:type=\"string\"       readonly=\"true\"      key=\"true\"                                   desc=\"The unique identifier of the picklist in the format ColumnName|Picklist_Value.\" />" +
 	"<attr name=\"TableName\"             xs:type=\"string\"       readonly=\"false\"     required=\"true\"     other:filterable=\"true\"  desc=\"The name of the table. This must be specified when retrieving data from PickListInformation.\"/>" +
    "<attr name=\"ColumnName\"            xs:type=\"string\"       readonly=\"false\"     required=\"false\"    other:filterable=\"true\"  desc=\"The name of the column associated with the picklist entry. This may be optionally specified to only retrieve picklist information with regards to the specified column.\"/>" +
    "<attr name=\"PickList_Value\"        xs:type=\"string\"       readonly=\"true\"      required=\"false\"                             desc=\"The picklist value.\"/>" +
    "<attr name=\"PickList_Label\"        xs:type=\"string\"       readonly=\"true\"      required=\"false\"                             desc=\"The label for the picklist value.\"/>" +
    "<attr name=\"PickList_IsActive\"     xs:type=\"boolean\"      readonly=\"true\"      required=\"false\"                             desc=\"A boolean indicating if the picklist value is active.\"/>" +
    "<attr name=\"PickList_IsDefault\"    xs:type=\"boolean\"      readonly=\"true\"      required=\"false\"                             desc=\"A boolean indicating if this picklist value is the default value for the column it is associated with.\"/>" +
  "</rsb:info>" +
  "<rsb:set attr=\"PushTableNameAs\" value=\"TableName\" />" +
	"<rsb:script method=\"GET\">"+
  	"<rsb:call op=\"salesforceadoPickListValues\">" +
      "<rsb:push/>" +
    "</rsb:call>" +
  "</rsb:script>" +
  "</rsb:script>");tables.Nv("PICKLISTVALUES.RSD", description.ToString());
// Relationships of polymorphic columns. All columns are plain strings with no required or
// read-only flags, and only TableName is filterable. PushTableNameAs is ObjectName here, as in
// TableRelationships, instead of TableName as in Formulas and PickListValues. The GET block sets
// operationname to salesforceGetPolymorphicColumnsRelations, calls salesforceadoExecuteOperation
// with its output named out, and pushes that item.
tables.Nv("POLYMORPHICCOLUMNSRELATIONSHIPS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"PolymorphicColumnsRelationships\" description=\"Lists polymorphic columns relationships in the specified table name.\">" +
    "<attr   name=\"TableName\"              xs:type=\"string\"   desc=\"The name of the table to retrieve relationship information from.\"   other:filterable=\"true\"/>" +
    "<attr   name=\"ColumnName\"             xs:type=\"string\"   desc=\"The name of the polymorphic field.\"                                 />" +
    "<attr   name=\"SalesforceType\"         xs:type=\"string\"   desc=\"The salesforce type of the polymorphic field.\"                      />" +
    "<attr   name=\"PrimaryKeyName\"         xs:type=\"string\"   desc=\"The name of the primary key.\"                                       />" +
    "<attr   name=\"RelationshipName\"       xs:type=\"string\"   desc=\"The salesforce name of the relationship.\"                           />" +
    "<attr   name=\"ReferencedTableName\"    xs:type=\"string\"   desc=\"The name of the object the polymorphic fields relates to.\"          />" +
    "<attr   name=\"ReferencedColumnName\"   xs:type=\"string\"   desc=\"The name of the column the polymorphic fields relates to.\"          />" +
    "<attr   name=\"ForeignKeyName\"         xs:type=\"string\"   desc=\"The name of the foreign key.\"                                       />" +
  "</rsb:info>" +
  "<rsb:set attr=\"PushTableNameAs\" value=\"ObjectName\" />" +
  "<rsb:script method=\"GET\">" +
	"<rsb:set attr=\"operationname\" value=\"salesforceGetPolymorphicColumnsRelations\" />" +
	"<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
      "<rsb:push item=\"out\" />" +
    "</rsb:call>" +
  "</rsb:script>" +
"</rsb:script>");
// Connection test table. It declares no columns and has no method block. The
// salesforceadoTestConnection call with a bare push sits directly under the root script, not
// inside an rsb:script carrying a method attribute.
tables.Nv("SYS_CONNECT.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
   "<rsb:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\">"  +
  "</rsb:info>  " +
  "<rsb:call op=\"salesforceadoTestConnection\">" +
    "<rsb:push />" +
  "</rsb:call>" + 
"</rsb:script>");
// Data table behind the ordinary tables. The input named * stands for table-specific values, next
// to Table, which is required, plus SOQL and ExternalIdColumn, whose descriptions give SOQL
// precedence over the query and turn an insert into an upsert. Each method block maps one verb to
// one operation and passes the whole _input: GET to salesforceadoSelect, POST to salesforceadoAdd,
// MERGE to salesforceadoUpdate, GETDELETED to salesforceadoGetDeleted and DELETE to
// salesforceadoDelete. A new verb needs another method block of the same shape.
tables.Nv("SYS_DATA.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Sys_Data\"" +
      " desc=\"This is a system table that provides data from the specified SharePoint List. Normally you do not use this table directly. It is used when you access data from custom lists.\">"+
    "<input name=\"*\"                 desc=\"Input varies depending on the table.\" />" +
    "<input name=\"Table\"             desc=\"The name of the table.\"                 required=\"true\" />" +
    "<input name=\"SOQL\"              desc=\"Specifies the SOQL query to execute against the Salesforce servers. If this pseudo column is set from the WHERE clause it will take precedence over the original query.\" />" +
    "<input name=\"ExternalIdColumn\"  desc=\"Specifies the external Id column to use if performing an Insert. If this value is specified, an upsert will be used when the insert command is called.\" />" +
  "</rsb:info>" +
	  
  "<rsb:script method=\"GET\">" +
    "<rsb:push op=\"salesforceadoSelect\" input=\"_input\"/>" +
  "</rsb:script>" +
  "<rsb:script method=\"POST\">" +
    "<rsb:push op=\"salesforceadoAdd\" input=\"_input\"/>" +
  "</rsb:script>" +
  "<rsb:script method=\"MERGE\">" +
    "<rsb:push op=\"salesforceadoUpdate\" input=\"_input\"/>" +
  "</rsb:script>" +
	  
  "<rsb:script method=\"GETDELETED\">" +
    "<rsb:push op=\"salesforceadoGetDeleted\" input=\"_input\"/>" +
  "</rsb:script>" +
  "<rsb:script method=\"DELETE\">" +
    "<rsb:push op=\"salesforceadoDelete\" input=\"_input\"/>" +
  "</rsb:script>" +
  
  "</rsb:script>");
// Index listing. The attr elements describe each returned row, with IsUnique and IsPrimary typed
// boolean, and TableName is the single input. salesforceadoListIndexes is pushed directly at the
// top level with no method block, as in Sys_Connect.
tables.Nv("SYS_INDEXES.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Sys_Indexes\"" +
  		 " desc=\"This is a system table that lists the indexes of the table.\">" +
    "<attr name=\"IndexName\"                    desc=\"The name of the index.\" />" +
    "<attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" +
    "<attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" +
    "<attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" +
    "<attr name=\"Type\"                         desc=\"The type of the column.\" />" +
    "<attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" +
 	
    "<input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />" +
  "</rsb:info>" +
  "<rsb:push op=\"salesforceadoListIndexes\"/>"+
"</rsb:script>");
// Column metadata for the TableName input. IsKey, IsReadOnly and IsNullable are typed boolean, and
// the other columns carry no type or a string type. salesforceadoListColumns is called at the top
// level with no method block, and its results are returned with a bare rsb:push inside the call.
tables.Nv("SYS_TABLECOLUMNS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Sys_TableColumns\"" +
  		" desc=\"This is a system table that lists the metadata of the table columns.\">" +
    "<attr name=\"ColumnName\"           desc=\"The name of the column.\" />" +
    "<attr name=\"IsKey\"                desc=\"Whether or not the column is a key.\"                                xs:type=\"boolean\" />" +
    "<attr name=\"SystemDataType\"       desc=\"The data type of the column.\" />" +
    "<attr name=\"IsReadOnly\"           desc=\"Whether or not the column is read-only.\"                            xs:type=\"boolean\" />" +
    "<attr name=\"IsNullable\"           desc=\"Whether or not the column is nullable.\"                             xs:type=\"boolean\" />" +
    "<attr name=\"IsDBGenerated\"        desc=\"Whether or not the column will have a default value in Salesforce.\" xs:type=\"string\" />" +
    "<attr name=\"Description\"          desc=\"The description of the column.\" />" +

    "<input name=\"TableName\"           desc=\"The name of the table to describe.\" />" +
  "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoListColumns\">" +
    "<rsb:push/>" +
  "</rsb:call>" +
"</rsb:script>");
// Table catalog and schema changes. GET pushes salesforceadoListTables, while POST, MERGE and
// DELETE push salesforceadoCreateTable, salesforceadoAlterTable and salesforceadoDropTable. Unlike
// Sys_Data, these pushes pass no input attribute.
tables.Nv("SYS_TABLES.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"<rsb:info title=\"Sys_Tables\"" +
  		" desc=\"This is a system table that provides a list of tables.\">" +
    "<attr name=\"Id\"               desc=\"The id of the column.\" />" +
    "<attr name=\"SchemaName\"       desc=\"The name of the Schema.\" />" +
    "<attr name=\"CatalogName\"      desc=\"The name of the Catalogue.\" />" +
    "<attr name=\"Type\"             desc=\"type of columns\"  />" +
    "<attr name=\"TableName\"        desc=\"The name of the table.\" />" +
    "<attr name=\"TableType#\"        desc=\"The type of the table.\" />" +
  "</rsb:info>" +
	
  "<rsb:script method=\"GET\">" +
    "<rsb:push op=\"salesforceadoListTables\"/>"+
  "</rsb:script>" +
  "<rsb:script method=\"POST\">" +
    "<rsb:push op=\"salesforceadoCreateTable\"/>"+
  "</rsb:script>" +
  "<rsb:script method=\"MERGE\">" +
    "<rsb:push op=\"salesforceadoAlterTable\"/>"+
  "</rsb:script>" +
  "<rsb:script method=\"DELETE\">" +
    "<rsb:push op=\"salesforceadoDropTable\"/>"+
  "</rsb:script>" +
"</rsb:script>");
// Starts an empty builder for the relationships script, so its text does not follow the picklist
// script assembled earlier. That script marks both ChildsObject and RelationshipName as keys, so a
// row is identified by the pair. Like PolymorphicColumnsRelationships, it sets PushTableNameAs to
// ObjectName before its GET block.
description = new System.Text.StringBuilder();
	// Child relationships of one table. The GET block sets operationname to
	// salesforceDescribeObject and reads an out item whose fields hold comma-separated lists.
	// Inside rsb:first, each list is split on commas into indexed temp attributes. An enum over
	// temp.relationshipnames then builds one myout row per name, taking field, child table and
	// flags at the same _index and the parent from out.tablename. For example, relationshipnames
	// "Contacts,Cases" with childtables "Contact,Case" yield two rows, Contacts/Contact and
	// Cases/Case. All the lists must therefore keep one order.
	description.Append("<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"TableRelationships\"" +
             " description=\"Lists relationships in the specified table.\">" +
    "<attr name=\"ChildsObject\"        xs:type=\"string\" readonly=\"true\" key=\"true\"    description=\"The child table that is related to the specified TableName in the input.\"/>" +
    "<attr name=\"RelationshipName\"    xs:type=\"string\" readonly=\"true\" key=\"true\"    description=\"The name of the relationship.\"/>" +
    "<attr name=\"Field\"               xs:type=\"string\"                               description=\"The field the relationship is associated on. Found in the ChildsObject.\"/>" +
    "<attr name=\"ParentObject\"        xs:type=\"string\"                               description=\"The parent object in the relationship. This is the same as the input TableName.\"/>" +
    "<attr name=\"DeprecatedAndHidden\" xs:type=\"boolean\"                              description=\"Boolean indicating if the relationship is deprecated and now hidden.\"/>" +
    "<attr name=\"CascadeDelete\"       xs:type=\"boolean\"                              description=\"Boolean stating if this entity is deleted, does the child object also get deleted.\"/>" +
	
    "<input name=\"TableName\" desc=\"The name of the table to retrieve relationship information from.\" />" +
  "</rsb:info>" +
  "<rsb:set attr=\"PushTableNameAs\" value=\"ObjectName\" />" +
  "<rsb:script method=\"GET\">" +
    "<rsb:set attr=\"operationname\" value=\"salesforceDescribeObject\"/>" +
    "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
      "<rsb:first>" +
        "<rsb:enum list=\"[out.relationshipnames]\" separator=\",\">" +
          "<rsb:set attr=\"temp.relationshipnames#[_index]\" value=\"[_value]\"/>" +
        "</rsb:enum>" +
        "<rsb:enum list=\"[out.childtableRelatedFields]\" separator=\",\">" +
          "<rsb:set attr=\"temp.childtableRelatedFields#[_index]\" value=\"[_value]\"/>" +
        "</rsb:enum>" +
        "<rsb:enum list=\"[out.childtables]\" separator=\",\">" +
          "<rsb:set attr=\"temp.childtables#[_index]\" value=\"[_value]\"/>" +
        "</rsb:enum>" +
        "<rsb:enum list=\"[out.cascadeDeletes]\" separator=\",\">" +
          "<rsb:set attr=\"temp.cascadedeletes#[_index]\" value=\"[_value]\"/>" +
        "</rsb:enum>" +
        "<rsb:enum list=\"[out.deprecatedAndHiddens]\" separator=\",\">" +
          "<rsb:set attr=\"temp.deprecatedandhiddens#[_index]\" value=\"[_value]\"/>" +
        "</rsb:enum>" +
        "<rsb:enum attr=\"temp.relationshipnames\">" +
          "<rsb:set attr=\"myout.field\" value=\"[temp.childtableRelatedFields#[_index]]\"/>" +
          "<rsb:set attr=\"myout.childsobject\" value=\"[temp.childtables#[_index]]\"/>" +
          "<rsb:set attr=\"myout.RelationshipName\" value=\"[_value]\"/>" +
          "<rsb:set attr=\"myout.deprecatedandhidden\" value=\"[temp.deprecatedandhiddens#[_index]]\"/>" +
          "<rsb:set attr=\"myout.cascadedelete\" value=\"[temp.cascadeDeletes#[_index]]\"/>" +
          "<rsb:set attr=\"myout.parentobject\" value=\"[out.tablename]\"/>" +
          "<rsb:push item=\"myout\"/>" +
        "</rsb:enum>" +
      "</rsb:first>" +
    "</rsb:call>" +
  "</rsb:script >" +
  "</rsb:script>");tables.Nv("TABLERELATIONSHIPS.RSD", description.ToString());

// Aborts a bulk job. The required JobId input is copied into the id attribute, operationname is
// salesforceAbortJob, and ConstraintType is delete, the same value used by CloseJob, CloseJobV2,
// DeleteJobV2 and Undelete. Inside the call, rsb:check on out.id copies the returned id into
// out.JobID. That is why the outputs list both ID and JobID with the same description, and the
// pushed out item carries both.
tables.Nv("ABORTJOB.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"AbortJob\"" +
  		   " desc=\"Aborts a Salesforce job.\">" +
    "<input  name=\"JobId\"                     desc=\"Id of the job being aborted.\"                                                                                                                                                                                                                                                                                                                                       required=\"true\"   />" +
 
    "<output name=\"ID\"                        desc=\"The Id of the job.\"                                                                                                                                                                                                                                                                                                                                                                   />" +
    "<output name=\"JobID\"                     desc=\"The Id of the job.\"                                                                                                                                                                                                                                                                                                                                                                   />" +
    "<output name=\"ObjectName\"                desc=\"The name of the object to be used with the job.\"                                                                                                                                                                                                                                                                                                                                      />" +
    "<output name=\"Operation\"                 desc=\"The operation for the job. For example, delete, insert, query, upsert, update, or hardDelete.\"                                                                                                                                                                                                                                                                                        />" +
    "<output name=\"ApiVersion\"                desc=\"The API version of the job set in the URI when the job was created. The earliest supported version is 17.0.\"                                                                                                                                                                                                                                                                          />" +
    "<output name=\"ApexProcessingTime\"        desc=\"The number of milliseconds taken to process triggers and other processes related to the job data. This is the sum of the equivalent times in all batches in the job. This does not include the time used for processing asynchronous and batch Apex operations. If there are no triggers, the value is 0. This field is available in API version 19.0 and later.\"                     />" +
    "<output name=\"ApiActiveProcessingTime\"   desc=\"The number of milliseconds taken to actively process the job. This value includes ApexProcessingTime, but not the time the job waited in the queue to be processed or the time required for serialization and deserialization. This is the sum of the equivalent times in all batches in the job. This field is available in API version 19.0 and later.\"                             />" +
    "<output name=\"AssignmentRuleId\"          desc=\"The Id of a specific assignment rule to run for a case or a lead. The assignment rule can be active or inactive.\"                                                                                                                                                                                                                                                                     />" +
    "<output name=\"ConcurrencyMode\"           desc=\"The concurrency mode for the job. The valid values are: parallel and serial.\"                                                                                                                                                                                                                                                                                                         />" +
    "<output name=\"ContentType\"               desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML.\"                                                                                                                                                                                                                                                                                                  />" +
    "<output name=\"CreatedById\"               desc=\"Id of the user who created the job.\"                                                                                                                                                                                                                                                                                                                                                  />" +
    "<output name=\"CreatedDate\"               desc=\"Date the job was created.\"                                                                                                                                                                                                                                                                                                                                                            />" +
    "<output name=\"ExternalIdFieldName\"       desc=\"The name of the external Id field for an upsert. \"                                                                                                                                                                                                                                                                                                                                    />" +
    "<output name=\"NumberBatchesCompleted\"    desc=\"The number of batches that have been completed for this job.\"                                                                                                                                                                                                                                                                                                                         />" +
    "<output name=\"NumberBatchesQueued\"       desc=\"The number of batches queued for this job. \"                                                                                                                                                                                                                                                                                                                                          />" +
    "<output name=\"NumberBatchesFailed\"       desc=\"The number of batches that have failed for this job. \"                                                                                                                                                                                                                                                                                                                                />" +
    "<output name=\"NumberBatchesInProgress\"   desc=\"The number of batches that are in progress for this job. \"                                                                                                                                                                                                                                                                                                                            />" +
    "<output name=\"NumberBatchesTotal\"        desc=\"The number of total batches currently in the job. This value increases as more batches are added to the job. When the jobstate is Closed or Failed, this number represents the final total. The job is complete when NumberBatchesTotal equals the sum of NumberBatchesCompleted and NumberBatchesFailed.\"                                                                            />" +
    "<output name=\"NumberRecordsFailed\"       desc=\"The number of records that were not processed successfully in this job. This field is available in API version 19.0 and later.\"                                                                                                                                                                                                                                                       />" +
    "<output name=\"NumberRecordsProcessed\"    desc=\"The number of records already processed. This number increases as more batches are processed.\"                                                                                                                                                                                                                                                                                        />" +
    "<output name=\"NumberRetries\"             desc=\"The number of times that Salesforce attempted to save the results of an operation. The repeated attempts are due to a problem, such as a lock contention.\"                                                                                                                                                                                                                            />" +
    "<output name=\"State\"                     desc=\"The state of the job. For example, Open, Closed, Aborted, or Failed.\"                                                                                                                                                                                                                                                                                                                 />" +
    "<output name=\"SystemModStamp\"            desc=\"Date and time in the UTC time zone when the job finished.\"                                                                                                                                                                                                                                                                                                                            />" +
    "<output name=\"TotalProcessingTime\"       desc=\"The number of milliseconds taken to process the job. This is the sum of the total processing times for all batches in the job. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"                                                                                                                                       />" +
  "</rsb:info>" +
  "<rsb:set attr=\"id\"                  value=\"[_input.JobId]\" />" +
  "<rsb:set attr=\"operationname\"       value=\"salesforceAbortJob\" />" +
  "<rsb:set attr=\"ConstraintType\"      value=\"delete\"/>" +
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:check attr=\"out.id\">" +
      "<rsb:set attr=\"out.JobID\" value=\"[out.id]\" />" +
    "</rsb:check>" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Closes a bulk job with the same shape and output list as AbortJob; only operationname differs,
// here salesforceCloseJob. JobId goes into id, ConstraintType is delete, and the id-to-JobID copy
// under rsb:check runs before the push. AbortJob, CreateJob and GetJob declare the same output
// columns, so a change to this list has to be made in all four to keep them alike.
tables.Nv("CLOSEJOB.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CloseJob\"" +
             " desc=\"Closes a Salesforce job.\">" +
    "<input name=\"JobId\"                    desc=\"Id of the job being closed.\"           required=\"true\" />" +
    
    "<output name=\"ID\"                      desc=\"The Id of the job.\"/>" +
    "<output name=\"JobID\"                   desc=\"The Id of the job.\"/>" +
    "<output name=\"ObjectName\"              desc=\"The name of the object to be used with the job.\"/>" +
    "<output name=\"Operation\"               desc=\"The operation for the job. For example, delete, insert, query, upsert, update, or hardDelete.\"/>" +
    "<output name=\"ApiVersion\"              desc=\"The API version of the job set in the URI when the job was created. The earliest supported version is 17.0.\"/>" +
    "<output name=\"ApexProcessingTime\"      desc=\"The number of milliseconds taken to process triggers and other processes related to the job data. This is the sum of the equivalent times in all batches in the job. This does not include the time used for processing asynchronous and batch Apex operations. If there are no triggers, the value is 0. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"ApiActiveProcessingTime\" desc=\"The number of milliseconds taken to actively process the job. This value includes ApexProcessingTime, but does not include the time the job waited in the queue to be processed or the time required for serialization and deserialization. This is the sum of the equivalent times in all batches in the job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"AssignmentRuleId\"        desc=\"The Id of a specific assignment rule to run for a case or a lead. The assignment rule can be active or inactive.\"/>" +
    "<output name=\"ConcurrencyMode\"         desc=\"The concurrency mode for the job. The valid values are: parallel and serial.\"/>" +
    "<output name=\"ContentType\"             desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML.\"/>" +
    "<output name=\"CreatedById\"             desc=\"Id of the user who created the job.\"/>" +
    "<output name=\"CreatedDate\"             desc=\"Date the job was created.\"/>" +
    "<output name=\"ExternalIdFieldName\"     desc=\"The name of the external Id field for an upsert. \"/>" +
    "<output name=\"NumberBatchesCompleted\"  desc=\"The number of batches that have been completed for this job.\"/>" +
    "<output name=\"NumberBatchesQueued\"     desc=\"The number of batches queued for this job. \"/>" +
    "<output name=\"NumberBatchesFailed\"     desc=\"The number of batches that have failed for this job. \"/>" +
    "<output name=\"NumberBatchesInProgress\" desc=\"The number of batches that are in progress for this job. \"/>" +
    "<output name=\"NumberBatchesTotal\"      desc=\"The number of total batches currently in the job. This value increases as more batches are added to the job. When the jobstate is Closed or Failed, this number represents the final total. The job is complete when NumberBatchesTotal equals the sum of NumberBatchesCompleted and NumberBatchesFailed.\"/>" +
    "<output name=\"NumberRecordsFailed\"     desc=\"The number of records that were not processed successfully in this job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"NumberRecordsProcessed\"  desc=\"The number of records already processed. This number increases as more batches are processed.\"/>" +
    "<output name=\"NumberRetries\"           desc=\"The number of times that Salesforce attempted to save the results of an operation. The repeated attempts are due to a problem, such as a lock contention.\"/>" +
    "<output name=\"State\"                   desc=\"The state of the job. For example, Open, Closed, Aborted, or Failed.\"/>" +
    "<output name=\"SystemModStamp\"          desc=\"Date and time in the UTC time zone when the job finished.\"/>" +
    "<output name=\"TotalProcessingTime\"     desc=\"The number of milliseconds taken to process the job. This is the sum of the total processing times for all batches in the job. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "</rsb:info>" +
  
  "<rsb:set attr=\"id\"                    value=\"[_input.JobId]\" />" +
  "<rsb:set attr=\"operationname\"         value=\"salesforceCloseJob\"/>" +
  "<rsb:set attr=\"ConstraintType\"        value=\"delete\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:check attr=\"out.id\">" +
      "<rsb:set attr=\"out.JobID\" value=\"[out.id]\"/>" +
    "</rsb:check>" +
	
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Closes or aborts a V2 job depending on the required State input, which its description sets to
// UploadComplete or Aborted. Unlike CloseJob, it copies no input into attributes before the call.
// It names its result through out instead of output and pushes the item called toout, whose only
// declared output is Closed.
tables.Nv("CLOSEJOBV2.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CloseJobV2\"" +
             " desc=\"Closes or aborts a Salesforce job.\">" +
    "<input name=\"JobId\"         desc=\"Id of the job being closed.\"                                                                        required=\"true\" />" +
    "<input name=\"State\"         desc=\"The state to update the job to. Use UploadComplete to close a job, or Aborted to abort a job.\"      required=\"true\" />" +

    "<output name=\"Closed\"       desc=\"Whether the Job was closed or not.\"/> " +
  "</rsb:info>" +
 
  "<rsb:set attr=\"operationname\"       value=\"salesforceCloseJobV2\"/>" +
  "<rsb:set attr=\"ConstraintType\"      value=\"delete\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" out=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>"+
	
"</rsb:script>");
// Converts a lead through salesforceConvertLead. Every input name carries a trailing #, and only
// ConvertedStatus and LeadId are marked required. ConstraintType lists insert, update and delete.
// Only the job and batch creators, which add upsert, use a longer list among these procedures.
// SendNotificationEmail defaults to FALSE, and the toout item is pushed as the call returns it.
tables.Nv("CONVERTLEAD.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"ConvertLead\" description=\"Converts a Lead into an Account, Contact, or (optionally) an Opportunity.\">" +
    "<input name=\"AccountId#\"                    description=\"ID of the Account into which the lead will be merged. Required only when updating an existing account, including person accounts. If no accountID is specified, then the API creates a new account. To create a new account, the client application must be logged in with sufficient access rights. To merge a lead into an existing account, the client application must be logged in with read/write access to the specified account. The account name and other existing data are not overwritten.\" />" +
    "<input name=\"ContactId#\"                    description=\"ID of the Contact into which the lead will be merged (this contact must be associated with the specified accountId, and an accountId must be specified). Required only when updating an existing contact. If you are converting a lead into a person account, do not specify the contactId or an error will result. Specify only the accountId of the person account. If no contactID is specified, then the API creates a new contact that is implicitly associated with the Account. To create a new contact, the client application must be logged in with sufficient access rights. To merge a lead into an existing contact, the client application must be logged in with read/write access to the specified contact. The contact name and other existing data are not overwritten (unless overwriteLeadSource is set to true, in which case only the LeadSource field is overwritten).\" />" +
    "<input name=\"ConvertedStatus#\"              description=\"Valid LeadStatus value for a converted lead. Required. To obtain the list of possible values, the client application queries the LeadStatus object.\"   required=\"true\" />" +
    "<input name=\"DoNotCreateOpportunity#\"       description=\"Specifies whether to create an Opportunity during lead conversion (false, the default) or not (true). Set this flag to true only if you do not want to create an opportunity from the lead. An opportunity is created by default.\" />" +

    "<input name=\"LeadId#\"                       description=\"ID of the Lead to convert. Required.\"                                                                        required=\"true\" />" +
    "<input name=\"OpportunityName#\"              description=\"Name of the opportunity to create. If no name is specified, then this value defaults to the company name of the lead. The maximum length of this field is 80 characters. If doNotCreateOpportunity argument is true, then no Opportunity is created and this field must be left blank; otherwise, an error is returned.\" />" +
    "<input name=\"OverwriteLeadSource#\"          description=\"Specifies whether to overwrite the LeadSource field on the target Contact object with the contents of the LeadSource field in the source Lead object (true), or not (false, the default). To set this field to true, the client application must specify a contactId for the target contact.\" />" +
    "<input name=\"OwnerId#\"                      description=\"Specifies the ID of the person to own any newly created account, contact, and opportunity. If the client application does not specify this value, then the owner of the new object will be the owner of the lead. Not applicable when merging with existing objects-if an ownerId is specified, the API does not overwrite the ownerId field in an existing account or contact.\" />" +
    "<input name=\"SendNotificationEmail#\"        description=\"Specifies whether to send a notification email to the owner specified in the ownerId (true) or not (false, the default).\" default=\"FALSE\" />" +
 
    "<output name=\"AccountId\"                    desc=\"ID of the new Account (if a new account was specified) or the ID of the account specified when convertLead() was invoked.\" />" +
    "<output name=\"ContactId\"                    desc=\"ID of the new Contact (if a new contact was specified) or the ID of the contact specified when convertLead() was invoked. \" />" +
    "<output name=\"LeadId\"                       desc=\"ID of the converted Lead.\"/>" +
    "<output name=\"OpportunityId\"                desc=\"ID of the new Opportunity, if one was created when convertLead() was invoked.\"/>" +
    "<output name=\"Success\"                      desc=\"Indicates whether the convertLead() call succeeded (true) or not (false) for this object.\"/>" +
	"<output name=\"Errors\"                       desc=\"If an error occurred during the create() call, an array of one or more Error objects providing the error code and description.\"/>" +
  "</rsb:info>" +
 
  "<rsb:set attr=\"operationname\"        value=\"salesforceConvertLead\"/>" +
  "<rsb:set attr=\"ConstraintType\"       value=\"insert,update,delete\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Adds a batch to an existing job. JobId, Aggregate and ContentType are copied into the id,
// aggregate and contenttype attributes before salesforceCreateBatch runs, and ContentType defaults
// to XML unless a CSV batch query is wanted. ConstraintType is insert,update,delete,upsert. The
// declared outputs match GetBatch column for column, so the two lists describe the same batch
// record.
tables.Nv("CREATEBATCH.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CreateBatch\"" +
             " desc=\"Creates a Salesforce batch.\">" +
    "<input name=\"JobId\"                       desc=\"Id of the job the batch is being added to.\"                                                     required=\"true\" />" +
    "<input name=\"Aggregate\"                   desc=\"The aggregate of objects being added. Specifies the query to use if performing a batch query.\"  required=\"true\" />" +
    "<input name=\"ContentType\"                 desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML. Set the value to CSV if performing a batch query\" default=\"XML\" />" +
   
    "<output name=\"ID\"                         desc=\"The Id of the batch.\"/>" +
    "<output name=\"ApexProcessingTime\"         desc=\"The number of milliseconds taken to process triggers and other processes related to the batch data. If there are no triggers, the value is 0. This does not include the time used for processing asynchronous and batch Apex operations. See also ApiActiveProcessingTime and TotalProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"ApiActiveProcessingTime\"    desc=\"The number of milliseconds taken to actively process the batch. This value includes ApexProcessingTime, but not the time the batch waited in the queue to be processed or the time required for serialization and deserialization. See also TotalProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"CreatedDate\"                desc=\"The date and time in the UTC time zone when the batch was created. This is not the time processing began, but the time the batch was added to the job.\"/>" +
    "<output name=\"NumberRecordsFailed\"        desc=\"The unique, 18 character Id for the job associated with this batch.\"/>" +
    "<output name=\"NumberRecordsProcessed\"     desc=\"The number of records processed in this batch at the time the request was sent. This number increases as more batches are processed. \"/>" +
    "<output name=\"State\"                      desc=\"The current state of processing for the batch. For instance, Queued, InProgress, Completed, Failed, or Not Processed.\"/>" +
    "<output name=\"StateMessage\"               desc=\"Contains details about the state. For example, if the state value is Failed, this field contains the reasons for failure. If there are multiple failures, the message may be truncated. If so, fix the known errors and resubmit the batch: Even if the batch failed, some records could have been completed successfully.\"/>" +
    "<output name=\"SystemModstamp\"             desc=\"The date and time in the UTC time zone that processing ended. This is only valid when the state is Completed.\"/>" +
    "<output name=\"TotalProcessingTime\"        desc=\"The number of milliseconds taken to process the batch. This excludes the time the batch waited in the queue to be processed. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"/>" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"id\"                      value=\"[_input.JobId]\" />" +
  "<rsb:set attr=\"aggregate\"               value=\"[_input.Aggregate]\" />" +
  "<rsb:set attr=\"contenttype\"             value=\"[_input.ContentType]\" />" +
  "<rsb:set attr=\"operationname\"           value=\"salesforceCreateBatch\"/>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"insert,update,delete,upsert\"/>" +

  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Creates a bulk job. ObjectName and Action are required, ConcurrencyMode defaults to Parallel and
// ContentType to XML, and ChunkSize is described as applying only to query actions. No input is
// copied into attributes before the call. operationname is salesforceCreateJob with ConstraintType
// insert,update,delete,upsert. The returned id is copied into JobID under rsb:check, as in
// AbortJob, CloseJob and GetJob.
tables.Nv("CREATEJOB.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CreateJob\"" +
             " desc=\"Add a Salesforce object entry.\">" +
    "<input name=\"ObjectName\"               desc=\"Name of the object to be used for the job (i.e., Account, Campaign, Event, etc.)\"              required=\"true\" />" +
    "<input name=\"Action\"                   desc=\"Type of action to use in the job. For example, insert, update, upsert, delete or query.\"       required=\"true\" />" +
    "<input name=\"ConcurrencyMode\"          desc=\"The concurrency mode for the job. The valid values are Parallel or Serial. Parallel: Process batches in parallel mode. This is the default value. Serial: Process batches in serial mode. Processing in parallel can cause database contention. When this is severe, the job may fail. If you experience this issue, submit the job with serial concurrency mode. This guarantees that batches are processed one at a time. Note that using this option may significantly increase the processing time for a job.\" values=\"Parallel,Serial\" default=\"Parallel\" />" +
    "<input name=\"ContentType\"              desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML.\" default=\"XML\" /> " +
    "<input name=\"ExternalIdColumn\"         desc=\"Specifies the external Id column to use if performing an upsert.\" />" +
    "<input name=\"ChunkSize\"                desc=\"Salesforce recommends that you enable chunking when querying tables with more than 10 million records or when a bulk query consistently times out. If chunksize is specified the query is split into multiple batches. Use this paramter only if action value is query.\"/>" +
	
    "<output name=\"ID\"                      desc=\"The Id of the job created.\"/>" +
    "<output name=\"JobID\"                   desc=\"The Id of the job.\"/>" +
    "<output name=\"ObjectName\"              desc=\"The name of the object to be used with the job.\"/>" +
    "<output name=\"Operation\"               desc=\"The operation for the job. For example, delete, insert, query, upsert, update, or hardDelete.\"/>" +
    "<output name=\"ApiVersion\"              desc=\"The API version of the job set in the URI when the job was created. The earliest supported version is 17.0.\"/>" +
    "<output name=\"ApexProcessingTime\"      desc=\"The number of milliseconds taken to process triggers and other processes related to the job data. This is the sum of the equivalent times in all batches in the job. This does not include the time used for processing asynchronous and batch Apex operations. If there are no triggers, the value is 0. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"ApiActiveProcessingTime\" desc=\"The number of milliseconds taken to actively process the job. This value includes ApexProcessingTime but not the time the job waited in the queue to be processed or the time required for serialization and deserialization. This is the sum of the equivalent times in all batches in the job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"AssignmentRuleId\"        desc=\"The Id of a specific assignment rule to run for a case or a lead. The assignment rule can be active or inactive.\"/>" +
    "<output name=\"ConcurrencyMode\"         desc=\"The concurrency mode for the job. The valid values are: parallel and serial.\"/>" +
    "<output name=\"ContentType\"             desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML.\"/>" +
    "<output name=\"CreatedById\"             desc=\"Id of the user who created the job.\"/>" +
    "<output name=\"CreatedDate\"             desc=\"Date the job was created.\"/>" +
    "<output name=\"ExternalIdFieldName\"     desc=\"The name of the external Id field for an upsert. \"/>" +
    "<output name=\"NumberBatchesCompleted\"  desc=\"The number of batches that have been completed for this job.\"/>" +
    "<output name=\"NumberBatchesQueued\"     desc=\"The number of batches queued for this job. \"/>" +
    "<output name=\"NumberBatchesFailed\"     desc=\"The number of batches that have failed for this job. \"/>" +
    "<output name=\"NumberBatchesInProgress\" desc=\"The number of batches that are in progress for this job. \"/>" +
    "<output name=\"NumberBatchesTotal\"      desc=\"The number of total batches currently in the job. This value increases as more batches are added to the job. When the jobstate is Closed or Failed, this number represents the final total. The job is complete when NumberBatchesTotal equals the sum of NumberBatchesCompleted and NumberBatchesFailed.\"/>" +
    "<output name=\"NumberRecordsFailed\"     desc=\"The number of records that were not processed successfully in this job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"NumberRecordsProcessed\"  desc=\"The number of records already processed. This number increases as more batches are processed.\"/>" +
    "<output name=\"NumberRetries\"           desc=\"The number of times that Salesforce attempted to save the results of an operation. The repeated attempts are due to a problem, such as a lock contention.\"/>" +
    "<output name=\"State\"                   desc=\"The state of the job. For example, Open, Closed, Aborted, or Failed.\"/>" +
    "<output name=\"SystemModStamp\"          desc=\"Date and time in the UTC time zone when the job finished.\"/>" +
    "<output name=\"TotalProcessingTime\"     desc=\"The number of milliseconds taken to process the job. This is the sum of the total processing times for all batches in the job. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"/>" +
  "</rsb:info>" +
 
  "<rsb:set attr=\"operationname\"        value=\"salesforceCreateJob\"/>" +
  "<rsb:set attr=\"ConstraintType\"       value=\"insert,update,delete,upsert\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:check attr=\"out.id\">" +
      "<rsb:set attr=\"out.JobID\" value=\"[out.id]\"/>" +
    "</rsb:check>" +
	
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Creates a V2 job through salesforceCreateJobV2. MultiPartRequest is the only input typed
// boolean, and its description pairs it with CSVFilePath. Among the outputs is ContentUrl, which
// UploadJobDataV2 takes as a required input. A V2 flow therefore runs CreateJobV2, then
// UploadJobDataV2 with that URL, then CloseJobV2 to move the job on. The result is pushed from the
// toout item named through the out attribute.
tables.Nv("CREATEJOBV2.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CreateJobV2\"" +
  			 " description=\"Creates a job, which represents a bulk operation (and associated data) that is sent to Salesforce for asynchronous processing. Provide job data via an Upload Job Data request, or as part of a multipart create job request.\">" +
    "<input name=\"ObjectName\"                               description=\"Name of the object to be used for the job (i.e., Account, Campaign, Event, etc.)\"                 required=\"true\" />" +
    "<input name=\"Action\"                                   description=\"Type of action to use in the job. Valid values are 'insert', 'delete', 'update' or 'upsert'.\"     required=\"true\" />" +
    "<input name=\"ExternalIdColumn\"                         description=\"The external ID field in the object being updated. Only needed for upsert operations. Field values must also exist in CSV job data.\" />" +
    "<input name=\"ColumnDelimiter\"                          description=\"The column delimiter used for CSV job data. The default value is COMMA. Valid values are 'BACKQUOTE','CARET','COMMA', 'PIPE', 'SEMICOLON', 'TAB'.\" />" +
    "<input name=\"LineEnding\"                               description=\"The line ending used for CSV job data, marking the end of a data row. The default is LF. Valid values are 'LF' and 'CRLF'.\" />" +
    "<input name=\"MultiPartRequest\"    xs:type=\"boolean\"    description=\"Enable this feature only when the total size of the CSV data does not exceed 20,000 characters. You must also specify the path of your CSV file.\" />" +
    "<input name=\"CSVFilePath\"                              description=\"Specifies the path of your CSV File.\" />" +

    "<output name=\"ID\"                                      description=\"The Id of the job created.\" />" +
    "<output name=\"State\"                                   description=\"The state of the job. For example, 'Open', 'Closed', 'Aborted', or 'Failed'.\" />" +
    "<output name=\"JobType\"                                 description=\"The type of the job. Values include:  'BigObjectIngest', 'Classic', 'V2Ingest'.\" />" +
    "<output name=\"ContentUrl\"                              description=\"The URL to use for 'Upload Job Data' requests for this job. Only valid if the job is in Open state.\" />" +
    "<output name=\"ContentType\"                             description=\"The format of the data being processed. Only CSV is supported.\" />" +
    "<output name=\"CreatedDate\"                             description=\"The date and time in the UTC time zone when the job was created.\" />" +
    "<output name=\"CreatedById\"                             description=\"The ID of the user who created the job.\" />" +
    "<output name=\"ConcurrencyMode\"                         description=\"The concurrency mode for the job. The valid values are: parallel and serial.\" />" +
    "<output name=\"SystemModStamp\"                          description=\"Date and time in the UTC time zone when the job finished.\" />" +
  "</rsb:info>" +
  "<rsb:set attr=\"operationname\"         value=\"salesforceCreateJobV2\"/>" +
  "<rsb:set attr=\"ConstraintType\"        value=\"insert,update,delete,upsert\"/>" + 
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" out=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Generates a schema file from a report. ReportName and ReportId are required, and attribute
// quoting mixes single and double quotes, which XML treats alike. ConstraintType is createschema,
// as in CreateSchema. UseReportAPI is set to true, the same flag GetCustomReport sets, before
// salesforceadoCreateReportSchema runs. Results come back through a bare push and are declared as
// Success and SchemaFile.
tables.Nv("CREATEREPORTSCHEMA.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CreateReportSchema\"" +
             " desc=\"Creates a schema file based on the specified report.\">" +
    "<input name=\"ReportName\"                  desc=\"The name for the new table.\"                    required='true' />" +
    "<input name=\"ReportId\"                    desc=\"The Id for the report in Salesforce.\"           required=\"true\"/>" +
    "<input name=\"Description\"                 desc=\"An optional description for the table.\" />" +
    "<input name=\"OutputFolder\"                desc=\"The path to output the new schema file to.  The value for the Location connection string property will be used by default.\" />" +
    
    "<output name=\"Success\"                    desc='Whether or not the schema was created successfully.'/>" +
    "<output name='SchemaFile'                 desc='The generated schema file.'/>" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"ConstraintType\"          value=\"createschema\"/>" +
  "<rsb:set attr=\"UseReportAPI\"            value=\"true\"/>" +
  "<rsb:call op=\"salesforceadoCreateReportSchema\">" +
    "<rsb:push />" +
  "</rsb:call>" +
  "</rsb:script>");
// Generates a schema file from a SOQL query for the required TableName. It sets ConstraintType to
// createschema and calls salesforceadoCreateSchema directly instead of going through
// salesforceadoExecuteOperation. The bare push returns what the call yields, declared as Result
// and SchemaFile.
tables.Nv("CREATESCHEMA.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"CreateSchema\"" +
             " desc=\"Creates a schema file for the specified SOQL query.\">" +
    "<input name=\"TableName\"         desc=\"The name of the table for which to create a schema.\"          required=\"True\"/>" +
    "<input name=\"SOQL\"              desc=\"The SOQL query to issue to Salesforce.\"/>" +
    "<input name=\"TableDescription\"  desc=\"An optional description of the table.\"/>" +
    
    "<output name=\"Result\"           desc=\"Returns Success or Failure.\"/>" +
    "<output name=\"SchemaFile\"       desc=\"The generated schema file.\"/>" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"ConstraintType\"          value=\"createschema\"/>" +
  "<rsb:call op=\"salesforceadoCreateSchema\">" +
    "<rsb:push/>" +
  "</rsb:call>" +
"</rsb:script>");
// Deletes a V2 job by JobId through salesforceDeleteJobV2 with ConstraintType delete. Its
// description lists the states the job must be in first. Like the other V2 procedures, it names
// the result with out and pushes toout, whose declared output is Deleted.
tables.Nv("DELETEJOBV2.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"DeleteJobV2\"" +
             " desc=\"Deletes a job. To be deleted, a job must have a state of UploadComplete, JobComplete, Aborted, or Failed.\">" +
    "<input name=\"JobId\"           desc=\"Id of the job being deleted.\"                         required=\"true\" />" +
    
    "<output name=\"Deleted\"        desc=\"Whether the Job was successfully deleted or not.\"/>" +
	"</rsb:info>" +
	
  "<rsb:set attr=\"operationname\"       value=\"salesforceDeleteJobV2\"/>" +
  "<rsb:set attr=\"ConstraintType\"      value=\"delete\"/>"+
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" out=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Downloads attachments of the required ObjectId through salesforceadoDownloadAttachment, called
// directly without an operationname. Leaving both Id and Name unset selects every attachment, and
// LightningMode switches the source to Salesforce Files and rules out lookup by name. The pushed
// out items carry FileName and FullPath, and files go to LocalPath or, when that is empty, the
// current execution path.
tables.Nv("DOWNLOADATTACHMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Download Attachment\" desc=\"Downloads the attachment or attachments associated with a specific entity in Salesforce.\">" +
    "<input name=\"ObjectId\"              desc=\"The Id of the object to download attachments for.\"                                                  required=\"true\" />" +
    "<input name=\"Id\"                    desc=\"The Id of the attachment to download. If neither Name nor Id are specified, all attachments will be downloaded.\" />" +
    "<input name=\"Name\"                  desc=\"The name of the attachment to download. If neither Name nor Id are specified, all attachments will be downloaded.\" />" +
    "<input name=\"LocalPath\"             desc=\"The local path to save the files to. If no path is specified, the current execution path is used.\" />" +
    "<input name=\"LightningMode\"         desc=\"Defaults to false. If set to 'True' the file will be downloaded from the list of 'Salesforce Files'. If you used UploadAttachment with 'LightningMode' to true, you should also set it to true when using this stored procedure, to download the uploaded file. Also downloading the attachment by name is not supported when this is set to true. You should either specify the Id of the file, or download all the attachment of the specified ObjectId.\" />" +
 
    "<output name=\"FileName\"             desc=\"The name of the downloaded file.\"/>" +
    "<output name=\"FullPath\"             desc=\"The full path (including name) of the downloaded file.\"/>" +
    "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoDownloadAttachment\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Same shape as DownloadDocument, but it calls salesforceadoDownloadContentDocument. Id and Title
// are both optional, and leaving both unset downloads every content document. No ConstraintType is
// set, as in all three download procedures.
tables.Nv("DOWNLOADCONTENTDOCUMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Download Content Document\"" +
             " desc=\"Downloads the content document or documents in Salesforce.\">" +
    "<input name=\"Id\"                        desc=\"The Id of the content document to download. If Title or Id are not specified, all content documents will be downloaded.\" />" +
    "<input name=\"Title\"                      desc=\"The title of the content document to download. If Title or Id are not specified, all content documents will be downloaded.\" />" +
    "<input name=\"LocalPath\"                 desc=\"The local path to save the files to. If no path is specified, the current execution path is used.\" />" +
	 
    "<output name=\"FileName\"                 desc=\"The name of the downloaded file.\"/>" +
    "<output name=\"FullPath\"                 desc=\"The full path (including name) of the downloaded file.\"/>" +
    "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoDownloadContentDocument\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Downloads documents through salesforceadoDownloadDocument. Id, Name and Folderid narrow the
// selection and none is required, so a call with none of them asks for all documents. The download
// procedures set no ConstraintType, while the three upload procedures set insert,update.
tables.Nv("DOWNLOADDOCUMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Download Document\"" +
             " desc=\"Downloads the document or documents in Salesforce.\">" +
    "<input name=\"Id\"                        desc=\"The Id of the document to download. If Name, Id or Folderid are not specified, all documents will be downloaded.\" />" +
    "<input name=\"Name\"                      desc=\"The name of the document to download. If Name, Id or Folderid are not specified, all documents will be downloaded.\" />" +
    "<input name=\"Folderid\"                  desc=\"The folder id of the documents to download. If Name, Id or Folderid are not specified, all documents will be downloaded.\" />" +
    "<input name=\"LocalPath\"                 desc=\"The local path to save the files to. If no path is specified, the current execution path is used.\" />" +
	 
    "<output name=\"FileName\"                 desc=\"The name of the downloaded file.\"/>" +
    "<output name=\"FullPath\"                 desc=\"The full path (including name) of the downloaded file.\"/>" +
    "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoDownloadDocument\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Reads one batch. The JobId and BatchId inputs are copied into jobid and batchid before
// salesforceGetBatch runs, and the out item is pushed unchanged. The job id lands in jobid here,
// while AbortJob, CloseJob, CreateBatch and GetJob put it into id, so each procedure's attribute
// name has to match what its operation reads.
tables.Nv("GETBATCH.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetBatch\"" +
             " desc=\"Gets information about a Salesforce batch.\">" +
    "<input name=\"JobId\"                       desc=\"Id of the job the batch is associated with.\"    required=\"true\" />" +
    "<input name=\"BatchId\"                     desc=\"Id of the batch being retrieved.\"               required=\"true\" />" +
    
    "<output name=\"ID\"                         desc=\"The Id of the batch.\"/>" +
    "<output name=\"ApexProcessingTime\"         desc=\"The number of milliseconds taken to process triggers and other processes related to the batch data. If there are no triggers, the value is 0. This does not include the time used for processing asynchronous and batch Apex operations. See also ApiActiveProcessingTime and TotalProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"ApiActiveProcessingTime\"    desc=\"The number of milliseconds taken to actively process the batch. This value includes ApexProcessingTime but not the time the batch waited in the queue to be processed or the time required for serialization and deserialization. See also TotalProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"CreatedDate\"                desc=\"The date and time in the UTC time zone when the batch was created. This is not the time processing began, but the time the batch was added to the job.\"/>" +
    "<output name=\"NumberRecordsFailed\"        desc=\"The unique, 18-character Id for the job associated with this batch.\"/>" +
    "<output name=\"NumberRecordsProcessed\"     desc=\"The number of records processed in this batch at the time the request was sent. This number increases as more batches are processed. \"/>" +
    "<output name=\"State\"                      desc=\"The current state of processing for the batch. For instance, Queued, InProgress, Completed, Failed, or Not Processed.\"/>" +
    "<output name=\"StateMessage\"               desc=\"Contains details about the state. For example, if the state value is Failed, this field contains the reasons for failure. If there are multiple failures, the message may be truncated. If so, fix the known errors and resubmit the batch. Even if the batch failed, some records could have been completed successfully.\"/>" +
    "<output name=\"SystemModstamp\"             desc=\"The date and time in the UTC time zone that processing ended. This is only valid when the state is Completed.\"/>" +
    "<output name=\"TotalProcessingTime\"        desc=\"The number of milliseconds taken to process the batch. This excludes the time the batch waited in the queue to be processed. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"/>" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"jobid\"           value=\"[_input.JobID]\" />" +
  "<rsb:set attr=\"batchid\"         value=\"[_input.BatchID]\" />" +
  "<rsb:set attr=\"operationname\"   value=\"salesforceGetBatch\" />" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Reads the per-record results of one batch through salesforceGetBatchResults. JobId, BatchId and
// ContentType are copied into jobid, batchid and contenttype, and ContentType defaults to XML. The
// Errors_ outputs give the failing fields, the message and the status code next to ID, Created and
// Success for each result row.
tables.Nv("GETBATCHRESULTS.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetBatchResults\"" +
             " desc=\"Gets the results of a Salesforce batch.\">" +
    "<input name=\"JobId\"                       desc=\"Id of the job the batch is associated with.\"          required=\"true\" />" +
    "<input name=\"BatchId\"                     desc=\"Id of the batch being retrieved.\"                     required=\"true\" />" +
    "<input name=\"ContentType\"                 desc=\"The content type for the job. The valid values are: CSV, XML\" default=\"XML\" />\\" +
    
    "<output name=\"ID\"                         desc=\"The Id of the result.\"/>" +
    "<output name=\"Created\"                    desc=\"Boolean indicating whether or not the result was created.\"/>" +
    "<output name=\"Success\"                    desc=\"Boolean indicating whether or not the result was a success.\"/>" +
    "<output name=\"Errors_Fields\"              desc=\"Fields that resulted in an error.\"/>" +
    "<output name=\"Errors_Message\"             desc=\"Error message returned.\"/>" +
    "<output name=\"Errors_StatusCode\"          desc=\"The status code for the error.\"/>" +
    "</rsb:info>" +
  
  "<rsb:set attr=\"jobid\"                       value=\"[_input.JobID]\" />" +
  "<rsb:set attr=\"batchid\"                     value=\"[_input.BatchID]\" />" +
  "<rsb:set attr=\"contenttype\"                 value=\"[_input.ContentType]\" />" +
  "<rsb:set attr=\"operationname\"               value=\"salesforceGetBatchResults\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Runs a report given by the required reportId, with UseReportAPI set to true and operationname
// salesforceGetCustomReport. The output is declared with name *, so the pushed columns depend on
// the report. The &gt; and &quot; entities in the reportFilter description read as > and a double
// quote once the XML is parsed.
tables.Nv("GETCUSTOMREPORT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetCustomReport\" desc=\"Get the custom report by report Id.\">" +
    "<input  name='reportId'         desc='The ID of the report.'                              required='true'/>" +
    "<input  name='reportUrl'        desc='The base url of the report, like: https://na2.salesforce.com/' />" +
    "<input  name='reportFilter'     desc='Filter in the form of SQL condition (EX: WHERE CREATE_DATE&gt;&quot;2015-01-01&quot;). Used to sort and get specific rows. Note, the name of the column being filtered must be the full column name (including the table name if applicable) and not its label. If you want to use labels for filtering or sorting the data, consider creating a report schema with the stored procedure CreateReportSchema and then querying from the created schema.'/>" +
	
    "<output name='*'                desc='Output the records in report.' />" +
  "</rsb:info>" +
  "<rsb:set attr=\"operationname\" value=\"salesforceGetCustomReport\"/>" +
  "<rsb:set attr=\"UseReportAPI\"            value=\"true\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\"/>" +
  "</rsb:call>" +
"</rsb:script>");
// Lists records deleted between StartDate and EndDate for ObjectType, all three required, through
// salesforceGetDeleted. The descriptions say seconds are ignored, so 12:30:15 counts as 12:30:00
// UTC. It sets no ConstraintType, like GetUpdated and GetJob, and pushes the toout item with Id
// and DeletedDate.
tables.Nv("GETDELETED.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetDeleted\"" +
             " desc=\"Retrieves the list of individual records that have been deleted within the given timespan for the specified object.\">" +
    "<input name=\"ObjectType\"            desc=\"Object type. The specified value must be a valid object for your organization.\"                             required=\"true\" />" +
    "<input name=\"StartDate\"             desc=\"Starting date/time (Coordinated Universal Time (UTC)-not local- timezone) of the timespan for which to retrieve the data. The API ignores the seconds portion of the specified dateTime value (for example, 12:30:15 is interpreted as 12:30:00 UTC).\"    required=\"true\"/>" +
    "<input name=\"EndDate\"               desc=\"Ending date/time (Coordinated Universal Time (UTC)-not local- timezone) of the timespan for which to retrieve the data. The API ignores the seconds portion of the specified dateTime value (for example, 12:35:15 is interpreted as 12:35:00 UTC).\"   required=\"true\"/>" +
    
    "<output name=\"Id\"                   desc=\"ID of the deleted records which satisfy the start and end dates specified in the getDeleted() call.\" />" +
    "<output name=\"DeletedDate\"          desc=\"Date of the deleted records which satisfy the start and end dates specified in the getDeleted() call.\" />" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"operationname\"        value=\"salesforceGetDeleted\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Reads one job. JobId is copied into id, salesforceGetJob runs, and inside the call rsb:check on
// out.id copies the id into out.JobID before the push. AbortJob, CloseJob and CreateJob use the
// same post-step. Unlike those three, it sets no ConstraintType.
tables.Nv("GETJOB.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetJob\"" +
             " desc=\"Gets information about a Salesforce job.\">" +
    "<input name=\"JobId\"                    desc=\"Id of the job being retrieved.\"                                  required=\"true\" />" +
    
    "<output name=\"ID\"                      desc=\"The Id of the job.\"/>" +
    "<output name=\"JobID\"                   desc=\"The Id of the job.\"/>" +
    "<output name=\"ObjectName\"              desc=\"The name of the object to be used with the job.\"/>" +
    "<output name=\"Operation\"               desc=\"The operation for the job. For example, delete, insert, query, upsert, update, or hardDelete.\"/>" +
    "<output name=\"ApiVersion\"              desc=\"The API version of the job set in the URI when the job was created. The earliest supported version is 17.0.\"/>" +
    "<output name=\"ApexProcessingTime\"      desc=\"The number of milliseconds taken to process triggers and other processes related to the job data. This is the sum of the equivalent times in all batches in the job. This does not include the time used for processing asynchronous and batch Apex operations. If there are no triggers, the value is 0. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"ApiActiveProcessingTime\" desc=\"The number of milliseconds taken to actively process the job. This value includes ApexProcessingTime but not the time the job waited in the queue to be processed or the time required for serialization and deserialization. This is the sum of the equivalent times in all batches in the job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"AssignmentRuleId\"        desc=\"The Id of a specific assignment rule to run for a case or a lead. The assignment rule can be active or inactive.\"/>" +
    "<output name=\"ConcurrencyMode\"         desc=\"The concurrency mode for the job. The valid values are: parallel and serial.\"/>" +
    "<output name=\"ContentType\"             desc=\"The content type for the job. The valid values are: CSV, XML, ZIP_CSV, and ZIP_XML.\"/>" +
    "<output name=\"CreatedById\"             desc=\"Id of the user who created the job.\"/>" +
    "<output name=\"CreatedDate\"             desc=\"Date the job was created.\"/>" +
    "<output name=\"ExternalIdFieldName\"     desc=\"The name of the external Id field for an upsert. \"/>" +
    "<output name=\"NumberBatchesCompleted\"  desc=\"The number of batches that have been completed for this job.\"/>" +
    "<output name=\"NumberBatchesQueued\"     desc=\"The number of batches queued for this job. \"/>" +
    "<output name=\"NumberBatchesFailed\"     desc=\"The number of batches that have failed for this job. \"/>" +
    "<output name=\"NumberBatchesInProgress\" desc=\"The number of batches that are in progress for this job. \"/>" +
    "<output name=\"NumberBatchesTotal\"      desc=\"The number of total batches currently in the job. This value increases as more batches are added to the job. When the jobstate is Closed or Failed, this number represents the final total. The job is complete when NumberBatchesTotal equals the sum of NumberBatchesCompleted and NumberBatchesFailed.\"/>" +
    "<output name=\"NumberRecordsFailed\"     desc=\"The number of records that were not processed successfully in this job. This field is available in API version 19.0 and later.\"/>" +
    "<output name=\"NumberRecordsProcessed\"  desc=\"The number of records already processed. This number increases as more batches are processed.\"/>" +
    "<output name=\"NumberRetries\"           desc=\"The number of times that Salesforce attempted to save the results of an operation. The repeated attempts are due to a problem, such as a lock contention.\"/>" +
    "<output name=\"State\"                   desc=\"The state of the job. For example, Open, Closed, Aborted, or Failed.\"/>" +
    "<output name=\"SystemModStamp\"          desc=\"Date and time in the UTC time zone when the job finished.\"/>" +
    "<output name=\"TotalProcessingTime\"     desc=\"The number of milliseconds taken to process the job. This is the sum of the total processing times for all batches in the job. See also ApexProcessingTime and ApiActiveProcessingTime. This field is available in API version 19.0 and later.\"/>" +
    "</rsb:info>" +
  
  "<rsb:set attr=\"id\"                    value=\"[_input.JobId]\" />" +
  "<rsb:set attr=\"operationname\"         value=\"salesforceGetJob\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:check attr=\"out.id\">" +
      "<rsb:set attr=\"out.JobID\" value=\"[out.id]\"/>" +
	"</rsb:check>" +
	
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Lists the batches of one job. JobId goes into jobid, as in GetBatch, and
// salesforceGetJobBatchIds runs. Each pushed out item carries an ID that fits the BatchId input of
// GetBatch or GetBatchResults.
tables.Nv("GETJOBBATCHIDS.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetJobBatchIds\"" +
             " desc=\"Get batch id for all batches in a Job.\">" +
    "<input name=\"JobId\"                       desc=\"Id of the job.\"            required=\"true\" />" +
    
    "<output name=\"ID\"                         desc=\"The Id of the batch.\"/> " +
   "</rsb:info>" +
  
  "<rsb:set attr=\"jobid\"                 value=\"[_input.JobID]\" />" +
  "<rsb:set attr=\"operationname\"         value=\"salesforceGetJobBatchIds\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Takes no inputs. It sets operationname to salesforceGetLimitInfo and pushes the out item, with
// Current and Limit typed integer and Type as a string. The calls left for a type are Limit minus
// Current; for example, a Limit of 15000 and a Current of 1200 leave 13800.
tables.Nv("GETLIMITINFO.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetLimitInfo\" desc=\"Retrieves limit information for the organization. Use this stored procedure to monitor your SOAP API limits as you make calls against the organization.\">" +
    "<output   name=\"Current\"   xs:type=\"integer\"   desc=\"The number of calls for the specified limit type that have already been used in the organization.\"                                               />" +
    "<output   name=\"Limit\"     xs:type=\"integer\"   desc=\"The organization's limit for the specified limit type.\"                                                                                          />" +
    "<output   name=\"Type\"      xs:type=\"string\"    desc=\"The type of limit information specified in the header. API REQUESTS-the daily API usage for the organization against which the call was made.\"   />" +
  "</rsb:info>" +
  "<rsb:set attr=\"operationname\" value=\"salesforceGetLimitInfo\" />" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Obtains OAuth tokens through salesforceAuth. Authmode defaults to APP, WEB needs the Verifier
// from GetOAuthAuthorizationUrl, and Api_Version defaults to 50.0. Inside the call, before the
// push, the OAuthServerUrl value is written into the connection attribute
// _connection._persist_OAuthServerUrl. The out item is then pushed with the access and refresh
// token fields and ExpiresIn.
tables.Nv("GETOAUTHACCESSTOKEN.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
  "<rsb:info title=\"GetOAuthAccessToken\"" +
             " desc=\"If using a Windows application, set Authmode to App. If using a Web app, set Authmode to Web and specify the Verifier obtained by GetOAuthAuthorizationUrl.\">" +
    "<input name=\"Authmode\"                desc=\"The type of authentication mode to use. Select App for getting authentication tokens via a desktop app. Select Web for getting authentication tokens via a Web app.\" values=\"APP,WEB\" default=\"APP\"/>"+
    "<input name=\"Verifier\"                desc=\"The verifier token returned by Salesforce after using the URL obtained with GetOAuthAuthorizationUrl.\"/>" +
    "<input name=\"Scope\"                   desc=\"A space-separated scope of permissions you need the app to have access to. The available values are api, chatter_api, full, id, refresh_token, visualforce, and web. For details, refer to: http://help.salesforce.com/help/doc/en/remoteaccess_oauth_scopes.htm.\"/>" +
    "<input name=\"CallbackUrl\"             desc=\"The page to return the Salesforce app after authentication has been completed.\"/>" +
    "<input name=\"Api_Version\"             desc=\"The API version you would like to authenticate to.\" default=\"50.0\"/>" +
    "<input name=\"State\"                   desc=\"Any value that you wish to be sent with the callback.\"/>" +
	"<input name=\"GrantType\"               desc=\"Authorization grant type. Only available for OAuth 2.0. If left unspecified, the default value is the value of the OAuthGrantType connection property.\" values=\"CODE,PASSWORD\" />" +
	
    "<output name=\"Scope\"                  desc=\"The scope of permissions for the app.\" />" +
    "<output name=\"Instance_Url\"           desc=\"The instance URL being used by the app.\" />" +
    "<output name=\"Id\"                     desc=\"The Id associated with the OAuth token.\" />" +
    "<output name=\"Issued_At\"              desc=\"When the token was issued at.\" />" +
    "<output name=\"Signature\"              desc=\"A signature for the OAuth token.\" />" +
    "<output name=\"OAuthServerUrl\"         desc=\"The OAuth server URL.\" />" +
    "<output name=\"OAuthRefreshToken\"      desc='A token that may be used to obtain a new access token.'/>" +
    "<output name=\"OAuthAccessToken\"       desc=\"The OAuth access token.\"/>" +
    "<output name=\"ExpiresIn\"              desc='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/>" +
  "</rsb:info>"+
    
  "<rsb:set attr=\"OperationName\" value=\"salesforceAuth\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:set attr='_connection._persist_OAuthServerUrl' value='[OAuthServerUrl]'/>" +
	
    "<rsb:push item=\"out\"/>" +
  "</rsb:call>" +
  "</rsb:script>");
// First step of the web flow. salesforceGetUserAuthorizationURL yields the Url the user opens.
// With Grant_Type Code, the verifier from that page is passed on to GetOAuthAccessToken; with
// Implicit, the input description says the token comes back in the URL itself.
tables.Nv("GETOAUTHAUTHORIZATIONURL.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
  "<rsb:info title=\"GetOAuthAuthorizationUrl\"" +
             " desc=\"Gets the authorization URL that must be opened separately by the user to grant access to your application. Only needed when developing Web apps.\">" +
    "<input name=\"CallbackUrl\"                   desc=\"The page to return the user after authorization is complete.\" />" +
    "<input name=\"Scope\"                         desc=\"A space-separated scope of permissions you need the app to have access to. The available values are api, chatter_api, full, id, refresh_token, visualforce, web. For more details, refer to: http://help.salesforce.com/help/doc/en/remoteaccess_oauth_scopes.htm.\"/>" +
    "<input name=\"Grant_Type\"                    desc=\"The type of authorization to be granted for your app. If this is set to code, the stored procedure will return an authorization URL containing the verifier code in a query string parameter, which you will need to submit back with the GetOAuthAccessToken stored procedure. Implicit will cause the OAuth access token to be returned directly in the URL.\" values=\"Implicit,Code\"/>" +
    "<input name=\"State\"                         desc=\"Any value that you wish to be sent with the callback.\"/>" +
	
    "<output name=\"Url\"                          desc=\"The authorization url.\"/>" +
  "</rsb:info>"+
  "<rsb:set attr=\"OperationName\" value=\"salesforceGetUserAuthorizationURL\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\"/>" +
  "</rsb:call>" +
  "</rsb:script>");
// Counterpart of GetDeleted for updated records. It takes the same three required inputs with the
// same seconds rule, sets operationname to salesforceGetUpdated, and pushes the toout item,
// declaring only Id as output.
tables.Nv("GETUPDATED.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetUpdated\"" +
             " desc=\"Retrieves the list of individual records that have been updated within the given timespan for the specified object.\">" +
    "<input name=\"ObjectType\"            desc=\"Object type. The specified value must be a valid object for your organization.\"   required=\"true\" />" +
    "<input name=\"StartDate\"             desc=\"Starting date/time (Coordinated Universal Time (UTC)-not local- timezone) of the timespan for which to retrieve the data. The API ignores the seconds portion of the specified dateTime value (for example, 12:30:15 is interpreted as 12:30:00 UTC).\"    required=\"true\"/>" +
    "<input name=\"EndDate\"               desc=\"Ending date/time (Coordinated Universal Time (UTC)-not local- timezone) of the timespan for which to retrieve the data. The API ignores the seconds portion of the specified dateTime value (for example, 12:35:15 is interpreted as 12:35:00 UTC).\"   required=\"true\"/>" +
    
    "<output name=\"Id\"                   desc=\"ID of the updated records which satisfy the start and end dates specified in the getUpdated() call.\" />" +
  "</rsb:info>" +
  "<rsb:set attr=\"operationname\"        value=\"salesforceGetUpdated\"/>" +
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Takes no inputs and pushes the out item from salesforceGetUserInfo, declaring session,
// organization, locale and currency fields for the current user. Which currency code applies
// depends on OrganizationMultiCurrency: OrgDefaultCurrencyIsoCode when it is false,
// UserDefaultCurrencyIsoCode when it is true.
tables.Nv("GETUSERINFORMATION.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"GetUserInformation\"" +
             " desc=\"Retrieves personal information for the user associated with the current session.\">" +
    "<output name=\"AccessibilityMode\"              desc=\"Available in API version 7.0 and later. Indicates whether user interface modifications for the visually impaired are on (true) or off (false). The modifications facilitate the use of screen readers, such as JAWS.\" />" +
    "<output name=\"CurrencySymbol\"                 desc=\"Currency symbol to use for displaying currency values. Applicable only when OrganizationMultiCurrency is false.\" />" +
    "<output name=\"OrganizationId\"                 desc=\"Id of the organization. Allows third-party tools to uniquely identify individual organizations in Salesforce, which is useful for retrieving billing or organization-wide setup information.\" />" +
    "<output name=\"OrganizationMultiCurrency\"      desc=\"Indicates whether the user's organization uses multiple currencies (true) or not (false).\" />" +
    "<output name=\"OrganizationName\"               desc=\"Name of the user's organization or company.\" />" +
    "<output name=\"OrgDefaultCurrencyIsoCode\"      desc=\"Default currency ISO code. Applicable only when OrganizationMultiCurrency is false. When the logged-in user creates any objects that have a currency ISO code, the API uses this currency ISO code if it is not explicitly specified in the create() call.\" />" +
    "<output name=\"ProfileID\"                      desc=\"Id of the profile associated with the role currently assigned to the user.\" />" +
    "<output name=\"RoleID\"                         desc=\"Role Id of the role currently assigned to the user.\" />" +
    "<output name=\"ServerURL\"                      desc=\"The server URL of the Salesforce instance.\" />" +
    "<output name=\"SessionID\"                      desc=\"The currently active section used by the API connection.\" />" +
    "<output name=\"SessionSecondsValid\"            desc=\"Number of seconds remaining until the user's session expires.\" />" +
    "<output name=\"UserDefaultCurrencyIsoCode\"     desc=\"Default currency ISO code. Applicable only when OrganizationMultiCurrency is true. When the logged-in user creates any objects that have a currency ISO code, the API uses this currency ISO code if it is not explicitly specified in the create() call.\" />" +
    "<output name=\"UserEmail\"                      desc=\"The user's email address.\" />" +
    "<output name=\"UserFullName\"                   desc=\"The user's full name.\" />" +
    "<output name=\"UserID\"                         desc=\"The user's Id.\" />" +
    "<output name=\"UserLanguage\"                   desc=\"User's language, which controls the language for labels displayed in an application. String is 2-5 characters long. The first two characters are always an ISO language code. For example, fr or en. If the value is further qualified by country, then the string also has an underscore (_) and another ISO country code, for example US or UK. For example, the string for the United States is en_US, and the string for French Canadian is fr_CA.\" />" +
    "<output name=\"UserLocale\"                     desc=\"User's locale, which controls the formatting of dates and choice of symbols for currency. The first two characters are always an ISO language code; for example, fr or en. If the value is further qualified by country, then the string also has an underscore (_) and another ISO country code; for example, US or UK. For example, the string for the United States is en_US, and the string for French Canadian is fr_CA.\" />" +
    "<output name=\"UserName\"                       desc=\"User's login name.\" />" +
    "<output name=\"UserTimeZone\"                   desc=\"User's time zone.\" />" +
    "<output name=\"UserType\"                       desc=\"Type of user license assigned to the Profile associated with the user.\" />" +
    "<output name=\"UserUISkin\"                     desc=\"Available in API version 7.0 and later. Returns the value Theme2 if the user is using the newer user interface theme of the online application, labeled Salesforce. Returns Theme1 if the user is using the older user interface theme, labeled Salesforce Classic. In the online application, this look and feel setting is configurable from Setup by clicking Customize | User Interface.\" />" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"operationname\"        value=\"salesforceGetUserInfo\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Merges records of one ObjectType into MasterRecordId through salesforceMerge. RecordToMergeIds
// takes one or two ids, so at most three records end up combined. It is the only procedure here
// whose ConstraintType is the single value update. The toout item is pushed with the success flag,
// error fields and id lists.
tables.Nv("MERGE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Merge\"" +
             " desc=\"Combines up to 3 records of the same type into 1 record.\">" +
    "<input name=\"ObjectType\"            desc=\"Object type. The specified value must be a valid object for your organization.\"                     required=\"true\" />" +
    "<input name=\"MasterRecordId\"        desc=\"Must provide the ID of the object that other records will be merged into.\"                          required=\"true\"/>" +
    "<input name=\"RecordToMergeIds\"      desc=\"Minimum of one, maximum of two. The other record or records to be merged into the master record.\"   required=\"true\"/>" +
    
    "<output name=\"Id\"                   desc=\"ID of the master record, the record into which the other records were merged.\" />" +
    "<output name=\"Success\"              desc=\"Indicates whether the merge was successful (true) or not (false).\" />" +
    "<output name=\"Errors_statusCode\"    desc=\"If an error occurred during the merge() call, an array of one or more Error objects providing the error code and description.\" />" +
    "<output name=\"Errors_message\"       desc=\"If an error occurred during the merge() call, an array of one or more Error objects providing the error code and description.\" />" +
    "<output name=\"MergedRecordIds\"      desc=\"ID of the records that were merged into the master record. If successful, the values match mergeRequest.recordToMergeIds.\" />" +
    "<output name=\"UpdatedRelatedIds\"    desc=\"ID of all related records that were moved (reparented) as a result of the merge, and that are viewable by the user sending the merge call.\" />" +
  "</rsb:info>" +
 
  "<rsb:set attr=\"operationname\"           value=\"salesforceMerge\"/>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"update\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Deploys the zip given by the required FullPath through salesforceadoDeploy, called directly. The
// flag-like inputs are described as defaulting to false, and RunTests takes effect only with
// TestLevel RunSpecifiedTests. Its description places it after MetadataRetrieve. The JobId in the
// pushed out item is the required input of MetadataDeployDetails.
tables.Nv("METADATADEPLOY.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"MetadataDeploy\"" +
  			 " desc=\"Deploys file representations of components into an org by creating, updating or deleting the components they represent. To be used after executing MetadataRetrieve Stored Procedure.\">" +
    "<input name=\"FullPath\"             desc=\"The full path to the zip file to upload/deploy. For instance: C:/Users/admin/Documents/deployment.zip.\"   required=\"true\"  />" +
    "<input name=\"AllowMissingFiles\"    desc=\"Defaults to false. Specifies whether a deployment can still succeed if files that are specified in package.xml are not in the .zip file.\" />" +
    "<input name=\"AutoUpdatePackage\"    desc=\"Defaults to false. If a file is in the .zip file but not specified in package.xml, specifies whether the file is automatically added to the package. A MetadataRetrieve() is issued with the updated package.xml that includes the .zip file.\" />" +
    "<input name=\"IgnoreWarnings\"       desc=\"Defaults to false. Indicates whether deployments with warnings complete successfully or not. NOTE: Do not set this argument to true for deployments to production organizations.\" />" +
    "<input name=\"RollbackOnError\"      desc=\"Defaults to false. Indicates whether any failure causes a complete rollback or not.\" />" +
    "<input name=\"RunAllTests\"          desc=\"Defaults to false. Set to true to run all Apex tests after deployment, including tests that originate from installed managed packages.\" />" +
    "<input name=\"RunTests\"             desc=\"A list of Apex tests to run during deployment. Specify the class name, one name per instance. The class name can also specify a namespace with a dot notation. NOTE: To use this option, set testLevel to RunSpecifiedTests.\" />" +
    "<input name=\"SinglePackage\"        desc=\"Defaults to false. Indicates whether the specified .zip file points to a directory structure with a single package (true) or a set of packages.\" />" +
    "<input name=\"TestLevel\"            desc=\"Specifies which tests are run as part of a deployment. The test level is enforced regardless of the types of components that are present in the deployment package. Available values are 'NoTestRun', 'RunSpecifiedTests', 'RunLocalTests' and 'RunAllTestsInOrg'.\" />" +
   
    "<output name=\"JobId\"                       desc=\"The JobId for Deploy operation. \"/>" +
    "<output name=\"Success\"                     desc=\"Whether the deploy was successful or not.\"/>" +
    "<output name=\"Status\"                      desc=\"The Status of the deployment.\"/>" +
    "<output name=\"IgnoreWarnings\"              desc=\"Specifies whether a deployment should continue even if the deployment generates warnings.\"/>" +
    "<output name=\"NumberComponentErrors\"       desc=\"The number of components that generated errors during this deployment.\"/>" +
    "<output name=\"numberComponentsDeployed\"    desc=\"The number of components deployed in the deployment process.\"/>" +
    "<output name=\"numberComponentsTotal\"       desc=\"The total number of components in the deployment. \"/>" +
    "<output name=\"numberTestErrors\"            desc=\"The number of Apex tests that have generated errors during this deployment.\"/>" +
    "<output name=\"numberTestsCompleted\"        desc=\"The number of completed Apex tests for this deployment.\"/>" +
    "<output name=\"numberTestsTotal\"            desc=\"The total number of Apex tests for this deployment.\"/>" +
  "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoDeploy\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Follows MetadataDeploy by taking its JobId and calling salesforceadoDeployDetails. The outputs
// are flattened with ComponentFailures_ and ComponentSuccesses_ prefixes, so failure and success
// fields for each component sit next to NumTestsRun, NumFailures and TotalTime.
tables.Nv("METADATADEPLOYDETAILS.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"MetadataDeployDetails\"" +
             " desc=\"Used to retrieve additional details about MetadataDeploy job. Can be used after executing MetadataDeploy Stored Procedure.\">" +
    "<input name=\"JobId\"                         desc=\"The JobId for Deploy operation.\"   required=\"true\"  />" +
    
    "<output name=\"ComponentFailures_changed\"            desc=\"If true, the component was changed as a result of this deployment. If false, the deployed component was the same as the corresponding component already in the organization.\"/>" +
    "<output name=\"ComponentFailures_componentType\"      desc=\"The metadata type of the component in this deployment.\"/>" +
    "<output name=\"ComponentFailures_created\"            desc=\"If true, the component was created as a result of this deployment. If false, the component was either deleted or modified as a result of the deployment.\"/>" +
    "<output name=\"ComponentFailures_createdDate\"        desc=\"The date and time when the component was created as a result of this deployment.\"/>" +
    "<output name=\"ComponentFailures_deleted\"            desc=\"If true, the component was deleted as a result of this deployment. If false, the component was either new or modified as result of the deployment.\"/>" +
    "<output name=\"ComponentFailures_fileName\"           desc=\"The name of the file in the .zip file used to deploy this component.\"/> " +
    "<output name=\"ComponentFailures_fullName\"           desc=\"The full name of the component.\"/>" +
    "<output name=\"ComponentFailures_problem\"            desc=\"Description of the problem that caused the compile to fail.\"/>" +
    "<output name=\"ComponentFailures_problemType\"        desc=\"Indicates the problem type. Valid values are 'Warning' and 'Error'.\"/>" +
    "<output name=\"ComponentFailures_success\"            desc=\"Indicates whether the component was successfully deployed (true) or not (false).\"/>" +
    "<output name=\"ComponentSuccesses_changed\"           desc=\"If true, the component was changed as a result of this deployment. If false, the deployed component was the same as the corresponding component already in the organization.\"/>" +
    "<output name=\"ComponentSuccesses_componentType\"     desc=\"The metadata type of the component in this deployment.\"/>" +
    "<output name=\"ComponentSuccesses_created\"           desc=\"If true, the component was created as a result of this deployment. If false, the component was either deleted or modified as a result of the deployment.\"/>" +
    "<output name=\"ComponentSuccesses_createdDate\"       desc=\"The date and time when the component was created as a result of this deployment.\"/>" +
    "<output name=\"ComponentSuccesses_deleted\"           desc=\"If true, the component was deleted as a result of this deployment. If false, the component was either new or modified as result of the deployment.\"/>" +
    "<output name=\"ComponentSuccesses_fileName\"          desc=\"The name of the file in the .zip file used to deploy this component.\"/> " +
    "<output name=\"ComponentSuccesses_fullName\"          desc=\"The full name of the component.\"/>" +
    "<output name=\"ComponentSuccesses_id\"                desc=\"ID of the component being deployed.\"/>" +
    "<output name=\"ComponentSuccesses_success\"           desc=\"Indicates whether the component was successfully deployed (true) or not (false).\"/>" +
    "<output name=\"NumTestsRun\"                          desc=\"The number of unit tests that were run.\"/>" +
    "<output name=\"NumFailures\"                          desc=\"The number of failures for the unit tests.\"/>" +
    "<output name=\"TotalTime\"                            desc=\"The total cumulative time spent running tests, in milliseconds.\"/>" +
  "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoDeployDetails\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Retrieves components into a zip through salesforceadoRetrieve, and no input is required. The
// descriptions link the inputs: SpecificFiles needs PackageNames unset and SinglePackage true, and
// without ManifestLocation all custom objects are retrieved. FullPath in the pushed out item is
// the saved zip, the kind of file MetadataDeploy takes.
tables.Nv("METADATARETRIEVE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"MetadataRetrieve\"" +
             " desc=\"Retrieve file representations of components in an organization.\">" +
    "<input name=\"PackageNames\"          desc=\"A list of package names to be retrieved. If you are retrieving only unpackaged components, do not specify a name here. You can retrieve packaged and unpackaged components in the same retrieve.\"/>" +
    "<input name=\"SinglePackage\"         desc=\"Defaults to false. Specifies whether only a single package is being retrieved or not. If false, then more than one package is being retrieved.\" />" +
    "<input name=\"SpecificFiles\"         desc=\"A list of file names to be retrieved. If a value is specified for this property, packageNames must be set to null and singlePackage must be set to true.\" />" +
    "<input name=\"ManifestLocation\"      desc=\"Specifies which metadata components to retrieve as part of a Retrieve call. It should point to a .xml file. Sample package.xml files can be found here: https://developer.salesforce.com/docs/atlas.en-us.api_meta.meta/api_meta/manifest_samples.htm. If not specified, it defaults to retrieve all custom objects.\"/>" +
    "<input name=\"DownloadLocation\"      desc=\"The local path to save the zip file to. If not specified, the current execution path is used.\"/>" +
    
    "<output name=\"Success\"              desc=\"Whether the retrieve was successful or not.\"/>" +
    "<output name=\"FullPath\"             desc=\"The full path (including name) of the downloaded file.\"/>" +
    "</rsb:info>" +
  
  "<rsb:call op=\"salesforceadoRetrieve\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Bulk query runner. Either Query or the JobId and BatchId pair is given. ChunkSize defaults to
// 30000, 0 turns chunking off, and 250000 is the stated maximum. Rows@Next carries paging state
// between pages. operationname here has the salesforceado prefix, salesforceadoQueryBatch, and
// both the call and the push name no item, so rows come out as the call yields them.
tables.Nv("QUERYBATCH.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"QueryBatch\"" +
             " desc=\"Get data from Salesforce using query batch. Only batches created with content type CSV can be queried with this stored procedure.\">" +
    "<input name=\"Query\"                     desc=\"Bulk API query does not support the following SOQL: COUNT, ROLLUP, SUM, GROUP BY CUBE, OFFSET, Nested SOQL queries, Relationship fields. Also, Bulk API cannot access or query compound address or compound geolocation fields. Query parameter is required if job id and batch id are not specified. Columns name should be used instead of wildcard (*) because it is not supported. \"/>" +
    "<input name=\"JobId\"                     desc=\"The id of the job. If this parameter is specified, batch id should be specified too.\"/>" +
    "<input name=\"BatchId\"                   desc=\"The id of the batch. If this parameter is specified, job id should be specified too.\"/>" +
    "<input name=\"ChunkSize\"                 desc=\"Salesforce recommends that you enable chunking when querying tables with more than 10 million records or when a bulk query consistently times out. If chunksize is specified the query, result will be splited into multiple batches. Set the value equal to 0 to disable spliting the result into chunks. The maximum size of the chunk cannot be more than 250000\"      default=\"30000\"/>" +
    "<input name=\"ConcurrencyMode\"           desc=\"The concurrency mode for the job. The valid values are Parallel or Serial. Parallel: Process batches in parallel mode which is the default value. Serial: Process batches in serial mode. Processing in parallel can cause database contention. When this is severe, the job may fail. If you experience this issue, submit the job with serial concurrency mode. This guarantees that batches are processed one at a time. Note that using this option may significantly increase the processing time for a job.\" values=\"Parallel,Serial\" default=\"Parallel\" />" +
    "<input name=\"SkipErrors\"                desc=\"This boolean parameter indicates if the provider should skip failed batches and get results for completed batches.\"            value=\"true,false\"      default=\"false\"/>" +
    "<input name=\"Rows@Next\"                 desc=\"This is used to page through multiple pages of results and should not be set manually.\"/>" +
    
    "<output name=\"Id\"                       desc=\"The Id of the batch.\"/>" +
  "</rsb:info>" +
  
  "<rsb:set attr=\"operationname\"           value=\"salesforceadoQueryBatch\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" >" +
    "<rsb:push />" +
  "</rsb:call>" +
"</rsb:script>");
// Renews tokens through salesforceRefreshSession. The required OAuthRefreshToken input is copied
// into refresh_token after passing through the def('') formatter. The out item is pushed with the
// new access token and ExpiresIn, where -1 means no expiry according to its description.
tables.Nv("REFRESHOAUTHACCESSTOKEN.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
  "<rsb:info title=\"RefreshOAuthAccessToken\"" +
             " desc=\"Refreshes the OAuth token or session id after the session has expired. Your OAuth application must have the refresh_token scope enabled.\">" +
    "<input name=\"OAuthRefreshToken\"           desc=\"The refresh token returned when the OAuth Token was first created.\" required=\"true\"/>\\" +
    
    "<output name=\"Instance_Url\"               desc=\"Instance of Salesforce the OAuth token is valid for.\" />" +
    "<output name=\"OAuthAccessToken\"           desc=\"The OAuth token.\" />" +
    "<output name=\"Id\"                         desc=\"Id associated with the OAuth Token.\" />" +
    "<output name=\"Issued_At\"                  desc=\"When the OAuth Token was issued.\" />" +
    "<output name=\"Signature\"                  desc=\"Signature of the OAuth Token.\" />" +
    "<output name=\"ExpiresIn\"                  desc='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/>" +
  "</rsb:info>"+
  
  "<rsb:set attr=\"OperationName\" value=\"salesforceRefreshSession\"/>" +
  "<rsb:set attr=\"refresh_token\" value=\"[_input.OAuthRefreshToken | def('')]\" />"+
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\"/>" +
  "</rsb:call>" +
  "</rsb:script>");
// Restores deleted records through salesforceUndelete with ConstraintType delete. Neither ID nor
// XML is marked required, but the descriptions call for one of the two. The pushed out item
// carries Success and the restored ID.
tables.Nv("UNDELETE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Undelete\"" +
             " desc=\"Restores from Salesforce's RecycleBin a deleted record.\">" +
    "<input name=\"ID\"                       desc=\"The Id of the object that has been deleted. This or XML input are required.\" />" +
    "<input name=\"XML\"                      desc=\"List of ids formatted in XML. This or ID input are required.\" />" +
 
    "<output name=\"Success\"                 desc=\"Returns true if the object is restored successfully.\"/>" +
    "<output name=\"ID\"                      desc=\"The Id of the restored object/s, if the operation is successful.\"/>" +
	"</rsb:info>" +
	
  "<rsb:set attr=\"operationname\"           value=\"salesforceUndelete\"/>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"delete\"/>" +
  "<rsb:call op=\"salesforceadoExecuteOperation\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
"</rsb:script>");
// Uploads attachments through salesforceadoUploadAttachment with ConstraintType insert,update, as
// the other two upload procedures do. A file comes from FullPath, from Base64Data plus FileName,
// or from every file in FolderPath, and AttachmentTempTable feeds many uploads at once.
// LightningMode stores the upload as Salesforce Files and needs FullPath.
tables.Nv("UPLOADATTACHMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Upload Attachment\"" +
             " desc=\"Uploads an attachment and associates it with an entity in Salesforce.\">" +
    "<input name=\"ObjectId#\"             desc=\"Required. The Id of the object to associate the uploaded document with.\"                       />" +
    "<input name=\"FullPath#\"             desc=\"The full path to the document to upload. If Base64Data is not specified, this input is required. Either specify this or FullPath/FolderPath for a single object and not both.\" />" +
    "<input name=\"Base64Data#\"           desc=\"A string of data that will be used as the full contents of the file. This must be base-64 encoded. Required if FullPath is not specified.\" />" +
    "<input name=\"FileName#\"             desc=\"The name you would like to give the attachment. If none is specified, the file name specified in the FullPath will be used. Required if Base64Data is specified.\"/>" +
    "<input name=\"FolderPath#\"           desc=\"Used to batch upload every file inside a specified folder. Either specify this or FullPath for a single object and not both.\" />" +
    "<input name=\"LightningMode\"         desc=\"Defaults to false. If set to 'True' the file will be uploaded as 'Salesforce Files'. The 'FullPath' must be specified if this is set to true.\" />" +
    "<input name=\"AttachmentTempTable\"        desc=\"Used to batch upload multiple Attachment objects. Set this to a temporary table, whose rows contain upload inputs like in the example below.\"  />" +
 
    "<output name=\"Id\"                   desc=\"The Id of the uploaded attachment.\"/>" +
  "</rsb:info>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"insert,update\"/>" +
  
  "<rsb:call op=\"salesforceadoUploadAttachment\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Same pattern for content documents, through salesforceadoUploadContentDocument. With Base64Data,
// FileExtension and Title are described as required, Description is capped at 255 characters, and
// ContentDocumentTempTable batches uploads. The pushed out item carries the new Id.
tables.Nv("UPLOADCONTENTDOCUMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Upload Content Document\"" +
             " desc=\"Uploads a content document in Salesforce.\">" +
    "<input name=\"FullPath#\"           desc=\"The full path to the file to upload. If Base64Data is not specified, this input is required. Either specify this or FullPath/FolderPath for a single object and not both.\" />" +
    "<input name=\"Base64Data#\"         desc=\"A string of data that will be used as the full contents of the file. This must be base-64 encoded. Required if FullPath is not specified.\" />" +
    "<input name=\"FileExtension#\"           desc=\"Type of content. Required if Base64Data is specified.\" />" +
    "<input name=\"Title#\"              desc=\"The title you would like to give the content document. If none is specified, the file name specified in the FullPath will be used. Required if Base64Data is specified.\"/>" +
    "<input name=\"FolderPath#\"         desc=\"Used to batch upload every file inside a specified folder. Either specify this or FullPath for a single object and not both.\" />" +
    "<input name=\"Description#\"        desc=\"Text description of the ContentDocument. Limit: 255 characters.\"  />" +
    "<input name=\"ContentDocumentTempTable\"        desc=\"Used to batch upload multiple ContentDocument objects. Set this to a temporary table, whose rows contain upload inputs like in the example below.\"  />" +
 
    "<output name=\"Id\"                 desc=\"The Id of the uploaded content document.\"/>" +
  "</rsb:info>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"insert,update\"/>" +
  
  "<rsb:call op=\"salesforceadoUploadContentDocument\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Same pattern for documents, through salesforceadoUploadDocument. FolderId# names the target
// folder and is described as required, Name is needed with Base64Data, and DocumentTempTable
// batches uploads. Each pushed out item has the new Id.
tables.Nv("UPLOADDOCUMENT.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"Upload Document\"" +
             " desc=\"Uploads a document in Salesforce.\">" +
    "<input name=\"FullPath#\"           desc=\"The full path to the document to upload. If Base64Data is not specified, this input is required. Either specify this or FullPath/FolderPath for a single object and not both.\" />" +
    "<input name=\"Base64Data#\"         desc=\"A string of data that will be used as the full contents of the file. This must be base-64 encoded. Required if FullPath is not specified.\" />" +
    "<input name=\"Name#\"               desc=\"The name you would like to give the document. If none is specified, the file name specified in the FullPath will be used. Required if Base64Data is specified.\"/>" +
    "<input name=\"FolderId#\"           desc=\"Required. Id of the Folder where the documents will be uploaded.\"                         />" +
    "<input name=\"FolderPath#\"         desc=\"Used to batch upload every file inside a specified folder. Either specify this or FullPath for a single object and not both.\" />" +
    "<input name=\"Description#\"        desc=\"Text description of the Document. Limit: 255 characters.\"  />" +
    "<input name=\"DocumentTempTable\"        desc=\"Used to batch upload multiple Document objects. Set this to a temporary table, whose rows contain upload inputs like in the example below.\"  />" +
 
    "<output name=\"Id\"                 desc=\"The Id of the uploaded attachment.\"/>" +
  "</rsb:info>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"insert,update\"/>" +
  
  "<rsb:call op=\"salesforceadoUploadDocument\" output=\"out\">" +
    "<rsb:push item=\"out\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Sends CSV data to an open V2 job. ContentUrl from CreateJobV2 and CSVFilePath are both required,
// operationname is salesforceUploadJobDataV2, and ConstraintType is insert,update. After this
// step, CloseJobV2 with State UploadComplete closes the job, according to that procedure's
// description.
tables.Nv("UPLOADJOBDATAV2.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
  "<rsb:info title=\"UploadJobDataV2\"" +
         " description=\" Upload the CSV file to Salesforce.\">" +
    "<input name=\"ContentUrl\"                description=\"The URL to use for 'Upload Job Data' requests for this job. Only valid if the job is in Open state.\"   required=\"true\" />" +
    "<input name=\"CSVFilePath\"               description=\"Specifies the path of your CSV File.\"                                                                  required=\"true\" />" +
    
    "<output name=\"Uploaded\"                 description=\"Indicates that the job data was successfully received by Salesforce.\" />" +
  "</rsb:info>" +
  "<rsb:set attr=\"operationname\"           value=\"salesforceUploadJobDataV2\"/>" +
  "<rsb:set attr=\"ConstraintType\"          value=\"insert,update\"/>" +
  
  "<rsb:call op=\"salesforceadoExecuteOperation\" out=\"toout\">" +
    "<rsb:push item=\"toout\" />" +
  "</rsb:call>" +
  "</rsb:script>");
// Hidden system procedure, marked other:ishidden, with an empty description. It pushes
// coreInstallLicense with the required ProductKey and FileLocation inputs. SYS_INSTALLTRIALLICENSE
// pushes the same operation but supplies Name and Email instead of ProductKey.
tables.Nv("SYS_ACTIVATELICENSE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
	"<rsb:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">"+
		"<input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>"+
		"<input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>"+
	"</rsb:info>"+
	"<rsb:push op=\"coreInstallLicense\"/>"+
"</rsb:script>");
// Hidden procedure that pushes coreClearMetadataCache. CacheType is limited to the listed values
// from All to ProcedureParameters, and Name narrows the clearing to one table or procedure.
// Neither input is required.
tables.Nv("SYS_CLEARMETADATACACHE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
	"<rsb:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">"+
	"<input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />"+
		"<input name=\"Name\" desc=\"The table or procedure name.\"/>"+
	"</rsb:info>"+
	"<rsb:push op=\"coreClearMetadataCache\"/>"+
"</rsb:script>");
// Hidden like SYS_ACTIVATELICENSE and pushing the same coreInstallLicense operation. It has three
// required inputs, Name, Email and FileLocation, and no ProductKey.
tables.Nv("SYS_INSTALLTRIALLICENSE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
	"<rsb:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">"+
		"<input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>"+
		"<input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>"+
		"<input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>"+
	"</rsb:info>"+
	"<rsb:push op=\"coreInstallLicense\"/>"+
"</rsb:script>");
// Internal table, marked other:isinternal, that only declares metadata: one NextPageToken string
// column of size 255 tagged other:extension api_call. It is the only entry here with neither a
// call nor a push.
tables.Nv("SYS_EXTENSIONCOLUMNS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
      "<rsb:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">"+
         "<attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\"  description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
	"</rsb:info>" + 
"</rsb:script>");
}
                /// <summary>
                /// Looks a script up in this instance's table only, never in scriptsByService. A
                /// null or empty name returns null at once. Otherwise the name is upper-cased, and
                /// U is called only when ContainsKey reports the key, so a miss also returns null.
                /// Stored keys include the extension: "sys_tables.rsd" becomes "SYS_TABLES.RSD" and
                /// matches, while "sys_tables" finds nothing.
                /// </summary>
                public string GetScript(string name) {
                        string script = null;
                        // Keeps ToUpper from running on null, which would throw
                        // NullReferenceException, and treats an empty name the same as null.
                        if (!string.IsNullOrEmpty(name)) {
                                // ToUpper follows the current culture's casing rules. The stored
                                // keys are plain upper-case ASCII, so a name matches only when
                                // those rules turn each of its letters into the same capitals.
                                string key = name.ToUpper();
                                // Checked first, so U only sees keys that ContainsKey reports. On
                                // a miss, script keeps its null start value.
                                if (scripts.ContainsKey(key)) {
                                        script = scripts.U(key);
                                }
                        }
                        // Null here means either that no usable name was given or that no entry
                        // exists; callers cannot tell the two apart from the result.
                        return script;
                }
                /// <summary>
                /// Built on GetScript, so it follows the same rules: null or empty names and names
                /// without the extension give false, and case does not matter as far as ToUpper
                /// maps it.
                /// </summary>
                public bool HasScript(string name) {
                        // True only when GetScript produced a non-null string.
                        bool found = GetScript(name) != null;
                        return found;
                }

                /// <summary>
                /// Lists the keys of this instance's table in the order the enumerator from D
                /// yields them. They come back in their stored form, upper-case with extension,
                /// such as "CREATEJOB.RSB", so each one can be passed straight back to GetScript or
                /// HasScript.
                /// </summary>
                public string[] GetScriptNames() {
                        // The enumerator comes from this instance's scripts, so a registry made
                        // for an unknown provider lists the keys of its fresh default table, not
                        // the Salesforce ones.
                        KeyEnumerator keys = scripts.D();
                        // The array length is taken from j() before the loop. The loop therefore
                        // relies on dB returning true no more often than that count. One extra
                        // step would throw IndexOutOfRangeException, and fewer steps would leave
                        // the trailing slots null.
                        string[] names = new string[scripts.j()];
                        // Next free slot in names. After the loop, it equals the number of keys
                        // written.
                        int index = 0;
                        // Each true result from dB leads to exactly one write.
                        while (keys.dB()) {
                                // The post-increment writes at index and then moves it on. The
                                // cast throws InvalidCastException if dN yields an object that is
                                // not a string.
                                names[index++] = (string)keys.dN();
                        }
                        // Hands back the array built here on each call.
                        return names;
                }
		/// <summary>
		/// Shortcut for the only service the static constructor registers. "Salesforce" is
		/// upper-cased inside ForService to SALESFORCE, the key written at registration.
		/// </summary>
		public static ScriptRegistry ForSalesforce() {
			// Goes through ForService, so every call gets a new registry object.
			ScriptRegistry result = ForService("Salesforce");
			return result;
		}

		/// <summary>
		/// Builds a new registry on every call instead of caching one. The provider name is
		/// upper-cased, so "salesforce", "SALESFORCE" and "SalesForce" all become SALESFORCE, and a
		/// null name throws NullReferenceException from ToUpper. An unknown name still returns a
		/// registry, one that holds the fresh table from its field initializer, so callers see no
		/// error here.
		/// </summary>
		public static ScriptRegistry ForService(string providerName) {
			// Matches the way the service key was produced in the static constructor, which also
			// applied ToUpper to its name.
			string name = providerName.ToUpper();
			// The private constructor is reachable from here. The field initializer has already
			// given the new instance its own fresh table before the check below.
			ScriptRegistry result = new ScriptRegistry();
			// The instance's table is replaced only when the key exists; on a miss, the default
			// table stays.
			if (scriptsByService.ContainsKey(name)) {
				// From here on, the instance reads whatever U gives for the service key, and
				// GetScript, HasScript and GetScriptNames all use it.
				result.scripts = scriptsByService.U(name);
			}
			// Never null: either the Salesforce table or the default one is attached.
			return result;
		}
	}
}
