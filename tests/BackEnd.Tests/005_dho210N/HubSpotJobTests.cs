using System;
using System.ComponentModel;
using System.Data;
using System.Data.CData.HubSpot;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>One test per job of 005 (HubSpot), against the stand-in server.</summary>
    public class HubSpotJobTests : IClassFixture<HubSpotFixture>
    {
        private readonly HubSpotFixture _f;

        public HubSpotJobTests(HubSpotFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void OpenIsRefusedWithoutLicence()
        {
            using (var connection = new HubSpotConnection(_f.ApiKeyConnectionString()))
            {
                Assert.ThrowsAny<Exception>(() => connection.Open());
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void NoRuntimeOrOemKeyPasses()
        {
            Assert.Throws<LicenseException>(() => new HubSpotConnection(_f.ApiKeyConnectionString(), "ANY-RUNTIME-KEY"));
            using (var connection = new HubSpotConnection(_f.ApiKeyConnectionString() + ";RTK=ANY-RUNTIME-KEY;OEMKey=DataSync_ANY"))
            {
                Assert.ThrowsAny<Exception>(() => connection.Open());
                Assert.False(connection.CheckRuntimeLicense);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void AnotherServerCertificateIsRefused()
        {
            using (var connection = _f.OpenBehindLicence("APIKey=" + _f.Server.ApiKey + ";ProxyServer=127.0.0.1;ProxyPort=" + _f.Server.Port + ";SSLServerCert=0011223344556677889900112233445566778899"))
            {
                Assert.ThrowsAny<Exception>(() => connection.TestConnection());
            }
            using (var connection = _f.OpenBehindLicence(_f.ConnectionString("APIKey=wrong-key")))
            {
                var ex = Assert.ThrowsAny<System.Data.Common.DbException>(() => connection.TestConnection());
                Assert.Equal(401, ex.ErrorCode);
            }
        }

        [Fact]
        public void OpenTestAndCloseWithApiKeyAndWithOAuthToken()
        {
            using (var withKey = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                withKey.TestConnection();
                Assert.Equal(200, withKey.GetLastResult()["status"]);
                withKey.Close();
                Assert.Equal(ConnectionState.Closed, withKey.State);
            }
            string token = _f.Server.IssueAccessToken();
            using (var withToken = _f.OpenBehindLicence(_f.ConnectionString("AuthScheme=OAuth;OAuthAccessToken=" + token)))
            {
                withToken.TestConnection();
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /crm/v3/objects/contacts?limit=1") && !r.Contains("hapikey"));
            }
        }

        [Fact]
        public void SelectPagesThroughContactsAndPushesWhereIntoTheRequest()
        {
            var ids = Enumerable.Range(1, 5).Select(i => _f.Server.Add("contacts", "email", "page" + i + "@example.com", "firstname", "P" + i)).ToList();
            // The part's SELECT operation lists the ids, then reads each record; the rows have the
            // columns the part's column handler gives (VID, the properties by their internal names).
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                var all = _f.Query(connection, "SELECT VID, email FROM Contacts WHERE firstname LIKE 'P%'");
                Assert.Equal(ids, all.Rows.Cast<DataRow>().Select(r => (string)r["VID"]).Where(ids.Contains).ToList());
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/vid/" + ids[4] + "?"));

                // A LIMIT without a WHERE asks for that many ids.
                Assert.Equal(2, _f.Query(connection, "SELECT VID FROM Contacts LIMIT 2").Rows.Count);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact?&count=2&"));

                var byEmail = _f.Query(connection, "SELECT VID FROM Contacts WHERE email = 'page2@example.com'");
                Assert.Equal(ids[1], Assert.Single(byEmail.Rows.Cast<DataRow>())["VID"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/emails/batch?email=page2%40example.com&"));

                var one = _f.Query(connection, "SELECT email FROM Contacts WHERE VID = @id", "id", ids[3]);
                Assert.Equal("page4@example.com", Assert.Single(one.Rows.Cast<DataRow>())["email"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/vids/batch/?vid=" + ids[3] + "&"));
            }
        }

        [Fact]
        public void SelectOnContactsFollowsTheVidOffsetPastTheFirstPage()
        {
            // The contacts listing gives at most 100 ids a page and names its token "vid-offset".
            var ids = Enumerable.Range(1, 120).Select(i => _f.Server.Add("contacts", "email", "many" + i + "@example.com")).ToList();
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                var read = _f.Query(connection, "SELECT VID FROM Contacts").Rows.Cast<DataRow>().Select(r => (string)r["VID"]).ToList();
                Assert.Equal(ids, read.Where(ids.Contains).ToList());
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact?") && r.Contains("vidOffset="));
            }
        }

        [Fact]
        public void SelectGivesFiftyRowsACallAndResumesFromTheSavedIds()
        {
            var ids = Enumerable.Range(1, 55).Select(i => _f.Server.Add("companies", "name", "C" + i)).ToList();
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT CompanyId, Name FROM Companies LIMIT 55");
                Assert.Equal(ids, rows.Rows.Cast<DataRow>().Select(r => (string)r["CompanyId"]).ToList());
                Assert.Equal("C55", rows.Rows[54]["Name"]);
                // One listing call: the resumed call reads the rest of the saved ids, not the listing again.
                Assert.Single(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /companies/v2/companies?&limit=55&"));
            }
        }

        [Fact]
        public void AnEqualityOnTheCompanyKeyReadsTheRecordAtItsAddress()
        {
            _f.Server.Add("companies", "name", "Other");
            string company = _f.Server.Add("companies", "name", "Acme");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT Name FROM Companies WHERE CompanyId = @id", "id", long.Parse(company));
                Assert.Equal("Acme", Assert.Single(rows.Rows.Cast<DataRow>())["Name"]);
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /companies/v2/companies/" + company + "?"));
                Assert.DoesNotContain(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /companies/v2/companies?"));
            }
        }

        [Fact]
        public void SelectReadsTheOtherMappedTables()
        {
            string company = _f.Server.Add("companies", "name", "Acme");
            string deal = _f.Server.Add("deals", "dealname", "Big deal");
            string ticket = _f.Server.Add("tickets", "subject", "Broken");
            string engagement = _f.Server.Add("engagements", "type", "NOTE", "body", "Called");
            _f.Server.Add("forms", "name", "Signup");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // Companies, deals and tickets have the part's columns: their keys, the properties by their display names.
                Assert.Contains(_f.Query(connection, "SELECT * FROM Companies").Rows.Cast<DataRow>(), r => (string)r["CompanyId"] == company && (string)r["Name"] == "Acme");
                Assert.Contains(_f.Query(connection, "SELECT * FROM Deals").Rows.Cast<DataRow>(), r => (string)r["DealId"] == deal && (string)r["Deal Name"] == "Big deal");
                Assert.Contains(_f.Query(connection, "SELECT * FROM Tickets").Rows.Cast<DataRow>(), r => (string)r["Id"] == ticket && (string)r["Ticket name"] == "Broken");
                Assert.Contains(_f.Query(connection, "SELECT * FROM Engagements").Rows.Cast<DataRow>(), r => (string)r["Id"] == engagement && (string)r["body"] == "Called");
                Assert.Contains(_f.Query(connection, "SELECT name FROM Forms").Rows.Cast<DataRow>(), r => (string)r["name"] == "Signup");
            }
        }

        [Fact]
        public void InsertUpdateDeleteAndBatchDelete()
        {
            // The part's handlers name the property columns by their internal names (UseDisplayNames=false) and the
            // contact's key VID.
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                var inserted = _f.Query(connection, "INSERT INTO Contacts (email, firstname) VALUES (@e, 'Ann')", "e", "ann@example.com");
                string id = (string)inserted.Rows[0]["VID"];
                Assert.Equal("ann@example.com", _f.Server.Get("contacts", id)["email"]);
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO Companies (name, domain) VALUES ('Acme', 'acme.example')"));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("POST /companies/v2/companies?"));

                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Contacts SET firstname = 'Anne' WHERE VID = @id", "id", id));
                Assert.Equal("Anne", _f.Server.Get("contacts", id)["firstname"]);

                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM Contacts WHERE VID = @id", "id", id));
                Assert.Null(_f.Server.Get("contacts", id));

                string t1 = _f.Server.Add("tickets", "subject", "a");
                string t2 = _f.Server.Add("tickets", "subject", "b");
                Assert.Equal(2, _f.NonQuery(connection, "DELETE FROM Tickets WHERE Id IN (@a, @b)", "a", long.Parse(t1), "b", long.Parse(t2)));
                Assert.Null(_f.Server.Get("tickets", t1));
                Assert.Null(_f.Server.Get("tickets", t2));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("POST /crm-objects/v1/objects/tickets/batch-delete"));
            }
        }

        [Fact]
        public void UpdateAndDeleteTakeTheKeyOnlyFromAnEqualityInTheWhere()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                int sent = _f.Server.Requests.Count;
                var update = Assert.ThrowsAny<Exception>(() => _f.NonQuery(connection, "UPDATE Contacts SET firstname = 'x' WHERE email = 'a@example.com'"));
                Assert.Contains("VID should be specified for this operation!", update.Message);
                var delete = Assert.ThrowsAny<Exception>(() => _f.NonQuery(connection, "DELETE FROM Deals WHERE DealId > 5"));
                Assert.Contains("DealId should be specified for this operation!", delete.Message);
                Assert.DoesNotContain(_f.Server.Requests.Skip(sent), r => !r.StartsWith("GET "));
            }
        }

        [Fact]
        public void GetSchemaListsTablesAndColumnsFromSchemasAndProperties()
        {
            _f.Server.AddProperty("deals", "amount", "number", "Amount");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var tables = connection.GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToList();
                Assert.Contains("Contacts", tables);
                Assert.Contains("ContactsInList", tables);
                Assert.Contains("Engagements", tables);
                var columns = connection.GetSchema("Columns", new[] { null, null, "Deals" }).Rows.Cast<DataRow>().ToList();
                // The part's column handler: the key first, the properties under their display names, numbers as double.
                Assert.Equal("DealId", (string)columns[0]["COLUMN_NAME"]);
                Assert.True((bool)columns[0]["IS_KEY"]);
                Assert.Contains(columns, r => (string)r["COLUMN_NAME"] == "Amount" && (string)r["DATA_TYPE"] == "double");
                Assert.All(columns, r => Assert.Equal("Deals", r["TABLE_NAME"]));
            }
        }

        [Fact]
        public void TheV3SchemaListsTheCrmObjectsTheirAssociationsAndTheCustomObjects()
        {
            _f.Server.AddSchema("boat", "Boats");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3"))
            {
                var tables = connection.GetSchema("Tables").Rows.Cast<DataRow>().ToList();
                var names = tables.Select(r => (string)r["TABLE_NAME"]).ToList();
                Assert.Contains("contacts", names);
                Assert.Contains("ContactAssociations", names);
                Assert.Contains("boats__c", names);
                Assert.DoesNotContain("Engagements", names);
                Assert.All(tables, r => Assert.Equal("HubSpotV3", r["TABLE_SCHEMA"]));
            }
        }

        [Fact]
        public void TheV3SchemaGivesACustomObjectTheSharedColumnsThenItsProperties()
        {
            string type = _f.Server.AddSchema("boat", "Boats");
            _f.Server.AddProperty(type, "hull", "number", "Hull length");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3"))
            {
                var columns = connection.GetSchema("Columns", new[] { null, null, "boats__c" }).Rows.Cast<DataRow>().ToList();
                // The properties by their display names (UseDisplayNames).
                Assert.Equal(new[] { "Id", "CreatedAt", "UpdatedAt", "Archived", "Hull length" }, columns.Select(r => (string)r["COLUMN_NAME"]));
                Assert.True((bool)columns[0]["IS_KEY"]);
                // Numbers take the NumberColumnMode type, decimal by default.
                Assert.Equal("decimal", columns[4]["DATA_TYPE"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /crm/v3/properties/p_boat?hapikey="));
            }
        }

        [Fact]
        public void AContactPropertiesFileKeepsOnlyThePropertiesItNames()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hubspot-contact-properties-" + Guid.NewGuid().ToString("N") + ".txt");
            System.IO.File.WriteAllText(file, "EMAIL,lastname");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false;ContactPropertiesFile=" + file))
            {
                var columns = connection.GetSchema("Columns", new[] { null, null, "Contacts" }).Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToList();
                Assert.Contains("VID", columns);
                Assert.Contains("email", columns);
                Assert.Contains("lastname", columns);
                Assert.DoesNotContain("firstname", columns);
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void CustomObjectsAreTablesWithSharedColumnsAndRunThroughTheV3Objects()
        {
            string type = _f.Server.AddSchema("pet", "Pets");
            _f.Server.AddProperty(type, "petname", "string", "Pet name");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Pagesize=1"))
            {
                Assert.Contains("pet", connection.GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
                var columns = connection.GetSchema("Columns", new[] { null, null, "Pets" }).Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToList();
                Assert.Equal(new[] { "Id", "CreatedAt", "UpdatedAt", "Archived", "petname" }, columns);

                string rex = (string)_f.Query(connection, "INSERT INTO Pets (petname) VALUES ('Rex')").Rows[0]["Id"];
                _f.Query(connection, "INSERT INTO Pets (petname) VALUES ('Tom')");
                Assert.Equal(new[] { "Rex", "Tom" }, _f.Query(connection, "SELECT petname FROM Pets").Rows.Cast<DataRow>().Select(r => (string)r["petname"]));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /crm/v3/objects/" + type + "?limit=1&after="));
                Assert.Equal("Tom", Assert.Single(_f.Query(connection, "SELECT petname FROM Pets WHERE petname = 'Tom'").Rows.Cast<DataRow>())["petname"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("POST /crm/v3/objects/" + type + "/search"));
                _f.NonQuery(connection, "UPDATE Pets SET petname = 'Max' WHERE Id = @id", "id", rex);
                Assert.Equal("Max", _f.Server.Get(type, rex)["petname"]);
                _f.NonQuery(connection, "DELETE FROM Pets WHERE Id = @id", "id", rex);
                Assert.Null(_f.Server.Get(type, rex));
            }
        }

        [Fact]
        public void ConnectionStringBuilderRoundTripsAndAboutEditorShowsTheAboutText()
        {
            var builder = new HubSpotConnectionStringBuilder("API Key=k1;ProxyPort=8080;Schema=HubSpotV3");
            Assert.Equal("k1", builder.APIKey);
            Assert.Equal(8080, builder.ProxyPort);
            var copy = new HubSpotConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal("HubSpotV3", copy.Schema);
            Assert.Throws<ArgumentException>(() => new HubSpotConnectionStringBuilder("NoSuchSetting=1"));

            var connection = new HubSpotConnection();
            var service = new EditorService();
            var editor = new AboutHubSpotConnectionTypeEditor();
            object result = editor.EditValue(new Context(connection), service, "x");
            Assert.Equal("x", result);
            Assert.Equal(connection.About, service.Shown);
        }

        private sealed class EditorService : System.Windows.Forms.Design.IWindowsFormsEditorService, IServiceProvider
        {
            public string Shown;

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null;
            }

            public void CloseDropDown() { }

            public void DropDownControl(System.Windows.Forms.Control control) { }

            public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog)
            {
                Shown = dialog.Controls["AboutText"].Text;
                return System.Windows.Forms.DialogResult.OK;
            }
        }

        private sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance) { Instance = instance; }
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
