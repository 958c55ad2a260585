using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Data.CData.Salesforce;
using SalesforceConnector;
using Xunit;

namespace BackEnd.Tests.Salesforce
{
    /// <summary>The licence check, and the error paths and branches the jobs rest on.</summary>
    public class SalesforceRuleTests : IDisposable
    {
        private readonly SalesforceFixture f = new SalesforceFixture();

        public void Dispose()
        {
            f.Dispose();
        }

        [Fact]
        public void OpenIsRefusedWithoutALicence()
        {
            using (SalesforceConnection connection = new SalesforceConnection(f.ConnectionString("OEMKey=DataSync_ABC;RTK=XYZ;")))
            {
                SalesforceException error = Assert.Throws<SalesforceException>(() => connection.Open());
                Assert.IsType<LicenseException>(error.InnerException);
                Assert.Equal(ConnectionState.Closed, connection.State);
                Assert.False(connection.CheckRuntimeLicense);
            }
            Assert.Empty(f.Service.SoapMethods);
        }

        [Fact]
        public void AnExplicitRuntimeKeyIsRefusedAtConstruction()
        {
            Assert.Throws<LicenseException>(() => new SalesforceConnection(f.ConnectionString(), "any-key"));
        }

        [Fact]
        public void ALoginWithAWrongPasswordFailsWithTheServiceMessage()
        {
            SalesforceConnection connection = new SalesforceConnection("User=" + f.Service.User + ";Password=wrong;LoginURL=" + f.Service.LoginUrl + ";SSLServerCert=*;");
            connection.Initialize();
            ((NativeConnection)connection.DataConnection).Connect();
            Exception error = Assert.ThrowsAny<Exception>(() => connection.TestConnection());
            Assert.Contains("INVALID_LOGIN", error.Message);
        }

        [Fact]
        public void AnUntrustedServerCertificateIsRefused()
        {
            SalesforceConnection connection = new SalesforceConnection("User=" + f.Service.User + ";Password=" + f.Service.Password + ";Security Token=" + f.Service.SecurityToken + ";LoginURL=" + f.Service.LoginUrl + ";");
            connection.Initialize();
            ((NativeConnection)connection.DataConnection).Connect();
            Assert.ThrowsAny<Exception>(() => connection.TestConnection());
            Assert.Empty(f.Service.SoapMethods);
        }

