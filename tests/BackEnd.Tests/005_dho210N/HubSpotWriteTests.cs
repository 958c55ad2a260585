using System;
using System.Data;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>The writes of the tables HubSpotJobTests does not reach, against the stand-in server.</summary>
    public class HubSpotWriteTests : IClassFixture<HubSpotFixture>
    {
        private readonly HubSpotFixture _f;

        public HubSpotWriteTests(HubSpotFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void CompanyAndDealPropertiesAndGroupsAreChangedAtTheNamedAddresses()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO CompanyProperties (Name, Label, GroupName, Type, FieldType) VALUES ('tier', 'Tier', 'companyinformation', 'string', 'text')"));
                // Counted after the insert, so only the update's requests are checked.
                // Assert.Single then requires the update to cost exactly one call.
                int sent = _f.Server.Requests.Count;
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE CompanyProperties SET Label = 'Level' WHERE Name = 'tier'"));
                Assert.Equal("Level", (string)_f.Server.Property("companies", "tier")["label"]);
                // Company properties are changed at the v2 address, deal properties at the v1 one.
                // The trailing "?" requires a query string on every call.
                Assert.StartsWith("PATCH /companies/v2/properties/named/tier?", Assert.Single(_f.Server.Requests.Skip(sent)));

                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO DealProperties (Name, Label, Type, FieldType) VALUES ('channel', 'Channel', 'string', 'text')"));
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE DealProperties SET Label = 'Sales channel' WHERE Name = 'channel'"));
                Assert.Equal("Sales channel", (string)_f.Server.Property("deals", "channel")["label"]);
                // Last() checks only the final request, so the deal update may make other calls
                // before it.
                Assert.StartsWith("PATCH /properties/v1/deals/properties/named/channel?", _f.Server.Requests.Last());

                // Groups: created at the listing (contacts: PUT at the group's own address), changed and removed by name.
                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO CompanyPropertyGroups (Name, DisplayName) VALUES ('billing', 'Billing')"));
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE CompanyPropertyGroups SET DisplayName = 'Invoicing' WHERE Name = 'billing'"));
                // Company groups use the v2 address and deal groups the v1 one; both are changed
                // with PUT, not PATCH as properties are.
                Assert.StartsWith("PUT /properties/v2/companies/groups/named/billing?", _f.Server.Requests.Last());
                // Read back through a SELECT, so the change must show in the table as well as in
                // the request log.
                Assert.Equal("Invoicing", Assert.Single(_f.Query(connection, "SELECT DisplayName FROM CompanyPropertyGroups WHERE Name = 'billing'").Rows.Cast<DataRow>())["DisplayName"]);
                Assert.Equal(1, _f.NonQuery(connection, "DELETE FROM CompanyPropertyGroups WHERE Name = 'billing'"));
                Assert.StartsWith("DELETE /properties/v2/companies/groups/named/billing?", _f.Server.Requests.Last());
                // The whole listing is read, so the group must be gone from it, not merely
                // unmatched by a WHERE.
                Assert.DoesNotContain(_f.Query(connection, "SELECT Name FROM CompanyPropertyGroups").Rows.Cast<DataRow>(), r => (string)r["Name"] == "billing");

                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO DealPropertyGroups (Name, DisplayName) VALUES ('terms', 'Terms')"));
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE DealPropertyGroups SET DisplayName = 'Contract terms' WHERE Name = 'terms'"));
                Assert.StartsWith("PUT /properties/v1/deals/groups/named/terms?", _f.Server.Requests.Last());
                Assert.Equal("Contract terms", Assert.Single(_f.Query(connection, "SELECT DisplayName FROM DealPropertyGroups WHERE Name = 'terms'").Rows.Cast<DataRow>())["DisplayName"]);

                Assert.Equal(1, _f.NonQuery(connection, "INSERT INTO ContactPropertyGroups (Name, DisplayName) VALUES ('visits', 'Visits')"));
                // The insert alone sends this PUT; no separate update is needed to reach the
                // group's address.
                Assert.StartsWith("PUT /contacts/v1/groups/visits?", _f.Server.Requests.Last());
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE ContactPropertyGroups SET DisplayName = 'Site visits' WHERE Name = 'visits'"));
                Assert.Equal("Site visits", Assert.Single(_f.Query(connection, "SELECT DisplayName FROM ContactPropertyGroups WHERE Name = 'visits'").Rows.Cast<DataRow>())["DisplayName"]);
            }
        }

        [Fact]
        public void TicketsAreCreatedFromABareArrayOfNamesAndValues()
        {
            // With display names off, columns are the internal property names, as in the INSERT
            // below.
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                // Tickets: a bare array of {"name", "value"}, created at the objects' address.
                string ticket = (string)_f.Query(connection, "INSERT INTO Tickets (subject, content) VALUES ('Door', 'It squeaks')").Rows[0]["id"];
                // The INSERT returns the new row, and its id column is the ticket's key on the
                // server.
                Assert.Equal("It squeaks", _f.Server.Get("tickets", ticket)["content"]);
                Assert.Equal("Door", _f.Server.Get("tickets", ticket)["subject"]);
            }
        }

        [Fact]
        public void EachRowOfSeveralValuesOrOfAQueryIsACompanyOfItsOwn()
        {
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString() + ";UseDisplayNames=false"))
            {
                var added = _f.Query(connection, "INSERT INTO Companies (name, domain) VALUES ('Alpha Mill', 'a.example'), ('Beta Mill', 'b.example')").Rows.Cast<DataRow>();
                // Each VALUES tuple yields its own returned row with its own companyId, in insert
                // order.
                Assert.Equal(new[] { "a.example", "b.example" }, added.Select(r => _f.Server.Get("companies", (string)r["companyId"])["domain"]));
                _f.Server.Add("owners", "firstName", "Olga");
                _f.Server.Add("owners", "firstName", "Olaf");
                // The SELECT runs through the same connection against Owners. Both matching owners
                // become companies, so the affected count is 2.
                Assert.Equal(2, _f.NonQuery(connection, "INSERT INTO Companies (name) SELECT FirstName FROM Owners WHERE FirstName LIKE 'Ol%'"));
            }
        }

        [Fact]
        public void AContactsAdditionalEmailsAreReplacedOneAddressACall()
        {
            _f.Server.AddProperty("contacts", "hs_additional_emails", "string", "Additional email addresses");
            // Added before the connection opens. With display names left on, its label is the
            // column name used in the UPDATE.
            string vid = _f.Server.Add("contacts", "email", "main@example.com", "hs_additional_emails", "old1@example.com;old2@example.com");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The current addresses are read through a SELECT of the contact, each removed, then each new one added.
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Contacts SET [Additional email addresses] = 'new1@example.com;new2@example.com' WHERE VID = @v", "v", long.Parse(vid)));
                Assert.Equal("new1@example.com;new2@example.com", _f.Server.Get("contacts", vid)["hs_additional_emails"]);
                // Only old2 and new1 are checked; every old address is removed and every new one
                // added, one call each.
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("DELETE /contacts/v1/secondary-email/" + vid + "/email/old2@example.com?"));
                Assert.Contains(_f.Server.Requests, r => r.StartsWith("PUT /contacts/v1/secondary-email/" + vid + "/email/new1@example.com?"));
                // Only the additional-emails column was set, so the profile endpoint must never be
                // called.
                Assert.DoesNotContain(_f.Server.Requests, r => r.StartsWith("POST /contacts/v1/contact/vid/" + vid + "/profile"));

                // With other columns the profile is updated too.
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE Contacts SET [Additional email addresses] = 'only@example.com', [First Name] = 'Ida' WHERE VID = @v", "v", long.Parse(vid)));
                Assert.Equal("only@example.com", _f.Server.Get("contacts", vid)["hs_additional_emails"]);
                Assert.Equal("Ida", _f.Server.Get("contacts", vid)["firstname"]);
                // With another column set, the profile POST is the last request, after the
                // per-address calls.
                Assert.StartsWith("POST /contacts/v1/contact/vid/" + vid + "/profile?", _f.Server.Requests.Last());
            }
        }

        [Fact]
        public void ListsAreRenamedEmailsCreatedAndPipelineWritesRefused()
        {
            string list = _f.Server.Add("lists", "name", "Fair 2026", "dynamic", "false");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The server's string id is passed as a long, matching the ListId column.
                Assert.Equal(1, _f.NonQuery(connection, "UPDATE ContactLists SET Name = 'Fair 2027' WHERE ListId = @l", "l", long.Parse(list)));
                Assert.Equal("Fair 2027", _f.Server.Get("lists", list)["name"]);
                // A list is renamed with POST at the list's own address.
                Assert.StartsWith("POST /contacts/v1/lists/" + list + "?", _f.Server.Requests.Last());

                string email = (string)_f.Query(connection, "INSERT INTO MarketingEmails (Name, Subject) VALUES ('Spring', 'News')").Rows[0]["id"];
                Assert.Equal("News", _f.Server.Get("marketing-emails", email)["subject"]);
                Assert.StartsWith("POST /marketing-emails/v1/emails?", _f.Server.Requests.Last());

                // HubSpotApi names pipeline writes, but no handler builds one: the insert handler refuses the table.
                int sent = _f.Server.Requests.Count;
                // The refusal comes before any request is sent, which the empty tail of the log
                // checks.
                var refused = Assert.ThrowsAny<Exception>(() => _f.NonQuery(connection, "INSERT INTO DealPipelines (Label) VALUES ('Partners')"));
                Assert.Contains("Insert operation is not supported for table DealPipelines", refused.Message);
                Assert.Empty(_f.Server.Requests.Skip(sent));
            }
        }
    }
}
