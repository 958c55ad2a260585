/*
 * Holds built-in script texts, grouped into named catalogs, and hands out registry objects that
 * look scripts up by name. The static constructor fills one catalog, keyed "REST", with XML script
 * documents for system tables and procedures. GetByName or GetDefault then returns a new registry
 * bound to that catalog's script map, or left with an empty map when the catalog name is unknown.
 * Every lookup upper-cases the requested name to match the upper-case keys used when the catalog
 * was filled, so callers may pass names in any letter case.
 */
using System;
using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// Instances come only from GetByName or GetDefault, since the constructor is private; each
	/// call yields a new registry object whose scripts field is set from the shared catalogs.
	/// </summary>
	internal class ScriptRegistry
	{
		/// <summary>
		/// Static map from upper-case catalog name to that catalog's map of upper-case script name
		/// to script text; filled once by the static constructor and read by GetByName.
		/// </summary>
		private static StringMap<string, StringMap<string, string>> catalogs;
		/// <summary>
		/// Starts as an empty map, so a registry built for an unknown catalog name still answers
		/// lookups, with GetScript returning null and HasScript false.
		/// </summary>
		private StringMap<string, string> scripts = new StringMap<string, string>();

		/// <summary>
		/// Private, so registries are only made by GetByName; a new instance holds just the empty
		/// map from its field initializer until GetByName replaces it.
		/// </summary>
		private ScriptRegistry()
		{
		}
		/// <summary>
		/// Runs once before the first use of the class, so every registry sees the fully populated
		/// catalogs; the script keys passed to Wu are already upper case, because GetScript
		/// upper-cases the requested name before ContainsKey and would otherwise never match.
		/// </summary>
		static ScriptRegistry()
		{
			// The outer map is created before any catalog is passed to it.
			catalogs = new StringMap<string, StringMap<string, string>>();
			// The single catalog built here; every script below is passed to Wu on this map.
			StringMap<string, string> restScripts = new StringMap<string, string>();
			// ToUpper on "REST" leaves it as "REST", the key that GetDefault uses and that
			// GetByName("rest") or GetByName("Rest") also resolve to.
			catalogs.Wu("REST".ToUpper(), restScripts);
			System.Text.StringBuilder builder = null;
			// Connection-test table: its info block declares no inputs or columns, and its body
			// calls the restadoTestConnection op with out set to toout.
			restScripts.Wu("SYS_CONNECT.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"sys_connect\" desc=\"This is a system table that allows you to test a connection.\">  </api:info>  <api:call op=\"restadoTestConnection\" out=\"toout\" /></api:script>");
			// The sys_data text is appended in two pieces and joined by ToString below; the stored
			// script is the plain concatenation, so the split point inside the DELETE description
			// carries no meaning.
			builder = new System.Text.StringBuilder();
			// Generic data table: GET calls restadoGet and pushes its result, while POST, MERGE
			// and DELETE each throw code 500 with a message that inserts, updates or deletes need
			// custom scripts.
			builder.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"sys_data\" desc=\"This is a system table that provides data from an JSON/XML Document. Normally you do not use this table directly. It is used when you access data from RESTful services.\">    <input name=\"*\"         desc=\"Input varies depending on the table.\" />    <input name=\"TableName\" desc=\"The name of the table.\" />  </api:info>  <api:script method=\"GET\">    <api:set attr=\"method\" value=\"GET\" />    <api:call op=\"restadoGet\">      <api:push />    </api:call>  </api:script>  <!-- To add support for INSERTS please see the Customizing Schemas -> INSERT Execution page within the help for further information and examples. -->  <api:script method=\"POST\">    <api:throw code=\"500\" desc=\"Inserts are currently only supported using custom scripts. To add support for INSERT, please see the Modeling REST Data -> Customizing Schemas -> INSERT Execution page within the product documentation for further information and examples.\" />  </api:script>  <!-- To add support for UPDATES please see the Customizing Schemas -> UPDATE Execution page within the help for further information and examples. -->  <api:script method=\"MERGE\">    <api:throw code=\"500\" desc=\"Updates are currently only supported using custom scripts. To add support for UPDATE, please see the Modeling REST Data -> Customizing Schemas -> UPDATE Execution page within the product documentation for further information and examples.\" />  </api:script>  <!-- To add support for DELETES please see the Customizing Schemas -> DELETE Execution page within the help for further information and examples. -->  <api:script method=\"DELETE\">    <api:throw code=\"500\" desc=\"Deletes are currently only supported using custom scripts. To add support for DELETE, please see the Modeling REST Data -> Customizing Schemas -> UPDATE Execution page");
            builder.Append(" within the product documentation for further information and examples.\" />  </api:script></api:script>");
            restScripts.Wu("SYS_DATA.RSD", builder.ToString());
            // Disconnect table: passes _input to the restadoDisconnect op and pushes the result.
            restScripts.Wu("SYS_DISCONNECT.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"Sys_Disconnect\" desc=\"This is a system table that allows you to disconnect a connection.\">  </api:info>  <api:call op=\"restadoDisconnect\" input=\"_input\">    <api:push />  </api:call></api:script>");
			// Index listing uses the rsb namespace and rsb:push with the coreListIndexes op rather
			// than api:call, declaring columns such as IndexName, IsUnique and SortOrder, with
			// TableName as its input.
			restScripts.Wu("SYS_INDEXES.RSD", "<rsb:script xmlns:rsb=\"http://www.rssbus.com/ns/rsbscript/2\">  <rsb:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </rsb:info>  <rsb:push op=\"coreListIndexes\" /></rsb:script>");
            // Column listing calls restadoSysTableColumns with out set to column and pushes each
            // column item; TableName is the one declared input.
            restScripts.Wu("SYS_TABLECOLUMNS.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"sys_tablecolumns\" desc=\"This scripts lists the table columns.\">    <attr  name=\"ColumnName\"                       desc=\"The name of the column.\" />    <attr  name=\"IsKey\"          xs:type=\"boolean\" desc=\"Whether or not the column is a key.\" />    <attr  name=\"SystemDataType\"                   desc=\"The datatype of the column.\" />    <attr  name=\"IsReadOnly\"     xs:type=\"boolean\" desc=\"Whether or not the column is read-only.\" />    <attr  name=\"Description\"                      desc=\"The description of the column.\" />    <input name=\"TableName\"                        desc=\"The name of the table to describe.\" />  </api:info>  <api:call op=\"restadoSysTableColumns\" out=\"column\">    <api:push item=\"column\" />  </api:call></api:script>");
            // Table listing calls restadoSysTables and pushes each table item, exposing Id,
            // SchemaName, CatalogName, TableType# and TableName.
            restScripts.Wu("SYS_TABLES.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"sys_tables\" desc=\"This lists the available tables.\">    <attr name=\"Id\" />    <attr name=\"SchemaName\" />    <attr name=\"CatalogName\" />    <attr name=\"TableType#\" />    <attr name=\"TableName\"   desc=\"The name of the table.\" />  </api:info>  <api:call op=\"restadoSysTables\" out=\"table\">    <api:push item=\"table\" />  </api:call></api:script>");
			// Entries named with .RSB declare inputs and outputs in the manner of callable
			// procedures; CreateSchema requires TableName, defaults Method to GET, reports Result,
			// and calls restadoCreateSchema.
			restScripts.Wu("CREATESCHEMA.RSB", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"CreateSchema\" desc=\"Creates a schema file for the collection.\">    <input  name=\"TableName\"    required=\"True\"                                 desc=\"The name of the collection and also the name of the schema (RSD) file.\" />    <input  name=\"Format\"                       values=\"XML,JSON\"               desc=\"The format of the returned data\" />    <input  name=\"URI\"                                                          desc=\"The Uniform Resource Identifier (URI) of the RESTful resource.\" />    <input  name=\"XPath\"                                                        desc=\"The XPath of an element that repeats at the same height within the document (used to split the document into multiple rows).\" />    <input  name=\"FileLocation\"                                                 desc=\"The folder path where the generated schema (RSD) file will be stored. When specified the TableName will be used as the schema file name.\" />    <input  name=\"FileName\"                                                     desc=\"The complete schema (RSD) file name of the generated schema. This input takes precedence of FileLocation.\" />    <input  name=\"Method\"                                         default=\"GET\" desc=\"The HTTP method to use when retrieving data.\" />    <input  name=\"ContentType\"                                                  desc=\"The Content-Type header to send with PostData, if any is provided.\" />    <input  name=\"Data\"                                                         desc=\"The data to send in the HTTP request body.\" />    <output name=\"Result\"                                                       desc=\"Returns Success or Failure.\" />  </api:info>  <api:call op=\"restadoCreateSchema\">    <api:push />  </api:call></api:script>");
            // Access-token procedure: each of AccessType, Scope and AccessToken is copied into an
            // OAuthParam attribute only when api:check finds it set, then operation is set and
            // utiladoCloudOAuth runs with ignoreprefix ggl, pushing toout.
            restScripts.Wu("GETOAUTHACCESSTOKEN.RSB", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"GetOAuthAccessToken\" desc=\"Obtains the OAuth access token to be used for authentication with data sources using OAuth.\">    <input  name=\"Other_Options\"                                                                    desc=\"Other options to control behavior of OAuth.\" />    <!-- v1 -->    <input  name=\"Cert\"                                                                             desc=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" />    <input  name=\"Cert_Password\"                                                                    desc=\"Personal certificate password. Only available for OAuth 1.0.\" />    <input  name=\"AuthToken\"                                                                        desc=\"The request token returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" />    <input  name=\"AuthKey\"                                                                          desc=\"The request secret key returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" />    <input  name=\"AuthSecret\"                                                                       desc=\"The legacy name for AuthKey, included for compatibility.\" />    <input  name=\"Sign_Method\"            values=\"HMAC-SHA1,PLAINTEXT\"          default=\"HMAC-SHA1\" desc=\"The signature method used to calculate the signature for OAuth 1.0.\" />    <!-- end v1 -->    <input  name=\"GrantType\"              values=\"CODE,PASSWORD,CLIENT,REFRESH\"                     desc=\"Authorization grant type. Only available for OAuth 2.0.\" />    <input  name=\"Post_Data\"                                                                        desc=\"The post data to submit, if any.\" />    <input  name=\"AuthMode\"               values=\"APP, WEB\"                     default=\"WEB\"       desc=\"The type of authentication mode to use.\" />    <input  name=\"Verifier\"                                                                         desc=\"The verifier code returned by the data source after permission for the app to connect has been granted.  WEB AuthMode only.\" />    <input  name=\"Scope\"                                                                            desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" />    <input  name=\"CallbackURL\"                                                                      desc=\"This field determines where the response is sent. \" />    <input  name=\"Prompt\"                                                                           desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\"  default=\"SELECT_ACCOUNT\"/>    <input  name=\"AccessType\"                                                                       desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" />    <input  name=\"State\"                                                                            desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />    <output name=\"OAuthAccessToken\"                                                                 desc=\"The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.\" />    <output name=\"OAuthAccessTokenSecret\"                                                           desc=\"The OAuth access token secret.\" />    <output name=\"OAuthRefreshToken\"                                                                desc=\"A token that may be used to obtain a new access token.\" />    <output name=\"ExpiresIn\"                                                                        desc=\"The remaining lifetime on the access token.\" />    <output name=\"*\"                                                                                desc=\"Other outputs that may be returned by the data source.\" />  </api:info>  <api:check attr=\"_input.AccessType\">    <api:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" />  </api:check>  <api:check attr=\"_input.Scope\">    <api:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" />  </api:check>  <api:check attr=\"_input.AccessToken\">    <api:set attr=\"OAuthParam:access_token\" value=\"[_input.AccessToken]\" />  </api:check>  <api:set attr=\"operation\" value=\"GetOAuthAccessToken\" />  <api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <api:push item=\"toout\" />  </api:call></api:script>");
            // Authorization-URL procedure: the same conditional copying for AccessType and Scope,
            // then response_type CODE and Operation GetOAuthAuthorizationURL are set before the
            // same utiladoCloudOAuth call.
            restScripts.Wu("GETOAUTHAUTHORIZATIONURL.RSB", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"GetOAuthAuthorizationURL\" desc=\"Obtains the OAuth authorization URL used for authentication with data sources using OAuth.\">    <!-- v1 -->    <input  name=\"Cert\"                                                            desc=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" />    <input  name=\"Cert_Password\"                                                   desc=\"Personal certificate password. Only available for OAuth 1.0.\" />    <input  name=\"Sign_Method\"    values=\"HMAC-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\" desc=\"The signature method used to calculate the signature for OAuth 1.0.\" />    <!-- end v1 -->    <input  name=\"Scope\"                                                           desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" />    <input  name=\"CallbackURL\"                                                     desc=\"The URL the user will be redirected to after authorizing your application.\" />    <input  name=\"Prompt\"                                                          desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\"  default=\"SELECT_ACCOUNT\"/>    <input  name=\"AccessType\"                                                      desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" />    <input  name=\"State\"                                                           desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Possible uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />    <input  name=\"Other_Options\"                                                   desc=\"Other options to control the behavior of OAuth.\" />    <output name=\"AuthToken\"                                                       desc=\"The authorization token, passed into the GetOAuthAccessToken stored procedure.\" />    <output name=\"AuthKey\"                                                         desc=\"The authorization secret token, passed into the GetOAuthAccessToken stored procedure.\" />    <output name=\"AuthSecret\"                                                      desc=\"A legacy name used for AuthKey, accepted for compatibility.\" />    <output name=\"URL\"                                                             desc=\"The URL to complete user authentication.\" />  </api:info>  <api:check attr=\"_input.AccessType\">    <api:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" />  </api:check>  <api:check attr=\"_input.Scope\">    <api:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" />  </api:check>  <api:set attr=\"response_type\" value=\"CODE\" />  <api:set attr=\"Operation\" value=\"GetOAuthAuthorizationURL\" />  <api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <api:push item=\"toout\" />  </api:call></api:script>");
            // Refresh procedure reuses the GetOAuthAccessToken operation, fixing grant_type to
            // REFRESH and authmode to WEB; OAuthRefreshToken is its only input and is required.
            restScripts.Wu("REFRESHOAUTHACCESSTOKEN.RSB", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">  <api:info title=\"RefreshOAuthAccessToken\" desc=\"Exchanges a refresh token for a new access token.\">    <input  name=\"OAuthRefreshToken\"      required=\"true\" desc=\"The refresh token returned from the original authorization code exchange.\" />    <output name=\"OAuthAccessToken\"                       desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" />    <output name=\"OAuthAccessTokenSecret\"                 desc=\"The new OAuthAccessTokenSecret returned from the service.\" />    <output name=\"OAuthRefreshToken\"                      desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" />    <output name=\"ExpiresIn\"                              desc=\"The remaining lifetime on the access token.\" />  </api:info>  <api:set attr=\"grant_type\" value=\"REFRESH\" />  <api:set attr=\"authmode\" value=\"WEB\" />  <api:set attr=\"Operation\" value=\"GetOAuthAccessToken\" />  <api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <api:push item=\"toout\" />  </api:call></api:script>");
			// Marked hidden through other:ishidden; requires ProductKey and FileLocation and
			// pushes coreInstallLicense, the same op SYS_INSTALLTRIALLICENSE uses with different
			// required inputs.
			restScripts.Wu("SYS_ACTIVATELICENSE.RSB", "<rsb:script xmlns:rsb=\"http://www.rssbus.com/ns/rsbscript/2\">  <rsb:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </rsb:info>  <rsb:push op=\"coreInstallLicense\"/></rsb:script>");
			// Hidden procedure whose CacheType accepts All, Tables, Views, TableColumns,
			// Procedures or ProcedureParameters, with an optional Name, passed on to
			// coreClearMetadataCache.
			restScripts.Wu("SYS_CLEARMETADATACACHE.RSB", "<rsb:script xmlns:rsb=\"http://www.rssbus.com/ns/rsbscript/2\">  <rsb:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </rsb:info>  <rsb:push op=\"coreClearMetadataCache\"/></rsb:script>");
			// Hidden procedure requiring Name, Email and FileLocation; shares the
			// coreInstallLicense op with SYS_ACTIVATELICENSE.
			restScripts.Wu("SYS_INSTALLTRIALLICENSE.RSB", "<rsb:script xmlns:rsb=\"http://www.rssbus.com/ns/rsbscript/2\">  <rsb:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </rsb:info>  <rsb:push op=\"coreInstallLicense\"/></rsb:script>");
			// Marked internal and carries only an info block, with no push or call: it declares
			// one extension column, NextPageToken, a string of size 255 tagged api_call.
			restScripts.Wu("SYS_EXTENSIONCOLUMNS.RSD", "<rsb:script xmlns:rsb=\"http://www.rssbus.com/ns/rsbscript/2\">  <rsb:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </rsb:info></rsb:script>");
		}
		/// <summary>
		/// Returns the script text for a name in any letter case, or null when the name is null,
		/// empty or not a key in this registry's map; for example, "sys_tables.rsd" becomes
		/// "SYS_TABLES.RSD" and matches the table listing script of the REST catalog.
		/// </summary>
		public string GetScript(string name)
		{
			string text = null;
			string uPPERCASE_OBJECTID;
			string result;
			// Checked first because ToUpper on a null name would throw; empty names are turned
			// away here too and yield null.
			if (string.IsNullOrEmpty(name))
			{
				result = text;
			}
			else
			{
				// Upper-casing here matches the upper-case keys passed to Wu, so "Sys_Data.rsd",
				// "sys_data.RSD" and "SYS_DATA.RSD" all reach the same entry.
				uPPERCASE_OBJECTID = name.ToUpper();
				// ContainsKey guards the call to X, so an absent name leaves text at null instead
				// of reaching X.
				bool flag = this.scripts.ContainsKey(uPPERCASE_OBJECTID);
				if (flag)
				{
					text = this.scripts.X(uPPERCASE_OBJECTID);
				}
				// Found and not-found paths both fall through to returning text, which stays null
				// unless ContainsKey succeeded.
				result = text;
			}
			return result;
		}
		/// <summary>
		/// True exactly when GetScript finds a non-null text, so null, empty and unknown names all
		/// give false; the same upper-case matching applies.
		/// </summary>
		public bool HasScript(string name)
		{
			bool result = this.GetScript(name) != null;
			return result;
		}
		/// <summary>
		/// Fills a string array whose length comes from P(), writing each mB() result cast to
		/// string for as long as mi() on the enumerator from M() returns true; num tracks the next
		/// free slot, starting at index 0.
		/// </summary>
		public string[] ScriptNames()
		{
			KeyEnumerator keys = this.scripts.M();
			string[] array = new string[this.scripts.P()];
			int num = 0;
			while (keys.mi())
			{
				array[num++] = (string)keys.mB();
			}
			return array;
		}
		/// <summary>
		/// Same as GetByName("REST"), the one catalog the static constructor fills, so the result
		/// is bound to the built-in scripts above.
		/// </summary>
		public static ScriptRegistry GetDefault()
		{
			ScriptRegistry result = ScriptRegistry.GetByName("REST");
			return result;
		}
		/// <summary>
		/// Builds a new registry for a catalog named in any case; an unknown name still returns a
		/// registry, left with its empty map, rather than null.
		/// </summary>
		public static ScriptRegistry GetByName(string name)
		{
			// name must not be null: ToUpper is called on it before any check, so a null name
			// throws NullReferenceException.
			string uPPERCASE_NAME = name.ToUpper();
			// Created before the catalog check, so both outcomes return this same fresh object.
			ScriptRegistry registry = new ScriptRegistry();
			// Matching is on the upper-cased name, so "rest", "Rest" and "REST" all find the one
			// catalog; any other name skips the assignment.
			bool flag = ScriptRegistry.catalogs.ContainsKey(uPPERCASE_NAME);
			if (flag)
			{
				// Binds the new registry to the catalog's script map; without this the registry
				// keeps the empty map from the field initializer.
				registry.scripts = ScriptRegistry.catalogs.X(uPPERCASE_NAME);
			}
			// Never null: a caller learns that a catalog was missing only when GetScript returns
			// null for the names it expected.
			return registry;
		}
	}
}
