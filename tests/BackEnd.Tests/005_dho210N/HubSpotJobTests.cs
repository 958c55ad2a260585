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
            // The test reads one contact of the listing; the CRM v3 schema reads one v3 contact.
            Assert.Contains(_f.Server.Requests, r => r == "GET /contacts/v1/lists/all/contacts/all?&hapikey=" + _f.Server.ApiKey + "&count=1");
            string token = _f.Server.IssueAccessToken();
            using (var withToken = _f.OpenBehindLicence(_f.ConnectionString("AuthScheme=OAuth;Schema=HubSpotV3;OAuthAccessToken=" + token)))
            {
                withToken.TestConnection();
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /crm/v3/objects/contacts?limit=1&properties=id") && !r.Contains("hapikey"));
            }
            using (var unknown = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";TestConnectionService=Prospects"))
            {
                Assert.Contains("is not supported", Assert.ThrowsAny<Exception>(() => unknown.TestConnection()).Message);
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
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/lists/all/contacts/all?&count=2&"));

                var byEmail = _f.Query(connection, "SELECT VID FROM Contacts WHERE email = 'page2@example.com'");
                Assert.Equal(ids[1], Assert.Single(byEmail.Rows.Cast<DataRow>())["VID"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/emails/batch?email=page2%40example.com&"));

                var one = _f.Query(connection, "SELECT email FROM Contacts WHERE VID = @id", "id", ids[3]);
                Assert.Equal("page4@example.com", Assert.Single(one.Rows.Cast<DataRow>())["email"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/vids/batch/?vid=" + ids[3] + "&"));
                // The record is read without its form submissions when the query names no column that needs them.
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/contact/vid/" + ids[3] + "?") && r.EndsWith("&formSubmissionMode=none"));

                // Whole records (SELECT *) are read with the form submissions, the newest by default.
                int sent = _f.Server.Requests.Count;
                Assert.Single(_f.Query(connection, "SELECT * FROM Contacts WHERE VID = @id", "id", ids[3]).Rows);
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /contacts/v1/contact/vid/" + ids[3] + "?") && r.Contains("&formSubmissionMode=newest"));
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
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("GET /contacts/v1/lists/all/contacts/all?") && r.Contains("vidOffset="));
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
                Assert.Single(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /companies/v2/companies/paged?&limit=55&"));
            }
        }

        [Fact]
        public void MaxRowsLimitsTheRowsOfASelect()
        {
            foreach (int i in Enumerable.Range(1, 5))
            {
                _f.Server.Add("companies", "name", "Max" + i);
            }
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";MaxRows=3"))
            {
                Assert.Equal(3, _f.Query(connection, "SELECT CompanyId FROM Companies").Rows.Count);
                // A lower LIMIT of the SELECT stays.
                Assert.Equal(2, _f.Query(connection, "SELECT CompanyId FROM Companies LIMIT 2").Rows.Count);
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
                Assert.DoesNotContain(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /companies/v2/companies/paged?"));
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
                // Engagements and Forms have the columns of their table scripts.
                Assert.Contains(_f.Query(connection, "SELECT * FROM Engagements").Rows.Cast<DataRow>(), r => (string)r["Id"] == engagement && (string)r["Body"] == "Called" && (string)r["Type"] == "NOTE");
                Assert.Contains(_f.Query(connection, "SELECT Name FROM Forms").Rows.Cast<DataRow>(), r => (string)r["Name"] == "Signup");
            }

            string blog = _f.Server.Add("blogs", "name", "News", "html_title", "News of the week");
            string post = _f.Server.Add("blog-posts", "name", "Launch", "state", "PUBLISHED", "content_group_id", blog);
            _f.Server.Add("blog-posts", "name", "Idea", "state", "DRAFT", "content_group_id", blog);
            string page = _f.Server.Add("pages", "name", "Home", "slug", "home");
            string folder = _f.Server.Add("folders", "name", "Images", "full_path", "/Images");
            string workflow = _f.Server.Add("workflows", "name", "Welcome", "type", "DRIP_DELAY");
            string campaign = _f.Server.Add("campaigns", "appId", "113", "appName", "Batch", "name", "Spring", "subject", "Hello");
            string product = _f.Server.Add("products", "name", "Widget", "price", "9.5");
            string lineItem = _f.Server.Add("line_items", "name", "Two widgets", "quantity", "2");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The content, file, workflow, campaign and CRM object tables have the columns of their table scripts.
                Assert.Contains(_f.Query(connection, "SELECT * FROM Blogs").Rows.Cast<DataRow>(), r => (string)r["Id"] == blog && (string)r["HtmlTitle"] == "News of the week");
                int sent = _f.Server.Requests.Count;
                var published = _f.Query(connection, "SELECT Id, Name FROM BlogPosts WHERE State = 'PUBLISHED'");
                Assert.Equal(post, Assert.Single(published.Rows.Cast<DataRow>())["Id"]);
                Assert.StartsWith("GET /content/api/v2/blog-posts?state=PUBLISHED&limit=100&", Assert.Single(_f.Server.Requests.Skip(sent)));
                sent = _f.Server.Requests.Count;
                Assert.Equal("home", Assert.Single(_f.Query(connection, "SELECT Slug FROM Pages WHERE Id = @id", "id", long.Parse(page)).Rows.Cast<DataRow>())["Slug"]);
                Assert.Equal(new[] { "GET /content/api/v2/pages/" + page + "?hapikey=" + _f.Server.ApiKey }, _f.Server.Requests.Skip(sent).ToArray());
                Assert.Contains(_f.Query(connection, "SELECT * FROM Folders").Rows.Cast<DataRow>(), r => (string)r["Id"] == folder && (string)r["FullPath"] == "/Images");
                Assert.Contains(_f.Query(connection, "SELECT Id, Name FROM Workflows").Rows.Cast<DataRow>(), r => (string)r["Id"] == workflow && (string)r["Name"] == "Welcome");
                Assert.Equal("DRIP_DELAY", Assert.Single(_f.Query(connection, "SELECT Type FROM Workflows WHERE Id = @id", "id", long.Parse(workflow)).Rows.Cast<DataRow>())["Type"]);
                // The campaigns' listing gives their ids and application; the campaign read by its Id gives the rest.
                Assert.Contains(_f.Query(connection, "SELECT * FROM EmailCampaigns").Rows.Cast<DataRow>(), r => (string)r["Id"] == campaign && (string)r["AppName"] == "Batch");
                var spring = Assert.Single(_f.Query(connection, "SELECT Name, Subject FROM EmailCampaigns WHERE Id = @id", "id", long.Parse(campaign)).Rows.Cast<DataRow>());
                Assert.Equal("Spring", spring["Name"]);
                Assert.Equal("Hello", spring["Subject"]);
                Assert.Contains(_f.Query(connection, "SELECT Id, Name, Price FROM Products").Rows.Cast<DataRow>(), r => (string)r["Id"] == product && (string)r["Name"] == "Widget" && (string)r["Price"] == "9.5");
                Assert.Contains(_f.Query(connection, "SELECT Id, Quantity FROM LineItems").Rows.Cast<DataRow>(), r => (string)r["Id"] == lineItem && (string)r["Quantity"] == "2");
            }
        }

        [Fact]
        public void CampaignsUpdatedSinceATimeAreReadFromTheRecentListingDownToThatTime()
        {
            string older = _f.Server.Add("campaigns", "appId", "113", "name", "Old", "lastUpdatedTime", "9000000000000");
            string newer = _f.Server.Add("campaigns", "appId", "113", "name", "New", "lastUpdatedTime", "9000000005000");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT Id, Name, LastUpdatedTime FROM EmailCampaigns WHERE LastUpdatedTime > 9000000001000");
                var row = Assert.Single(rows.Rows.Cast<DataRow>());
                Assert.Equal(newer, row["Id"]);
                Assert.Equal("New", row["Name"]);
                Assert.Equal("9000000005000", row["LastUpdatedTime"]);
                // The listing's ids stop at the first campaign not updated since; only the newer one is read by its id.
                var calls = _f.Server.Requests.Skip(sent).ToList();
                Assert.Equal(2, calls.Count);
                Assert.StartsWith("GET /email/public/v1/campaigns?", calls[0]);
                Assert.StartsWith("GET /email/public/v1/campaigns/" + newer + "?", calls[1]);
                Assert.DoesNotContain(calls, r => r.Contains("/campaigns/" + older));
            }
        }

        [Fact]
        public void PropertyTablesAreWrittenAndDeletedAtTheirNamedAddresses()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO ContactProperties (Name, Label, GroupName, Type, FieldType) VALUES ('shoe_size', 'Shoe size', 'contactinformation', 'number', 'number')"));
                Assert.Equal("Shoe size", (string)_f.Server.Property("contacts", "shoe_size")["label"]);
                int sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE ContactProperties SET Label = 'Size of shoe' WHERE Name = 'shoe_size'"));
                Assert.Equal("Size of shoe", Assert.Single(_f.Query(connection, "SELECT Label FROM ContactProperties WHERE Name = 'shoe_size'").Rows.Cast<DataRow>())["Label"]);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM ContactProperties WHERE Name = 'shoe_size'"));
                Assert.Null(_f.Server.Property("contacts", "shoe_size"));
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("PATCH /properties/v1/contacts/properties/named/shoe_size?"));
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("DELETE /properties/v1/contacts/properties/named/shoe_size?"));

                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO DealProperties (Name, Label, Type, FieldType) VALUES ('region', 'Region', 'string', 'text')"));
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM DealProperties WHERE Name = 'region'"));
                Assert.Null(_f.Server.Property("deals", "region"));
                Assert.StartsWith("DELETE /properties/v1/deals/properties/named/region?", _f.Server.Requests.Last());
            }
        }

        [Fact]
        public void SettingsAndSubscriptionsAreWrittenAtTheAddressesTheirHandlersName()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // Settings: the name and value go as parameters of the settings address.
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO Settings (Name, Value) VALUES ('zone', 'UTC')"));
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Settings SET Value = 'CET' WHERE Name = 'zone'"));
                Assert.Contains(_f.Query(connection, "SELECT Name, Value FROM Settings").Rows.Cast<DataRow>(), r => (string)r["Name"] == "zone" && (string)r["Value"] == "CET");
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM Settings WHERE Name = 'zone'"));
                Assert.DoesNotContain(_f.Query(connection, "SELECT Name FROM Settings").Rows.Cast<DataRow>(), r => (string)r["Name"] == "zone");
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("DELETE /settings/v1/settings?name=zone&"));

                // A contact's subscriptions: read and changed at the address of the email given in the WHERE, which the rows carry.
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE EmailSubscriptions SET IsSubscribed = true WHERE Email = 'sub@example.com' AND SubscriptionId = 7"));
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM EmailSubscriptions WHERE Email = 'sub@example.com' AND SubscriptionId = 7"));
                var status = Assert.Single(_f.Query(connection, "SELECT Email, SubscriptionId, OptState FROM EmailSubscriptions WHERE Email = 'sub@example.com'").Rows.Cast<DataRow>());
                Assert.Equal("sub@example.com", status["Email"]);
                Assert.Equal("7", status["SubscriptionId"]);
                Assert.Equal("OPT_OUT", status["OptState"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("PUT /email/public/v1/subscriptions/sub%40example.com?"));
            }
        }

        [Fact]
        public void AListsContactsAreAddedReadAndRemovedAtTheListsAddresses()
        {
            string list = _f.Server.Add("lists", "name", "Visitors");
            string ann = _f.Server.Add("contacts", "email", "ann@visit.example");
            string bob = _f.Server.Add("contacts", "email", "bob@visit.example");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO ContactsInList (ListId, VID) VALUES (@l, @v)", "l", long.Parse(list), "v", long.Parse(ann)));
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO ContactsInList (ListId, VID) VALUES (@l, @v)", "l", long.Parse(list), "v", long.Parse(bob)));
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM ContactsInList WHERE ListId = @l AND VID = @v", "l", long.Parse(list), "v", long.Parse(ann)));
                int sent = _f.Server.Requests.Count;
                var row = Assert.Single(_f.Query(connection, "SELECT ListId, VID FROM ContactsInList WHERE ListId = @l", "l", long.Parse(list)).Rows.Cast<DataRow>());
                Assert.Equal(list, row["ListId"]);
                Assert.Equal(bob, row["VID"]);
                Assert.StartsWith("GET /contacts/v1/lists/" + list + "/contacts/all?count=100&", Assert.Single(_f.Server.Requests.Skip(sent)));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("POST /contacts/v1/lists/" + list + "/remove?"));
            }
        }

        [Fact]
        public void ListingsGiveARowAnElementOfTheirListPathAndAContactsProfileByItsVid()
        {
            string ann = _f.Server.Add("contacts", "email", "ann@forms.example");
            string bob = _f.Server.Add("contacts", "email", "bob@forms.example");
            _f.Server.Add("form-submissions", "vid", ann, "title", "Signup");
            _f.Server.Add("form-submissions", "vid", ann, "title", "Survey");
            string engagement = _f.Server.Add("engagements", "type", "TASK");
            _f.Server.Add("scheduled-tasks", "engagementId", engagement, "taskType", "REMINDER", "timestamp", "9000000000000");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                // A row a submission of a contact (HubSpotApi's list path /form-submissions below /json/contacts).
                var rows = _f.Query(connection, "SELECT ContactVID, Title FROM ContactFormSubmissions").Rows.Cast<DataRow>().ToList();
                Assert.Equal(new[] { "Signup", "Survey" }, rows.Where(r => r["ContactVID"].ToString() == ann).Select(r => (string)r["Title"]).OrderBy(t => t));
                Assert.DoesNotContain(rows, r => r["ContactVID"].ToString() == bob);
                Assert.StartsWith("GET /contacts/v1/lists/all/contacts/all?count=100&formSubmissionMode=all&", _f.Server.Requests.Skip(sent).First());

                // WHERE ContactVID = x reads that contact's profile.
                sent = _f.Server.Requests.Count;
                var profile = Assert.Single(_f.Query(connection, "SELECT Identities FROM ContactIdentityProfiles WHERE ContactVID = @v", "v", long.Parse(bob)).Rows.Cast<DataRow>());
                Assert.Contains("bob@forms.example", (string)profile["Identities"]);
                Assert.StartsWith("GET /contacts/v1/contact/vid/" + bob + "/profile?", Assert.Single(_f.Server.Requests.Skip(sent)));

                sent = _f.Server.Requests.Count;
                var task = Assert.Single(_f.Query(connection, "SELECT EngagementId, TaskType FROM EngagementScheduledTasks").Rows.Cast<DataRow>());
                Assert.Equal("REMINDER", task["TaskType"]);
                Assert.Equal(engagement, task["EngagementId"].ToString());
                Assert.StartsWith("GET /engagements/v1/engagements/paged?limit=250", _f.Server.Requests.Skip(sent).First());
            }
        }

        [Fact]
        public void AssociationsArePutAndRemovedAtTheAddressesTheirHandlersName()
        {
            string deal = _f.Server.Add("deals", "dealname", "Linked");
            string contact = _f.Server.Add("contacts", "email", "linked@example.com");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO DealAssociations (DealId, AssociatedId, AssociationType) VALUES (@d, @c, 'contact')", "d", long.Parse(deal), "c", long.Parse(contact)));
                Assert.Equal(1, _f.Server.Count("deal-associations"));
                string put = Assert.Single(_f.Server.Requests.Skip(sent));
                Assert.StartsWith("PUT /deals/v1/deal/" + deal + "/associations/CONTACT?", put);
                Assert.Contains("id=" + contact, put);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM DealAssociations WHERE DealId = @d AND AssociatedId = @c AND AssociationType = 'contact'", "d", long.Parse(deal), "c", long.Parse(contact)));
                Assert.Equal(0, _f.Server.Count("deal-associations"));

                // CRM associations: the ids and the definition go in the body, to the create address or to .../delete.
                sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO CRMAssociations (FromObjectId, ToObjectId, Category, DefinitionId) VALUES (@c, @d, 'HUBSPOT_DEFINED', 4)", "c", long.Parse(contact), "d", long.Parse(deal)));
                Assert.Equal(1, _f.Server.Count("crm-associations"));
                Assert.StartsWith("PUT /crm-associations/v1/associations/?", Assert.Single(_f.Server.Requests.Skip(sent)));
                sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM CRMAssociations WHERE FromObjectId = @c AND ToObjectId = @d AND Category = 'HUBSPOT_DEFINED' AND DefinitionId = 4", "c", long.Parse(contact), "d", long.Parse(deal)));
                Assert.Equal(0, _f.Server.Count("crm-associations"));
                Assert.StartsWith("PUT /crm-associations/v1/associations/delete?", Assert.Single(_f.Server.Requests.Skip(sent)));
            }
        }

        [Fact]
        public void EcommerceSettingsGiveARowAMappingOfTheirFourSyncSettingsAndAreWrittenWhole()
        {
            _f.Server.SetEcommerceSettings("77", @"{""enabled"":true,""importOnInstall"":false,
                ""productSyncSettings"":{""properties"":[{""propertyName"":""cost"",""dataType"":""NUMBER"",""targetHubspotProperty"":""price""},
                                                       {""propertyName"":""title"",""dataType"":""STRING"",""targetHubspotProperty"":""name""}]},
                ""lineItemSyncSettings"":{""properties"":[{""propertyName"":""qty"",""dataType"":""NUMBER"",""targetHubspotProperty"":""quantity""}]},
                ""dealSyncSettings"":{""properties"":[{""propertyName"":""total"",""dataType"":""NUMBER"",""targetHubspotProperty"":""amount""}]},
                ""contactSyncSettings"":{""properties"":[]}}");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT AppId, SettingType, PropertyName, DataType, TargetHubspotProperty, Enabled, ImportOnInstall FROM EcommerceSettings WHERE AppId = 77").Rows.Cast<DataRow>()
                    .Select(r => string.Join("|", r["AppId"], r["SettingType"], r["PropertyName"], r["DataType"], r["TargetHubspotProperty"], r["Enabled"], r["ImportOnInstall"])).ToList();
                Assert.Equal(new[] { "77|PRODUCT|cost|NUMBER|price|true|false", "77|PRODUCT|title|STRING|name|true|false",
                    "77|LINE_ITEM|qty|NUMBER|quantity|true|false", "77|DEAL|total|NUMBER|amount|true|false" }, rows);
                Assert.StartsWith("GET /extensions/ecomm/v1/settings?appId=77&", Assert.Single(_f.Server.Requests.Skip(sent)));

                // INSERT PUTs the whole settings: the mapping in the sync settings its SettingType names, the others empty.
                sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO EcommerceSettings (SettingType, PropertyName, DataType, TargetHubspotProperty, Enabled, ImportOnInstall) VALUES ('CONTACT', 'mail', 'STRING', 'email', 'true', 'true')"));
                Assert.StartsWith("PUT /extensions/ecomm/v1/settings?", Assert.Single(_f.Server.Requests.Skip(sent)));
                var written = Assert.Single(_f.Query(connection, "SELECT SettingType, PropertyName, TargetHubspotProperty, ImportOnInstall FROM EcommerceSettings").Rows.Cast<DataRow>());
                Assert.Equal("CONTACT|mail|email|true", string.Join("|", written["SettingType"], written["PropertyName"], written["TargetHubspotProperty"], written["ImportOnInstall"]));
            }
        }

        [Fact]
        public void ListingsThatGiveATotalPageWhileAPageComesFullAndTakeTheColumnFilters()
        {
            // The file listing gives no more-flag, only its total: the next page is asked for while a page comes full.
            var reports = Enumerable.Range(1, 120).Select(i => _f.Server.Add("files", "name", "report " + i, "extension", "pdf")).ToList();
            _f.Server.Add("files", "name", "report draft", "extension", "docx");
            _f.Server.Add("files", "name", "photo", "extension", "pdf");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT Id, Name FROM Files WHERE Name LIKE '%report%' AND Extension = 'pdf'");
                Assert.Equal(reports, rows.Rows.Cast<DataRow>().Select(r => (string)r["Id"]).ToList());
                var calls = _f.Server.Requests.Skip(sent).ToList();
                Assert.Equal(2, calls.Count);
                Assert.StartsWith("GET /filemanager/api/v2/files?name__contains=report&extension=pdf&limit=100&", calls[0]);
                Assert.DoesNotContain("offset=", calls[0]);
                Assert.Contains("&offset=100", calls[1]);
            }
        }

        [Fact]
        public void UpdatesGoToTheRecordAddressOfTheirTable()
        {
            string engagement = _f.Server.Add("engagements", "type", "NOTE", "body", "Draft");
            string product = _f.Server.Add("products", "name", "Widget", "price", "9");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Engagements SET Body = 'Final' WHERE Id = @id", "id", long.Parse(engagement)));
                Assert.Equal("Final", _f.Server.Get("engagements", engagement)["body"]);
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("PUT /engagements/v1/engagements/" + engagement + "?"));
                sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Products SET Name = 'Gadget' WHERE Id = @id", "id", long.Parse(product)));
                Assert.Equal("Gadget", _f.Server.Get("products", product)["name"]);
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("PUT /crm-objects/v1/objects/products/" + product + "?"));
            }
        }

        [Fact]
        public void OtherTablesPageWithTheReplysOffsetAndTakeTheKeyIntoTheAddress()
        {
            var ids = Enumerable.Range(1, 260).Select(i => _f.Server.Add("engagements", "type", "TASK", "subject", "T" + i)).ToList();
            string form = _f.Server.Add("forms", "name", "Lookup");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // Engagements come 250 a page; the next page starts at the offset the reply gives.
                int sent = _f.Server.Requests.Count;
                var tasks = _f.Query(connection, "SELECT Id, Subject FROM Engagements WHERE Type = 'TASK'");
                Assert.Equal(ids, tasks.Rows.Cast<DataRow>().Select(r => (string)r["Id"]).Where(ids.Contains).ToList());
                Assert.Equal("T260", tasks.Rows.Cast<DataRow>().Single(r => (string)r["Id"] == ids[259])["Subject"]);
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /engagements/v1/engagements/paged?limit=250&hapikey="));
                Assert.Contains(_f.Server.Requests.Skip(sent), r => r.StartsWith("GET /engagements/v1/engagements/paged?limit=250&offset="));

                sent = _f.Server.Requests.Count;
                var one = _f.Query(connection, "SELECT Subject FROM Engagements WHERE Id = @id", "id", long.Parse(ids[7]));
                Assert.Equal("T8", Assert.Single(one.Rows.Cast<DataRow>())["Subject"]);
                Assert.Equal(new[] { "GET /engagements/v1/engagements/" + ids[7] + "?hapikey=" + _f.Server.ApiKey }, _f.Server.Requests.Skip(sent).ToArray());
                // A record the service does not have is no row; another refusal is an error with the service's message.
                Assert.Empty(_f.Query(connection, "SELECT Subject FROM Engagements WHERE Id = 999999").Rows);
            }
            using (var wrongKey = _f.OpenBehindLicence(_f.ConnectionString("APIKey=wrong-key")))
            {
                Assert.Contains("Authentication credentials not found.", Assert.ThrowsAny<Exception>(() => _f.Query(wrongKey, "SELECT Subject FROM Engagements")).Message);
            }
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // Owners take an email as a parameter of the listing.
                _f.Server.Add("owners", "email", "sam@example.com", "firstName", "Sam");
                _f.Server.Add("owners", "email", "kim@example.com", "firstName", "Kim");
                int sent = _f.Server.Requests.Count;
                var owner = _f.Query(connection, "SELECT FirstName, IsActive FROM Owners WHERE Email = 'kim@example.com'");
                Assert.Equal("Kim", Assert.Single(owner.Rows.Cast<DataRow>())["FirstName"]);
                Assert.Equal("true", owner.Rows[0]["IsActive"]);
                Assert.Equal(new[] { "GET /owners/v2/owners?email=kim%40example.com&hapikey=" + _f.Server.ApiKey }, _f.Server.Requests.Skip(sent).ToArray());

                sent = _f.Server.Requests.Count;
                var byGuid = _f.Query(connection, "SELECT Name FROM Forms WHERE GUID = @g", "g", form);
                Assert.Equal("Lookup", Assert.Single(byGuid.Rows.Cast<DataRow>())["Name"]);
                Assert.Equal(new[] { "GET /forms/v2/forms/" + form + "?hapikey=" + _f.Server.ApiKey }, _f.Server.Requests.Skip(sent).ToArray());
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

                // Several keys with IN: the delete handler runs for each.
                string t1 = _f.Server.Add("tickets", "subject", "a");
                string t2 = _f.Server.Add("tickets", "subject", "b");
                Assert.Equal(2, _f.NonQuery(connection, "DELETE FROM Tickets WHERE Id IN (@a, @b)", "a", long.Parse(t1), "b", long.Parse(t2)));
                Assert.Null(_f.Server.Get("tickets", t1));
                Assert.Null(_f.Server.Get("tickets", t2));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("DELETE /crm-objects/v1/objects/tickets/" + t2 + "?"));

                // Products take several ids in one key, which go to the batch delete in one call.
                string p1 = _f.Server.Add("products", "name", "a");
                string p2 = _f.Server.Add("products", "name", "b");
                int sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM Products WHERE Id = @ids", "ids", p1 + "," + p2));
                Assert.Null(_f.Server.Get("products", p1));
                Assert.Null(_f.Server.Get("products", p2));
                Assert.StartsWith("POST /crm-objects/v1/objects/products/batch-delete?", Assert.Single(_f.Server.Requests.Skip(sent)));
            }
        }

        [Fact]
        public void APageFilterTheListingDoesNotTakeLeavesTheLimitToTheFilteredRows()
        {
            _f.Server.Add("pages", "name", "Intro", "html_title", "First steps");
            _f.Server.Add("pages", "name", "Prices", "html_title", "What it costs");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                var pages = _f.Query(connection, "SELECT Name FROM Pages WHERE HtmlTitle = 'What it costs' LIMIT 1");
                Assert.Equal(new[] { "Prices" }, pages.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            }
        }

        [Fact]
        public void ContactListsTakeTheirKindOrTheirIdsIntoTheAddress()
        {
            var ids = Enumerable.Range(1, 8).Select(i => _f.Server.Add("lists", "name", "L" + i, "dynamic", i % 2 == 0 ? "true" : "false")).ToList();
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The kind picks the dynamic (or static) lists' address; keys go to the batch read.
                int sent = _f.Server.Requests.Count;
                var dynamicLists = _f.Query(connection, "SELECT ListId FROM ContactLists WHERE IsDynamic = @d", "d", true);
                Assert.Equal(ids.Where((id, i) => i % 2 == 1), dynamicLists.Rows.Cast<DataRow>().Select(r => (string)r["ListId"]).Where(ids.Contains));
                Assert.All(_f.Server.Requests.Skip(sent), r => Assert.StartsWith("GET /contacts/v1/lists/dynamic?count=100&", r));
                sent = _f.Server.Requests.Count;
                var two = _f.Query(connection, "SELECT Name FROM ContactLists WHERE ListId IN (@a, @b)", "a", long.Parse(ids[3]), "b", long.Parse(ids[7]));
                Assert.Equal(new[] { "L4", "L8" }, two.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
                Assert.Equal(new[] { "GET /contacts/v1/lists/batch?listId=" + ids[3] + "&listId=" + ids[7] + "&hapikey=" + _f.Server.ApiKey }, _f.Server.Requests.Skip(sent).ToArray());

                string created = (string)_f.Query(connection, "INSERT INTO ContactLists (Name, IsDynamic) VALUES ('Fair', @d)", "d", false).Rows[0]["ListId"];
                Assert.Equal("Fair", _f.Server.Get("lists", created)["name"]);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM ContactLists WHERE ListId = @id", "id", long.Parse(created)));
                Assert.Null(_f.Server.Get("lists", created));
            }
        }

        [Fact]
        public void InsertUpdateAndDeleteOnTheTablesOfTableScripts()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The insert handler builds the body from the columns' paths: {"engagement": {...}, "metadata": {...}}.
                var note = _f.Query(connection, "INSERT INTO Engagements (Type, Body) VALUES ('NOTE', @b)", "b", "Met at the fair");
                string id = (string)note.Rows[0]["Id"];
                Assert.Equal("NOTE", _f.Server.Get("engagements", id)["type"]);
                Assert.Equal("Met at the fair", _f.Server.Get("engagements", id)["body"]);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM Engagements WHERE Id = @id", "id", long.Parse(id)));
                Assert.Null(_f.Server.Get("engagements", id));

                var form = _f.Query(connection, "INSERT INTO Forms (Name, SubmitText) VALUES ('Contact us', 'Send')");
                string guid = (string)form.Rows[0]["GUID"];
                Assert.Equal("Send", _f.Server.Get("forms", guid)["submitText"]);
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Forms SET Name = 'Write to us' WHERE GUID = @g", "g", guid));
                Assert.Equal("Write to us", _f.Server.Get("forms", guid)["name"]);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM Forms WHERE GUID = @g", "g", guid));
                Assert.Null(_f.Server.Get("forms", guid));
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
                // ContactsInList has the contact's columns with the list's key.
                Assert.Contains(connection.GetSchema("Columns", new[] { null, null, "ContactsInList" }).Rows.Cast<DataRow>(), r => (string)r["COLUMN_NAME"] == "ListId" && (bool)r["IS_KEY"]);
                // A table the column handler does not describe has the columns of its table script.
                var engagement = connection.GetSchema("Columns", new[] { null, null, "Engagements" }).Rows.Cast<DataRow>().ToList();
                Assert.Equal(new[] { "Id", "PortalId", "Active", "CreatedAt", "UpdatedAt", "OwnerId", "Type", "Timestamp", "Body", "Subject", "Status" }, engagement.Select(r => (string)r["COLUMN_NAME"]));
                Assert.True((bool)engagement[0]["IS_KEY"]);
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
        public void TheV3SchemaRefusesATableItDoesNotHold()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3"))
            {
                Assert.Equal("The table proofer__c was not found.", Assert.ThrowsAny<Exception>(() => connection.GetSchema("Columns", new[] { null, null, "proofer__c" })).Message);
                Assert.Equal("The table bakeries__c was not found.", Assert.ThrowsAny<Exception>(() => _f.Query(connection, "SELECT * FROM bakeries__c")).Message);
            }
        }

        [Fact]
        public void TheV3SchemaPagesWithTheAfterCursorAndSearchesWithTheWhere()
        {
            string type = _f.Server.AddSchema("ship", "Ships");
            _f.Server.AddProperty(type, "tonnage", "number", "Tonnage");
            var ids = Enumerable.Range(1, 5).Select(i => _f.Server.Add(type, "tonnage", (i * 100).ToString())).ToList();
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3;PageSize=2;UseDisplayNames=false"))
            {
                // The listing names the properties selected and gives two records a page; the next
                // page starts after the cursor the reply gives.
                int sent = _f.Server.Requests.Count;
                var all = _f.Query(connection, "SELECT Id, tonnage FROM ship__c");
                Assert.Equal(ids, all.Rows.Cast<DataRow>().Select(r => (string)r["Id"]));
                Assert.Equal("500", all.Rows[4]["tonnage"]);
                var listed = _f.Server.Requests.Skip(sent).Where(r => r.StartsWith("GET /crm/v3/objects/")).ToList();
                Assert.Equal(3, listed.Count);
                Assert.StartsWith("GET /crm/v3/objects/p_ship?limit=2&archived=false&properties=hs_object_id,tonnage&hapikey=", listed[0]);
                Assert.StartsWith("GET /crm/v3/objects/p_ship?limit=2&after=" + ids[1] + "&archived=false&properties=hs_object_id,tonnage&hapikey=", listed[1]);

                // A WHERE the search takes goes into the search body, paged the same way.
                sent = _f.Server.Requests.Count;
                var heavy = _f.Query(connection, "SELECT Id FROM ship__c WHERE tonnage >= 200 AND tonnage < 500");
                Assert.Equal(ids.Skip(1).Take(3), heavy.Rows.Cast<DataRow>().Select(r => (string)r["Id"]));
                var searched = _f.Server.Requests.Skip(sent).Where(r => r.Contains("/crm/v3/objects/")).ToList();
                Assert.Equal(2, searched.Count);
                Assert.All(searched, r => Assert.StartsWith("POST /crm/v3/objects/p_ship/search?hapikey=", r));
                // Each side of an OR is a filter group of its own.
                var ends = _f.Query(connection, "SELECT Id FROM ship__c WHERE tonnage = 100 OR tonnage = 500");
                Assert.Equal(new[] { ids[0], ids[4] }, ends.Rows.Cast<DataRow>().Select(r => (string)r["Id"]));

                // An equality on the key reads the record at its address.
                sent = _f.Server.Requests.Count;
                var one = _f.Query(connection, "SELECT tonnage FROM ship__c WHERE Id = @id", "id", ids[3]);
                Assert.Equal("400", Assert.Single(one.Rows.Cast<DataRow>())["tonnage"]);
                Assert.StartsWith("GET /crm/v3/objects/p_ship/" + ids[3] + "?", Assert.Single(_f.Server.Requests.Skip(sent), r => r.Contains("/crm/v3/objects/")));
            }
        }

        [Fact]
        public void TheV3SchemaInsertsUpdatesAndDeletesThroughTheObjectsAddresses()
        {
            string type = _f.Server.AddSchema("crate", "Crates");
            _f.Server.AddProperty(type, "weight", "number", "Weight");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";Schema=HubSpotV3;UseDisplayNames=false"))
            {
                var created = _f.Query(connection, "INSERT INTO crate__c (weight) VALUES (@w)", "w", 12);
                string id = (string)created.Rows[0]["id"];
                Assert.Equal("12", _f.Server.Get(type, id)["weight"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("POST /crm/v3/objects/p_crate?hapikey="));

                Assert.Equal(1, _f.NonQuery(connection, "UPDATE crate__c SET weight = 15 WHERE Id = @id", "id", id));
                Assert.Equal("15", _f.Server.Get(type, id)["weight"]);
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("PATCH /crm/v3/objects/p_crate/" + id + "?hapikey="));

                // A column the table reads only is refused before anything is sent.
                int sent = _f.Server.Requests.Count;
                Assert.ThrowsAny<Exception>(() => _f.NonQuery(connection, "INSERT INTO crate__c (CreatedAt, weight) VALUES ('2020-01-01', 1)"));
                Assert.DoesNotContain(_f.Server.Requests.Skip(sent), r => r.StartsWith("POST "));

                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM crate__c WHERE Id = @id", "id", id));
                Assert.Null(_f.Server.Get(type, id));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("DELETE /crm/v3/objects/p_crate/" + id + "?hapikey="));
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
