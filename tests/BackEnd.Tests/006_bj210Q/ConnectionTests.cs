using System.Linq;
using bj210Q;
using EvdeFen.JIRA;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    public class ConnectionTests {
        [Fact]
        public void BasicConnectionTestsItselfAgainstMyself() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // With no AuthScheme the session settles on Basic, and because the site is not
                // Cloud, IsCloudInstance is "false".
                Assert.Equal("Basic", session.Settings.Get("authscheme"));
                Assert.Equal("false", session.Settings.Get("IsCloudInstance"));

                var context = session.Context(null);
                new TestConnectionOperation().RunStep(context);

                var me = Assert.Single(JiraSession.Rows(context));
                Assert.Equal("admin", me.GetValue("name"));
                Assert.Contains("GET /rest/api/2/myself", site.Requests);
            }
        }

        [Fact]
        public void LdapConnectionLogsInOnceAndRunsOnTheSessionCookie() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site, "AuthScheme=LDAP"));
                Assert.Equal("JSESSIONID", session.Settings.Get("cookiename"));
                Assert.Equal("true", session.Settings.Get("IsLDAP"));

                // The password changes after the login done at construction, so the test
                // connection has to run on the session cookie; exactly one login request is
                // expected.
                site.Password = "changed";
                var context = session.Context(null);
                new TestConnectionOperation().RunStep(context);

                Assert.Equal("admin", Assert.Single(JiraSession.Rows(context)).GetValue("name"));
                Assert.Single(site.Requests, r => r.StartsWith("POST /rest/gadget/1.0/login"));
            }
        }

        [Fact]
        public void LdapLoginSendsAPasswordWithAnAmpersandWhole() {
            using (var site = new JiraStandIn()) {
                // The ampersand and the plus must not split or alter the password in the login
                // form; the cookie name being set shows the login went through.
                site.Password = "se&cret+1";
                var session = new JiraSession(JiraSession.Basic(site, "AuthScheme=LDAP"));
                Assert.Equal("JSESSIONID", session.Settings.Get("cookiename"));
            }
        }

        [Fact]
        public void CloudSiteIsDetectedFromServerInfoAndTakesTheApiToken() {
            using (var site = new JiraStandIn()) {
                site.DeploymentType = "Cloud";
                site.Password = "api-token-1";
                // The trailing slash on Url is dropped, and the ApiToken is taken as the password.
                var session = new JiraSession("Url=" + site.Url + "/;User=admin;ApiToken=api-token-1");
                Assert.Equal("true", session.Settings.Get("IsCloudInstance"));
                Assert.Equal("api-token-1", session.Settings.Get("password"));
                Assert.Equal(site.Url, session.Settings.Get("url"));
            }
        }

        [Fact]
        public void CloudSiteWithoutApiTokenIsRefused() {
            using (var site = new JiraStandIn()) {
                site.DeploymentType = "Cloud";
                // On a Cloud site a Password is not enough; the refusal asks for an APIToken.
                var ex = Assert.Throws<EvdeFenException>(() => new JiraSession("Url=" + site.Url + ";User=admin;Password=secret;AuthScheme=Basic"));
                Assert.Contains("APIToken", ex.Message);
            }
        }

        [Fact]
        public void LdapIsRefusedForCloudSites() {
            using (var site = new JiraStandIn()) {
                site.DeploymentType = "Cloud";
                var ex = Assert.Throws<EvdeFenException>(() => new JiraSession(JiraSession.Basic(site, "AuthScheme=LDAP")));
                // LDAP against a Cloud site fails at construction with code 401.
                Assert.Equal("401", ex.GetCode());
            }
        }

        [Fact]
        public void WrongPasswordFailsTheConnectionTestWithTheSitesRefusal() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession("Url=" + site.Url + ";User=admin;Password=wrong");
                // Construction succeeds with the wrong password; only the connection test reaches
                // the site and carries back its 401.
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new TestConnectionOperation().RunStep(session.Context(null)));
                Assert.Equal("401", ex.GetCode());
            }
        }

        [Fact]
        public void MissingUrlIsRequired() {
            // Without Url the session cannot be built at all.
            var ex = Assert.Throws<EvdeFenException>(() => new JiraSession("User=admin;Password=secret"));
            Assert.Contains("url connection property is required", ex.Message);
        }
    }
}
