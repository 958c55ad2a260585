/*
 * Fills the inputs row for a Salesforce request from connection properties and, when needed, logs
 * in first. The same file also writes report schema files. ApplyConnectionProperties copies
 * credentials, login URL, SSO, OAuth, bulk and metadata settings into inputs. It computes an
 * authorization status from stored session values and passes it to EnsureSession. When no usable
 * session exists, EnsureSession logs in through SessionCapture and saves the new session on the
 * connection, so the later reads in ApplyConnectionProperties and later calls pick it up.
 * ReportSchemaCreator runs ReportSchemaOperation with itself as the row callback, collects one
 * column definition per returned row, then writes an .rsd script for the report.
 */
using System;
using System.Linq;
using EvdeFen.Sql;
using System.Text.RegularExpressions;

namespace SalesforceConnector
{
#pragma warning disable 1591

    internal class SessionConfigurator
    {
        /// <summary>
        /// Many properties are copied only when non-empty, so an unset property leaves inputs as it
        /// was. APIVersion, GrantType, OAuthAuthorizationUrl and OAuthAccessTokenUrl are copied
        /// only when inputs does not already hold a value.
        /// </summary>
        public static void ApplyConnectionProperties(CommandContext container, DataRow2 inputs)
        {
            IAuditContext connectionProperties = (IAuditContext)container.GetObject("connection");
            // usesandbox is read first, with UseSalesforceSandbox as the default handed to that
            // read and false beneath it. isSandbox picks the login host here and the userinfo host
            // further down.
            bool isSandbox = StringUtil.GetBoolean(connectionProperties.GetConnectionProperty("usesandbox"), StringUtil.GetBoolean(connectionProperties.GetConnectionProperty("UseSalesforceSandbox"), false));
            inputs.SetValue("SSLEnabledProtocols", "0xFC0");
            inputs.SetValue("iterator@key", container.GetInput("iterator@key"));

            string loginUrl = "";
            if (string.IsNullOrEmpty(inputs.GetValue("")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("authscheme")))
            {
                inputs.SetValue("authscheme", connectionProperties.GetConnectionProperty("authscheme"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("user")))
            {
                inputs.SetValue("user", connectionProperties.GetConnectionProperty("user"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("password")))
            {
                inputs.SetValue("password", connectionProperties.GetConnectionProperty("password"));
            }
            // securitytoken wins over accesstoken; either one lands in the accesstoken input.
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("securitytoken")))
            {
                inputs.SetValue("accesstoken", connectionProperties.GetConnectionProperty("securitytoken"));
            }
            else if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("accesstoken")))
            {
                inputs.SetValue("accesstoken", connectionProperties.GetConnectionProperty("accesstoken"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("allornone")))
            {
                inputs.SetValue("allornone", connectionProperties.GetConnectionProperty("allornone"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("calloptionsclient")))
            {
                inputs.SetValue("calloptionsclient", connectionProperties.GetConnectionProperty("calloptionsclient"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("loginurl")))
            {
                loginUrl = connectionProperties.GetConnectionProperty("loginurl");
                if (!loginUrl.StartsWith("https://"))
                {
                    loginUrl = "https://" + loginUrl;
                }
                if (loginUrl.EndsWith(".com"))
                {
                    loginUrl = loginUrl + "/services/Soap/c/" + StringUtil.Coalesce(connectionProperties.GetConnectionProperty("apiversion"), "33.0");
                }
            }
            else
            {
                // Without a loginurl, the sandbox or production login host is chosen and Soap/c/
                // plus apiversion is added, ending in services/Soap/c/33.0 when apiversion is
                // unset.
                if (isSandbox)
                {
                    loginUrl = "https://test.salesforce.com/services/";
                }
                else
                {
                    loginUrl = "https://login.salesforce.com/services/";
                }
                var apiversion = StringUtil.Coalesce(connectionProperties.GetConnectionProperty("apiversion"), "33.0");
                loginUrl = loginUrl + "Soap/c/" + apiversion;
            }
            inputs.SetValue("loginurl", loginUrl);

            ConnectionStringParser2.S(inputs, (EvdeFen.Sql.IDataConnection)connectionProperties);

            // Because the first branch is empty, APIVersion is copied only when inputs has none
            // and the connection has one.
            if (!string.IsNullOrEmpty(inputs.GetValue("APIVersion")) || String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("APIVersion")))
            {
            }
            else
            {
                inputs.SetValue("APIVersion", connectionProperties.GetConnectionProperty("APIVersion"));
            }

            // -1 means no stored session. When both _sfsession and _sfserver are present the
            // status becomes 1, which lets EnsureSession skip a new login, unless a stored timeout
            // changes it below.
            int authorizationStatus = -1;
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sfsession")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sfserver")))
            {
                authorizationStatus = 1;
            }
            // Check to see if a session has timed out.
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sessiontimeout")))
            {
                DateTime currentTime;
                var sessionTimeoutString = connectionProperties.GetConnectionProperty("_sessiontimeout");
                // _sessiontimeout holds DateTime ticks as a decimal string, and a non-numeric
                // value makes Int64.Parse throw. The comparison replaces the status set above,
                // even when _sfsession or _sfserver is missing. A timeout later than now gives a
                // positive value and keeps the session. An expired one gives zero or below, and
                // because EnsureSession logs in only below 1, it leads to a fresh login when user
                // and initiateOAuth are set.
                DateTime sessionTimeout = new DateTime(Int64.Parse(sessionTimeoutString));
                currentTime = System.DateTime.Now;
                authorizationStatus = sessionTimeout.CompareTo(currentTime);
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("ssoproperties")))
            {
                try
                {
                    // Each key from ssoproperties is copied with all whitespace removed, so a key
                    // "Client Id" becomes ClientId. The catch swallows any exception, so keys set
                    // before a failure stay and the rest are dropped without an error.
                    ColumnMap properties = ConnectionStringParser2.U(connectionProperties.GetConnectionProperty("ssoproperties"));
                    KeyEnumerator propertyKeys = properties.A();
                    while (propertyKeys.dB())
                    {
                        string propertyKey = (string)propertyKeys.dN();
                        string unspacedKey = Regex.Replace(propertyKey, @"\s+", "");
                        inputs.SetValue(unspacedKey, (string)properties.V(propertyKey));
                    }
                }
                catch (Exception)/*Malformed JSON Falls through to normal execution*/
                {
                }
            }
            // pass sso properties to inputs.
            if (!string.IsNullOrEmpty(connectionProperties.GetConnectionProperty("ssologinurl")))
            {
                inputs.SetValue("ssologinurl", connectionProperties.GetConnectionProperty("ssologinurl"));
            }
            // SSOExchangeUrl is preferred; ssotokenurl is used only when it is empty.
            var ssoExchangeUrl = StringUtil.Coalesce(connectionProperties.GetConnectionProperty("SSOExchangeUrl"), connectionProperties.GetConnectionProperty("ssotokenurl"));
            if (!String.IsNullOrEmpty(ssoExchangeUrl))
            {
                inputs.SetValue("SSOExchangeUrl", ssoExchangeUrl);
            }
            // determine behavior for metadataserverurl
            EnsureSession(authorizationStatus, connectionProperties, container, inputs);
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sfmetadataserver")))
            {
                inputs.SetValue("metadataserverurl", connectionProperties.GetConnectionProperty("_sfmetadataserver"));
            }
            // determine behavior for oauthserverurl
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sfsession")))
            {
                inputs.SetValue("sessionid", connectionProperties.GetConnectionProperty("_sfsession"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_sfserver")))
            {
                inputs.SetValue("serverurl", connectionProperties.GetConnectionProperty("_sfserver"));
            }
            // Written after the _sfsession copy, so when both exist, oauthaccesstoken is the last
            // value written to sessionid.
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthaccesstoken")))
            {
                inputs.SetValue("sessionid", connectionProperties.GetConnectionProperty("oauthaccesstoken"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("WaitForBulkResults")))
            {
                inputs.SetValue("WaitForBulkResults", connectionProperties.GetConnectionProperty("WaitForBulkResults"));
            }

            var oauthserverurl = connectionProperties.GetConnectionProperty("oauthserverurl");
            // The server URL is resolved here only when no oauthserverurl is configured, an OAuth
            // access token exists, and initiateoauth equals OFF regardless of case. When
            // ConnectionStringParser2.wm returns a value for the ServerURL key, that value is
            // used. Otherwise the userinfo endpoint on the sandbox or production host is called
            // with the access token through an HttpRequest built from inputs.
            if (String.IsNullOrEmpty(oauthserverurl) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthaccesstoken")) && StringUtil.EqualsIgnoreCase(connectionProperties.GetConnectionProperty("initiateoauth"), "OFF"))
            {
                ConnectionStore cache = connectionProperties.GM();
                string cacheKey = "ServerURL";
                if (ConnectionStringParser2.wm(cache, cacheKey) != null)
                {
                    oauthserverurl = (string)ConnectionStringParser2.wm(cache, cacheKey);
                }
                else
                {
                    var userinfoURL = (isSandbox ? "https://test.salesforce.com/services/" : "https://login.salesforce.com/services/") + "oauth2/userinfo";
                    HttpRequest request = new HttpRequest(inputs);
                    oauthserverurl = OAuthHelper.j(container, request, userinfoURL, connectionProperties.GetConnectionProperty("oauthaccesstoken"));
                    if (!String.IsNullOrEmpty(oauthserverurl))
                    {
                        oauthserverurl = OAuthHelper.b(container, oauthserverurl);
                        ConnectionStringParser2.L(cache, cacheKey, OAuthHelper.W(container, oauthserverurl));
                    }
                }
            }

            if (!String.IsNullOrEmpty(oauthserverurl))
            {
                // When the StringUtil.Yx check fails, services/Soap/c/ and apiversion are
                // appended. A slash is added only if the URL lacks a trailing one, so both forms
                // end up with exactly one slash before services.
                if (!StringUtil.Yx(oauthserverurl, "/services/soap", true))
                {
                    var slash = !oauthserverurl.EndsWith("/") ? "/" : "";
                    oauthserverurl = oauthserverurl + slash + "services/Soap/c/" + connectionProperties.GetConnectionProperty("apiversion");
                }
                inputs.SetValue("serverurl", OAuthHelper.W(container, oauthserverurl));
            }
            else
            {
                // _persist_oauthserverurl is passed on only when no server URL was resolved above.
                if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_persist_oauthserverurl")))
                {
                    inputs.SetValue("_persist_oauthserverurl", connectionProperties.GetConnectionProperty("_persist_oauthserverurl"));
                }
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthrefreshtoken")))
            {
                inputs.SetValue("refresh_token", connectionProperties.GetConnectionProperty("oauthrefreshtoken"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_persist_oauthexpiresin")))
            {
                inputs.SetValue("_persist_oauthexpiresin", connectionProperties.GetConnectionProperty("_persist_oauthexpiresin"));
            }
            if (string.IsNullOrEmpty(inputs.GetValue("GrantType")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthgranttype")))
            {
                inputs.SetValue("GrantType", connectionProperties.GetConnectionProperty("oauthgranttype"));
            }
            // The client id and secret each go under two input names: consumer_key and
            // oauth_client_id, then consumer_secret and oauth_client_secret.
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthclientid")))
            {
                inputs.SetValue("consumer_key", connectionProperties.GetConnectionProperty("oauthclientid"));
                inputs.SetValue("oauth_client_id", connectionProperties.GetConnectionProperty("oauthclientid"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("oauthclientsecret")))
            {
                inputs.SetValue("consumer_secret", connectionProperties.GetConnectionProperty("oauthclientsecret"));
                inputs.SetValue("oauth_client_secret", connectionProperties.GetConnectionProperty("oauthclientsecret"));
            }
            // Always set. The value comes from CallbackURL already on inputs, then the
            // connection's CallbackURL, then JwtConfigurator.v.
            inputs.SetValue("callback_url", StringUtil.Coalesce(inputs.GetValue("CallbackURL"), StringUtil.Coalesce(connectionProperties.GetConnectionProperty("CallbackURL"), JwtConfigurator.v)));
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("_userconnection")))
            {
                inputs.SetValue("_userconnection", connectionProperties.GetConnectionProperty("_userconnection"));
            }


            // Use Archived Records Query

            // If this value is not null, we pass it to the service as an input parameter.

            if (!string.IsNullOrEmpty(connectionProperties.GetConnectionProperty("ArchiveMode")))
            {
                inputs.SetValue("ArchiveMode", connectionProperties.GetConnectionProperty("ArchiveMode"));
            }

            // Runs after the ArchiveMode copy, so a CacheOptions value containing skipdeleted in
            // any letter case sets ArchiveMode to true whatever ArchiveMode was configured.
            if (!string.IsNullOrEmpty(connectionProperties.GetConnectionProperty("CacheOptions")) && connectionProperties.GetConnectionProperty("CacheOptions").ToLower().Contains("skipdeleted"))
            {
                inputs.SetValue("ArchiveMode", "true");
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("BulkPollingInterval")))
            {
                inputs.SetValue("BulkPollingInterval", connectionProperties.GetConnectionProperty("BulkPollingInterval"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("BulkQueryTimeout")))
            {
                inputs.SetValue("BulkQueryTimeout", connectionProperties.GetConnectionProperty("BulkQueryTimeout"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("BulkPageSize")))
            {
                inputs.SetValue("BulkPageSize", connectionProperties.GetConnectionProperty("BulkPageSize"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("StripCustomSuffix")))
            {
                inputs.SetValue("StripCustomSuffix", connectionProperties.GetConnectionProperty("StripCustomSuffix"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("UseDisplayNames")))
            {
                inputs.SetValue("UseDisplayNames", connectionProperties.GetConnectionProperty("UseDisplayNames"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("AggregateCompoundFields")))
            {
                inputs.SetValue("AggregateCompoundFields", connectionProperties.GetConnectionProperty("AggregateCompoundFields"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("AggregateCompoundFieldsFormat")))
            {
                inputs.SetValue("AggregateCompoundFieldsFormat", connectionProperties.GetConnectionProperty("AggregateCompoundFieldsFormat"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("MaxThreads")))
            {
                inputs.SetValue("MaxThreads", connectionProperties.GetConnectionProperty("MaxThreads"));
            }
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("BulkAPIConcurrencyMode")))
            {
                inputs.SetValue("BulkAPIConcurrencyMode", connectionProperties.GetConnectionProperty("BulkAPIConcurrencyMode"));
            }
            // Like GrantType, these two OAuth URLs keep a value already on inputs and take the
            // connection's value only when inputs has none.
            if (string.IsNullOrEmpty(inputs.GetValue("OAuthAuthorizationUrl")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("OAuthAuthorizationUrl")))
            {
                inputs.SetValue("OAuthAuthorizationUrl", connectionProperties.GetConnectionProperty("OAuthAuthorizationUrl"));
            }
            if (string.IsNullOrEmpty(inputs.GetValue("OAuthAccessTokenUrl")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("OAuthAccessTokenUrl")))
            {
                inputs.SetValue("OAuthAccessTokenUrl", connectionProperties.GetConnectionProperty("OAuthAccessTokenUrl"));
            }
            // Tested against inputs rather than the connection. When HttpTestFile is set, the JWT
            // expiration and issued-at inputs are forced to 0 after JwtConfigurator.Q runs.
            if (StringUtil.EqualsIgnoreCase(inputs.GetValue("AuthScheme"), "OAuthJWT"))
            {
                JwtConfigurator.Q(connectionProperties, inputs);
                if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("HttpTestFile")))
                {
                    inputs.SetValue("OAuthJWTExpiration", "0");
                    inputs.SetValue("OAuthJWTIssuedAt", "0");
                }
            }

            // Falls back to NONE when the property is unset.
            inputs.SetValue("IncludeMetadataDescription", StringUtil.Coalesce(connectionProperties.GetConnectionProperty("IncludeMetadataDescription"), "NONE"));
        }

        /// <summary>
        /// Logs in through SessionCapture only when authorizationStatus is below 1 and both user
        /// and initiateOAuth are set, and returns true only in that case. sessionTimeout starts at
        /// 10 and is replaced by the sessiontimeout property when StringUtil.cK accepts it.
        /// </summary>
        public static bool EnsureSession(int authorizationStatus, EvdeFen.Sql.IDataConnection connection, CommandContext container, DataRow2 inputs)
        {
            IAuditContext connectionProperties = (IAuditContext)connection;
            int sessionTimeout = 10;
            if (!String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("sessiontimeout")))
            {
                if (StringUtil.cK(connectionProperties.GetConnectionProperty("sessiontimeout")))
                {
                    sessionTimeout = StringUtil.cX(connectionProperties.GetConnectionProperty("sessiontimeout"));
                }
            }
            bool sessionCreated = false;
            if (authorizationStatus < 1 && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("user")) && !String.IsNullOrEmpty(connectionProperties.GetConnectionProperty("initiateOAuth")))
            {
                SessionCapture session = new SessionCapture();
                session.Capture(container, inputs, sessionTimeout);
                // The new session is saved on the connection, so ApplyConnectionProperties copies
                // it and later calls find _sfsession and _sfserver set. _sessiontimeout is later
                // read as DateTime ticks with Int64.Parse, so Timestamp must be in that form.
                connectionProperties.SetConnectionProperty("_sfsession", session.SessionId);
                connectionProperties.SetConnectionProperty("_sfserver", session.ServerUrl);
                connectionProperties.SetConnectionProperty("_sessiontimeout", session.Timestamp);
                connectionProperties.SetConnectionProperty("_sfmetadataserver", session.MetadataServerUrl);
                sessionCreated = true;
            }
            bool result = sessionCreated;
            return result;
        }
    }

    internal class ReportSchemaCreator : SalesforceStatementProcessor, ICommand, IExecutionContext
    {
        TextBuilder columnDefinitions = new TextBuilder();
        TextBuilder columnNames = new TextBuilder();
        /// <summary>
        /// -1 marks the column positions as not yet resolved; AppendColumnDefinition resolves both
        /// from the first row.
        /// </summary>
        int columnNameIndex = -1;

        int dataTypeIndex = -1;

        public ReportSchemaCreator() { }

        public string GetDefaultName()
        {
            string name = null;
            return name;
        }

        /// <summary>
        /// The schema operation runs first with this object as its callback, so OnRecord fills
        /// columnDefinitions and columnNames before the inputs are checked and the file is written.
        /// The outputfolder input wins; when it is empty, the connection's Gi() result is used.
        /// </summary>
        public void Execute(CommandContext context)
        {
            this.Initialize(context);
            StringUtil.NC(context.GetInputItem(), RequestParams, false);
            if (Connection is IAuditContext)
            {
                ((IAuditContext)Connection).i(context.GetInput("ConstraintType"), "UploadDocument");
            }
            // connectionobject and creatingschema=true are placed in RequestParams before the
            // operation runs.
            RequestParams.SetValue("connectionobject", ConnectionObject);
            RequestParams.SetValue("creatingschema", "true");
            ((IRequestExecutor)context).Execute(new ReportSchemaOperation(), RequestParams, this);
            string outputFolder;
            outputFolder = StringUtil.IsNullOrEmpty(ExecutionContext.GetInput("outputfolder")) ? ((IAuditContext)Connection).Gi() : ExecutionContext.GetInput("outputfolder");
            string reportName = ExecutionContext.GetInput("reportname");

            // A missing description becomes an empty string, so the escaping below never receives
            // null.
            string description = ExecutionContext.GetInput("description") == null ? "" : ExecutionContext.GetInput("description");
            string reportId = ExecutionContext.GetInput("reportid");
            if (StringUtil.IsNullOrEmpty(outputFolder))
            {
                throw ErrorFactory2.L("CreateReportSchemaException", "An output folder was not specified. If the OutputFolder input is not set, the Location connection property will be used.");
            }
            if (StringUtil.IsNullOrEmpty(reportName))
            {
                throw ErrorFactory2.L("CreateReportSchemaException", "The table name is null or empty.");
            }
            // The target file is named after reportName with the .rsd extension.
            string filePath = StringUtil.M(outputFolder, reportName + ".rsd");
            if (columnDefinitions.x() == 0)
            {
                throw new ApiException("SalesforceError", "No columns found for report [" + reportName + "].");
            }
            try
            {
                // The array entries fill {0} to {5} in order: reportName as title, then the
                // description with backslashes doubled and XML-escaped, then columnDefinitions,
                // reportId, and columnNames for allcolumns.
                string script = StringUtil.dV(@"<api:script xmlns:api=""http://apiscript.com/ns?v1"">
  <api:info title=""{0}""    desc=""{1}"" other:version=""{2}"">

    <!-- Column definitions -->
{3}
    <input  name='ReportFilter' desc='Filter in the form of SQL condition (EX: WHERE CREATE_DATE&gt;&quot;2015-01-01&quot;). Used to sort and get specific rows.'/>
  </api:info>

  <api:set attr=""reportid"" value=""{4}"" />
  <api:set attr=""operationname"" value=""salesforceGetCustomReport"" />
  <api:set attr=""allcolumns"" value=""{5}"" />
  <api:set attr=""UseReportAPI"" value=""true"" />

  <api:script method=""GET"">
    <api:call op=""salesforceadoExecuteOperation"" output=""out"">
      <api:push item=""out"" />
    </api:call>
  </api:script>

</api:script>", new string[] { reportName, StringUtil.XmlEscape(StringUtil.dG(description.Replace("\\", @"\\"))), "20", columnDefinitions.ToString(), reportId, columnNames.ToString() });
                FileReader.X(context, script, filePath, 2, false, "utf-8");
            }
            catch (ApiException ex)
            {
                throw ErrorFactory2.L("CreateReportSchemaException", "An error occurred when writing to the file: {0}", new object[] { StringUtil.GetErrorMessage(ex) });
            }
        }

        void IExecutionContext.OnRecord(DataRow2 row) { AppendColumnDefinition(row); }
        /// <summary>
        /// Called once per row from ReportSchemaOperation. The columnname and datatype indexes are
        /// resolved on the first row and reused, so every row must share that layout. internalName
        /// is read by name on each row and adds an other:internalName attribute only when non-null.
        /// columnNames gets each name plus a comma, so columns A, B and C give "A,B,C," with a
        /// trailing comma.
        /// </summary>
        public void AppendColumnDefinition(DataRow2 row)
        {
            if (columnNameIndex == -1 || dataTypeIndex == -1)
            {
                columnNameIndex = row.dI("columnname");
                dataTypeIndex = row.dI("datatype");
            }
            string columnName = row.GetValue(columnNameIndex);
            string dataType = row.GetValue(dataTypeIndex);
            string internalName = row.GetValue("internalName");
            int dataTypeCode = TypeMapper.j(dataType);
            int[] typeInfo = TypeMapper.Q(Connection,
                                dataTypeCode, null, null, false);
            columnDefinitions.du(StringUtil.dV(@"    <attr  name=""{0}""  xs:type=""{1}"" {2}  readonly=""true""  required=""false"" {3} />
"
, new string[] { StringUtil.YF(columnName, false, true), dataType, ConnectionStringParser2.X(dataTypeCode, typeInfo[0], typeInfo[1], typeInfo[2]), internalName == null ? "" : "other:internalName=\"" + internalName + "\"" }));
            columnNames.du(columnName).du(",");
        }
    }

#pragma warning restore 1591
}
