using System;
using System.Data;
using System.Data.CData.Salesforce;
using System.IO;
using System.Linq;
using SalesforceConnector;
using Xunit;

namespace BackEnd.Tests.Salesforce
{
    /// <summary>One test per job of part 011 (Salesforce), each from right behind the licence check.</summary>
    public class SalesforceJobTests : IDisposable
    {
        private readonly SalesforceFixture f = new SalesforceFixture();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sf011-" + Guid.NewGuid().ToString("N"));

        public SalesforceJobTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            f.Dispose();
            Directory.Delete(folder, true);
        }

        private static string[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToArray();
        }

        [Fact]
        public void OpenWithUserPasswordTokenLogsInAndTestsTheConnection()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Equal(ConnectionState.Open, connection.State);
                connection.TestConnection();
                Assert.Equal(new[] { "login", "describeGlobal" }, f.Service.SoapMethods.ToArray());
                connection.Close();
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void OpenWithAnOAuthAccessTokenUsesTheOAuthServer()
        {
            string token = f.Service.IssueSession();
            SalesforceConnection connection = new SalesforceConnection("AuthScheme=OAuth;InitiateOAuth=OFF;OAuthAccessToken=" + token + ";OAuthServerURL=" + f.Service.BaseUrl + ";SSLServerCert=*;APIVersion=" + Stubs.Salesforce.SalesforceStandIn.ApiVersion);
            connection.Initialize();
            ((NativeConnection)connection.DataConnection).Connect();
            DataTable table = SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE Name = 'Globex'");
            Assert.Equal(new[] { "Globex" }, Column(table, "Name"));
            Assert.DoesNotContain("login", f.Service.SoapMethods);
        }

