using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>SELECT from the property histories: a row a version of a property of a contact, deal or company.</summary>
    public class HubSpotHistoryTests : IClassFixture<HubSpotFixture>
    {
        private readonly HubSpotFixture _f;

        public HubSpotHistoryTests(HubSpotFixture fixture)
        {
            _f = fixture;
        }

        private static List<string> Rows(DataTable table, string id, params string[] ids)
        {
            return table.Rows.Cast<DataRow>().Where(r => ids.Contains(r[id].ToString()))
                .Select(r => r[id] + " " + r["PropertyName"] + " " + r["Value"] + " " + r["Selected"]).OrderBy(r => r).ToList();
        }

        [Fact]
        public void PropertyHistoriesGiveARowAVersionOfAPropertyNamedAsItsColumn()
        {
            // A property set twice has two versions, the newer one selected.
            string ann = _f.Server.Add("contacts", "firstname", "An", "firstname", "Ann", "lastname", "Lee");
            string bob = _f.Server.Add("contacts", "firstname", "Bob");
            string deal = _f.Server.Add("deals", "dealname", "Small", "dealname", "Big", "dealstage", "closedwon");
            string company = _f.Server.Add("companies", "name", "Acme", "domain", "acme.example");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // Contacts: their ids from the listing, then the contacts by vid with their properties' versions.
                int sent = _f.Server.Requests.Count;
                var contacts = _f.Query(connection, "SELECT * FROM ContactPropertiesHistory");
                Assert.Equal(new[] { ann + " First Name An false", ann + " First Name Ann true", ann + " Last Name Lee true", bob + " First Name Bob true" },
                    Rows(contacts, "VID", ann, bob));
                // (The Contacts table's columns are read first, from its property definitions.)
                var requests = _f.Server.Requests.Skip(sent).Where(r => !r.StartsWith("GET /properties/")).ToList();
                Assert.StartsWith("GET /contacts/v1/lists/all/contacts/all?", requests[0]);
                string batch = requests.Single(r => r.Contains("vid=" + ann + "&"));
                Assert.StartsWith("GET /contacts/v1/contact/vids/batch?", batch);
                Assert.Contains("vid=" + ann + "&vid=" + bob + "&", batch);
                Assert.Contains("propertyMode=value_and_history", batch);

                // WHERE VID = x reads the contact's profile for its id; PropertyName narrows the properties.
                sent = _f.Server.Requests.Count;
                contacts = _f.Query(connection, "SELECT * FROM ContactPropertiesHistory WHERE VID = @v AND PropertyName = 'First Name'", "v", long.Parse(ann));
                Assert.Equal(new[] { ann + " First Name An false", ann + " First Name Ann true" }, Rows(contacts, "VID", ann));
                requests = _f.Server.Requests.Skip(sent).ToList();
                Assert.Equal(2, requests.Count);
                Assert.StartsWith("GET /contacts/v1/contact/vid/" + ann + "/profile?", requests[0]);
                Assert.StartsWith("GET /contacts/v1/contact/vids/batch?vid=" + ann + "&", requests[1]);

                // Deals and companies: the listing with the properties asked as propertiesWithHistory.
                sent = _f.Server.Requests.Count;
                var deals = _f.Query(connection, "SELECT * FROM DealPropertiesHistory");
                Assert.Equal(new[] { deal + " Deal Name Big true", deal + " Deal Name Small false", deal + " Deal Stage closedwon true" }, Rows(deals, "DealId", deal));
                string listing = _f.Server.Requests.Skip(sent).Last();
                Assert.StartsWith("GET /deals/v1/deal/paged?", listing);
                Assert.Contains("propertyMode=value_and_history", listing);
                Assert.Contains("propertiesWithHistory=dealname&propertiesWithHistory=dealstage", listing);

                var companies = _f.Query(connection, "SELECT * FROM CompanyPropertiesHistory WHERE PropertyName = 'Name'");
                Assert.Equal(new[] { company + " Name Acme true" }, Rows(companies, "CompanyId", company));
                Assert.StartsWith("GET /companies/v2/companies/paged?", _f.Server.Requests.Last());
            }
        }

        [Fact]
        public void ContactHistoriesAreRead25ContactsARequestAndResumeFromTheIdsLeft()
        {
            var ids = Enumerable.Range(0, 30).Select(i => _f.Server.Add("contacts", "lastname", "L" + i)).ToArray();
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT * FROM ContactPropertiesHistory WHERE PropertyName = 'Last Name'");
                Assert.Equal(ids.Select((id, i) => id + " Last Name L" + i + " true").OrderBy(r => r), Rows(rows, "VID", ids));
                var batches = _f.Server.Requests.Skip(sent).Where(r => r.StartsWith("GET /contacts/v1/contact/vids/batch?")).ToList();
                Assert.Equal(2, batches.Count);
                Assert.Equal(25, batches[0].Split('&', '?').Count(p => p.StartsWith("vid=")));
                Assert.Contains("vid=" + ids[29] + "&", batches[1]);
            }
        }

        [Fact]
        public void ALongPropertyListIsAskedInSeveralAddressesEachPagedByItsOffset()
        {
            // 263 company properties: more than 250 for one address, so the 251 first go in one, the rest in another.
            for (int i = 0; i < 260; i++)
                _f.Server.AddProperty("companies", "p" + i.ToString("000"), "string", "P" + i.ToString("000"));
            _f.Server.AddProperty("companies", "zz_last", "string", "ZZ Last");
            var ids = Enumerable.Range(0, 251).Select(i => _f.Server.Add("companies", "name", "C" + i)).ToList();
            ids.Add(_f.Server.Add("companies", "name", "Last", "zz_last", "z"));
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = Rows(_f.Query(connection, "SELECT * FROM CompanyPropertiesHistory"), "CompanyId", ids.ToArray());
                Assert.Equal(253, rows.Count);
                Assert.Contains(ids.Last() + " ZZ Last z true", rows);
                var listings = _f.Server.Requests.Skip(sent).Where(r => r.StartsWith("GET /companies/v2/companies/paged?")).ToList();
                // Each address is read page by page (250 a page) at the offset its last page gave.
                Assert.Equal(4, listings.Count);
                Assert.Equal(251, listings[0].Split('&').Count(p => p.StartsWith("propertiesWithHistory=")));
                Assert.DoesNotContain("offset=", listings[0]);
                Assert.Contains("&propertiesWithHistory=zz_last", listings[1]);
                Assert.Contains("offset=0", listings[1]);
                Assert.Contains("offset=", listings[2]);
                Assert.DoesNotContain("zz_last", listings[2]);
                Assert.Contains("zz_last", listings[3]);
            }
        }
    }
}
