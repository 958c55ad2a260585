/*
 * Shared base for the connector's SOAP operations: it obtains a session, builds enterprise SOAP
 * calls from command inputs, sends them and turns the responses into rows. EnsureConnection either
 * takes serverurl and sessionid from the inputs or calls Login, which keeps sessionId, serverUrl
 * and metadataServerUrl in fields used by later calls. ExecuteOperation picks the call and body
 * for add, update, upsert, delete or undelete, query or getDeleted, adds headers and sends the
 * envelope with this object as IResponseHandler. CollectErrors gathers per-row status codes that
 * ExecuteOperation may throw afterwards. Helpers cover async job URLs, closing jobs, XML
 * flattening, attachments and auditing.
 */
using EvdeFen.Sql;
using System;
using System.Data.Common;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
namespace SalesforceConnector { 
    internal class SoapOperationBase: ConnectorBase, IResponseHandler {
      /// <summary>
      /// Created lazily by Login or EnsureConnection on first use and then reused for every later
      /// call on this instance.
      /// </summary>
      internal SoapClient soapClient = null;
      internal String lastMessage = "";
      /// <summary>
      /// Filled by Login from the loginResponse or copied from the sessionid input; when it is
      /// empty, EnsureConnection logs in again.
      /// </summary>
      internal String sessionId = "";
      /// <summary>
      /// The SOAP endpoint returned at login; BuildAsyncJobUrl also derives the async job URLs from
      /// it.
      /// </summary>
      internal String serverUrl = "";
      internal String metadataServerUrl = "";
      /// <summary>
      /// ExecuteOperation replaces this builder before each request, so only the current call's row
      /// errors end up in the thrown message.
      /// </summary>
      internal TextBuilder errorBuilder = new TextBuilder();
      /// <summary>
      /// Read from throwsoaperrors for each request; CollectErrors records errors only while it is
      /// true.
      /// </summary>
      internal bool throwSoapErrors = false;
      internal bool hasErrors = false;
      /// <summary>
      /// When true, the add action ignores XMLBatchContent and builds the record from the new:
      /// inputs instead.
      /// </summary>
      private bool ignoreBatchContent = false;
      public SoapOperationBase()
      {
        // OutputDefinitions is static, so each construction empties the text shared by all
        // instances, including the SSL output list it starts with.
        OutputDefinitions = "";
        this.f(false);
      }
      internal void Login(CommandContext context)
      {
        // Every failure path only sets error; a single LoginException at the end reports whichever
        // message was set.
        String error = null;
        if (soapClient == null) {
          soapClient = new SoapClient(context);
        }
        String user = context.GetInput("user");
        String password = context.GetInput("password");
        // The access token is appended directly to the password, so "pw" with token "TOK" logs in
        // with "pwTOK".
        if (!StringUtil.IsNullOrEmpty(context.GetInput("accesstoken")))
        {
          password += context.GetInput("accesstoken");
        }
        String authScheme = context.GetInput("");
        // Only an empty scheme, "auto" or "basic" (in any letter case) lets the login proceed; any
        // other value fails before a request is built.
        if (!StringUtil.IsNullOrEmpty(authScheme) && (!StringUtil.EqualsIgnoreCase("auto", authScheme) && !StringUtil.EqualsIgnoreCase("basic", authScheme)))
        {
          error = StringUtil.dH("Login failed: {0} authentication failed.", authScheme);
        }
        if (error == null){
          // Both the user and the password, including any appended token, must be non-empty;
          // otherwise the else branch reports the missing credentials.
          if (!StringUtil.IsNullOrEmpty(user) && !StringUtil.IsNullOrEmpty(password))
          {
            string loginPassword = null;
            loginPassword = password;
            soapClient.Q("username", user);
            soapClient.Q("password", loginPassword);
            soapClient.HC(true);
            soapClient.y("login");

            soapClient.HQ("urn:enterprise.soap.sforce.com");

            soapClient.HA(context.GetInput("loginurl"));
            // AddCallOptions adds the CallOptions header only when calloptionsclient is non-empty,
            // so the login call may go out without it.
            AddCallOptions(soapClient, context.GetInput("calloptionsclient"));
            soapClient.R(true);
            soapClient.D();
            String envelope = soapClient.L();
            soapClient.R(false);
            SoapRequest request = new SoapRequest(context);
            request.p("text/xml; charset=utf-8");
            ColumnMap columns = new ColumnMap();
            columns.L("/soapenv:Envelope/soapenv:Body/loginResponse/result/sessionId", "sessionid");
            columns.L("/soapenv:Envelope/soapenv:Body/loginResponse/result/serverUrl", "serverUrl");
            columns.L("/soapenv:Envelope/soapenv:Body/loginResponse/result/metadataServerUrl", "metadataServerUrl");
            columns.L("/soapenv:Envelope/soapenv:Body/soapenv:Fault/faultcode", "errorcode");
            columns.L("/soapenv:Envelope/soapenv:Body/soapenv:Fault/faultstring", "exceptionMessage");
            request.S(columns, new ItemList<String>(), false);
            request.c(envelope);
            ItemList<DataRow2> rows = request.c();
            // Getting no rows back is reported as a login URL problem rather than a credential
            // problem.
            if (rows.Ih() > 0)
            {
              DataRow2 row = rows.Bh(0);
              // A fault code takes precedence: the fault string becomes the error and the stored
              // session fields are left as they were.
              if (row.GetValue("errorcode") != null)
              {
                error = row.GetValue("exceptionMessage");
              }
              else
              {
                // These values are what later calls rely on; an empty sessionId or serverUrl here
                // makes the next EnsureConnection log in again.
                serverUrl = row.GetValue("serverurl");
                sessionId = row.GetValue("sessionid");
                metadataServerUrl = row.GetValue("metadataServerUrl");
              }
            }
            else
            {
              error = "Unable to login. Please check the Login Url.";
            }
            s = soapClient.S();
            this.o = soapClient.k();
            soapClient.n();
          }
          else
          {
            error = "Login failed: You must provide a user and password to login.";
          }
        }
        if (error != null) {
          throw ErrorFactory2.L("LoginException", error);
        }
      }
      public void ExecuteOperation(CommandContext context, String action, String objectName)
      {
        // Guarantees sessionId and serverUrl before any call is built, logging in first when
        // neither the inputs nor earlier calls supplied them.
        this.EnsureConnection(context);
        soapClient.HQ("urn:enterprise.soap.sforce.com");
        soapClient.HH("");
        soapClient.HA(serverUrl);
        String headers;
        string resultPath = null;
        bool hasMultipleRows = false;
        bool hasCustomBody = false;
        // A non-empty soapbody supplies the whole body; each action then skips choosing its call
        // name and writing records, but still sets its result path.
        if (!StringUtil.IsNullOrEmpty(context.GetInput("soapbody")))
        {
          soapClient.V(context.GetInput("soapbody"));
          hasCustomBody = true;
        }
        if (action.Equals("add"))
        {
          // If any new: column has an input count above zero, the records go through
          // WriteSObjectsWithIds; otherwise XMLBatchContent (unless ignored) or one WriteSObjects
          // record forms the body.
          if (!hasCustomBody)
          {
            String[] columns = context.GetInputItem().da("new:*");
            for (int i = 0; i < columns.Length; i++)
            {
              if (context.GetInputCount(columns[i]) > 0)
              {
                hasMultipleRows = true;
                break;
              }
            }
            soapClient.y("create");
            if (hasMultipleRows)
            {
              this.WriteSObjectsWithIds(context, objectName);
            }
            else
            {
              if (!StringUtil.IsNullOrEmpty(context.GetInput("XMLBatchContent")) && !ignoreBatchContent)
              {
                // The XMLBatchContent text is inserted as given, with no escaping, so it must
                // already be valid sObjects XML.
                soapClient.E(context.GetInput("XMLBatchContent"));
              }
              else
              {
                WriteSObjects(context, objectName);
              }
            }
          }
          resultPath = "/soapenv:Envelope/soapenv:Body/createResponse/result";
        }
        else if (action.Equals("update"))
        {
          if (!hasCustomBody)
          {
            soapClient.y("update");
            // Exactly one id writes a single record headed by that Id. Zero or several ids go to
            // WriteSObjectsWithIds, which throws when several ids do not match the row count and
            // writes no Id elements when there are none.
            if (context.GetInputCount("id") == 1)
            {
              soapClient.E("<ns:Id>" + StringUtil.XmlEscape(context.GetInput("id")) + "</ns:Id>");
              WriteSObjects(context, objectName);
            }
            else
            {
              hasMultipleRows = true;
              this.WriteSObjectsWithIds(context, objectName);
            }
          }
          resultPath = "/soapenv:Envelope/soapenv:Body/updateResponse/result";
        }
        else if (action.Equals("upsert"))
        {
          if (!hasCustomBody)
          {
            String[] columns = context.GetInputItem().da("new:*");
            for (int i = 0; i < columns.Length; i++)
            {
              if (context.GetInputCount(columns[i]) > 0)
              {
                hasMultipleRows = true;
                break;
              }
            }
            // Multi-row detection is the same as for add; the externalidcolumn input names the
            // field that upsert matches records on.
            soapClient.y("upsert");
            soapClient.g("externalIDFieldName", context.GetInput("externalidcolumn"));
            if (hasMultipleRows)
            {
              this.WriteSObjectsWithIds(context, objectName);
            }
            else
            {
              WriteSObjects(context, objectName);
            }
          }
          resultPath = "/soapenv:Envelope/soapenv:Body/upsertResponse/result";
        }
        else if (action.Equals("delete"))
        {
          // isUndelete is read outside the soapbody check, so the result path switches to
          // undeleteResponse even when the body is custom.
          bool isUndelete = StringUtil.GetBoolean(context.GetInput("isUndelete"), false);
          if (!hasCustomBody)
          {
            soapClient.y(isUndelete ? "undelete" : "delete");
            // Each id value becomes its own ids parameter, so three ids delete three records in
            // one call; more than one marks the result as multi-row.
            for (int i = 0; i < context.GetInputCount("id"); ++i)
            {
              soapClient.Q("ids", context.GetInput("id", i));
            }
            if (context.GetInputCount("id") > 1)
            {
              hasMultipleRows = true;
            }
          }
          resultPath = "/soapenv:Envelope/soapenv:Body/deleteResponse/result";
          if (isUndelete)
          {
            resultPath = "/soapenv:Envelope/soapenv:Body/undeleteResponse/result";
          }
        }
        else if (action.Equals("query"))
        {
          if (!hasCustomBody)
          {
            soapClient.y("query");
            // The batch size is escaped and appended as a QueryOptions element to the header text
            // already present; the session header is appended after it.
            if (!StringUtil.IsNullOrEmpty(context.GetInput("batchsize"))) {
              headers = soapClient.i();
              headers = headers + "<QueryOptions><batchSize>" + StringUtil.XmlEscape(context.GetInput("batchsize"))
                + "</batchSize></QueryOptions>";
              soapClient.M(headers);
            }
            soapClient.Q("queryString", context.GetInput("query"));
          }
          // The path points at the individual records, so each returned record becomes one result
          // row.
          resultPath = "/soapenv:Envelope/soapenv:Body/queryResponse/result/records";
        }
        else if (action.Equals("getDeleted"))
        {
          if (!hasCustomBody)
          {
            soapClient.y("getDeleted");
            soapClient.Q("sObjectType", objectName);
            soapClient.Q("startDate", context.GetInput("startdate"));
            soapClient.Q("endDate", context.GetInput("enddate"));
          }
          resultPath = "/soapenv:Envelope/soapenv:Body/getDeletedResponse/result/deletedRecords";
        }
        else
        {
          // An unknown action throws before any header or request work is done.
          throw ErrorFactory2.L("SoapException", "Invalid action type.");
        }
        soapClient.g("urn:enterprise.soap.sforce.com");
        headers = soapClient.i();
        // Every call carries the SessionHeader built from sessionId.
        headers = headers
            + "<SessionHeader xmlns=\"urn:enterprise.soap.sforce.com\"><sessionId>"
            + sessionId + "</sessionId></SessionHeader>";
        // The header is added only when AllOrNone parses as true, so its value is always "true":
        // the boolean True goes through ToString and ToLower.
        if (!StringUtil.IsNullOrEmpty(context.GetInput("AllOrNone")) && StringUtil.GetBoolean(context.GetInput("AllOrNone"), false))
        {
          headers = headers
              + "<AllOrNoneHeader><allOrNone>"
              + StringUtil.GetBoolean(context.GetInput("AllOrNone"), false).ToString().ToLower() + "</allOrNone></AllOrNoneHeader>";
        }
        if (!StringUtil.IsNullOrEmpty(context.GetInput("calloptionsclient")))
        {
          // This produces the same CallOptions text as AddCallOptions, here for operation calls
          // instead of the login call.
          headers = headers
              + "<CallOptions xmlns=\"urn:enterprise.soap.sforce.com\"><client>"
              + StringUtil.XmlEscape(context.GetInput("calloptionsclient")) + "</client></CallOptions>";
        }
        soapClient.M(headers);
        soapClient.R(true);
        soapClient.D();
        String envelope = soapClient.L();
        soapClient.R(false);
        // Clearing the error state here keeps faults from an earlier call on this instance out of
        // this call's result.
        errorBuilder = new TextBuilder();
        hasErrors = false;
        // throwsoaperrors defaults to true; when false, CollectErrors records nothing and no
        // ConnectorException is thrown for row errors.
        this.throwSoapErrors = StringUtil.GetBoolean(context.GetInput("throwsoaperrors"), true);
        SoapRequest request = new SoapRequest(context);
        request.p("text/xml; charset=utf-8");
        request.i((IResponseHandler) (this));
        request.f(envelope, (ColumnMap) null, resultPath, true);
        // The message joins every recorded row error, for example "CODE:message. " for each
        // failing row.
        if (hasErrors && this.throwSoapErrors) {
          throw new ConnectorException(errorBuilder.ToString());
        }
        this.s = soapClient.S();
        this.o = soapClient.k();
        soapClient.n();
      }
      public void HandleResults(ItemList<DataRow2> rows)
      {

      }
      public void CollectErrors(CommandContext context)
      {
        // A row with errors_statuscode, while throwing is enabled, is recorded as "code:message. "
        // and never passed to EndRow, so it produces no output row; every other row is ended
        // normally.
        DataRow2 row = context.GetCurrentRow();
        String statusCode = row.GetValue("errors_statuscode");
        if (statusCode != null && this.throwSoapErrors) {
          hasErrors = true;
          errorBuilder.du(statusCode);
          String message = row.GetValue("errors_message");
          if (!StringUtil.IsNullOrEmpty(message)) {
            errorBuilder.du(":").du(message);
          }
          errorBuilder.du(". ");
        } else {
          context.EndRow();
        }
      }
      public void WriteSObjects(CommandContext context, String objectType)
      {
        // The attribute text types the record as ns:objectType, with ns bound to the sobject
        // namespace that the field elements below use.
        soapClient.L("sObjects", "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:type='ns:"
            + StringUtil.XmlEscape(objectType) + "' xmlns:ns='urn:sobject.enterprise.soap.sforce.com'");
        String[] columns = context.GetInputItem().da("new:*");
        columns = StringUtil.AX(columns);
        for (int i = 0; i < columns.Length; ++i)
        {
          String column = columns[i];
          // Column names keep their four-character new: prefix, which Substring(4) strips:
          // new:Name becomes ns:Name. An empty value is sent as fieldsToNull, so the field is
          // cleared instead of left out.
          if (StringUtil.IsNullOrEmpty(context.GetInput(column)))
          {
            soapClient.E(
                "<ns:fieldsToNull>"
                    + StringUtil.XmlEscape(column.Substring(4)) + "</ns:fieldsToNull>");
          }
          else
          {
            // Values of columns ending in __r are inserted without escaping, so XML in them
            // becomes nested markup; all other values are escaped.
            soapClient
                .E("<ns:"
                    + StringUtil.XmlEscape(column.Substring(4))
                    + ">"
                    + (column.EndsWith("__r") ? context.GetInput(column) : StringUtil
                        .XmlEscape(context.GetInput(column))) + "</ns:"
                    + StringUtil.XmlEscape(column.Substring(4)) + ">");
          }
        }
        // The four polymorphic inputs are parallel lists read at the same index. The count comes
        // from polymorphicRelationshipName alone, and each entry produces an element like ns:Owner
        // typed ns:User that wraps the external field and its value.
        int polymorphicCount = context.GetInputItem().GetValueCount("polymorphicRelationshipName");
        for (int i = 0; i < polymorphicCount; ++i)
        {
          String relationshipName = context.GetInputItem().GetValueAt("polymorphicRelationshipName", i);
          String fieldValue = context.GetInputItem().GetValueAt("polymorphicFieldValue", i);
          String fieldType = context.GetInputItem().GetValueAt("polymorphicFieldType", i);
          String externalFieldName = context.GetInputItem()
              .GetValueAt("polymorphicExternalFieldName", i);
          soapClient.E("<ns:" + StringUtil.XmlEscape(relationshipName) + " xsi:type='ns:" + StringUtil.XmlEscape(fieldType) + "'> <ns:" + StringUtil.XmlEscape(externalFieldName) + ">"
              + StringUtil.XmlEscape(fieldValue) + "</ns:" + StringUtil.XmlEscape(externalFieldName) + "></ns:" + StringUtil.XmlEscape(relationshipName) + ">");
        }
        // fileData takes precedence and is inserted as given; only without it is the file input
        // read and sent Base64-encoded as the Body.
        if (StringUtil.IsNullOrEmpty(context.GetInput("fileData")))
        {
          if (!StringUtil.IsNullOrEmpty(context.GetInput("file")))
          {
            soapClient.E("<ns:Body>" + EncodeAttachment(context, context.GetInput("file")) + "</ns:Body>");
          }
        }
        else
        {
          soapClient.E("<ns:Body>" + context.GetInput("fileData") + "</ns:Body>");
        }
      }
      public void WriteSObjectsWithIds(CommandContext context, String objectType)
      {
        String[] columns = context.GetInputItem().da("new:*");
        // isRelation marks __r and @evdefen_relation columns, whose values are written without
        // escaping.
        bool[] isRelation = new bool[columns.Length];
        // rowCount is the largest value count of any new: column: new:Name with 3 values and
        // new:City with 2 give 3 rows.
        int rowCount = 0;
        for (int i = 0; i < columns.Length; ++i)
        {
          if (context.GetInputCount(columns[i]) > rowCount)
          {
            rowCount = (int) context.GetInputCount(columns[i]);
          }
          isRelation[i] = columns[i].EndsWith("__r") || columns[i].EndsWith("@evdefen_relation");
        }
        bool writeIds = false;
        // Several ids must equal rowCount, otherwise the method throws before writing anything;
        // with zero or one id, no Id elements are written.
        if (context.GetInputCount("id") > 1 && context.GetInputCount("id") == rowCount)
        {
          writeIds = true;
        }
        else if (context.GetInputCount("id") > 1 && context.GetInputCount("id") != rowCount)
        {
          throw ErrorFactory2.L("QueryException",
              "The number of input rows does not match the number of input id's! Please make sure that there is an id for each updated row.");
        }
          for (int row = 0; row < rowCount; ++row)
          {
            // Each row opens its own sObjects element, which the closing tag at the end of the
            // loop body matches.
            soapClient.E("<sObjects xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:type='ns:"
                + StringUtil.XmlEscape(objectType)
                + "' xmlns:ns='urn:sobject.enterprise.soap.sforce.com'>");
            if (writeIds)
            {
              soapClient.E("<ns:Id>" + StringUtil.XmlEscape(context.GetInput("id", row)) + "</ns:Id>");
            }
            for (int i = 0; i < columns.Length; ++i)
            {
              // A column with fewer values than the current row is left out of that row; in the
              // example above, City is absent from the third record.
              if (context.GetInputCount(columns[i]) <= row) {
                continue;
              }
              string column = columns[i];
              string value = context.GetInput(column, row);
              if (StringUtil.IsNullOrEmpty(value))
              {
                // An empty value clears the field only when null:field holds exactly "true"
                // (case-sensitive) at the same row; otherwise the field is left out.
                if (context.GetInputCount("null:" + column.Substring(4)) > row
                    && !StringUtil.IsNullOrEmpty(context.GetInput("null:" + column.Substring(4), row))
                    && context.GetInput("null:" + column.Substring(4), row).Equals(
                        "true"))
                {
                  soapClient.E("<ns:fieldsToNull>"
                      + StringUtil.XmlEscape(column.Substring(4))
                      + "</ns:fieldsToNull>");
                }
              }
              else
              {
                if (isRelation[i] && column.EndsWith("@evdefen_relation"))
                {
                  // The @evdefen_relation suffix is cut from the element name:
                  // new:Account@evdefen_relation is written as ns:Account.
                  column = columns[i].Substring(0, columns[i].IndexOf("@evdefen_relation"));
                }
                soapClient.E("<ns:" + StringUtil.XmlEscape(column.Substring(4))
                    + ">"
                    + (!isRelation[i] ? StringUtil.XmlEscape(value) : value) + "</ns:"
                    + StringUtil.XmlEscape(column.Substring(4)) + ">");
              }
            }
            // The polymorphic and Body elements do not depend on the row, so every record gets
            // identical copies of them.
            int polymorphicCount = context.GetInputItem().GetValueCount("polymorphicRelationshipName");
            for (int i = 0; i < polymorphicCount; ++i)
            {
              String relationshipName = context.GetInputItem().GetValueAt("polymorphicRelationshipName", i);
              String fieldValue = context.GetInputItem().GetValueAt("polymorphicFieldValue", i);
              String fieldType = context.GetInputItem().GetValueAt("polymorphicFieldType", i);
              String externalFieldName = context.GetInputItem().GetValueAt("polymorphicExternalFieldName",
                  i);
              soapClient.E("<ns:" + StringUtil.XmlEscape(relationshipName) + " xsi:type='ns:" + StringUtil.XmlEscape(fieldType) + "'> <ns:" + StringUtil.XmlEscape(externalFieldName)
                  + ">" + StringUtil.XmlEscape(fieldValue) + "</ns:" + StringUtil.XmlEscape(externalFieldName) + "></ns:" + StringUtil.XmlEscape(relationshipName) + ">");
            }
            if (StringUtil.IsNullOrEmpty(context.GetInput("fileData")))
            {
              if (!StringUtil.IsNullOrEmpty(context.GetInput("file")))
              {
                soapClient.E("<ns:Body>" + EncodeAttachment(context, context.GetInput("file")) + "</ns:Body>");
              }
            }
            else
            {
              soapClient.E("<ns:Body>" + context.GetInput("fileData") + "</ns:Body>");
            }
            soapClient.E("</sObjects>");
          }
      }
      public void AddCallOptions(SoapClient client, String callOptionsClient)
      {
        // Does nothing for a null or empty client name; otherwise the CallOptions element is
        // appended to the header text the client already has.
        if (!StringUtil.IsNullOrEmpty(callOptionsClient)) {
          String headers = client.i();
          headers = headers
              + "<CallOptions xmlns=\"urn:enterprise.soap.sforce.com\"><client>"
              + StringUtil.XmlEscape(callOptionsClient) + "</client></CallOptions>";
          client.M(headers);
        }
      }

