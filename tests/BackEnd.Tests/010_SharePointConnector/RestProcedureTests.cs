using System;
using System.Collections.Generic;
using System.Data.CData.REST;
using System.IO;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestProcedureTests
    {
        private static Dictionary<string, string> Exec(CoreConnection core, string sql)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = new RESTDataReader(core.ExecuteQuery(sql, null, 0), null, 0))
            {
                Assert.True(reader.Read());
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    values[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetString(i);
                }
            }
            return values;
        }

        [Fact]
        public void CreateSchemaWritesTheTableScriptToTheFolder()
        {
            using (var server = RestFixture.Server())
            {
                string folder = RestFixture.TempFolder();
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                Exec(core, "EXEC CreateSchema TableName = 'people', FileLocation = '" + folder + "'");
                string script = File.ReadAllText(Path.Combine(folder, "people.rsd"));
                Assert.Contains("name", script);
                Assert.Contains("age", script);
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
                var refreshed = Exec(core, "EXEC RefreshOAuthAccessToken OAuthRefreshToken = '" + token["OAuthRefreshToken"] + "'");
                Assert.NotEqual(token["OAuthAccessToken"], refreshed["OAuthAccessToken"]);
                Assert.ThrowsAny<Exception>(() => Exec(core, "EXEC RefreshOAuthAccessToken OAuthRefreshToken = '" + token["OAuthRefreshToken"] + "'"));
            }
        }
    }
}
