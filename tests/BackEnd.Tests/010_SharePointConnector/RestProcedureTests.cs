using System;
using System.Collections.Generic;
using System.Data.CData.REST;
using System.IO;
using System.Linq;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestProcedureTests
    {
        private static Dictionary<string, string> Exec(CoreConnection core, string sql, params string[] namesAndValues)
        {
            // Values go in as @name parameters: namesAndValues holds name, value, name, value...
            EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                parameters.Add(new EvdeFen.Sql.QueryParameter("@" + namesAndValues[i], namesAndValues[i + 1]));
            }
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = new RESTDataReader(core.ExecuteQuery(sql, parameters, 0), null, 0))
            {
                Assert.True(reader.Read());
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    values[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetString(i);
                }
            }
            return values;
        }

        [Theory]
        [InlineData("people.json;Format=JSON;XPath=$.people", "people")]
        [InlineData("people.xml;Format=XML;XPath=/people/row", "row")]
        public void CreateSchemaWritesTheTableScriptToTheFolder(string settings, string table)
        {
            using (var server = RestFixture.Server())
            {
                string folder = RestFixture.TempFolder();
                CoreConnection core = RestFixture.Open("URI=" + server.Url + settings);
                Exec(core, "EXEC CreateSchema TableName = @table, FileLocation = @folder", "table", table, "folder", folder);
                string script = File.ReadAllText(Path.Combine(folder, table + ".rsd"));
                Assert.Contains("name", script);
                Assert.Contains("age", script);
            }
        }

        [Fact]
        public void CreateSchemaWithoutAFolderWritesToTheDefaultLocationInTheApplicationDataFolder()
        {
            // The builder's default Location is %APPDATA%\CData\REST Data Provider\Schema.
            using (var server = RestFixture.Server())
            {
                var connection = new RESTConnection("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                connection.Initialize();
                connection._coreConnection.Connect();
                string table = "people" + Guid.NewGuid().ToString("N");
                Exec(connection._coreConnection, "EXEC CreateSchema TableName = @table", "table", table);
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CData", "REST Data Provider", "Schema", table + ".rsd");
                Assert.True(File.Exists(file));
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("people.csv;Format=CSV", "TableName = 'people', FileLocation = '/tmp'", "The Format parameter must be set to either XML or JSON.")]
        [InlineData("people.xml;Format=XML;XPath=/people/row", "TableName = 'row'", "You must set the FileLocation parameter for the schema file to be generated.")]
        public void CreateSchemaIsRefusedWithoutAWriterOrAFolder(string settings, string arguments, string message)
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + settings);
                var refusal = Assert.ThrowsAny<Exception>(() => Exec(core, "EXEC CreateSchema " + arguments));
                Assert.Contains(message, refusal.Message);
            }
        }

        [Fact]
        public void AProcedureScriptInTheLocationTakesItsColumnsAndParametersFromItsInfo()
        {
            // The GET operation asks the procedure's own script (NAME.rsb, run in @info mode) for
            // its output columns; the parameters are the script's inputs.
            using (var server = RestFixture.Server())
            {
                string folder = RestFixture.TempFolder();
                File.WriteAllText(Path.Combine(folder, "PeopleNames.rsb"),
                    "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">"
                    + "<api:info title=\"PeopleNames\" desc=\"The names of the people.\"><input name=\"Tag\" required=\"true\" desc=\"A tag.\" />"
                    + "<output name=\"FullName\" xs:type=\"string\" other:xPath=\"name\" /></api:info>"
                    + "<api:set attr=\"XPath\" value=\"$.people\" /><api:call op=\"restadoGet\"><api:push /></api:call></api:script>");
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;Location=" + folder);
                using (var reader = new RESTDataReader(core.ExecuteQuery("EXEC PeopleNames Tag = 't'", null, 0), null, 0))
                {
                    Assert.Equal(new[] { "FullName" }, Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
                    List<string> names = new List<string>();
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                    // The count row the operation pushes first is not a result row.
                    Assert.Equal(Enumerable.Range(1, 5).Select(i => "Person " + i), names);
                }
                var parameters = core.GetProcedureParameters(null, null, "PeopleNames");
                Assert.Equal("Tag", Assert.Single(parameters).GetParameterName());
            }
        }

        [Fact]
        public void OpeningWithInitiateOAuthFetchesTheTokenTheSourceWants()
        {
            using (var server = RestFixture.Server())
            {
                server.RequireToken = true;
                string settings = "URI=" + server.Url + "people.json;Format=JSON;XPath=$.people;AuthScheme=OAuth;OAuthClientId=client;OAuthClientSecret=secret;"
                    + "OAuthAccessTokenURL=" + server.Url + "oauth2/token;OAuthGrantType=CLIENT;InitiateOAuth=";
                var refusal = Assert.ThrowsAny<Exception>(() => RestFixture.Open(settings + "OFF"));
                Assert.Contains("401", refusal.Message);
                CoreConnection core = RestFixture.Open(settings + "GETANDREFRESH");
                Assert.StartsWith("at-", core.GetConnectionProperty("oauthaccesstoken"));
                Assert.Equal(1, server.Requests.Count(r => r.StartsWith("POST /oauth2/token")));
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT name FROM people WHERE age = 21", null, 0), "people", 0))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("Person 1", reader.GetString(0));
                }
            }
        }

        [Fact]
        public void OAuthProceduresUseTheTokenAddress()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people;OAuthClientId=client;OAuthClientSecret=secret;"
                    + "OAuthAccessTokenURL=" + server.Url + "oauth2/token;OAuthAuthorizationURL=" + server.Url + "oauth2/authorize");
                var url = Exec(core, "EXEC GetOAuthAuthorizationURL CallbackURL = 'http://127.0.0.1:1/cb', State = 's1'");
                Assert.StartsWith(server.Url + "oauth2/authorize?", url["URL"]);
                Assert.Contains("state=s1", url["URL"]);
                var token = Exec(core, "EXEC GetOAuthAccessToken GrantType = 'CLIENT'");
                Assert.StartsWith("at-", token["OAuthAccessToken"]);
                var refreshed = Exec(core, "EXEC RefreshOAuthAccessToken OAuthRefreshToken = @token", "token", token["OAuthRefreshToken"]);
                Assert.NotEqual(token["OAuthAccessToken"], refreshed["OAuthAccessToken"]);
                Assert.ThrowsAny<Exception>(() => Exec(core, "EXEC RefreshOAuthAccessToken OAuthRefreshToken = @token", "token", token["OAuthRefreshToken"]));
            }
        }

        [Fact]
        public void DropboxTokenOperationsRunTheirOwnSteps()
        {
            // Dropbox has no service here: each of its token steps refuses under its own name.
            var context = new RSSBus.RSBContext();
            context.SetObject("connection", new CoreConnection("URI=dropbox://docs/people.json;OAuthClientId=client;OAuthClientSecret=secret"));
            foreach (var step in new[] { new[] { "RefreshOAuthAccessToken", "DropboxRefreshOperation" }, new[] { "GetOAuthAccessToken", "DropboxExchangeOperation" } })
            {
                var input = new RSSBus.RSBItem();
                input.SetAttr("operation", step[0]);
                Assert.Equal(step[1], Assert.Throws<RSSBus.RSBException>(() => context.GetFeed(new ConnectOperation(), input)).Code);
            }
        }
    }
}