        [Fact]
        public void GetSchemaListsTablesColumnsAndIndexesFromDescribe()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Contains("Account", Column(connection.GetSchema("Tables"), "TABLE_NAME"));
                DataTable columns = connection.GetSchema("Columns", new string[] { null, null, "Account" });
                Assert.Contains("NumberOfEmployees", Column(columns, "COLUMN_NAME"));
                Assert.Equal("int", columns.Rows.Cast<DataRow>().Single(r => (string)r["COLUMN_NAME"] == "NumberOfEmployees")["DATA_TYPE"]);
                DataTable indexes = connection.GetSchema("Indexes", new string[] { null, null, "Account" });
                Assert.Equal(new[] { "Id", "Name", "AccountNumber__c" }, Column(indexes, "ColumnName"));
            }
        }

        [Fact]
        public void SelectWithWhereOrderByAndLimitRunsAsSoql()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name, NumberOfEmployees FROM Account WHERE Industry = 'Energy' ORDER BY NumberOfEmployees DESC LIMIT 5");
                Assert.Equal(new[] { "Initech", "Acme" }, Column(table, "Name"));
            }
        }

        [Fact]
        public void SelectPagesThroughQueryMore()
        {
            for (int i = 0; i < 2100; i++)
            {
                f.Service.Seed("Contact", "LastName", "C" + i.ToString("D4"));
            }
            using (SalesforceConnection connection = f.Connect())
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT LastName FROM Contact");
                Assert.Equal(2100, table.Rows.Count);
                Assert.Contains("queryMore", f.Service.SoapMethods);
            }
        }

        [Fact]
        public void SelectInBulkModeRunsABulkQueryJob()
        {
            using (SalesforceConnection connection = f.Connect("UseBulkAPI=true;"))
            {
                DataTable table = SalesforceFixture.Query(connection, "SELECT Name FROM Account WHERE Industry = 'Energy'");
                Assert.Equal(new[] { "Acme", "Initech" }, Column(table, "Name"));
                Assert.DoesNotContain("query", f.Service.SoapMethods);
            }
        }

        [Fact]
        public void InsertUpdateUpsertAndDeleteChangeTheRecords()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                Assert.Equal(1, SalesforceFixture.Execute(connection, "INSERT INTO Account (Name, Industry) VALUES ('Hooli', 'Tech')"));
                Assert.Equal(1, SalesforceFixture.Execute(connection, "UPDATE Account SET Industry = 'Media' WHERE Name = 'Hooli'"));
                Assert.Equal(1, SalesforceFixture.Execute(connection, "UPSERT INTO Account (AccountNumber__c, Name) VALUES ('A-1', 'Stark')"));
                Assert.Equal(1, SalesforceFixture.Execute(connection, "DELETE FROM Account WHERE Name = 'Globex'"));
            }
            var accounts = f.Service.Records("Account");
            Assert.Equal("Media", accounts.Single(r => r["Name"] == "Hooli")["Industry"]);
            Assert.Equal("A-1", accounts.Single(r => r["Name"] == "Stark")["AccountNumber__c"]);
            Assert.DoesNotContain(accounts, r => r["Name"] == "Globex");
        }

        [Fact]
        public void AnInsertFromATemporaryTableCreatesItsRows()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                DataRow2 row = new DataRow2();
                row.SetValue("Name", "Hooli");
                row.SetValue("Industry", "Tech");
                ((IAuditContext)connection.DataConnection).Kd().x("Account#TEMP", row);
                SalesforceFixture.Execute(connection, "INSERT INTO Account (Name, Industry) SELECT Name, Industry FROM [Account#TEMP]");
            }
            Assert.Contains(f.Service.Records("Account"), r => r["Name"] == "Hooli" && r["Industry"] == "Tech");
        }

        [Fact]
        public void CreateAlterAndDropTableGoThroughTheMetadataApi()
        {
            using (SalesforceConnection connection = f.Connect())
            {
                SalesforceFixture.Execute(connection, "CREATE TABLE Widget (Size int, Color varchar(20))");
                Assert.True(f.Service.HasField("widget__c", "Color__c"));
                SalesforceFixture.Execute(connection, "ALTER TABLE Widget__c ADD Weight int");
                Assert.True(f.Service.HasField("widget__c", "Weight__c"));
                SalesforceFixture.Execute(connection, "DROP TABLE Widget__c");
                Assert.False(f.Service.HasObject("widget__c"));
            }
        }

        [Fact]
        public void AttachmentsAreUploadedFromAndDownloadedToLocalFiles()
        {
            string account = f.Service.Records("Account")[0]["Id"];
            string source = Path.Combine(folder, "note.txt");
            File.WriteAllText(source, "hello attachment");
            string target = Path.Combine(folder, "out");
            Directory.CreateDirectory(target);
            using (SalesforceConnection connection = f.Connect())
            {
                SalesforceFixture.Procedure(connection, "UploadAttachment", "ObjectId", account, "FullPath", source);
                DataTable downloaded = SalesforceFixture.Procedure(connection, "DownloadAttachment", "ObjectId", account, "LocalPath", target);
                Assert.Equal(new[] { "note.txt" }, Column(downloaded, "filename"));
                Assert.Equal(new[] { Path.Combine(target, "note.txt") }, Column(downloaded, "fullpath"));
            }
            Assert.Equal("hello attachment", File.ReadAllText(Path.Combine(target, "note.txt")));
        }

        [Fact]
        public void StoredProceduresRunThroughTheirScripts()
        {
            string lead = f.Service.Seed("Lead", "LastName", "Doe", "Company", "DoeCo", "Status", "Open");
            string[] accounts = f.Service.Records("Account").Select(r => r["Id"]).ToArray();
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";OAuthClientId=" + f.Service.ClientId + ";OAuthClientSecret=" + f.Service.ClientSecret + ";OAuthAccessTokenURL=" + f.Service.BaseUrl + "/services/oauth2/token;"))
            {
                DataTable converted = SalesforceFixture.Procedure(connection, "ConvertLead", "LeadId", lead, "ConvertedStatus", "Closed - Converted");
                Assert.Equal("true", converted.Rows[0]["success"]);
                DataTable merged = SalesforceFixture.Procedure(connection, "Merge", "ObjectType", "Account", "MasterRecordId", accounts[0], "RecordToMergeIds", accounts[1]);
                Assert.Equal(accounts[1], merged.Rows[0]["mergedRecordIds"]);
                DataTable deleted = SalesforceFixture.Procedure(connection, "GetDeleted", "ObjectType", "Account", "StartDate", "2020-01-01T00:00:00Z", "EndDate", "2030-01-01T00:00:00Z");
                Assert.Equal(new[] { accounts[1] }, Column(deleted, "id"));
                DataTable updated = SalesforceFixture.Procedure(connection, "GetUpdated", "ObjectType", "Lead", "StartDate", "2020-01-01T00:00:00Z", "EndDate", "2030-01-01T00:00:00Z");
                Assert.Equal(new[] { lead }, Column(updated, "Id"));
                DataTable job = SalesforceFixture.Procedure(connection, "CreateJob", "ObjectName", "Account", "Action", "insert", "ContentType", "CSV");
                string jobId = (string)job.Rows[0]["id"];
                Assert.Equal("Open", SalesforceFixture.Procedure(connection, "GetJob", "JobId", jobId).Rows[0]["state"]);
                Assert.Equal("API REQUESTS", SalesforceFixture.Procedure(connection, "GetLimitInfo").Rows[0]["Type"]);
                Assert.StartsWith("https://login.salesforce.com/services/oauth2/authorize?response_type=code", (string)SalesforceFixture.Procedure(connection, "GetOAuthAuthorizationURL", "CallbackUrl", "http://localhost:33333").Rows[0]["URL"]);
                DataTable token = SalesforceFixture.Procedure(connection, "GetOAuthAccessToken", "GrantType", "PASSWORD");
                Assert.Equal(f.Service.BaseUrl, token.Rows[0]["OAuthServerUrl"]);
                SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "Account");
            }
            Assert.Contains("NumberOfEmployees", File.ReadAllText(Path.Combine(folder, "Account.rsd")));
        }

        [Fact]
        public void CreateSchemaWithAQueryWritesTypedColumnsAndTheQueryOnceEscaped()
        {
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
            {
                SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "BigAccounts", "SOQL", "SELECT Name FROM Account WHERE NumberOfEmployees > 100");
                // The table serves its query's rows, with the statement's WHERE and ORDER BY on top.
                Assert.Equal(new[] { "Initech", "Acme" }, Column(SalesforceFixture.Query(connection, "SELECT * FROM BigAccounts WHERE Name <> @name ORDER BY Name DESC", "name", "Umbrella"), "Name"));
            }
            string schema = File.ReadAllText(Path.Combine(folder, "BigAccounts.rsd"));
            Assert.Contains("<attr name='Name' xs:type='string' columnsize=\"2000\"/>", schema);
            Assert.Contains("value='SELECT Name FROM Account WHERE NumberOfEmployees &gt; 100'", schema);
        }

        [Fact]
        public void CreateSchemaWritesTheTableDescriptionOnceEscaped()
        {
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
            {
                SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "Core", "SOQL", "SELECT Name FROM Account", "TableDescription", "R&D <core>");
            }
            string schema = File.ReadAllText(Path.Combine(folder, "Core.rsd"));
            Assert.Equal("R&D <core>", EvdeFen.Script.ScriptDocument.Parse("Core.rsd", schema).Info.Description);
        }

        [Fact]
        public void AStatementOnAViewWithALimitWorksOnTheViewsRows()
        {
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
            {
                // The view holds Globex (Retail, 45), Umbrella (Health, 80) and Acme (Energy, 120); Initech (Energy, 300) is not in it.
                SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "Small3", "SOQL", "SELECT Name, Industry, NumberOfEmployees FROM Account ORDER BY NumberOfEmployees LIMIT 3");
                Assert.Equal(new[] { "Acme" }, Column(SalesforceFixture.Query(connection, "SELECT Name FROM Small3 WHERE Industry = 'Energy'"), "Name"));
                Assert.Equal(new[] { "Globex", "Umbrella" }, Column(SalesforceFixture.Query(connection, "SELECT Name FROM Small3 ORDER BY Name LIMIT 2 OFFSET 1"), "Name"));
            }
        }

        [Fact]
        public void AViewsOwnOffsetSkipsItsRows()
        {
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
            {
                SalesforceFixture.Procedure(connection, "CreateSchema", "TableName", "Middle2", "SOQL", "SELECT Name FROM Account ORDER BY Name LIMIT 2 OFFSET 1");
                Assert.Equal(new[] { "Initech", "Globex" }, Column(SalesforceFixture.Query(connection, "SELECT Name FROM Middle2 ORDER BY Name DESC"), "Name"));
            }
        }

        [Fact]
        public void ReportsAreReadAndDescribedThroughTheAnalyticsApi()
        {
            string report = f.Service.AddReport("Accounts by size", "Account", "ACCOUNT.NAME", "Name", "INDUSTRY", "Industry", "EMPLOYEES", "NumberOfEmployees");
            using (SalesforceConnection connection = f.Connect("Location=" + folder + ";"))
            {
                DataTable all = SalesforceFixture.Procedure(connection, "GetCustomReport", "reportId", report);
                Assert.Equal(4, all.Rows.Count);
                DataTable energy = SalesforceFixture.Procedure(connection, "GetCustomReport", "reportId", report, "reportFilter", "WHERE INDUSTRY = 'Energy' AND EMPLOYEES > 100 ORDER BY EMPLOYEES DESC");
                Assert.Equal(new[] { "Initech", "Acme" }, Column(energy, "Name"));
                Assert.Equal(new[] { "Globex", "Umbrella" }, Column(SalesforceFixture.Procedure(connection, "GetCustomReport", "reportId", report, "reportFilter", "WHERE INDUSTRY != 'Energy' ORDER BY EMPLOYEES"), "Name"));
                SalesforceFixture.Procedure(connection, "CreateReportSchema", "ReportName", "BigAccounts", "ReportId", report, "OutputFolder", folder);
                // The table its script in Location names is served.
                Assert.Equal(new[] { "Acme", "Globex", "Initech", "Umbrella" }, Column(SalesforceFixture.Query(connection, "SELECT Name FROM BigAccounts"), "Name"));
            }
            string schema = File.ReadAllText(Path.Combine(folder, "BigAccounts.rsd"));
            Assert.Contains("other:internalName=\"ACCOUNT.NAME\"", schema);
            Assert.Contains(report, schema);
        }

        [Fact]
        public void AllOrNoneRefusesAnInsertOfMoreThan200RowsBeforeSendingAny()
        {
            using (SalesforceConnection connection = f.Connect("AllOrNone=true;"))
            {
                for (int i = 0; i < 201; i++)
                {
                    DataRow2 row = new DataRow2();
                    row.SetValue("Name", "N" + i);
                    ((IAuditContext)connection.DataConnection).Kd().x("Account#TEMP", row);
                }
                Exception error = Assert.ThrowsAny<Exception>(() => SalesforceFixture.Execute(connection, "INSERT INTO Account (Name) SELECT Name FROM [Account#TEMP]"));
                Assert.Contains("AllOrNone", error.Message);
            }
            Assert.DoesNotContain("create", f.Service.SoapMethods);
        }

        [Fact]
        public void ACsvBulkInsertKeepsEachRowsValuesUnderTheirHeader()
        {
            using (SalesforceConnection connection = f.Connect("UseBulkAPI=true;BulkAPIContentType=CSV;"))
            {
                // CreatedDate is read-only and not sent; the second row has no account to look up.
                foreach (string[] values in new[] { new[] { "Doe", "A-1", "John" }, new[] { "Roe", null, "Jane" } })
                {
                    DataRow2 row = new DataRow2();
                    row.SetValue("CreatedDate", "2020-01-01T00:00:00Z");
                    row.SetValue("LastName", values[0]);
                    if (values[1] != null) row.SetValue("Account.AccountNumber__c", values[1]);
                    row.SetValue("FirstName", values[2]);
                    ((IAuditContext)connection.DataConnection).Kd().x("Contact#TEMP", row);
                }
                SalesforceFixture.Execute(connection, "INSERT INTO Contact (CreatedDate, LastName, [Account.AccountNumber__c], FirstName) SELECT CreatedDate, LastName, [Account.AccountNumber__c], FirstName FROM [Contact#TEMP]");
            }
            var contacts = f.Service.Records("Contact");
            Assert.Contains(contacts, r => r["LastName"] == "Doe" && r["FirstName"] == "John");
            Assert.Contains(contacts, r => r["LastName"] == "Roe" && r["FirstName"] == "Jane");
        }

        [Fact]
        public void BulkJobProceduresLoadACsvFile()
        {
            string csv = Path.Combine(folder, "accounts.csv");
            File.WriteAllText(csv, "Name,Industry\nWayne,Defense\nKent,Press\n");
            using (SalesforceConnection connection = f.Connect())
            {
                string job = Convert.ToString(SalesforceFixture.Procedure(connection, "CreateJobV2", "ObjectName", "Account", "Action", "insert").Rows[0]["id"]);
                SalesforceFixture.Procedure(connection, "UploadJobDataV2", "JobId", job, "CSVFilePath", csv);
                Assert.Equal("JobComplete", SalesforceFixture.Procedure(connection, "CloseJobV2", "JobId", job).Rows[0]["state"]);
                DataTable results = SalesforceFixture.Query(connection, "SELECT * FROM JobRecordResultsV2 WHERE JobId = @JobId AND RecordState = 'Successful'", "JobId", job);
                Assert.Equal(new[] { "true", "true" }, Column(results, "Success"));
            }
            Assert.Contains(f.Service.Records("Account"), r => r["Name"] == "Kent" && r["Industry"] == "Press");
        }

        [Fact]
        public void ConnectionStringBuilderKeepsSettingsAndOffersCandidateValues()
        {
            SalesforceConnectionStringBuilder builder = new SalesforceConnectionStringBuilder(f.ConnectionString());
            Assert.Equal(f.Service.LoginUrl, builder.LoginURL);
            builder.AuthScheme = "OAuth";
            Assert.Equal("OAuth", new SalesforceConnectionStringBuilder(builder.ConnectionString).AuthScheme);
            System.ComponentModel.PropertyDescriptor authScheme = System.ComponentModel.TypeDescriptor.GetProperties(builder)["AuthScheme"];
            System.ComponentModel.TypeConverter converter = authScheme.Converter;
            Assert.Contains("OAuthJWT", converter.GetStandardValues(new DescriptorContext(authScheme)).Cast<string>());
            Assert.IsType<FolderSelector>(System.ComponentModel.TypeDescriptor.GetProperties(builder)["Location"].GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
        }

        private sealed class DescriptorContext : System.ComponentModel.ITypeDescriptorContext
        {
            public DescriptorContext(System.ComponentModel.PropertyDescriptor property) { PropertyDescriptor = property; }
            public System.ComponentModel.IContainer Container { get { return null; } }
            public object Instance { get { return null; } }
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get; private set; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
