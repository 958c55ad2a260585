/*
 * Keeps the script definitions for each provider as text in a two-level map: first by provider
 * name, then by script name. The static constructor builds that map once. ForProvider and
 * GetDefault pick one provider's inner map and wrap it in a new instance. GetScript, HasScript and
 * GetScriptNames then read only that map. Lookups upper-case their key, so names match regardless
 * of case. .RSD entries are table-style scripts such as sys_tables, and .RSB entries are
 * operation-style scripts with declared inputs and outputs.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Management;


namespace rds210v {
/*
 * Contains the RSD definitions
 */
internal class ScriptDefinitions
{
  /// <summary>
  /// Outer key is the upper-cased provider name, and the value is that provider's
  /// script-name-to-text map. It is filled only in the static constructor.
  /// </summary>
  private static ValueMap < string, ValueMap < string, string > > providerScripts;
  /// <summary>
  /// This map is the one a single instance answers from. ForProvider replaces it with the
  /// provider's registered map when one exists; otherwise it stays empty.
  /// </summary>
  private ValueMap < string, string > scripts = new ValueMap < string, string > ();

  /// <summary>
  /// Private, so instances are made only through ForProvider or GetDefault.
  /// </summary>
  private ScriptDefinitions() {
  }

  /// <summary>
  /// Runs once before the first use of the type, so ForProvider never sees an unfilled
  /// providerScripts.
  /// </summary>
  static ScriptDefinitions () {
    providerScripts = new ValueMap < string, ValueMap < string, string > > ();
    ValueMap < string, string > odataScripts = new ValueMap < string, string > ();
    // The provider key is upper-cased here because ForProvider upper-cases its argument; "odata"
    // and "OData" both resolve to this entry.
    providerScripts.o("OData".ToUpper (), odataScripts);

    // Script names are written upper-case because GetScript upper-cases the requested name before
    // the lookup. This entry forwards the whole request to odataadoExecProcedure and pushes what
    // it returns.
    odataScripts.o("SYS_CALL.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_call\" description=\"This is a system table which allows you call a stored procedure. Normally you do not use this table directly.\">" +
"  <input name=* description=\"The query we want to execute.\"/>" +
"  <output name=* desc='The query result.'/>" +
"  </rsb:info>" +
"  <rsb:push op=\"odataadoExecProcedure\"/></rsb:script>" +
"  ");

    // Sets _input.prefix to odata before calling odataadoTestConnection, so the test op receives
    // the prefix along with the caller's inputs.
    odataScripts.o("SYS_CONNECT.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">" +
"  </rsb:info>" +
"  " +
"  <rsb:set attr=\"_input.prefix\" value=\"odata\"/>" +
"  <rsb:call op=\"odataadoTestConnection\"  in=\"_input\">" +
"  </rsb:call></rsb:script>");

    // The body picks a nested script by request method. GET runs odataadoExecuteSearch, MERGE runs
    // odataadoExecuteUpdate, POST runs odataadoExecuteInsert and DELETE runs
    // odataadoExecuteDelete. Each one pushes its results. Table is the only declared required
    // input.
    odataScripts.o("SYS_DATA.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_data\" description=\"This is a system table that provides data from the specified OData service. Normally you do not use this table directly. It is used when you access data from custom lists.\">" +
"    <input name=\"*\" desc=\"Input varies depending on the table.\" />" +
"    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />" +
"  </rsb:info>" +
"  " +
"  <rsb:script method=\"GET\">" +
"    <rsb:call op=\"odataadoExecuteSearch\" in=\"_input\">" +
"      <rsb:push/>" +
"    </rsb:call>" +
"  </rsb:script>" +
"  <rsb:script method=\"MERGE\">" +
"    <rsb:call op=\"odataadoExecuteUpdate\" input=\"_input\">" +
"      <rsb:push />" +
"    </rsb:call>" +
"  </rsb:script>" +
"  <rsb:script method=\"POST\">" +
"    <rsb:call op=\"odataadoExecuteInsert\" input=\"_input\">" +
"     <rsb:push />" +
"    </rsb:call>" +
"  </rsb:script>" +
"  <rsb:script method=\"DELETE\">" +
"    <rsb:call op=\"odataadoExecuteDelete\" input=\"_input\">" +
"      <rsb:push />" +
"    </rsb:call>" +
"    </rsb:script>" +
"</rsb:script>");

    // Declares the index columns it reports, such as IndexName, IsUnique and IsPrimary, and takes
    // TableName as input. The work is pushed to coreListIndexes rather than to an odataado op.
    odataScripts.o("SYS_INDEXES.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">" +
"    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />" +
"    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" +
"    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />" +
"    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />" +
"    <attr name=\"TableName\"                    desc=\"The name of the table.\" />" +
"    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" +
"    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" +
"    <attr name=\"Type\"                         desc=\"The type of the column.\" />" +
"    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" +
"        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </rsb:info>" +
"  <rsb:push op=\"coreListIndexes\" /></rsb:script>");

    // Declares no inputs and calls odataadoListProcedureParams, pushing each result it yields.
    odataScripts.o("SYS_SPPARAMS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"Sys_ProcedureParameters\" description=\"This is a system table that provides a list of available parameters for a specified procedure.\">" +
"  </rsb:info>" +
"  " +
"  <rsb:call op=\"odataadoListProcedureParams\">" +
"    <rsb:push/>" +
"   </rsb:call></rsb:script>");

    // Takes an optional procedureName input and pushes odataadoListProcedures directly.
    odataScripts.o("SYS_SPS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_sps\" description=\"This lists the available procedures.\">" +
"  <input name=\"procedureName\" description=\"The name of procedures\"/>" +
"  <output name=* desc='The parameter of procedures.'/>" +
"  </rsb:info>" +
"  " +
"  <rsb:push op=\"odataadoListProcedures\"/></rsb:script>");

    // Copies _input.TableName into global.TableName through def() and then calls
    // odataadoGetColumns with global as its input. The op therefore reads the table name from
    // global, not from _input.
    odataScripts.o("SYS_TABLECOLUMNS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_tablecolumns\" description=\"This script lists the table columns.\">" +
"      <attr name=\"ColumnName\" desc=\"The name of the column.\" />" +
"    <attr name=\"IsKey\" desc=\"Whether or not the column is a key.\" xs:type=\"boolean\" />" +
"    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />" +
"    <attr name=\"IsReadOnly\" desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />" +
"    <attr name=\"Description\" desc=\"The description of the column.\" />" +
"    <input name=\"TableName\" desc=\"The name of the table to describe.\" />" +
"  </rsb:info>" +
"  <rsb:set attr=\"global.TableName\" value=\"[_input.TableName | def()]\" />" +
"  <rsb:call op=\"odataadoGetColumns\" in=\"global\" >" +
"    <rsb:push />" +
"  </rsb:call></rsb:script>");

    // Runs two calls in order and pushes both: odataadoListTables with the caller's input, then
    // odataadoListViews with none. Tables and views therefore come back in one result set.
    odataScripts.o("SYS_TABLES.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_tables\" description=\"This lists the available tables.\">" +
"  <attr name=\"Id\" />" +
"  <attr name=\"SchemaName\" />" +
"  <attr name=\"CatalogName\" />" +
"  <attr name=\"TableType#\" />" +
"  <attr name=\"TableName\" desc=\"The name of the table.\" />" +
"  </rsb:info>" +
"   " +
"  <rsb:call op=\"odataadoListTables\" in=\"_input\">" +
"     <rsb:push/>" +
"   </rsb:call>" +
"    " +
"  <rsb:call op=\"odataadoListViews\">" +
"     <rsb:push/>" +
"   </rsb:call></rsb:script>");

    // FromTable and ToNavigationProperty are required. FromId or UrlId identifies the source
    // entity, and ToId or ToUrlId identifies the target. HttpMethod lets the caller override the
    // request method.
    odataScripts.o("CREATEASSOCIATION.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"CreateAssociation\" description=\"Creates an association between two entities based on a navigation property.\">" +
"    <input name=\"FromId\" description=\"The Id of the entity you are creating an associations for.\"/>" +
"    <input name=\"UrlId\" description=\"An alternative to specifying the FromId. This is the complete url to the resource for which the association is being created. It is required to be specified in the case that the navigation property is an abstract, or to specify more specific child types where the navigation property entity type is used as a basetype.\" />" +
"    <input name=\"FromTable\" description=\"The table where the entity comes from that you are creating an association for. For example, if the FromId was from a table called Customers, set this parameter to: Customers.\" required=\"true\"/>" +
"    <input name=\"ToNavigationProperty\" description=\"The navigation property you are creating an association on. It can be obtained from ListNavigationProperties.\" required=\"true\"/>" +
"    <input name=\"ToId\" description=\"The id of the navigation entity. This will come from the table associated with the navigation property.\"/>" +
"\t  <input name=\"ToUrlId\" description=\"An alternative to specifying the ToId. This is the complete url to the resource to be associated. It is required to be specified in the case that the navigation property is an abstract, or to specify more specific child types where the navigation property entity type is used as a basetype.\" />" +
"    <input name=\"HttpMethod\" description=\"An override for the http method to use when creating the association in case the OData source being used does not follow the specifications.\"/>" +
"  </rsb:info>" +
"  <rsb:call op=\"odataadoCreateAssociations\">" +
"    <rsb:push />" +
"  </rsb:call></rsb:script>");

    // AuthMode defaults to APP. The inputs between the v1 markers apply to OAuth 1.0 only, and
    // GrantType (CODE, PASSWORD, CLIENT, REFRESH) applies to OAuth 2.0 only. Results are pushed
    // from odataadoGetOAuthAccessToken.
    odataScripts.o("GETOAUTHACCESSTOKEN.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"\t<rsb:info title=\"GetOAuthAccessToken\" description=\"Gets the auth token used to authenticate to the service.\">" +
"\t\t<input name=\"AuthMode\"           description=\"The type of authentication you are attempting. Use App for a Windows application, or Web for Web-based applications.\" default=\"APP\" />" +
"     <input name=\"Verifier\"           description=\"A verifier returned by the service that must be input to return the access token. Needed only when using the Web auth mode. Obtained by navigating to the URL returned in GetOAuthAuthorizationUrl.\" />" +
"     <input name=\"CallbackUrl\"        description=\"The URL the user will be redirected to after authorizing your application.\" />" +
"     <input name=\"Other_Options\"      description=\"Other options to control behavior of OAuth.\" />" +
"     <!-- v1 -->" +
"    <input name=\"Cert\"               description=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" />" +
"     <input name=\"Cert_Password\"      description=\"Personal certificate password. Only available for OAuth 1.0.\" />" +
"     <input name=\"AuthToken\"          description=\"The request token returned by navigating to the URL returned by OAuthGetUserAuthorizationURL. Available only for OAuth 1.0.\" /> " +
"\t<input name=\"AuthKey\"            description=\"The request secret key returned by OAuthGetUserAuthorizationURL. Available only for OAuth 1.0.\" />" +
"     <input name=\"Sign_Method\"        description=\"The signature method used to calculate the signature for OAuth 1.0.\" values=\"HMAC-SHA1,PLAINTEXT\"  default=\"HMAC-SHA1\"/>" +
"    <!-- end v1 -->" +
"    <input name=\"GrantType\"          description=\"Authorization grant type. Only available for OAuth 2.0.\" values=\"CODE,PASSWORD,CLIENT,REFRESH\"/>" +
"     <input name=\"Post_Data\"          description=\"The post data to submit, if any.\" />" +
"     <input name=\"OAuthParam:*\"       description=\"Other parameters may be defined in the format 'param:paramname'.\" />" +
"         " +
"    <output name=\"OAuthAccessToken\"       description=\"The OAuth access token.\"/>" +
"    <output name=\"OAuthAccessTokenSecret\" description=\"The OAuth access token secret.\"/>" +
"    <output name=\"*\"                      description=\"Other outputs that may be returned by the data source.\"/>" +
"\t</rsb:info>" +
"\t\t" +
"\t<rsb:call op=\"odataadoGetOAuthAccessToken\">" +
"\t\t<rsb:push/>" +
"\t</rsb:call>" +
"\t</rsb:script>");

    // Its AuthToken and AuthKey outputs are described as inputs for GetOAuthAccessToken. The URL
    // output is the page the user visits to get a verifier. SignMethod here allows more methods
    // than the access-token script does.
    odataScripts.o("GETOAUTHAUTHORIZATIONURL.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"\t<rsb:info title=\"GetOAuthAuthorizationUrl\" description=\"Gets an authorization URL from the data source. The authorization URL can be used to generate a verifier required to obtain the OAuth token.\">" +
"    <input name=\"CallbackURL\"        description=\"The URL the user will be redirected to after authorizing your application.\" />" +
"     <input name=\"Other_Options\"      description=\"Other options to control the behavior of OAuth.\" />" +
"     <!-- v1 -->" +
"    <input name=\"Cert\"               description=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" />" +
"     <input name=\"Cert_Password\"      description=\"Personal certificate password. Only available for OAuth 1.0.\" />" +
"     <input name=\"SignMethod\"        description=\"The signature method used to calculate the signature for OAuth 1.0.\"  values=\"HMAC-SHA1,HMAC-SHA256,RSA-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\"/>" +
"    <!-- end v1 -->" +
"    <input name=\"OAuthParam:*\"       description=\"Other parameters may be defined in the format 'param:paramname'.\" />" +
"     " +
"    <output name=\"AuthToken\"    description=\"The authorization token, passed into the GetOAuthAccessToken stored procedure.\"/>" +
"    <output name=\"AuthKey\"      description=\"The authorization secret token, passed into the GetOAuthAccessToken stored procedure.\"/>" +
"    <output name=\"URL\"          description=\"The authorization URL. This URL will need to be navigated to so that the user can authorize your application to have access. A verifier may be returned when the CallbackURL is redirected to, which will be used in GetOAuthAccessToken.\"/>" +
"    <output name=\"*\"            description=\"Other outputs that may be returned by the data source.\"/>" +
"\t</rsb:info>" +
"\t\t" +
"  \t<rsb:call op=\"odataadoGetOAuthAuthorizationURL\" >" +
"\t\t<rsb:push />" +
"\t</rsb:call>" +
"\t</rsb:script>");

    // The call writes into an item named out, and only that item is pushed. TokenHeader defaults
    // to x-csrf-token, and the outputs are Success, CSRFToken and Cookie.
    odataScripts.o("GETSAPCSRFTOKEN.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"GetSAPCSRFToken\"  description=\"Returns a CSRF token and cookie for authentication to SAP.\">" +
"    <input name=\"URL\"          description=\"The base URL of the SAP OData service.\" />" +
"     <input name=\"TokenHeader\"  description=\"The name of the HTTP header for the SAP CSRF token.\" default=\"x-csrf-token\" />" +
"    " +
"     <output name=\"Success\"     description=\"Whether or not the request was successful.\" />" +
"     <output name=\"CSRFToken\"   description=\"The Cross-Site Request Forgery token to be set in the header for subsequent requests.\" />" +
"     <output name=\"Cookie\"      description=\"The SAP cookie to be set in the header for subsequent requests.\" />" +
"      </rsb:info>  <rsb:call op=\"odataadoGetSAPCSRFToken\" output=\"out\">" +
"    <rsb:push item=out />" +
"  </rsb:call>" +
"  </rsb:script>");

    // NavigationProperty is required, and each pushed row carries the linked uri. The entity is
    // named by FromId with FromTable, or by UrlId.
    odataScripts.o("LISTASSOCIATIONS.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"ListAssociations\" description=\"Lists associations for a given table and navigation property.\">" +
"    <input name=\"FromId\" description=\"The Id of the entity you are listing associations for.\"/>" +
"    <input name=\"UrlId\" description=\"An alternative to specifying the FromId. This is the complete url to the resource you are listing the associations for. It is required to be specified in the case that the navigation property is an abstract, or to specify more specific child types where the navigation property entity type is used as a basetype.\" />" +
"    <input name=\"FromTable\" description=\"The table where the entity comes from that you are listing entities for. For example, if the FromId was from a table called Customers, set this parameter to: Customers.\"/>" +
"    <input name=\"NavigationProperty\" description=\"The navigation property you are listing assications for. It can be obtained from ListNavigationProperties.\" required=\"true\"/>" +
"\t\t    <output name=\"uri\" description=\"The linked url.\"/>" +
"  </rsb:info>" +
"\t  <rsb:call op=\"odataadoListAssociations\">" +
"    <rsb:push />" +
"  </rsb:call></rsb:script>");

    // Takes a required TableName and returns Name and AssociatedTable rows. The Name values are
    // the navigation properties the association scripts take as input.
    odataScripts.o("LISTNAVIGATIONPROPERTIES.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"ListNavigationProperties\" description=\"Lists navigation properties for a given table and the tables they are associated with. Navigation properties are used by the Association stored procedures.\">" +
"    <input name=\"TableName\" description=\"The name of the table to list navigation properties for.\" required=\"true\"/>" +
"\t\t    <output name=\"Name\" description=\"The name of the navigation property.\"/>" +
"    <output name=\"AssociatedTable\" description=\"The table the navigation property is associated with.\"/>" +
"  </rsb:info>" +
"\t  <rsb:call op=\"odataadoListNavigations\">" +
"    <rsb:push />" +
"  </rsb:call></rsb:script>");

    // Reuses odataadoGetOAuthAccessToken. Before the call it forces _input.GrantType to REFRESH
    // and authMode to WEB, so the caller only supplies OAuthRefreshToken.
    odataScripts.o("REFRESHOAUTHACCESSTOKEN.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"RefreshOAuthAccessToken\" description=\"Obtains an updated OAuthAccessToken if passed a token to refresh.\">" +
"    <input name=\"OAuthRefreshToken\"  desc=\"The refresh token returned from the original authorization code exchange.\" required=true />" +
"    <output name=\"OAuthAccessToken\"          desc='The new OAuthAccessToken returned from the service.'/>" +
"    <output name=\"OAuthAccessTokenSecret\"    desc='The new OAuthAccessTokenSecret returned from the service.'/>" +
"    <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>" +
"    <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>" +
"  </rsb:info>" +
"  <rsb:set attr=\"_input.GrantType\" value=\"REFRESH\" />" +
"  <rsb:set attr=\"authMode\" value=\"WEB\"/>" +
"  <rsb:call op=\"odataadoGetOAuthAccessToken\">" +
"    <rsb:push />" +
"  </rsb:call>" +
"\t</rsb:script>");

    // Mirrors CreateAssociation, with the same required FromTable and ToNavigationProperty and the
    // same Id or UrlId choices, but it has no HttpMethod override and calls
    // odataadoRemoveAssociations.
    odataScripts.o("REMOVEASSOCIATION.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"RemoveAssociation\" description=\"Removes an association between two entities based on a navigation property.\">" +
"    <input name=\"FromId\" description=\"The Id of the entity you are removing an associations for.\"/>" +
"    <input name=\"UrlId\" description=\"An alternative to specifying the FromId. This is the complete url to the resource you are removing an associations for. It is required to be specified in the case that the navigation property is an abstract, or to specify more specific child types where the navigation property entity type is used as a basetype.\" />" +
"    <input name=\"FromTable\" description=\"The table where the entity comes from that you are removing an association for. For example, if the FromId was from a table called Customers, set this parameter to: Customers.\" required=\"true\"/>" +
"    <input name=\"ToNavigationProperty\" description=\"The navigation property you are removing an association on. It can be obtained from ListNavigationProperties.\" required=\"true\"/>" +
"    <input name=\"ToId\" description=\"The id of the navigation entity. This will come from the table associated with the navigation property.\"/>" +
"    <input name=\"ToUrlId\" description=\"An alternative to specifying the ToId. This is the complete url to the resource to be associated. It is required to be specified in the case that the navigation property is an abstract, or to specify more specific child types where the navigation property entity type is used as a basetype.\" />" +
"    </rsb:info>" +
"  <rsb:call op=\"odataadoRemoveAssociations\">" +
"    <rsb:push />" +
"  </rsb:call></rsb:script>");

    // Copies the required Url into global.url, marks global.urltype as direct and names the
    // operation odataSearch. It then calls odataadoExecuteOperation and maps every properties:*
    // field of out into data before pushing it.
    odataScripts.o("SEARCH.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"Search\" description=\"Searches OData using the given URL.\">" +
"    <input name=\"Url\" description=\"Full URL to use while searching OData.\" required=\"true\"/>" +
"\t\t    <output name=\"*\" description=\"Output will vary for each entity.\"/>" +
"  </rsb:info>" +
"    <rsb:set attr=global.url  value=\"[_input.url]\" />" +
"\t  <rsb:set attr=global.urltype  value=\"direct\" />" +
"\t\t  <rsb:set attr=\"global.operationname\" value=\"odataSearch\"/>" +
"    <rsb:call op=\"odataadoExecuteOperation\" input=global output=\"out\">" +
"    <rsb:map from=\"out\" to=\"data\" map=\"* = properties:*\"/>" +
"    <rsb:push item=data />" +
"  </rsb:call></rsb:script>");

    // Marked hidden. It needs ProductKey and FileLocation and pushes coreInstallLicense, the same
    // op the trial-license script uses with different inputs.
    odataScripts.o("SYS_ACTIVATELICENSE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </rsb:info>" +
"  <rsb:push op=\"coreInstallLicense\"/></rsb:script>");

    // Marked hidden. CacheType limits the clearing to one of the listed categories, Name narrows
    // it to one table or procedure, and the work is pushed to coreClearMetadataCache.
    odataScripts.o("SYS_CLEARMETADATACACHE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" +
"    <input name=\"Name\" desc=\"The table or procedure name.\"/>" +
"  </rsb:info>" +
"  <rsb:push op=\"coreClearMetadataCache\"/></rsb:script>");

    // Marked hidden. Name, Email and FileLocation are all required before coreInstallLicense is
    // pushed.
    odataScripts.o("SYS_INSTALLTRIALLICENSE.RSB","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" +
"    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </rsb:info>" +
"  <rsb:push op=\"coreInstallLicense\"/></rsb:script>");

    // Has only an info block marked internal and no op. It declares a single NextPageToken string
    // column, sized 255, as an extension column.
    odataScripts.o("SYS_EXTENSIONCOLUMNS.RSD","<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <rsb:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">" +
"    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
"  </rsb:info></rsb:script>");

  }


