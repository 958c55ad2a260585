using System;
using System.Collections.Generic;
using System.Linq;
using Cluster.Failover;
using EvdeFen.Sql;
using Stubs.Xero;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>
    /// Open, SELECT and the writes, through the chain that
    /// XeroDataAccessFactory builds over a ClusterConnection2, against the stand-in server.
    /// </summary>
    public class QueryTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own server and connection,
        /// and Dispose stops the server.
        /// </summary>
        private readonly XeroStandIn server = new XeroStandIn();
        private readonly ClusterConnection2 connection;
        private readonly IDataAccess access;

        public QueryTests()
        {
            connection = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
            connection.SetConnectionProperty("Server", server.Host);
            connection.SetConnectionProperty("Port", server.Port.ToString());
            // The access token comes from server.IssueToken, so Connect needs no OAuth exchange
            // here.
            connection.SetConnectionProperty("OAuthAccessToken", server.IssueToken());
            connection.SetConnectionProperty("Tenant", server.TenantId);
            // EnhancedQuery lets the client finish filters, aggregates and ordering the API cannot
            // do. Tests that need the API's own answer build a second access with Default.
            access = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.EnhancedQuery);
            access.Connect();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// namesAndValues alternates name and value, and an odd trailing name is ignored. With no
        /// pairs, null is passed instead of an empty collection.
        /// </summary>
        private IResultSet Run(string sql, params string[] namesAndValues)
        {
            QueryParameterCollection parameters = null;
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                parameters = parameters ?? new QueryParameterCollection();
                parameters.Add(new QueryParameter(namesAndValues[i], namesAndValues[i + 1]));
            }
            return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql))), parameters, -1);
        }

        /// <summary>
        /// Reads values by column position and consumes the result, so call it once per result.
        /// </summary>
        private static List<object[]> Rows(IResultSet result)
        {
            var rows = new List<object[]>();
            while (result.Next())
                rows.Add(Enumerable.Range(0, result.GetColumnCount()).Select(i => result.GetValue(i)).ToArray());
            return rows;
        }

        private void AddContact(string name, string email)
        {
            server.Add("Contacts", new Dictionary<string, string> { { "Name", name }, { "EmailAddress", email } });
        }

        [Fact]
        public void OpenChainReachesTheServer()
        {
            Assert.IsType<XeroDataAccess>(access);
            // Connect alone must already have made at least one request.
            Assert.True(server.Requests >= 1);
            // After CreateDataAccess these options are on the connection: a RetryWaitTime of 10000
            // and BankStatement in ExcludedTables.
            Assert.Equal(10000, connection.GetDbOption(DbOptions.RetryWaitTime));
            Assert.Contains("BankStatement", (string[])connection.GetDbOption(DbOptions.ExcludedTables));
            Assert.Contains("Contacts", connection.GetTables(null, null, "%").Select(t => t.GetTableName()));
        }

        [Fact]
        public void InitiateOAuthGetsAndRefreshesTheToken()
        {
            // Each call builds a fresh connection, so the tokens Connect writes back are read from
            // that connection only.
            Func<string, string, IDataConnection> open = (initiate, refreshToken) =>
            {
                var c = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
                c.SetConnectionProperty("Server", server.Host);
                c.SetConnectionProperty("Port", server.Port.ToString());
                c.SetConnectionProperty("InitiateOAuth", initiate);
                c.SetConnectionProperty("OAuthClientId", XeroStandIn.ClientId);
                c.SetConnectionProperty("OAuthClientSecret", XeroStandIn.ClientSecret);
                c.SetConnectionProperty("OAuthRefreshToken", refreshToken);
                XeroDataAccessFactory.CreateDataAccess(c, DataAccessOptions.EnhancedQuery).Connect();
                return c;
            };
            // GETANDREFRESH with no refresh token gets a new pair, and Connect writes both tokens
            // and OAuthExpiresIn onto the connection properties.
            var first = open("GETANDREFRESH", null);
            string refreshToken = first.GetConnectionProperty("OAuthRefreshToken");
            Assert.False(string.IsNullOrEmpty(first.GetConnectionProperty("OAuthAccessToken")));
            Assert.Equal("1800", first.GetConnectionProperty("OAuthExpiresIn"));

            // REFRESH changes both tokens, so the refresh token read above is spent once this
            // returns.
            var second = open("REFRESH", refreshToken);
            Assert.NotEqual(refreshToken, second.GetConnectionProperty("OAuthRefreshToken"));
            Assert.NotEqual(first.GetConnectionProperty("OAuthAccessToken"), second.GetConnectionProperty("OAuthAccessToken"));

            // The used refresh token is refused, and REFRESH without one asks for it.
            Assert.Contains("invalid_grant", Assert.ThrowsAny<Exception>(() => open("REFRESH", refreshToken)).Message);
            Assert.Contains("OAuthRefreshToken", Assert.ThrowsAny<Exception>(() => open("REFRESH", null)).Message);
        }

        [Fact]
        public void WithoutServerTheApiHostsAreReachedThroughTheProxy()
        {
            // Added before the proxy starts so the query returns exactly one row.
            AddContact("Ann", "ann@example.org");
            using (var proxy = new XeroProxy(server, Certificate()))
            {
                var c = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
                // With no Server property, requests go to the API host names through the proxy.
                // SSLServerCert "*" accepts the proxy's self-signed certificate.
                c.SetConnectionProperty("ProxyServer", "127.0.0.1");
                c.SetConnectionProperty("ProxyPort", proxy.Port.ToString());
                c.SetConnectionProperty("SSLServerCert", "*");
                c.SetConnectionProperty("InitiateOAuth", "GETANDREFRESH");
                c.SetConnectionProperty("OAuthClientId", XeroStandIn.ClientId);
                c.SetConnectionProperty("OAuthClientSecret", XeroStandIn.ClientSecret);
                c.SetConnectionProperty("Tenant", server.TenantId);
                var viaProxy = XeroDataAccessFactory.CreateDataAccess(c, DataAccessOptions.EnhancedQuery);
                viaProxy.Connect();
                var result = viaProxy.ExecuteQuery(viaProxy.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT Name FROM Contacts"))), null, -1);

                Assert.Equal(new[] { "Ann" }, Rows(result).Select(r => (string)r[0]));
                // The token request and the data request both pass through the proxy.
                Assert.Equal(new[] { "identity.xero.com", "api.xero.com" }, proxy.Connected.Distinct());
            }
        }

        /// <summary>A self-signed certificate (made with openssl) for the proxy to end TLS with.</summary>
        private static System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate()
        {
            // A unique temp folder per call keeps concurrent runs from overwriting each other's
            // key files.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "xero-proxy-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            // The first command makes a one-day key and certificate for CN=api.xero.com. The
            // second packs them into proxy.pfx under the password "pw", which the loader below
            // must match.
            foreach (string arguments in new[] {
                "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=api.xero.com",
                "pkcs12 -export -out proxy.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
            {
                var start = new System.Diagnostics.ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var process = System.Diagnostics.Process.Start(start))
                {
                    // Stderr is read to the end before WaitForExit, so a full pipe cannot stall
                    // the child process.
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
            }
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(System.IO.Path.Combine(folder, "proxy.pfx"), "pw");
        }

        [Fact]
        public void SelectSendsTheFilterAndReadsEveryPage()
        {
            // 130 matching rows plus one that does not match; the 130 arrive as pages of 100 and
            // 30.
            for (int i = 0; i < 130; i++)
                AddContact("Bob", "bob" + i + "@example.org");
            AddContact("Ann", "ann@example.org");

            // 130 matches are two pages of the API's 100.
            Assert.Equal(130, Rows(Run("SELECT * FROM Contacts WHERE Name = 'Bob'")).Count);

            // The LIKE keeps 13 emails: bob9, bob19 … bob99, bob109, bob119, bob129. Sorted
            // descending as strings, "bob9@" comes before "bob99@" because '@' sorts after '9', so
            // LIMIT 3 gives bob9, bob99, bob89.
            var result = Run("SELECT Name, EmailAddress AS Mail FROM Contacts WHERE Name = 'Bob' AND EmailAddress LIKE '%9@example.org' ORDER BY EmailAddress DESC LIMIT 3");
            Assert.Equal(new[] { "Name", "Mail" }, result.GetMetadata().Select(c => c.GetColumnAlias()));
            var rows = Rows(result);

            Assert.Equal(new[] { "bob9@example.org", "bob99@example.org", "bob89@example.org" }, rows.Select(r => (string)r[1]));
            Assert.All(rows, r => Assert.Equal("Bob", r[0]));
        }

        [Fact]
        public void CriteriaTheApiFilterCannotHoldAreLeftToTheClient()
        {
            AddContact("Ann", "ann@example.org");
            AddContact("bob@example.org", "bob@example.org");
            AddContact("Say \"hi\"", "hi@example.org");
            server.Add("Invoices", new Dictionary<string, string> { { "InvoiceNumber", "INV-1" }, { "Total", "10" } });
            server.Add("Invoices", new Dictionary<string, string> { { "InvoiceNumber", "INV-2" } });
            Func<string, IEnumerable<string>> first = sql => Rows(Run(sql)).Select(r => (string)r[0]);

            // Name = EmailAddress compares two columns, not a column with a value, so the client
            // has to apply it.
            Assert.Equal(new[] { "bob@example.org" }, first("SELECT Name FROM Contacts WHERE Name = EmailAddress LIMIT 1"));
            // The double quotes inside the literal must survive however the filter is sent.
            Assert.Equal(new[] { "Say \"hi\"" }, first("SELECT Name FROM Contacts WHERE Name = 'Say \"hi\"'"));
            // INV-2 has no Total field at all, so IS NULL must match a missing field.
            Assert.Equal(new[] { "INV-2" }, first("SELECT InvoiceNumber FROM Invoices WHERE Total IS NULL"));
            Assert.Equal(new[] { "INV-1" }, first("SELECT InvoiceNumber FROM Invoices WHERE Total LIKE '1%'"));
        }

        [Fact]
        public void AggregatesAreComputedOnTheClient()
        {
            AddContact("Bob", "bob1@example.org");
            AddContact("Bob", "bob2@example.org");
            AddContact("Ann", "ann@example.org");

            // COUNT comes back as a long, and a count with no matches still yields one row holding
            // 0.
            Assert.Equal(3L, Rows(Run("SELECT COUNT(*) FROM Contacts"))[0][0]);
            Assert.Equal(0L, Rows(Run("SELECT COUNT(*) FROM Contacts WHERE Name = 'Eve'"))[0][0]);

            var result = Run("SELECT Name, COUNT(EmailAddress) AS Mails, MAX(EmailAddress) FROM Contacts GROUP BY Name ORDER BY Name");
            Assert.Equal("Mails", result.GetMetadata()[1].GetColumnAlias());
            var rows = Rows(result);
            Assert.Equal(new object[] { "Ann", 1L, "ann@example.org" }, rows[0]);
            // MAX compares strings, so bob2 wins over bob1.
            Assert.Equal(new object[] { "Bob", 2L, "bob2@example.org" }, rows[1]);
        }

        [Fact]
        public void ChangedSinceIsAskedOfTheApi()
        {
            AddContact("Old", "old@example.org");
            // Back-dates the first record so only the second is newer than the cutoff.
            server.Records("Contacts")[0]["UpdatedDateUTC"] = "2019-05-01T00:00:00";
            AddContact("New", "new@example.org");

            // Without enhanced SQL nothing is filtered on the client: the API's answer is the result.
            var plain = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default);
            var result = plain.ExecuteQuery(plain.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT * FROM Contacts WHERE UpdatedDateUTC > '2020-01-01'"))), null, -1);
            // SELECT * column order follows the table definition, so the Name column is looked up
            // by name.
            Assert.Equal(new[] { "New" }, Rows(result).Select(r => (string)r[Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "Name")]));
        }

        [Fact]
        public void SeparatelyFilteredColumnsAreSentAsTheApiListParameters()
        {
            server.Add("Invoices", new Dictionary<string, string> { { "InvoiceNumber", "INV-1" }, { "Status", "DRAFT" } });
            server.Add("Invoices", new Dictionary<string, string> { { "InvoiceNumber", "INV-2" }, { "Status", "PAID" } });
            server.Add("Invoices", new Dictionary<string, string> { { "InvoiceNumber", "INV-3" }, { "Status", "PAID" } });

            // Without enhanced SQL only the API filters: Statuses and InvoiceNumbers must reach it.
            var plain = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default);
            Func<string, IEnumerable<string>> numbers = sql =>
            {
                var result = plain.ExecuteQuery(plain.CreateStatement(new SQLQuery(SqlParser.Parse(sql))), null, -1);
                // The column is looked up by name because SELECT * order comes from the table
                // definition.
                int at = Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "InvoiceNumber");
                return Rows(result).Select(r => (string)r[at]).OrderBy(n => n);
            };
            Assert.Equal(new[] { "INV-2", "INV-3" }, numbers("SELECT * FROM Invoices WHERE Status = 'PAID'"));
            Assert.Equal(new[] { "INV-3" }, numbers("SELECT * FROM Invoices WHERE Status = 'PAID' AND InvoiceNumber = 'INV-3'"));
        }

        [Fact]
        public void TenantInTheWhereIsSentAndChecked()
        {
            AddContact("Bob", "bob@example.org");

            // The tenant is bound as a parameter and also comes back as a column value.
            var rows = Rows(Run("SELECT Name, TenantId FROM Contacts WHERE TenantId = @tenant", "tenant", server.TenantId));
            Assert.Equal(new object[] { "Bob", server.TenantId }, rows.Single());

            Assert.Equal(new object[] { server.TenantId, "Stand-in Ltd", "ORGANISATION" }, Rows(Run("SELECT * FROM Tenants")).Single());
            // A well-formed GUID that is not the connection's tenant throws, and so does a
            // malformed one, which gets an "is not valid" message.
            Assert.Throws<XeroException>(() => Run("SELECT Name FROM Contacts WHERE TenantId = @tenant", "tenant", Guid.NewGuid().ToString()));
            var error = Assert.Throws<XeroException>(() => Run("SELECT Name FROM Contacts WHERE TenantId = 'not-a-guid'"));
            Assert.Contains("is not valid", error.Message);
        }

        [Fact]
        public void InsertUpdateUpsertAndDeleteReachTheRecords()
        {
            Assert.Equal(1, Run("INSERT INTO Contacts (Name, EmailAddress) VALUES ('Ann', 'ann@example.org')").GetRowsAffected());
            // ContactID is assigned on insert, so it is read back from the stored records.
            string id = server.Records("Contacts").Single(r => r["Name"] == "Ann")["ContactID"];

            Assert.Equal(1, Run("UPDATE Contacts SET EmailAddress = 'ann@example.net' WHERE ContactID = @id", "id", id).GetRowsAffected());
            Assert.Equal("ann@example.net", server.Records("Contacts").Single(r => r["ContactID"] == id)["EmailAddress"]);
            // UPDATE touches only the columns it sets, so Name is unchanged.
            Assert.Equal("Ann", server.Records("Contacts").Single(r => r["ContactID"] == id)["Name"]);

            // With an existing ContactID, UPSERT updates that record. Without a key it inserts, so
            // two records remain.
            Assert.Equal(1, Run("UPSERT INTO Contacts (ContactID, Name) VALUES (@id, 'Anne')", "id", id).GetRowsAffected());
            Assert.Equal(1, Run("UPSERT INTO Contacts (Name) VALUES ('Carl')").GetRowsAffected());
            Assert.Equal(new[] { "Anne", "Carl" }, server.Records("Contacts").Select(r => r["Name"]).OrderBy(n => n));

            Assert.Equal(1, Run("DELETE FROM Contacts WHERE ContactID = @id", "id", id).GetRowsAffected());
            Assert.DoesNotContain(server.Records("Contacts"), r => r["ContactID"] == id);
        }

        [Fact]
        public void InvoiceWithALineItemIsWrittenAndReadBack()
        {
            // The flattened LineItem_ columns become a single line item on the new invoice.
            Assert.Equal(1, Run("INSERT INTO Invoices (Type, ContactID, LineItem_Description, LineItem_Quantity) VALUES ('ACCREC', @contact, 'Widget', 2)", "contact", "c-1").GetRowsAffected());

            Assert.Equal(new object[] { "c-1", "Widget" }, Rows(Run("SELECT ContactID, LineItem_Description FROM Invoices WHERE ContactID = @contact", "contact", "c-1")).Single());
        }

        [Fact]
        public void InvoiceWithLineItemsIsUpdatedAndKeepsItsLines()
        {
            string id = server.Add("Invoices", new Dictionary<string, string> { { "Type", "ACCREC" }, { "Status", "DRAFT" },
                { "LineItems", "<LineItems><LineItem><Description>Widget</Description></LineItem><LineItem><Description>Bolt</Description></LineItem></LineItems>" } })["InvoiceID"];

            // Id is "position|InvoiceID" with a position that starts at 1, so "2|" addresses the
            // Bolt line.
            Assert.Equal(1, Run("UPDATE Invoices SET LineItem_Description = 'Nut' WHERE Id = @line", "line", "2|" + id).GetRowsAffected());
            // A header update afterwards must keep both lines, including the one just edited.
            Assert.Equal(1, Run("UPDATE Invoices SET Status = 'AUTHORISED' WHERE InvoiceID = @id", "id", id).GetRowsAffected());

            // Each line item is its own row, with the header fields repeated on every row.
            Assert.Equal(new[] { new object[] { "AUTHORISED", "Widget" }, new object[] { "AUTHORISED", "Nut" } },
                Rows(Run("SELECT Status, LineItem_Description FROM Invoices WHERE InvoiceID = @id", "id", id)));
        }

        [Fact]
        public void WritesWithoutTheKeyRunOncePerRowTheWherePicks()
        {
            AddContact("Bob", "bob1@example.org");
            AddContact("Bob", "bob2@example.org");
            AddContact("Ann", "ann@example.org");

            // With no key in the WHERE, the matching rows are read first and the write runs once
            // per row. The count is therefore the number of matches, and nothing else is deleted.
            Assert.Equal(2, Run("UPDATE Contacts SET ContactStatus = 'ARCHIVED' WHERE Name = 'Bob'").GetRowsAffected());
            // Records without ContactStatus read as null, and OrderBy puts null first.
            Assert.Equal(new[] { null, "ARCHIVED", "ARCHIVED" }, server.Records("Contacts").Select(r => r.ContainsKey("ContactStatus") ? r["ContactStatus"] : null).OrderBy(v => v));
            Assert.Equal(3, server.Records("Contacts").Count);

            Assert.Equal(1, Run("DELETE FROM Contacts WHERE EmailAddress LIKE 'ann@%'").GetRowsAffected());
            Assert.Equal(new[] { "Bob", "Bob" }, server.Records("Contacts").Select(r => r["Name"]));
        }
    }
}
