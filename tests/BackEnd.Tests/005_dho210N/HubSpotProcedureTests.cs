using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>The stored procedures, run by the part's handlers through its data connection.</summary>
    public class HubSpotProcedureTests : IClassFixture<HubSpotFixture>
    {
        private readonly HubSpotFixture _f;

        public HubSpotProcedureTests(HubSpotFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void SetAndGetEcommerceTriggerUri()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var set = _f.Query(connection, "EXECUTE SetEcommerceTriggerURI AppId = '77', ImportTriggerURI = 'https://shop.example/import'");
                Assert.Equal("https://shop.example/import", Assert.Single(set.Rows.Cast<DataRow>())["ImportTriggerURI"]);
                var got = _f.Query(connection, "EXECUTE GetEcommerceTriggerURI AppId = '77'");
                Assert.Equal("https://shop.example/import", Assert.Single(got.Rows.Cast<DataRow>())["ImportTriggerURI"]);
            }
        }

        [Fact]
        public void AnUnknownProcedureIsRefused()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                Assert.Equal("The stored procedure BakeBread does not exist.", Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE BakeBread")).Message);
                Assert.Equal(sent, _f.Server.Requests.Count);
            }
        }

        [Fact]
        public void UpdateWorkflowContactsEnrollsAndUnenrolls()
        {
            _f.Server.AddWorkflow("900");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var enrolled = _f.Query(connection, "EXECUTE UpdateWorkflowContacts WorkflowId = '900', Email = 'amy@example.com', Process = 'enroll'");
                Assert.Equal("true", enrolled.Rows[0]["Success"]);
                Assert.True(_f.Server.IsEnrolled("900", "amy@example.com"));
                _f.Query(connection, "EXECUTE UpdateWorkflowContacts WorkflowId = '900', Email = 'amy@example.com', Process = 'unenroll'");
                Assert.False(_f.Server.IsEnrolled("900", "amy@example.com"));

                var missing = _f.Query(connection, "EXECUTE UpdateWorkflowContacts WorkflowId = '404', Email = 'amy@example.com', Process = 'enroll'");
                Assert.Equal("false", missing.Rows[0]["Success"]);
                Assert.Contains("does not exist", (string)missing.Rows[0]["Reason"]);
            }
        }
    
        [Fact]
        public void InsertEngagementPostsTheBuiltBody()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var row = Assert.Single(_f.Query(connection, "EXECUTE InsertEngagement EngagementType = 'NOTE', NoteBody = 'Called back', AssociatedContacts = '101,102'").Rows.Cast<DataRow>());
                string id = (string)row["id"];
                Assert.Equal("NOTE", row["type"]);
                Assert.Equal("Called back", _f.Server.Get("engagements", id)["body"]);
            }
        }

        [Fact]
        public void CheckObjectSyncStatusReadsTheStatus()
        {
            _f.Server.AddSyncStatus("CONTACT", "ext-7", "555", 0);
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var row = Assert.Single(_f.Query(connection, "EXECUTE CheckObjectSyncStatus ObjectType = 'CONTACT', IntegratorObjectId = 'ext-7'").Rows.Cast<DataRow>());
                Assert.Equal("555", row["HubspotId"]);
                Assert.Equal("0", row["NumErrors"]);
                Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE CheckObjectSyncStatus ObjectType = 'CONTACT', IntegratorObjectId = 'nope'"));
            }
        }
    
        [Fact]
        public void OAuthAuthorizationUrlAccessTokenAndRefresh()
        {
            string cs = _f.ConnectionString("AuthScheme=OAuth;OAuthClientId=" + _f.Server.ClientId + ";OAuthClientSecret=" + _f.Server.ClientSecret);
            using (var connection = _f.OpenBehindLicence(cs))
            {
                string url = (string)_f.Query(connection, "EXECUTE GetOAuthAuthorizationURL CallbackUrl = 'http://localhost:33333', State = 'xyz'").Rows[0]["URL"];
                Assert.StartsWith("https://app.hubspot.com/oauth/authorize?", url);
                Assert.Contains("client_id=" + _f.Server.ClientId, url);
                Assert.Contains("redirect_uri=" + Uri.EscapeDataString("http://localhost:33333"), url);
                Assert.Contains("state=xyz", url);
                Assert.Contains("scope=crm.lists.read", url);

                var tokens = _f.Query(connection, "EXECUTE GetOAuthAccessToken OAuthVerifier = @code, CallbackUrl = 'http://localhost:33333'", "code", _f.Server.IssueCode()).Rows[0];
                string access = (string)tokens["OAuthAccessToken"];
                using (var withToken = _f.OpenBehindLicence(_f.ConnectionString("AuthScheme=OAuth;OAuthAccessToken=" + access)))
                {
                    withToken.TestConnection();
                }

                var refreshed = _f.Query(connection, "EXECUTE RefreshOAuthAccessToken OAuthRefreshToken = @rt", "rt", (string)tokens["OAuthRefreshToken"]).Rows[0];
                Assert.NotEqual(access, refreshed["OAuthAccessToken"]);
                Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE RefreshOAuthAccessToken OAuthRefreshToken = @rt", "rt", (string)tokens["OAuthRefreshToken"]));
            }
        }
    
        [Fact]
        public void DeleteFileCountsNoContentAsSuccessAndFailsOnAMissingFile()
        {
            string id = _f.Server.Add("files", "name", "report.pdf");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                Assert.Equal("true", _f.Query(connection, "EXECUTE DeleteFile FileId = @id", "id", id).Rows[0]["Success"]);
                Assert.Null(_f.Server.Get("files", id));
                Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE DeleteFile FileId = @id", "id", id));
            }
        }
    
        [Fact]
        public void GetTotalCountForQueryPostsTheQueryAndReadsTheTotal()
        {
            _f.Server.Add("deals", "stage", "won-count-test");
            _f.Server.Add("deals", "stage", "won-count-test");
            _f.Server.Add("deals", "stage", "lost");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                string query = "{\"filterGroups\":[{\"filters\":[{\"propertyName\":\"stage\",\"operator\":\"EQ\",\"value\":\"won-count-test\"}]}]}";
                var row = _f.Query(connection, "EXECUTE GetTotalCountForQuery EndpointUrl = 'https://api.hubapi.com/crm/v3/objects/deals/search', Query = @q", "q", query).Rows[0];
                Assert.Equal("2", row["totalCount"]);
            }
        }
    
        [Fact]
        public void CreateUpdateAndDeleteCustomProperty()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var created = _f.Query(connection, "EXECUTE CreateCustomProperty ObjectFullyQualifiedName = 'contacts', PropertyName = 'Shoe_Size', PropertyLabel = 'Shoe size', PropertyGroupName = 'contactinformation', PropertyType = 'number', PropertyFieldType = 'number'").Rows[0];
                Assert.Equal("True", created["Success"]);
                Assert.Equal("shoe_size", created["PropertyName"]);
                Assert.Equal("number", (string)_f.Server.Property("contacts", "shoe_size")["type"]);

                _f.Query(connection, "EXECUTE UpdateCustomProperty ObjectFullyQualifiedName = 'contacts', PropertyName = 'shoe_size', PropertyLabel = 'Shoe size (EU)'");
                Assert.Equal("Shoe size (EU)", (string)_f.Server.Property("contacts", "shoe_size")["label"]);

                Assert.Equal("true", _f.Query(connection, "EXECUTE DeleteCustomProperty ObjectFullyQualifiedName = 'contacts', PropertyName = 'shoe_size'").Rows[0]["Success"]);
                Assert.Null(_f.Server.Property("contacts", "shoe_size"));

                Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE CreateCustomProperty ObjectFullyQualifiedName = 'contacts', PropertyName = 'x', PropertyType = 'nosuchtype', PropertyLabel = 'x', PropertyGroupName = 'g', PropertyFieldType = 'text'"));
            }
        }
    
        [Fact]
        public void CreateUpdateAndDeleteCustomObject()
        {
            // Custom objects are tables of the CRM v3 schema.
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3;UseDisplayNames=false"))
            {
                var created = _f.Query(connection, "EXECUTE CreateCustomObject ObjectName = 'car', ObjectLabelSingular = 'Car', ObjectLabelPlural = 'Cars', PrimaryDisplayProperty = 'Model', PropertyName = 'Model', PropertyLabel = 'Model', PropertyType = 'string', PropertyFieldType = 'text'").Rows[0];
                Assert.Equal("True", created["Success"]);
                Assert.Equal("Cars", created["ObjectLabel"]);
                Assert.Contains("car__c", connection.GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
                Assert.Contains("model", connection.GetSchema("Columns", new[] { null, null, "car__c" }).Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]));

                _f.Query(connection, "EXECUTE UpdateCustomObject ObjectFullyQualifiedName = 'p_car', ObjectLabelPlural = 'Autos'");
                Assert.Equal("Autos", (string)_f.Server.Schema("p_car")["labels"]["plural"]);

                Assert.Equal("true", _f.Query(connection, "EXECUTE DeleteCustomObject ObjectFullyQualifiedName = 'p_car'").Rows[0]["Success"]);
                Assert.DoesNotContain("car__c", connection.GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
                Assert.Equal("false", _f.Query(connection, "EXECUTE DeleteCustomObject ObjectFullyQualifiedName = 'p_car'").Rows[0]["Success"]);
            }
        }
    
        [Fact]
        public void SendSyncMessagesAppliesTheChangesThatCheckObjectSyncStatusThenReports()
        {
            const string changes = "<Row><IntegratorObjectId>ext-41</IntegratorObjectId><Action>UPSERT</Action><ChangeOccurredDateTime>2020-01-01T00:00:00Z</ChangeOccurredDateTime><ObjectType>CONTACT</ObjectType><PropertyAggregate><Row><Key>firstname</Key><Value>Sue</Value></Row></PropertyAggregate></Row>";
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                _f.Query(connection, "EXECUTE SendSyncMessages PropertyAggregate = @changes", "changes", changes);
                var status = _f.Query(connection, "EXECUTE CheckObjectSyncStatus ObjectType = 'CONTACT', IntegratorObjectId = 'ext-41'").Rows[0];
                Assert.Equal("Sue", _f.Server.Get("contacts", (string)status["HubspotId"])["firstname"]);
            }
        }

        [Fact]
        public void ImportEcommercePagesSendsThePageAndEndsTheImport()
        {
            const string page = "<Row><IntegratorObjectId>ext-51</IntegratorObjectId><PropertyAggregate><Row><Key>name</Key><Value>Widget</Value></Row></PropertyAggregate></Row>";
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                _f.Query(connection, "EXECUTE ImportEcommercePages ImportStartedAt = '1600000000000', ObjectType = 'PRODUCT', PageNumber = '1', PropertyAggregate = @page", "page", page);
                Assert.Contains("1600000000000/PRODUCT:1/1", _f.Server.ImportsEnded);
                var status = _f.Query(connection, "EXECUTE CheckObjectSyncStatus ObjectType = 'PRODUCT', IntegratorObjectId = 'ext-51'").Rows[0];
                Assert.Equal("Widget", _f.Server.Get("products", (string)status["HubspotId"])["name"]);
            }
        }

        [Fact]
        public void GetTotalCountFromRecentReadsTheTotal()
        {
            _f.Server.Add("companies", "name", "Recent Co");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var row = _f.Query(connection, "EXECUTE GetTotalCountFromRecent EndpointUrl = 'https://api.hubapi.com/companies/v2/companies/recent/modified'").Rows[0];
                Assert.Equal(_f.Server.Count("companies").ToString(), row["totalCount"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /companies/v2/companies/recent/modified?count=1"));
            }
        }
    
        [Fact]
        public void CreateSchemaWritesTheTableScript()
        {
            _f.Server.AddProperty("tickets", "priority", "enumeration", "Priority");
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hubspot-schema-" + Guid.NewGuid().ToString("N"), "Tickets.rsd");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var row = _f.Query(connection, "EXECUTE CreateSchema TableName = 'Tickets', FileName = @file", "file", file).Rows[0];
                Assert.Equal("Success", row["Result"]);
            }
            var info = EvdeFen.Script.ScriptDocument.Parse("Tickets", System.IO.File.ReadAllText(file)).Info;
            Assert.Equal("Tickets", info.Title);
            Assert.Equal("true", info.Attrs.Single(a => a.Name == "Id").Get("key"));
            // The columns are the part's column handler's: properties under their display names, an enumeration as string.
            Assert.Equal("string", info.Attrs.Single(a => a.Name == "Priority").Get("xs:type"));
        }
    
        [Fact]
        public void UploadFileSendsTheFileAsMultipart()
        {
            string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("hello hubspot"));
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var row = _f.Query(connection, "EXECUTE UploadFile FileName = 'hello.txt', EncodedFileData = @data, Access = 'PRIVATE', Overwrite = 'false'", "data", data).Rows[0];
                Assert.Equal("True", row["Success"]);
                var file = _f.Server.Get("files", (string)row["FileId"]);
                Assert.Equal("hello.txt", file["name"]);
                Assert.Equal("hello hubspot", file["content"]);
                Assert.Equal("PRIVATE", file["access"]);
                Assert.ThrowsAny<Exception>(() => _f.Query(connection, "EXECUTE UploadFile FileName = 'x.txt', EncodedFileData = @data", "data", data));
                // Overwrite may be left out.
                Assert.Equal("True", _f.Query(connection, "EXECUTE UploadFile FileName = 'y.txt', EncodedFileData = @data, Access = 'PRIVATE'", "data", data).Rows[0]["Success"]);
            }
        }

        [Fact]
        public void UploadFileClosesTheMultipartBody()
        {
            using (var keeper = new BodyKeeper(_f.CertificateFile))
            using (var connection = _f.OpenBehindLicence("APIKey=k;ProxyServer=127.0.0.1;ProxyPort=" + keeper.Port + ";SSLServerCert=" + _f.CertificateFile))
            {
                _f.Query(connection, "EXECUTE UploadFile FileName = 'hello.txt', EncodedFileData = 'aGk=', Access = 'PRIVATE', Overwrite = 'false'");
                Assert.EndsWith("\r\n--" + keeper.ContentType.Split('=')[1] + "--\r\n", keeper.Body);
            }
        }

        /// <summary>The HubSpot host, with the fixture's certificate, that keeps the last body sent to it and answers with a file.</summary>
        private sealed class BodyKeeper : Stubs.Tls.TlsEndingProxy
        {
            public string Body, ContentType;

            public BodyKeeper(string certificateFile)
                : base(new X509Certificate2(Path.Combine(Path.GetDirectoryName(certificateFile), "server.pfx"), "pw")) { }

            protected override Reply Answer(Request request)
            {
                Body = System.Text.Encoding.UTF8.GetString(request.Body);
                request.Headers.TryGetValue("Content-Type", out ContentType);
                return new Reply(200, "application/json", "{\"objects\":[{\"id\":1}]}");
            }
        }
    }
}