  /*
    Returns definition for a script
  */
  public string GetScript (string name) {
    // Null is the result for an empty name and for an unknown name, so callers cannot tell the two
    // apart.
    string ret = null;
    string key;
    
    if (string.IsNullOrEmpty(name) == true) {
        return ret;
    }
	
    // Upper-casing makes the lookup case-insensitive. For example, "sys_tables.rsd" becomes
    // "SYS_TABLES.RSD" and matches the registered key.
    key = name.ToUpper();
    if (scripts.ContainsKey(key) == true) {
        ret = scripts.Get(key);
    }

    return ret;
  }


  /*
    Returns whether or not a script exist
  */
  public bool HasScript (string name) {
    // Follows the same rules as GetScript, so null or empty names give false.
    return (GetScript(name) != null);
  }

    
  /*
    Returns all available script names
  */
  public string[] GetScriptNames() {
    // The array is sized from Size() before the keys are enumerated, so it assumes the enumerator
    // yields exactly that many keys. The names come back upper-case, as stored. For an unknown
    // provider the result is an empty array.
    MapKeyEnumerator enumerator = scripts.GetKeyEnumerator();
    string[] ret = new string[scripts.Size()];
    int i=0;
    while (enumerator.MoveNext() == true) {
      ret[i++] = (string)enumerator.GetCurrent();
    }
    return ret;
  }


/*
  Returns the definitions
*/
  public static ScriptDefinitions GetDefault() {
    // Same as ForProvider("OData"), which resolves to the ODATA entry registered in the static
    // constructor.
    return ForProvider("OData");
  }

  public static ScriptDefinitions ForProvider(string providerName) {
    // ToUpper is called on providerName directly, so a null name throws a NullReferenceException
    // here.
    string key = providerName.ToUpper();
    // A new instance is returned on every call. For a provider with no entry it keeps its own
    // empty map, so GetScript returns null and HasScript returns false for every name.
    ScriptDefinitions ret = new ScriptDefinitions();
    if (providerScripts.ContainsKey(key) == true) {
       ret.scripts = providerScripts.Get(key);
    }

    return ret;
  }

} // ScriptDefinitions

} // rds210v
