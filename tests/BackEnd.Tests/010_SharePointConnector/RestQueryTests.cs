using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.REST;
using System.IO;
using System.Linq;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestQueryTests
    {
        private static List<string> Names(CoreConnection core, string sql)
        {
            List<string> names = new List<string>();
            using (var reader = new RESTDataReader(core.ExecuteQuery(sql, null, 0), "people", 0))
            {
                int name = reader.GetOrdinal("name");
                while (reader.Read())
                {
                    names.Add(reader.GetString(name));
                }
            }
            return names;
        }

        [Fact]
        public void ConnectTestsTheSource()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                Assert.True(core.IsConnected());
                core.Test();
                Assert.Contains(server.Requests, r => r.StartsWith("GET /people.json"));
                core.Disconnect();
                Assert.False(core.IsConnected());
            }
        }

        [Theory]
        [InlineData("people.json", "JSON", "$.people", "people")]
        [InlineData("people.xml", "XML", "/people/row", "row")]
        public void SelectReadsTheDocumentOverHttp(string resource, string format, string xpath, string table)
        {
            // The table is named after the repeat element of the path: "people" in $.people, "row"
            // in /people/row.
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + resource + ";Format=" + format + ";XPath=" + xpath);
                Assert.Equal(Enumerable.Range(1, 5).Select(i => "Person " + i), Names(core, "SELECT * FROM " + table));
                Assert.Equal(new[] { "Person 2", "Person 3" }, Names(core, "SELECT name FROM " + table + " LIMIT 2 OFFSET 1"));
            }
        }

        [Fact]
        public void SelectReadsACsvDocumentOverHttp()
        {
            // The header row names the columns; a quoted field keeps its comma.
            using (var server = RestFixture.Server())
            {
                server.Add("people", new Dictionary<string, object> { { "name", "Doe, Jane" }, { "age", 40 } });
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.csv;Format=CSV");
                Assert.Equal(Enumerable.Range(1, 5).Select(i => "Person " + i).Concat(new[] { "Doe, Jane" }), Names(core, "SELECT * FROM people"));
            }
        }

        [Fact]
        public void SelectReadsALocalFileThroughTheUriSetting()
        {
            string folder = RestFixture.TempFolder();
            string file = Path.Combine(folder, "people.json");
            File.WriteAllText(file, "{\"people\":[{\"name\":\"Local 1\"},{\"name\":\"Local 2\"}]}");
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=JSON;XPath=$.people");
            Assert.Equal(new[] { "Local 1", "Local 2" }, Names(core, "SELECT * FROM people"));
        }

        [Theory]
        [InlineData("*.json", "Format=JSON;XPath=$.people", "people")]
        [InlineData("", "Format=XML;XPath=/people/row;IncludeFiles=xml", "row")]
        public void SelectReadsTheFilesOfAWildcardOrFolderUriAsOneTable(string pattern, string settings, string table)
        {
            // The URI's files are resolved (the wildcard's matches, or the folder's files with the
            // IncludeFiles extensions) and their rows read as one table; other files are left.
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "a.json"), "{\"people\":[{\"name\":\"A1\"}]}");
            File.WriteAllText(Path.Combine(folder, "b.json"), "{\"people\":[{\"name\":\"B1\"},{\"name\":\"B2\"}]}");
            File.WriteAllText(Path.Combine(folder, "a.xml"), "<people><row><name>A1</name></row></people>");
            File.WriteAllText(Path.Combine(folder, "b.xml"), "<people><row><name>B1</name></row><row><name>B2</name></row></people>");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a document");
            CoreConnection core = RestFixture.Open("URI=" + folder + "/" + pattern + ";" + settings);
            Assert.Equal(new[] { "A1", "B1", "B2" }, Names(core, "SELECT name FROM " + table + " ORDER BY name"));
        }

        [Theory]
        [InlineData("people.xml", "Format=XML;XPath=/people/row", "row", "<people><row><name>Local 1</name></row><row><name>Local 2</name></row></people>")]
        [InlineData("people.csv", "Format=CSV", "people", "name,age\r\nLocal 1,31\r\n\"Local 2\",32\r\n")]
        public void SelectReadsALocalXmlOrCsvFile(string fileName, string settings, string table, string text)
        {
            string file = Path.Combine(RestFixture.TempFolder(), fileName);
            File.WriteAllText(file, text);
            CoreConnection core = RestFixture.Open("URI=" + file + ";" + settings);
            Assert.Equal(new[] { "Local 1", "Local 2" }, Names(core, "SELECT * FROM " + table));
        }

        [Fact]
        public void ACsvHeaderLongerThanOneReadBlockStillNamesTheColumns()
        {
            // The file is read in blocks of 8192 bytes; this header line ends in the second block.
            string header = "name," + string.Join(",", Enumerable.Range(1, 1999).Select(i => "c" + i));
            string values = "Ann," + string.Join(",", Enumerable.Range(1, 1999).Select(i => i.ToString()));
            string file = Path.Combine(RestFixture.TempFolder(), "wide.csv");
            File.WriteAllText(file, header + "\r\n" + values + "\r\n");
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=CSV");
            Assert.Equal(new[] { "Ann" }, Names(core, "SELECT name FROM wide"));
        }

        [Fact]
        public void CsvHeaderNamesThatDifferOnlyInCaseKeepTheirOwnColumns()
        {
            string file = Path.Combine(RestFixture.TempFolder(), "pair.csv");
            File.WriteAllText(file, "name,NAME\r\nAnn,Bob\r\n");
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=CSV");
            Assert.Equal(new[] { "Ann" }, Names(core, "SELECT name FROM pair"));
        }

        [Theory]
        [InlineData("Format=Delimited(;)\r\nColNameHeader=False\r\nCol1=name Text\r\nCol2=city Text", "Ann;\"Oslo; Norway\"\r\nBob;Bergen\r\n")]
        [InlineData("Format=FixedLength\r\nColNameHeader=True\r\nCol1=name Text Width 5\r\nCol2=city Text Width 14", "NAME CITY\r\nAnn  Oslo; Norway\r\nBob  Bergen\r\n")]
        public void SelectReadsACsvFileAsItsSchemaIniDescribesIt(string section, string text)
        {
            // schema.ini beside the file sets the delimiter or the field widths, whether the first
            // line is a header, and the column names.
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "schema.ini"), "[people.txt]\r\n" + section + "\r\n");
            File.WriteAllText(Path.Combine(folder, "people.txt"), text);
            CoreConnection core = RestFixture.Open("URI=" + Path.Combine(folder, "people.txt") + ";Format=CSV");
            Assert.Equal(new[] { "Ann", "Bob" }, Names(core, "SELECT * FROM people"));
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT * FROM people", null, 0), "people", 0))
            {
                Assert.True(reader.Read());
                Assert.Equal("Oslo; Norway", reader.GetString(reader.GetOrdinal("city")));
            }
        }

        [Fact]
        public void AnUnknownSchemaIniFormatIsRefused()
        {
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "schema.ini"), "[people.csv]\r\nFormat=Pipes\r\n");
            File.WriteAllText(Path.Combine(folder, "people.csv"), "name\r\nAnn\r\n");
            // Connecting tests the source by reading its columns: the schema is read there.
            var refusal = Assert.Throws<RSSBus.RSBException>(() => RestFixture.Open("URI=" + Path.Combine(folder, "people.csv") + ";Format=CSV"));
            Assert.Contains("Invalid format specified in: [" + Path.Combine(folder, "schema.ini") + "]", refusal.Message);
        }

        [Fact]
        public void ACloudStoreRefusesWithItsOwnMessageWhenItCloses()
        {
            // Closing the store after the refusal hides nothing: Dropbox asks for its token.
            var refusal = Assert.ThrowsAny<Exception>(() => RestFixture.Open("URI=dropbox://people.json;Format=JSON;XPath=$.people"));
            Assert.StartsWith("You must provide the OAuth access token.", refusal.Message);
        }

        [Fact]
        public void SelectReadsTheDocumentsOfAnFtpFolder()
        {
            // The FTP store signs in with User and Password, lists the folder's IncludeFiles
            // matches (the URI's path is taken from the login folder) and downloads each.
            using (var server = new Stubs.Ftp.FtpStandIn { Home = "/home/ftpuser" })
            {
                server.Files["/home/ftpuser/data/a.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"}]}");
                server.Files["/home/ftpuser/data/b.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"B1\"}]}");
                server.Files["/home/ftpuser/data/notes.txt"] = System.Text.Encoding.UTF8.GetBytes("not a document");
                CoreConnection core = RestFixture.Open("URI=ftp://127.0.0.1:" + server.Port + "/data/;IncludeFiles=json;User=" + server.User + ";Password=" + server.Password + ";Format=JSON;XPath=$.people");
                Assert.Equal(new[] { "A1", "B1" }, Names(core, "SELECT name FROM people ORDER BY name"));
            }
        }

        [Fact]
        public void SelectReadsAnFtpsDocumentWithTheServerAndClientCertificatesSet()
        {
            // The server's self-signed certificate is accepted as SSLServerCert names it, and the
            // server asks for the SSLClientCert (a PFX file).
            string serverFolder, clientFolder;
            using (var server = new Stubs.Ftp.FtpStandIn { Certificate = RestFixture.Certificate("127.0.0.1", out serverFolder), ClientCertificateHash = RestFixture.Certificate("client", out clientFolder).GetCertHashString() })
            {
                server.Files["/data/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"},{\"name\":\"B1\"}]}");
                CoreConnection core = RestFixture.Open("URI=ftp://127.0.0.1:" + server.Port + "/data/people.json;User=" + server.User + ";Password=" + server.Password + ";SSLMode=EXPLICIT;SSLServerCert="
                    + Path.Combine(serverFolder, "cert.pem") + ";SSLClientCert=" + Path.Combine(clientFolder, "cert.pfx") + ";SSLClientCertPassword=pw;Format=JSON;XPath=$.people");
                Assert.Equal(new[] { "A1", "B1" }, Names(core, "SELECT name FROM people"));
            }
        }

        [Fact]
        public void AnFtpsClientCertificateIsTakenAsSslClientCertTypeNamesIt()
        {
            // PFXBLOB: SSLClientCert is the PFX itself in base64; a type of no such name is refused by name.
            string serverFolder, clientFolder;
            using (var server = new Stubs.Ftp.FtpStandIn { Certificate = RestFixture.Certificate("127.0.0.1", out serverFolder), ClientCertificateHash = RestFixture.Certificate("client", out clientFolder).GetCertHashString() })
            {
                server.Files["/data/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"}]}");
                string uri = "URI=ftp://127.0.0.1:" + server.Port + "/data/people.json;User=" + server.User + ";Password=" + server.Password + ";SSLMode=EXPLICIT;SSLServerCert=*;SSLClientCertPassword=pw;Format=JSON;XPath=$.people;SSLClientCert="
                    + Convert.ToBase64String(File.ReadAllBytes(Path.Combine(clientFolder, "cert.pfx")));
                Assert.Equal(new[] { "A1" }, Names(RestFixture.Open(uri + ";SSLClientCertType=PFXBLOB"), "SELECT name FROM people"));
                var refusal = Assert.ThrowsAny<Exception>(() => RestFixture.Open(uri + ";SSLClientCertType=PFXBLOOB"));
                Assert.Equal("The SSLClientCertType value 'PFXBLOOB' is invalid.", refusal.Message);
            }
        }

        [Fact]
        public void AnFtpsServerWhoseCertificateIsNotTrustedNorNamedIsRefusedByTheCertificateCheck()
        {
            string serverFolder, otherFolder;
            RestFixture.Certificate("other", out otherFolder);
            using (var server = new Stubs.Ftp.FtpStandIn { Certificate = RestFixture.Certificate("127.0.0.1", out serverFolder) })
            {
                server.Files["/data/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"}]}");
                var refusal = Assert.ThrowsAny<Exception>(() => RestFixture.Open("URI=ftp://127.0.0.1:" + server.Port + "/data/people.json;User=" + server.User + ";Password=" + server.Password
                    + ";SSLMode=EXPLICIT;SSLServerCert=" + Path.Combine(otherFolder, "cert.pem") + ";Format=JSON;XPath=$.people"));
                Assert.StartsWith("The server certificate CN=127.0.0.1 was refused: it is not trusted", refusal.Message);
            }
        }

        [Fact]
        public void AnFtpDocumentIsReadThroughTheFirewallItsSettingsName()
        {
            // A SOCKS5 firewall on a closed port: the read goes to it, not directly to the server.
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            using (var server = new Stubs.Ftp.FtpStandIn())
            {
                server.Files["/data/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"}]}");
                var refusal = Assert.ThrowsAny<Exception>(() => RestFixture.Open("URI=ftp://127.0.0.1:" + server.Port + "/data/people.json;User=" + server.User + ";Password=" + server.Password
                    + ";FirewallType=SOCKS5;FirewallServer=127.0.0.1;FirewallPort=" + port + ";Format=JSON;XPath=$.people"));
                Assert.Contains("connect", refusal.Message);
            }
        }

        private const string TwoPeople = "{\"people\":[{\"name\":\"A1\"},{\"name\":\"B1\"}]}";

        private static List<string> NamesThroughRESTConnection(string connectionString)
        {
            var connection = new RESTConnection(connectionString);
            connection.Initialize();
            connection._coreConnection.Connect();
            return Names(connection._coreConnection, "SELECT name FROM people");
        }

        [Fact]
        public void AnHttpDocumentIsSampledAndReadThroughTheProxyServerAndPort()
        {
            // The source's host is known only to the proxy, which answers the document itself.
            using (var proxy = new DocumentServer(TwoPeople) { Tunnel = true })
            {
                Assert.Equal(new[] { "A1", "B1" }, NamesThroughRESTConnection("URI=http://source.invalid/people.json;ProxyAutoDetect=false;ProxyServer=127.0.0.1;ProxyPort=" + proxy.Port + ";Format=JSON;XPath=$.people"));
                Assert.True(proxy.Requests.Count >= 2);
                Assert.All(proxy.Requests, r => Assert.StartsWith("GET http://source.invalid/people.json", r));
            }
        }

        [Theory]
        [InlineData("file", false)]
        [InlineData("pem", false)]
        [InlineData("*", true)]
        public void AnHttpsDocumentIsReadWithTheServerCertificateItsSettingNamesAndTheClientCertificate(string serverCert, bool clientCert)
        {
            // The source's certificate is self-signed; with clientCert it asks for the SSLClientCert (a PFX file).
            string serverFolder, clientFolder = null;
            using (var server = new DocumentServer(TwoPeople) { Certificate = RestFixture.Certificate("127.0.0.1", out serverFolder), ClientCertificateHash = clientCert ? RestFixture.Certificate("client", out clientFolder).GetCertHashString() : null })
            {
                string pem = File.ReadAllText(Path.Combine(serverFolder, "cert.pem"));
                string settings = "SSLServerCert=" + (serverCert == "file" ? Path.Combine(serverFolder, "cert.pem") : serverCert == "pem" ? "'" + pem + "'" : serverCert)
                    + (clientCert ? ";SSLClientCert=" + Path.Combine(clientFolder, "cert.pfx") + ";SSLClientCertPassword=pw" : "");
                Assert.Equal(new[] { "A1", "B1" }, NamesThroughRESTConnection("URI=https://127.0.0.1:" + server.Port + "/people.json;" + settings + ";Format=JSON;XPath=$.people"));
                if (clientCert)
                {
                    var refusal = Assert.ThrowsAny<Exception>(() => NamesThroughRESTConnection("URI=https://127.0.0.1:" + server.Port + "/people.json;" + settings + ";SSLClientCertType=PFXBLOOB;Format=JSON;XPath=$.people"));
                    Assert.Equal("The SSLClientCertType value 'PFXBLOOB' is invalid.", refusal.Message);
                }
            }
        }

        [Theory]
        [InlineData("azurefile://share/people.json;AzureStorageAccount=account;AzureAccessKey=a2V5", "CONNECT account.file.core.windows.net:443")]
        [InlineData("https://source.invalid/people.json", "CONNECT source.invalid:443")]
        public void AzureFilesAndHttpsAreReadThroughATunnelFirewall(string uri, string connect)
        {
            // The TUNNEL firewall is an HTTP CONNECT proxy (here it also ends the TLS); a SOCKS
            // firewall, which the framework's HTTP client cannot go through, is refused by name.
            string folder;
            using (var firewall = new DocumentServer(TwoPeople) { Tunnel = true, Certificate = RestFixture.Certificate("source", out folder) })
            {
                string settings = "URI=" + uri + ";FirewallServer=127.0.0.1;FirewallPort=" + firewall.Port + ";SSLServerCert=*;Format=JSON;XPath=$.people;FirewallType=";
                Assert.Equal(new[] { "A1", "B1" }, NamesThroughRESTConnection(settings + "TUNNEL"));
                Assert.Contains(connect + " HTTP/1.1", firewall.Requests);
                Assert.Contains("SOCKS5", Assert.ThrowsAny<Exception>(() => NamesThroughRESTConnection(settings + "SOCKS5")).Message);
            }
        }

        [Fact]
        public void AServerWithoutTlsIsReadInTheAutomaticSslModeTheConnectionFillsIn()
        {
            // The server refuses AUTH TLS, so the AUTOMATIC session goes on in plain.
            using (var server = new Stubs.Ftp.FtpStandIn())
            {
                server.Files["/data/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"}]}");
                var connection = new RESTConnection("URI=ftp://127.0.0.1:" + server.Port + "/data/people.json;User=" + server.User + ";Password=" + server.Password + ";Format=JSON;XPath=$.people");
                connection.Initialize();
                connection._coreConnection.Connect();
                Assert.Equal(new[] { "A1" }, Names(connection._coreConnection, "SELECT name FROM people"));
            }
        }

        [Fact]
        public void SelectReadsTheDocumentABoxUriNames()
        {
            // The named path is looked up folder by folder with every entry in sight: IncludeFiles
            // filters listings, not a named document. The test itself trusts the stand-in's certificate.
            string folder;
            var certificate = RestFixture.Certificate("api.box.com", out folder);
            var trust = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, c, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None || c.GetCertHashString() == certificate.GetCertHashString();
            try
            {
                using (var box = new Stubs.Rest.BoxStandIn(certificate))
                {
                    box.Files["/docs/people.json"] = System.Text.Encoding.UTF8.GetBytes("{\"people\":[{\"name\":\"A1\"},{\"name\":\"B1\"}]}");
                    CoreConnection core = RestFixture.Open("URI=box://docs/people.json;OAuthAccessToken=" + box.AccessToken + ";proxy_server=127.0.0.1;proxy_port=" + box.Port + ";Format=JSON;XPath=$.people");
                    Assert.Equal(new[] { "A1", "B1" }, Names(core, "SELECT name FROM people"));
                }
            }
            finally
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = trust;
            }
        }

        [Theory]
        [InlineData("people.json;pagesize=2;pagesizeparam=pagesize;pageoffsetparam=offset", "offset=", 3)]
        [InlineData("people.json?pagesize=2;pagetokenpath=$.next_page_token;pagetokenparam=pagetoken", "pagetoken=", 2)]
        [InlineData("people.json?pagesize=2;pageurlpath=$.next_page_url", "pagetoken=", 2)]
        [InlineData("people.json?pagesize=2;pageurlpath=header:Link", "pagetoken=", 2)]
        [InlineData("people.csv;pagesize=2;pagesizeparam=pagesize;pageoffsetparam=offset", "offset=", 3)]
        [InlineData("people.csv?pagesize=2;pageurlpath=header:Link", "pagetoken=", 2)]
        public void SelectFollowsThePagesTheSourceHandsOut(string paging, string pageParameter, int pageRequests)
        {
            // JSON pages are read by the document reader, CSV pages by the text reader; both mark
            // a full page's last row through the GET's pager.
            string resource = paging.Split(';', '?')[0];
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + paging + (resource.EndsWith(".csv") ? ";Format=CSV" : ";Format=JSON;XPath=$.people"));
                Assert.Equal(new[] { "Person 1", "Person 2", "Person 3", "Person 4", "Person 5" }, Names(core, "SELECT * FROM people"));
                Assert.Equal(pageRequests, server.Requests.Count(r => r.StartsWith("GET /" + resource + "?") && r.Contains("pagesize=2") && r.Contains(pageParameter)));
            }
        }

        [Theory]
        [InlineData("people.json;Format=JSON;XPath=$.people", "people")]
        [InlineData("people.xml;Format=XML;XPath=/people/row", "row")]
        [InlineData("people.csv;Format=CSV", "people")]
        public void SelectTypesTheColumnsAsTheDocumentIsSampled(string settings, string table)
        {
            // The reader's columns take the types the table's columns are sampled with; the
            // TypeDetectionScheme None leaves every column text.
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + settings);
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT name, age FROM " + table + " WHERE age > 24", null, 0), table, 0))
                {
                    Assert.Equal(typeof(int), reader.GetFieldType(1));
                    Assert.Equal(typeof(string), reader.GetFieldType(0));
                    Assert.True(reader.Read());
                    Assert.Equal(25, reader.GetValue(1));
                }
                core = RestFixture.Open("URI=" + server.Url + settings + ";TypeDetectionScheme=None");
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT age FROM " + table, null, 0), table, 0))
                {
                    Assert.Equal(typeof(string), reader.GetFieldType(0));
                }
            }
        }

        [Fact]
        public void CsvColumnsAreTypedBySchemaIniElseByEverySampledValue()
        {
            // schema.ini's types win over the values; without it a column whose values disagree
            // is text, and an empty value in a typed column reads as null.
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "typed.csv"), "code,born,n\r\n007,2001-02-03,1\r\n008,2002-03-04,\r\n");
            File.WriteAllText(Path.Combine(folder, "mixed.csv"), "code,n\r\n1,2\r\nx,3\r\n");
            File.WriteAllText(Path.Combine(folder, "schema.ini"), "[typed.csv]\r\nColNameHeader=True\r\nCol1=code Text\r\nCol2=born DateTime\r\nCol3=n Integer\r\n");
            CoreConnection core = RestFixture.Open("URI=" + Path.Combine(folder, "typed.csv") + ";Format=CSV");
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT * FROM typed", null, 0), "typed", 0))
            {
                Assert.Equal(new[] { typeof(string), typeof(DateTime), typeof(int) }, Enumerable.Range(0, 3).Select(reader.GetFieldType));
                Assert.True(reader.Read());
                Assert.Equal("007", reader.GetValue(0));
                Assert.Equal(new DateTime(2001, 2, 3), reader.GetDateTime(1));
                Assert.True(reader.Read());
                Assert.True(reader.IsDBNull(2));
            }
            core = RestFixture.Open("URI=" + Path.Combine(folder, "mixed.csv") + ";Format=CSV");
            DataTable columns = core.GetSchemaTable("Columns", new[] { null, null, "mixed" });
            Assert.Equal(new[] { "String", "Int32" }, columns.Rows.Cast<DataRow>().Select(r => r["DATA_TYPE"].ToString()));
        }

        [Fact]
        public void OffsetPagingWithoutAPageSizeIsRefused()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people;pageoffsetparam=offset");
                var refusal = Assert.Throws<RSSBus.RSBException>(() => Names(core, "SELECT * FROM people"));
                Assert.StartsWith("pagesize must be set", refusal.Message);
                Assert.DoesNotContain(server.Requests, r => r.Contains("offset="));
            }
        }

        [Fact]
        public void AUriPlaceholderWithoutAValueIsRefusedByTheFilterMapping()
        {
            var context = new RSSBus.RSBContext();
            context.SetObject("query", new EvdeFen.Sql.SqlParser("SELECT * FROM people"));
            var columns = new ColumnSet(new[] { new EvdeFen.Sql.ColumnInfo("id", 1, 10) });
            var item = new RSSBus.RSBItem();
            item.SetAttr("uri", "http://127.0.0.1:1/people/{id}");
            var refusal = Assert.Throws<RSSBus.RSBException>(() => HttpAdoHelpers.ApplyFilterFromContext(context, columns, item));
            Assert.Equal("The parameter id is required to be set for this operation.", refusal.Message);
            item.SetAttr("id", "7");
            HttpAdoHelpers.ApplyFilterFromContext(context, columns, item);
            Assert.Equal("http://127.0.0.1:1/people/7", item.GetAttr("uri"));
        }

        [Fact]
        public void SelectFiltersSortsAndGroupsTheRowsItRead()
        {
            // The document applies no clause: WHERE, GROUP BY with its aggregates, HAVING and
            // ORDER BY are worked out over the rows read, before OFFSET and LIMIT.
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                Assert.Equal(new[] { "Person 5", "Person 4" }, Names(core, "SELECT name FROM people WHERE age > 22 AND name <> 'Person 3' ORDER BY age DESC"));
                Assert.Equal(new[] { "Person 4" }, Names(core, "SELECT name FROM people WHERE name LIKE 'Person _' ORDER BY age DESC LIMIT 1 OFFSET 1"));
                server.Add("people", new Dictionary<string, object> { { "name", "Person 1" }, { "age", 40 } });
                var groups = new List<string>();
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT name, COUNT(*) AS n, SUM(age) AS total FROM people GROUP BY name HAVING COUNT(*) > 1", null, 0), "people", 0))
                {
                    while (reader.Read())
                    {
                        groups.Add(reader.GetString(0) + "/" + reader.GetString(reader.GetOrdinal("n")) + "/" + reader.GetString(reader.GetOrdinal("total")));
                    }
                }
                Assert.Equal(new[] { "Person 1/2/61" }, groups);
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT COUNT(*) AS n, SUM(age) AS total, MIN(name) FROM people WHERE age >= 24 AND age < 40", null, 0), "people", 0))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("2", reader.GetString(reader.GetOrdinal("n")));
                    Assert.Equal("49", reader.GetString(reader.GetOrdinal("total")));
                    Assert.Equal("Person 4", reader.GetString(2));
                    Assert.False(reader.Read());
                }
            }
        }

        [Theory]
        [InlineData("INSERT INTO people (name) VALUES ('New')", "Inserts are currently only supported using custom scripts")]
        [InlineData("UPDATE people SET name = 'Changed' WHERE id = '1'", "Updates are currently only supported using custom scripts")]
        [InlineData("DELETE FROM people WHERE id = '1'", "Deletes are currently only supported using custom scripts")]
        public void ChangesAreRefusedWithoutACustomScript(string sql, string message)
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                var refusal = Assert.Throws<RSSBus.RSBException>(() => core.ExecuteQuery(sql, null, 0));
                Assert.Equal("500", refusal.Code);
                Assert.StartsWith(message, refusal.Message);
                Assert.Equal(5, server.Rows("people").Count);
            }
        }

        [Theory]
        [InlineData("UPDATE people SET name = 'Changed' WHERE id = 2", "PUT /people/2", 5, -1)]
        [InlineData("DELETE FROM people WHERE id = 2", "DELETE /people/2", 4, 1)]
        public void ACustomScriptChangesTheRowItsWhereKeys(string sql, string request, int left, int count)
        {
            // The table's script gets the WHERE's id as _input.id. The count is the one its call
            // reports: restadoGet reports 1 (the DELETE's empty reply has no rows), httpPost none.
            using (var server = RestFixture.Server())
            {
                string folder = RestFixture.TempFolder();
                File.WriteAllText(Path.Combine(folder, "people.rsd"), "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">"
                    + "<api:set attr=\"url\" value=\"" + server.Url + "people/[_input.id]\" /><api:set attr=\"uri\" value=\"[url]\" />"
                    + "<api:script method=\"MERGE\"><api:set attr=\"method\" value=\"PUT\" /><api:set attr=\"data\" value=\"name=[_input.name]\" /><api:call op=\"httpPost\"><api:push /></api:call></api:script>"
                    + "<api:script method=\"DELETE\"><api:set attr=\"method\" value=\"DELETE\" /><api:call op=\"restadoGet\"><api:push /></api:call></api:script></api:script>");
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people;Location=" + folder);
                Assert.Equal(count, core.ExecuteQuery(sql, null, 0).GetRowsAffected());
                Assert.Contains(request, server.Requests);
                Assert.Equal(left, server.Rows("people").Count);
                Assert.DoesNotContain(server.Rows("people"), r => (string)r["name"] == "Person 2");
            }
        }

        private const string Orders = "{\"orders\":[{\"id\":1,\"items\":[{\"sku\":\"a\"},{\"sku\":\"b\"}]},{\"id\":2,\"items\":[{\"sku\":\"c\"}]}]}";

        [Theory]
        [InlineData("orders.json", "Format=JSON", Orders, "orders", "orders", "id", "1,2")]
        [InlineData("orders.json", "Format=JSON;DataModel=Relational", Orders, "orders,items", "items", "sku", "a,b,c")]
        [InlineData("orders.json", "Format=JSON;DataModel=FlattenedDocuments", Orders, "orders", "orders", "[items.sku], id", "a/1,b/1,c/2")]
        [InlineData("lines.json", "Format=JSON;JSONFormat=LDJSON", "{\"name\":\"A\"}\n{\"name\":\"B\"}\n", "lines", "lines", "name", "A,B")]
        [InlineData("people.xml", "Format=XML", "<people><row><name>A</name></row><row><name>B</name></row><count>2</count></people>", "row", "row", "name", "A,B")]
        public void TablesAreFoundInADocumentWithoutAPath(string fileName, string settings, string text, string tables, string table, string column, string values)
        {
            // Without XPath the document is sampled for its repeating elements: one table for the
            // outermost (document model), one per level (relational), one row per innermost
            // element with its outer values (flattened documents), the file's name for the root
            // rows of line-delimited JSON.
            string file = Path.Combine(RestFixture.TempFolder(), fileName);
            File.WriteAllText(file, text);
            CoreConnection core = RestFixture.Open("URI=" + file + ";" + settings);
            Assert.Equal(tables.Split(','), core.GetSchemaTable("Tables", null).Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
            var read = new List<string>();
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT " + column + " FROM " + table, null, 0), table, 0))
            {
                while (reader.Read())
                {
                    read.Add(string.Join("/", Enumerable.Range(0, reader.FieldCount).Select(reader.GetString)));
                }
            }
            Assert.Equal(values.Split(','), read);
        }

        private const string Shop = "<shop><order><id>1</id><item><sku>a</sku></item><item><sku>b</sku></item></order><order><id>2</id><item><sku>c</sku></item></order></shop>";

        [Theory]
        [InlineData("", "order", "order", "1/a,1/b,2/c")]
        [InlineData("DataModel=Relational;", "order,item", "item", "a,b,c")]
        public void AnXmlDocumentWithSeveralPathsIsReadAsItsDataModelSays(string model, string tables, string table, string values)
        {
            // One table over the paths, a row per innermost element carrying the outer element's
            // values (as for JSON); the relational model gives a table per path.
            string file = Path.Combine(RestFixture.TempFolder(), "shop.xml");
            File.WriteAllText(file, Shop);
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=XML;" + model + "XPath='/shop/order;/shop/order/item'");
            Assert.Equal(tables.Split(','), core.GetSchemaTable("Tables", null).Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
            var read = new List<string>();
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT * FROM " + table, null, 0), table, 0))
            {
                while (reader.Read())
                {
                    read.Add(string.Join("/", Enumerable.Range(0, reader.FieldCount).Select(reader.GetString)));
                }
            }
            Assert.Equal(values.Split(','), read);
        }

        [Fact]
        public void RelationalTablesWhosePathsEndAlikeAreNamedByTheirOwnSegments()
        {
            // Paths with the same last element take names lengthened by their own outer
            // elements, each segment once.
            string file = Path.Combine(RestFixture.TempFolder(), "shelves.xml");
            File.WriteAllText(file, "<shop><a><x><item>1</item></x></a><b><y><item>2</item></y></b><c><x><item>3</item></x></c></shop>");
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=XML;DataModel=Relational;XPath='/shop/a/x/item;/shop/b/y/item;/shop/c/x/item'");
            Assert.Equal(new[] { "y_item", "a_x_item", "c_x_item" }, core.GetSchemaTable("Tables", null).Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
        }

        [Theory]
        [InlineData("json", "Format=JSON;XPath=$.people", "people", "{\"people\":[{\"name\":\"A\"}]}", "{\"people\":[{\"name\":\"B\",\"city\":\"Oslo\"}]}")]
        [InlineData("xml", "Format=XML;XPath=/people/row", "row", "<people><row><name>A</name></row></people>", "<people><row><name>B</name><city>Oslo</city></row></people>")]
        public void ColumnsAreSampledFromTheMetadataDiscoveryUri(string extension, string settings, string table, string first, string discovery)
        {
            // The columns come from the MetadataDiscoveryURI document, not from the first file of
            // the URI's wildcard.
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "a." + extension), first);
            string sample = Path.Combine(RestFixture.TempFolder(), "sample." + extension);
            File.WriteAllText(sample, discovery);
            CoreConnection core = RestFixture.Open("URI=" + folder + "/*." + extension + ";MetadataDiscoveryURI=" + sample + ";" + settings);
            DataTable columns = core.GetSchemaTable("Columns", new[] { null, null, table });
            Assert.Contains("city", columns.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]));
        }

        [Fact]
        public void GetSchemaListsTheSampledTablesAndColumns()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                DataTable tables = core.GetSchemaTable("Tables", null);
                Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["TABLE_NAME"] == "people");
                DataTable columns = core.GetSchemaTable("Columns", new[] { null, null, "people" });
                Assert.Equal(new[] { "age", "id", "name" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]));
                Assert.Throws<ArgumentException>(() => core.GetSchemaTable("Nothing", null));
            }
        }
    }
}