        [Fact]
        public void AnUnknownOperationFailsWithThePartsOwnErrorNamingIt()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                NativeConnection native = (NativeConnection)connection.DataConnection;
                ApiException error = Assert.Throws<ApiException>(() => native.RunOperation("NOSUCHOPERATION", new DataRow2(), null));
                Assert.Contains("NOSUCHOPERATION", error.Message);
            }
        }

        [Fact]
        public void AQueryOnAnUnknownColumnFailsWithTheServiceError()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Exception error = Assert.ThrowsAny<Exception>(() => SalesforceFixture.Query(connection, "SELECT Name, Nope FROM Account"));
                Assert.Contains("Nope", error.Message);
            }
        }

        [Fact]
        public void ADateTimeConditionIsSentAsASoqlDateTime()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Equal(4, SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE CreatedDate > '2000-01-02 03:04:05'").Rows.Count);
                Assert.Equal(0, SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE CreatedDate > '2999-01-01'").Rows.Count);
            }
        }

        [Fact]
        public void AnIntegerConditionSendsANumberAsItIsAndOtherTextQuoted()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Equal(1, SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE NumberOfEmployees = @n", "n", "45").Rows.Count);
                Assert.Contains("NumberOfEmployees = 45", f.Service.Queries.Last());
                Assert.Equal(0, SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE NumberOfEmployees = @n", "n", "O'Brien").Rows.Count);
                Assert.Contains("NumberOfEmployees = 'O\\'Brien'", f.Service.Queries.Last());
            }
        }

        [Fact]
        public void AConditionTheServiceCannotFilterIsAppliedToTheRowsRead()
        {
            f.Service.Seed("Account", "Name", "Hooli", "Industry", "Energy", "Description", "search engine");
            f.Service.Seed("Account", "Name", "Pied Piper", "Industry", "Energy", "Description", "compression");
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE Industry = 'Energy' AND Description LIKE '%engine%' ORDER BY Name");
                Assert.Equal(new[] { "Hooli" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
                Assert.Equal(new[] { "Name" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                string sent = f.Service.Queries.Last();
                Assert.Contains("Industry = 'Energy'", sent);
                Assert.DoesNotContain("engine", sent);
                // LIMIT applies after the local condition, not on the rows the service returns.
                Assert.Equal(1, SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE Description = 'compression' OR Name = 'Nobody' LIMIT 1").Rows.Count);
                Assert.DoesNotContain("LIMIT", f.Service.Queries.Last());
            }
        }

        [Fact]
        public void OffsetSkipsItsRowsBeforeLimitTakesThem()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name FROM Account ORDER BY Name LIMIT 2 OFFSET 1");
                Assert.Equal(new[] { "Globex", "Initech" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
            }
        }

        [Fact]
        public void AFieldUnderAnAliasKeepsItsValues()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name AS N, Industry FROM Account WHERE Industry = 'Energy' ORDER BY Name");
                Assert.Equal(new[] { "Acme Energy", "Initech Energy" }, table.Rows.Cast<DataRow>().Select(r => r["N"] + " " + r["Industry"]).ToArray());
            }
        }

        [Fact]
        public void AResultColumnHasTheTypeTheMetadataGivesItsField()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name, NumberOfEmployees FROM Account WHERE Name = 'Initech'");
                Assert.Equal(typeof(int), table.Columns["NumberOfEmployees"].DataType);
                Assert.Equal(300, table.Rows[0]["NumberOfEmployees"]);
            }
        }

        [Fact]
        public void AGroupByWithAnAggregateGivesOneRowAGroup()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Industry, COUNT(Id) FROM Account GROUP BY Industry ORDER BY Industry");
                Assert.Equal(new[] { "Energy 2", "Health 1", "Retail 1" }, table.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]).ToArray());
            }
        }

        [Fact]
        public void AnInSubqueryConditionIsAppliedWithTheRowsOfItsOwnSelect()
        {
            var accounts = f.Service.Records("Account");
            f.Service.Seed("Contact", "LastName", "Doe", "AccountId", accounts.First(a => a["Name"] == "Acme")["Id"]);
            f.Service.Seed("Contact", "LastName", "Roe", "AccountId", accounts.First(a => a["Name"] == "Globex")["Id"]);
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable inside = SalesforceFixture.Query(connection, "SELECT LastName FROM Contact WHERE AccountId IN (SELECT Id FROM Account WHERE Industry = 'Energy')");
                Assert.Equal(new[] { "Doe" }, inside.Rows.Cast<DataRow>().Select(r => (string)r["LastName"]).ToArray());
                Assert.Contains(" IN (SELECT ", f.Service.Queries.Last());
                DataTable outside = SalesforceFixture.Query(connection, "SELECT LastName FROM Contact WHERE AccountId NOT IN (SELECT Id FROM Account WHERE Industry = 'Energy')");
                Assert.Equal(new[] { "Roe" }, outside.Rows.Cast<DataRow>().Select(r => (string)r["LastName"]).ToArray());
                Assert.Contains(" NOT IN (SELECT ", f.Service.Queries.Last());
            }
        }

        [Fact]
        public void ANotBeforeAComparisonOrAGroupSelectsTheOtherRows()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable single = SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE NOT NumberOfEmployees > 100 ORDER BY Name");
                Assert.Equal(new[] { "Globex", "Umbrella" }, single.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
                DataTable group = SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE NOT (Industry = 'Energy' OR Name = 'Globex') ORDER BY Name");
                Assert.Equal(new[] { "Umbrella" }, group.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
            }
        }

        [Fact]
        public void CreateSchemaKeepsAFieldNamedWithLimitInAQueryWithoutALimit()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sf011-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
                {
                    SalesforceFixture.Execute(connection, "ALTER TABLE Account ADD CreditLimit int");
                    SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "Credit", "SOQL", "SELECT Name, CreditLimit__c FROM Account");
                    Assert.Equal("SELECT Name, CreditLimit__c FROM Account LIMIT 1", f.Service.Queries.Last());
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void QueryBatchResumesFromANextPageTokenWithThreeResultsLeft()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                // The token names the job, then the batch and the ids of its results still to read.
                Assert.Null(Record.Exception(() => SalesforceFixture.Procedure(connection, "QueryBatch", "Rows@Next", "750J|Results751B;752A,752B,752C")));
            }
        }

        [Fact]
        public void GetSchemaRefusesAnUnknownCollection()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                SalesforceException error = Assert.Throws<SalesforceException>(() => connection.GetSchema("Nonsense"));
                Assert.Contains("Nonsense", error.Message);
                Assert.Equal("MetaDataCollections", connection.GetSchema().TableName);
            }
        }

        [Fact]
        public void AReportSortOnATableQualifiedColumnIsSentWithItsTable()
        {
            string report = f.Service.AddReport("Accounts", "Account", "ACCOUNT.NAME", "Name", "INDUSTRY", "Industry");
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable sorted = SalesforceFixture.Procedure(connection, "GetCustomReport", "reportId", report, "reportFilter", "WHERE INDUSTRY = 'Energy' ORDER BY ACCOUNT.NAME DESC");
                Assert.Equal(new[] { "Initech", "Acme" }, sorted.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).ToArray());
            }
        }

        [Fact]
        public void TheDataAccessChainTakesTheMfaLayerOnlyForOktaWithAnMfaType()
        {
            using (SalesforceConnection connection = f.Connect("AuthScheme=Okta;SSOProperties='MfaType=OktaVerify;Domain=example';"))
            {
                Assert.IsType<MfaDataAccess>(((NativeConnection)connection.DataConnection).GetDataAccess());
            }
            using (SalesforceConnection connection = f.Connect("AuthScheme=Okta;SSOProperties='Domain=example';"))
            {
                Assert.IsType<StandardDataAccess>(((NativeConnection)connection.DataConnection).GetDataAccess());
            }
        }

        [Fact]
        public void AnUpdateThatMatchesNoRecordChangesNothing()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Equal(0, SalesforceFixture.Execute(connection, "UPDATE Account SET Industry = 'Media' WHERE Name = 'Nobody'"));
            }
            Assert.DoesNotContain("update", f.Service.SoapMethods);
        }

        [Fact]
        public void AnUpdateWhoseWhereTakesParametersChangesTheRecordsItNames()
        {
            string id = f.Service.Records("Account").Single(r => r["Name"] == "Umbrella")["Id"];
            using (SalesforceConnection connection = f.Connect())
            {
                // A WHERE on other columns selects the Ids first, with the statement's parameters.
                Assert.Equal(1, SalesforceFixture.Execute(connection, "UPDATE Account SET Industry = @industry WHERE Name = @name", "industry", "Media", "name", "Globex"));
                Assert.Equal(1, SalesforceFixture.Execute(connection, "UPDATE Account SET Industry = @industry WHERE Id = @id", "industry", "Press", "id", id));
            }
            var accounts = f.Service.Records("Account");
            Assert.Equal("Media", accounts.Single(r => r["Name"] == "Globex")["Industry"]);
            Assert.Equal("Press", accounts.Single(r => r["Name"] == "Umbrella")["Industry"]);
            Assert.Equal(new[] { "Energy", "Energy" }, accounts.Where(r => r["Name"] == "Acme" || r["Name"] == "Initech").Select(r => r["Industry"]).ToArray());
        }

        [Fact]
        public void TheTrialRowCapBoundsEverySelect()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                ((NativeConnection)connection.DataConnection).MaxRows = 2;
                Assert.Equal(2, SalesforceFixture.Query(connection, "SELECT Name FROM Account").Rows.Count);
                Assert.Equal(1, SalesforceFixture.Query(connection, "SELECT Name FROM Account LIMIT 1").Rows.Count);
            }
        }
    }
}