        public String EncodeAttachment(CommandContext context, String fileName)
        {
          byte[] bytes = FileReader.T(context, fileName, 2);
          string encoded = "";
          MemoryWriter writer = new MemoryWriter();
          // The whole file becomes one Base64 string, the form in which the Body field is sent.
          encoded = Convert.ToBase64String(bytes);
          String result = encoded;
          return result;
        }
        public void WaitMilliseconds(int milliseconds)
        {
          // The deadline is the start time plus milliseconds; the loop returns once Clock.M()
          // reaches it, calling StringUtil.x with 50 on each pass.
          long deadline = Clock.M() + milliseconds;
          while (Clock.M() < deadline)
          {
            StringUtil.x(this, 50, true);
          }
        }
        public String CloseJob(String jobId)
        {
         
          // Uses the context stored on the instance rather than a parameter, so it only works
          // after an operation has set it.
          this.EnsureConnection(this.k);
          HttpRequest request = new HttpRequest(this.k.GetInputItem());
          String url = BuildAsyncJobUrl(serverUrl) + jobId;
          request.lT("1.0");
          request.lS("application/xml; charset=UTF-8");
          request.T("X-SFDC-Session", sessionId);
          request.Nr(url);
          HttpRequestWriter writer = new HttpRequestWriter(request);
          // Unlike AbortJobOperation, this sets the state to Closed and returns the raw response
          // text without parsing it into rows.
          String body = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\"><state>Closed</state></jobInfo>";
          string response = null;
          try
          {
            writer.g(body);
            response = new ResponseReader().n(writer);
          }
          finally
          {
            writer.t();
          }
          String result = response;
          return result;
        }
        protected static internal void ConfigureSession(HttpRequest request, bool enableOption)
        {
          // enableOption controls only this first call; the remaining calls run every time.
          if (enableOption)
          {
            request.lx(true);
          }
          request.ly(true);
          request.fK().Add("SessionId");
          request.fJ().Add("SessionId");
          request.fJ().Add("access_token");
          request.fJ().Add("refresh_token");
        }
      protected internal void EnsureConnection(CommandContext context)
      {
        if (soapClient == null) {
          soapClient = new SoapClient(context);
        }
        // Both serverurl and sessionid must be given to override the stored session. If only one
        // is given, the stored fields are kept, and a login follows if either is empty.
        if (!StringUtil.IsNullOrEmpty(context.GetInput("serverurl")) &&
        		      !StringUtil.IsNullOrEmpty(context.GetInput("sessionid"))) {
          serverUrl = context.GetInput("serverurl");
          sessionId = context.GetInput("sessionid");
        } else if (StringUtil.IsNullOrEmpty(sessionId) || StringUtil.IsNullOrEmpty(serverUrl)) {
          Login(context);
        }
        soapClient.n();
      }
      protected internal PassthroughOptions CreateRequestOptions()
      {
        PassthroughOptions options = new PassthroughOptions(base.k);
        bool basicCount = StringUtil.GetBoolean(base.k.GetInput("passthroughbasiccount"), false);
        // When passthroughbasiccount is true, the passthroughoutputcols values are not read at
        // all.
        if (basicCount)
        {
          options.W();
        }
        else
        {
          // All passthroughoutputcols values are copied in input order; an empty list gives an
          // empty array.
          String[] outputColumns = new String[base.k.GetInputCount("passthroughoutputcols")];
          for (int i = 0; i < outputColumns.Length; ++i)
          {
            outputColumns[i] = base.k.GetInput("passthroughoutputcols", i);
          }
          options.x(outputColumns);
        }
        return options;
      }
      protected internal static String BuildAsyncJobUrl(String url)
      {
        // For a URL like .../Soap/c/ver/org, another slash follows the text after /c/, so the
        // version is taken between /c/ and the last slash; without it, everything after /c/ is
        // used. The result is .../async/ver/job/. The URL must contain /Soap/ and /c/ and must not
        // be null.
        bool hasVersionPath = url.IndexOf("/c/") + 3 < url.LastIndexOf("/");
        String result = StringHelper.S(url, 0, url.IndexOf("/Soap/")) + "/async/"
            + (hasVersionPath ? StringHelper.S(url, url.IndexOf("/c/") + 3, url
                    .LastIndexOf("/")) : StringHelper.W(url, url.IndexOf("/c/") + 3))
            + "/job/";
        return result;
      }
      protected internal void ParseResponse(CommandContext context, XmlDocumentWriter document, String path)
      {
        // The path serves as both start and root, with no prefix and rows enabled, so the elements
        // under it become columns of one row.
        this.FlattenXmlRecords(context, document, path, path, "", true);
      }
      protected internal void FlattenXmlRecords(CommandContext context, XmlDocumentWriter document, String path, String rootPath, String prefix, bool emitRows)
      {
        document.Rw(path);
        bool nested = false;
        // nested is true when the current position is at least as deep, by slash position, as the
        // root; only then are element names added to the child prefix.
        if (document.c().LastIndexOf("/") >= rootPath.LastIndexOf("/")) {
          nested = true;
        }
        int count = document.f();
        for (int i = 0; i < count; i++)
        {
          // Children are addressed by 1-based position under the current path, so the first child
          // is path/[1].
          document.Rw(path + "/[" + (i + 1) + "]");

          if (document.f() > 0)
          {
            String childPrefix = prefix;
            if (nested)
            {
              // Nested elements are named by joining names with underscores: a child of one named
              // errors would get column names starting with errors_.
              childPrefix = prefix + document.b() + "_";
            }
            this.FlattenXmlRecords(context, document, path + "/[" + (i + 1) + "]", rootPath, childPrefix, emitRows);
          }
          else
          {
            // An element with no children becomes one column named by the accumulated prefix.
            context.AddColumn(prefix + document.b(), document.L());
          }
          document.Rw(path);
        }
        // The row is ended only at the root's depth and when emitRows is set, so recursive calls
        // for deeper paths add columns without ending rows.
        if (document.c().LastIndexOf("/") == rootPath.LastIndexOf("/") && emitRows) {
          context.EndRow();
        }
      }
      protected internal void AddAuditEntry(IAuditContext auditContext, String entryName, String entryValue)
      {
        // Any exception while auditing is swallowed, so a failed audit never fails the operation
        // itself.
        try {
        AuditSession session = auditContext.Kd();
        if (session.Gy((AuditSession.O)))
        {
          session.T((AuditSession.O));
        }
        else
        {
          session.y();
        }
        IRecordList values = new IRecordList();
        // The nine values are positional: entryName and entryValue sit at the seventh and eighth
        // places, between fixed flags and nulls.
        values.Add((Object) "true");
        values.Add(null);
        values.Add(null);
        values.Add(null);
        values.Add("0");
        values.Add(null);
        values.Add(entryName);
        values.Add(entryValue);
        values.Add(null);

        session.S((AuditSession.O), values);
        }
        catch (Exception) { }
      }
      protected internal bool IsArchivedRecord(DataRow2 row, SqlParser parser)
      {
        bool archived = false;
        // The query criteria are checked for isdeleted first and then isarchived; any exception
        // from parsing or evaluating them leaves archived false.
        if (parser != null && parser.GetSelect().GetCriteria() != null) {
          try {
            EvdeFen.Sql.SqlExpression expression = ConnectionStringParser2.p(parser.GetSelect().GetCriteria(),
                "isdeleted", false);
            if (expression != null) {
              archived = expression.Evaluate().GetValueAsBool(false);
            }
            if (!archived) {
              expression = ConnectionStringParser2.p(parser.GetSelect().GetCriteria(), "isarchived",
                  false);
              archived = expression.Evaluate().GetValueAsBool(false);
            }
          } catch (Exception) { }
        }
        // If the criteria did not mark the query as archived, the row's ArchiveMode value decides,
        // defaulting to false.
        if (!archived) {
          archived = StringUtil.GetBoolean(row.GetValue("ArchiveMode"), false);
        }
        return archived;
      }
      /// <summary>
      /// Output attribute descriptions for the SSL certificate fields; the constructor replaces
      /// this shared text with an empty string.
      /// </summary>
      public static String OutputDefinitions = "<output name=ssl:issuer          desc='The issuer of the SSL certificate.' />" +
            "<output name=ssl:subject         desc='The subject of the SSL certificate.' />" +
            "<output name=ssl:effectivedate    desc='A date before which the certificate is not valid.'/>" +
            "<output name=ssl:expirationdate   desc='A date after which the certificate is not valid.'/>" +
            "<output name=ssl:issuer           desc='The issuer of the SSL certificate.' />" +
            "<output name=ssl:publickey        desc='The public key of the certificate.'/>" +
            "<output name=ssl:serialnum        desc='The serial number of the certificate encoded as a String.'/>" +
            "<output name=ssl:status#          desc='Shows the progress of the secure connection. Only returned if &apos;showsslstatus&apos; is TRUE.'/>" +
            "<output name=ssl:subject          desc='The subject of the SSL certificate.' />";
    }
}
