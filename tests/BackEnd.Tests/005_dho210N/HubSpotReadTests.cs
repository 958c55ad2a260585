using System;
using System.Data;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>SELECT from the tables whose rows lie below the reply's row path or are bare ids.</summary>
    public class HubSpotReadTests : IClassFixture<HubSpotFixture>
    {
        private readonly HubSpotFixture _f;

        public HubSpotReadTests(HubSpotFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void FormSubmissionsGiveARowAValueOfASubmissionAndPageByTheAfterCursor()
        {
            string first = _f.Server.Add("submissions", "formGuid", "g-1", "submittedAt", "1600000000000", "pageUrl", "https://site.example/a",
                "values", "[{\"name\":\"email\",\"value\":\"u0@site.example\"},{\"name\":\"firstname\",\"value\":\"Ann\"}]");
            for (int i = 1; i <= 20; i++)
            {
                _f.Server.Add("submissions", "formGuid", "g-1", "submittedAt", (1600000000000L + i).ToString(), "pageUrl", "https://site.example/b",
                    "values", "[{\"name\":\"email\",\"value\":\"u" + i + "@site.example\"}]");
            }
            _f.Server.Add("submissions", "formGuid", "g-2", "submittedAt", "1", "pageUrl", "https://site.example/c", "values", "[{\"name\":\"email\",\"value\":\"other@site.example\"}]");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT FormGuid, SubmittedAt, PageUrl, Name, Value FROM FormSubmissions WHERE FormGuid = @g", "g", "g-1").Rows.Cast<DataRow>().ToList();
                // The first submission has two values and each of the other 20 has one, so 2 + 20
                // = 22 rows.
                Assert.Equal(22, rows.Count);
                Assert.All(rows, r => Assert.Equal("g-1", r["FormGuid"]));
                // The submission's time and page go with each of its values.
                var ann = Assert.Single(rows, r => (string)r["Name"] == "firstname");
                Assert.Equal("Ann", ann["Value"]);
                Assert.Equal(1600000000000L, Convert.ToInt64(ann["SubmittedAt"]));
                Assert.Equal("https://site.example/a", ann["PageUrl"]);
                var u20 = Assert.Single(rows, r => (string)r["Value"] == "u20@site.example");
                Assert.Equal(1600000000020L, Convert.ToInt64(u20["SubmittedAt"]));
                Assert.Equal("https://site.example/b", u20["PageUrl"]);
                // The g-2 submission is never requested, because the form goes into the address
                // and is not filtered afterwards.
                Assert.DoesNotContain(rows, r => (string)r["Value"] == "other@site.example");
                // 20 a reply; the second request is sent with the reply's paging.next.after.
                var requests = _f.Server.Requests.Skip(sent).ToList();
                Assert.Equal(2, requests.Count);
                // The first request has no after parameter; the API key is its first query value.
                Assert.StartsWith("GET /form-integrations/v1/submissions/forms/g-1?hapikey=", requests[0]);
                // Form g-1 has 21 submissions and a reply holds 20. The second request starts
                // after the twentieth, whose id is first + 19 because the ids added here follow
                // each other.
                Assert.StartsWith("GET /form-integrations/v1/submissions/forms/g-1?after=" + (long.Parse(first) + 19) + "&", requests[1]);
            }
        }

        [Fact]
        public void DealAssociationsAndDealStagesAreReadFromTheDealListing()
        {
            // The lone deal has no associations and yields no rows, although the listing still
            // returns it.
            string lone = _f.Server.Add("deals", "dealname", "Alone", "dealstage", "appointmentscheduled");
            string deal = _f.Server.Add("deals", "dealname", "Associated", "dealstage", "closedwon");
            _f.Server.Add("deal-associations", "from", deal, "type", "CONTACT", "to", "801");
            _f.Server.Add("deal-associations", "from", deal, "type", "CONTACT", "to", "802");
            _f.Server.Add("deal-associations", "from", deal, "type", "COMPANY", "to", "901");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT DealId, AssociatedId, AssociationType FROM DealAssociations").Rows.Cast<DataRow>()
                    .Select(r => r["DealId"] + " " + r["AssociatedId"] + " " + r["AssociationType"]).OrderBy(r => r).ToList();
                Assert.Equal(new[] { deal + " 801 CONTACT", deal + " 802 CONTACT", deal + " 901 COMPANY" }, rows);
                string listing = _f.Server.Requests.Skip(sent).First();
                Assert.StartsWith("GET /deals/v1/deal/paged?", listing);
                Assert.Contains("includeAssociations=true", listing);
                Assert.Contains("limit=250", listing);

                // LIMIT counts association rows, not deals: the full page is asked, and the deal listed first has none.
                sent = _f.Server.Requests.Count;
                // With LIMIT 1 the one row comes from the associated deal, still in a single
                // request of 250.
                Assert.Equal(deal, Assert.Single(_f.Query(connection, "SELECT DealId, AssociatedId FROM DealAssociations LIMIT 1").Rows.Cast<DataRow>())["DealId"].ToString());
                Assert.Contains("limit=250", Assert.Single(_f.Server.Requests.Skip(sent)));

                // WHERE DealId = x reads the deal at its address.
                sent = _f.Server.Requests.Count;
                var one = Assert.Single(_f.Query(connection, "SELECT AssociatedId, AssociationType FROM DealAssociations WHERE DealId = @d AND AssociationType = 'COMPANY'", "d", long.Parse(deal)).Rows.Cast<DataRow>());
                Assert.Equal("901", one["AssociatedId"].ToString());
                Assert.StartsWith("GET /deals/v1/deal/" + deal + "?", Assert.Single(_f.Server.Requests.Skip(sent)));
                // A deal read at its own address with no associations gives an empty result, not
                // an error.
                Assert.Empty(_f.Query(connection, "SELECT AssociatedId FROM DealAssociations WHERE DealId = @d", "d", long.Parse(lone)).Rows);

                // DealStages: the deals of the same listing, with their stage and its history.
                sent = _f.Server.Requests.Count;
                var stages = _f.Query(connection, "SELECT * FROM DealStages");
                Assert.Equal(2, stages.Rows.Count);
                Assert.Equal(new[] { "appointmentscheduled", "closedwon" }, stages.Rows.Cast<DataRow>().Select(r => (string)r["properties.dealstage.value"]).OrderBy(v => v));
                // DealStages asks for no associations but for the history of dealstage, which is
                // also its only property.
                Assert.StartsWith("GET /deals/v1/deal/paged?limit=250&includeAssociations=false&propertiesWithHistory=dealstage&property=dealstage&", _f.Server.Requests.Skip(sent).First());
            }
        }

        [Fact]
        public void AnalyticsTablesReadTheirReportsDimensionFromYesterdayToToday()
        {
            // The days, taken once from the clock the query reads: the records are today's, inside the days asked whether
            // the query runs today (yesterday to today) or after midnight (today to tomorrow).
            DateTime now = DateTime.Now;
            string yesterday = now.AddDays(-1).ToString("yyyyMMdd"), today = now.ToString("yyyyMMdd"), tomorrow = now.AddDays(1).ToString("yyyyMMdd");
            _f.Server.Add("analytics", "date", today, "dimension", "totals", "breakdown", "direct", "visits", "3");
            _f.Server.Add("analytics", "date", today, "dimension", "totals", "breakdown", "direct", "visits", "2");
            _f.Server.Add("analytics", "date", today, "dimension", "totals", "breakdown", "social", "visits", "4");
            // The record from two days back, with 100 visits, lies outside either window and must
            // not be counted.
            _f.Server.Add("analytics", "date", now.AddDays(-2).ToString("yyyyMMdd"), "dimension", "totals", "breakdown", "direct", "visits", "100");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                // The Totals column carries the breakdown name, and the records of one breakdown
                // are summed: direct is 3 + 2 = 5.
                var totals = _f.Query(connection, "SELECT * FROM AnalyticsBreakdowns").Rows.Cast<DataRow>().ToDictionary(r => (string)r["Totals"], r => Convert.ToInt64(r["visits"]));
                Assert.Equal(2, totals.Count);
                Assert.Equal(5L, totals["direct"]);
                Assert.Equal(4L, totals["social"]);
                string request = Assert.Single(_f.Server.Requests.Skip(sent));
                Assert.True(request.StartsWith("GET /analytics/v2/reports/totals/total?start=" + yesterday + "&end=" + today + "&limit=500&")
                    || request.StartsWith("GET /analytics/v2/reports/totals/total?start=" + today + "&end=" + tomorrow + "&limit=500&"), request);
            }
        }

        [Fact]
        public void CrmAssociationsGiveARowAnAssociatedIdAndPageWhileTheReplySaysMore()
        {
            string contact = _f.Server.Add("contacts", "email", "many@example.com");
            // 101 associations with definition 4 are one more than the page limit of 100, which
            // forces a second request with an offset.
            for (int i = 0; i < 101; i++)
            {
                _f.Server.Add("crm-associations", "from", contact, "type", "4", "to", (5000 + i).ToString(), "category", "HUBSPOT_DEFINED");
            }
            // The definition 9 association is left out by the address itself, not by filtering the
            // rows.
            _f.Server.Add("crm-associations", "from", contact, "type", "9", "to", "7777", "category", "HUBSPOT_DEFINED");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT FromObjectId, ToObjectId, DefinitionId FROM CRMAssociations WHERE DefinitionId = 4 AND FromObjectId = @c", "c", long.Parse(contact)).Rows.Cast<DataRow>().ToList();
                // The ids come back in the order they were added, from 5000 through 5100.
                Assert.Equal(Enumerable.Range(5000, 101).Select(i => (long)i), rows.Select(r => Convert.ToInt64(r["ToObjectId"])));
                Assert.All(rows, r => Assert.Equal(contact, r["FromObjectId"].ToString()));
                Assert.All(rows, r => Assert.Equal("4", r["DefinitionId"].ToString()));
                var requests = _f.Server.Requests.Skip(sent).ToList();
                Assert.Equal(2, requests.Count);
                Assert.StartsWith("GET /crm-associations/v1/associations/" + contact + "/HUBSPOT_DEFINED/4?limit=100&hapikey=", requests[0]);
                Assert.StartsWith("GET /crm-associations/v1/associations/" + contact + "/HUBSPOT_DEFINED/4?limit=100&offset=", requests[1]);

                // LIMIT counts the ids pushed: one reply of 5 is enough.
                sent = _f.Server.Requests.Count;
                Assert.Equal(5, _f.Query(connection, "SELECT ToObjectId FROM CRMAssociations WHERE DefinitionId = 4 AND FromObjectId = @c LIMIT 5", "c", long.Parse(contact)).Rows.Count);
                // The LIMIT goes out as the page size, so a single request of 5 is enough.
                Assert.StartsWith("GET /crm-associations/v1/associations/" + contact + "/HUBSPOT_DEFINED/4?limit=5&", Assert.Single(_f.Server.Requests.Skip(sent)));

                // Without the definition there is no address to read.
                var error = Assert.ThrowsAny<Exception>(() => _f.Query(connection, "SELECT ToObjectId FROM CRMAssociations WHERE FromObjectId = @c", "c", long.Parse(contact)));
                Assert.Contains("FromObjectId AND DefinitionId are required", error.Message);
            }
        }

        [Fact]
        public void FormSubmissionsWithoutAFormAreReadPerFormOfTheFormsTable()
        {
            string signup = _f.Server.Add("forms", "name", "Signup per form");
            string contact = _f.Server.Add("forms", "name", "Contact per form");
            _f.Server.Add("submissions", "formGuid", signup, "submittedAt", "1", "pageUrl", "https://site.example/s", "values", "[{\"name\":\"email\",\"value\":\"s@site.example\"}]");
            _f.Server.Add("submissions", "formGuid", contact, "submittedAt", "2", "pageUrl", "https://site.example/c", "values", "[{\"name\":\"email\",\"value\":\"c@site.example\"}]");
            // This form is not in the forms table, so its submissions are never read.
            _f.Server.Add("submissions", "formGuid", "no-such-form", "submittedAt", "3", "pageUrl", "https://site.example/n", "values", "[{\"name\":\"email\",\"value\":\"n@site.example\"}]");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT FormGuid, Value FROM FormSubmissions").Rows.Cast<DataRow>().ToList();
                Assert.Equal(signup, Assert.Single(rows, r => (string)r["Value"] == "s@site.example")["FormGuid"]);
                Assert.Equal(contact, Assert.Single(rows, r => (string)r["Value"] == "c@site.example")["FormGuid"]);
                Assert.DoesNotContain(rows, r => (string)r["Value"] == "n@site.example");
                // The forms are listed, then each form's submissions are read at its address.
                var requests = _f.Server.Requests.Skip(sent).ToList();
                Assert.StartsWith("GET /forms/v2/forms?", requests[0]);
                Assert.Contains(requests, r => r.StartsWith("GET /form-integrations/v1/submissions/forms/" + signup + "?"));
                Assert.Contains(requests, r => r.StartsWith("GET /form-integrations/v1/submissions/forms/" + contact + "?"));

                // A form given under OR is not the only form: each form is still read, and the WHERE kept on the rows.
                rows = _f.Query(connection, "SELECT FormGuid, Value FROM FormSubmissions WHERE FormGuid = @g OR Value = 'c@site.example'", "g", signup).Rows.Cast<DataRow>().ToList();
                // Each form matches one side of the OR, so both submissions come back.
                Assert.Equal(new[] { "c@site.example", "s@site.example" }, rows.Select(r => (string)r["Value"]).OrderBy(v => v));
            }
        }

        [Fact]
        public void EngagementScheduledTasksOfOneEngagementAreReadFromTheEngagementById()
        {
            string engagement = _f.Server.Add("engagements", "type", "TASK", "timestamp", "1");
            string other = _f.Server.Add("engagements", "type", "NOTE", "timestamp", "2");
            _f.Server.Add("scheduled-tasks", "engagementId", engagement, "taskType", "REMINDER", "timestamp", "9000000000000");
            _f.Server.Add("scheduled-tasks", "engagementId", engagement, "taskType", "FOLLOW_UP", "timestamp", "9000000000001");
            // The other engagement's task must not appear, and only the requested engagement is
            // fetched.
            _f.Server.Add("scheduled-tasks", "engagementId", other, "taskType", "OTHER", "timestamp", "9000000000002");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                int sent = _f.Server.Requests.Count;
                var rows = _f.Query(connection, "SELECT EngagementId, TaskType, Timestamp FROM EngagementScheduledTasks WHERE EngagementId = @e", "e", long.Parse(engagement)).Rows.Cast<DataRow>().ToList();
                Assert.Equal(new[] { "FOLLOW_UP", "REMINDER" }, rows.Select(r => (string)r["TaskType"]).OrderBy(t => t));
                Assert.All(rows, r => Assert.Equal(engagement, r["EngagementId"].ToString()));
                Assert.StartsWith("GET /engagements/v1/engagements/" + engagement + "?", Assert.Single(_f.Server.Requests.Skip(sent)));
            }
        }

        [Fact]
        public void AnalyticsTablesTakeTheDimensionColumnAndTheWheresDaysAndGranularityIntoTheReportsAddress()
        {
            _f.Server.Add("analytics", "date", "20250101", "dimension", "sources", "breakdown", "organic", "visits", "2");
            _f.Server.Add("analytics", "date", "20250102", "dimension", "sources", "breakdown", "organic", "visits", "5");
            _f.Server.Add("analytics", "date", "20250102", "dimension", "sources", "breakdown", "paid", "visits", "7");
            // The record with 100 visits lies past EndDate and is left out, so organic is 2 + 5 =
            // 7.
            _f.Server.Add("analytics", "date", "20250110", "dimension", "sources", "breakdown", "organic", "visits", "100");
            using (var connection = _f.OpenBehindLicence(_f.ApiKeyConnectionString()))
            {
                // The column selected names the dimension; the days go as start and end (yyyyMMdd).
                int sent = _f.Server.Requests.Count;
                var sources = _f.Query(connection, "SELECT Sources, visits, StartDate FROM AnalyticsBreakdowns WHERE StartDate = '2025-01-01' AND EndDate = '2025-01-03'")
                    .Rows.Cast<DataRow>().ToDictionary(r => (string)r["Sources"], r => Convert.ToInt64(r["visits"]));
                Assert.Equal(7L, sources["organic"]);
                Assert.Equal(7L, sources["paid"]);
                Assert.StartsWith("GET /analytics/v2/reports/sources/total?start=20250101&end=20250103&limit=500&", Assert.Single(_f.Server.Requests.Skip(sent)));

                // ORDER BY one column is sent as the service's sort, by the column's name in the reply.
                sent = _f.Server.Requests.Count;
                // From the second day on, organic has 5 and paid has 7, so the descending sort
                // with LIMIT 1 gives paid.
                var sorted = _f.Query(connection, "SELECT Sources, visits FROM AnalyticsBreakdowns WHERE StartDate = '2025-01-02' AND EndDate = '2025-01-03' ORDER BY visits DESC LIMIT 1");
                Assert.Equal("paid", Assert.Single(sorted.Rows.Cast<DataRow>())["Sources"]);
                Assert.Contains("&sort=visits&sortDir=DESC&", Assert.Single(_f.Server.Requests.Skip(sent)));

                // A granularity other than total: each member of the reply a period, its name the row's breakdown date.
                sent = _f.Server.Requests.Count;
                var days = _f.Query(connection, "SELECT Sources, breakdowndate, visits, Granularity FROM AnalyticsBreakdowns WHERE Granularity = 'summarize/daily' AND StartDate = '2025-01-01' AND EndDate = '2025-01-03'")
                    .Rows.Cast<DataRow>().Select(r => r["Sources"] + " " + r["breakdowndate"] + " " + r["visits"] + " " + r["Granularity"]).ToList();
                // In the daily report the Sources column holds the period name, the same as
                // breakdowndate. The second day sums organic and paid: 5 + 7 = 12.
                Assert.Equal(new[] { "20250101 20250101 2 summarize/daily", "20250102 20250102 12 summarize/daily" }, days);
                Assert.StartsWith("GET /analytics/v2/reports/sources/summarize/daily?start=20250101&end=20250103&", Assert.Single(_f.Server.Requests.Skip(sent)));

                // The report's rules: one dimension; daily, weekly and monthly need the "filter" filter.
                Assert.Contains("only one dimension", Assert.ThrowsAny<Exception>(() => _f.Query(connection, "SELECT Totals, Sources FROM AnalyticsBreakdowns")).Message);
                // Granularity daily without the summarize/ prefix is refused until a filter is
                // given.
                Assert.Contains("required by the service: filter", Assert.ThrowsAny<Exception>(() => _f.Query(connection, "SELECT * FROM AnalyticsBreakdowns WHERE Granularity = 'daily'")).Message);
            }
        }
    }
}
