using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using bj210Q;
using EvdeFen.JIRA;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    /// <summary>The stored procedures, run as the operation StoredProcedureOperation runs them (operationName).</summary>
    public class ProcedureTests {
        [Fact]
        public void TimeTrackingSettingsAndProviderAreSetAndRead() {
            using (var site = new JiraStandIn()) {
                site.Collections["timetracking"].Add(new Newtonsoft.Json.Linq.JObject { ["key"] = "tempo", ["name"] = "Tempo" });
                var session = new JiraSession(JiraSession.Basic(site));

                // Procedure parameters follow operationName as name and value pairs.
                var set = session.Context(null, "operationName", "SetTimeTrackingSettings", "workingHoursPerDay", "7.5", "workingDaysPerWeek", "4", "timeFormat", "days", "defaultUnit", "hour");
                new StoredProcedureOperation().RunStep(set);
                // Success comes back as the text "true".
                Assert.Equal("true", Assert.Single(set.Rows).GetValue("Success"));

                var get = session.Context(null, "operationName", "GetTimeTrackingSettings");
                new StoredProcedureOperation().RunStep(get);
                var options = Assert.Single(get.Rows);
                Assert.Equal("7.5", options.GetValue("workingHoursPerDay"));
                Assert.Equal("days", options.GetValue("timeFormat"));

                var select = session.Context(null, "operationName", "SelectTimeTrackingProvider", "Key", "tempo");
                new StoredProcedureOperation().RunStep(select);
                // Selecting by key makes that provider the site's current one.
                Assert.Equal("Tempo", (string)site.TimeTracking["name"]);
            }
        }

        [Fact]
        public void TimeTrackingSettingsRefuseAHoursValueThatIsNotANumber() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // "eight" is not a number: the call fails and the site's hours stay at 8, so
                // nothing was changed.
                var set = session.Context(null, "operationName", "SetTimeTrackingSettings", "workingHoursPerDay", "eight", "workingDaysPerWeek", "5");
                Assert.Throws<EvdeFenException>(() => new StoredProcedureOperation().RunStep(set));
                Assert.Equal(8, (int)site.TimeTrackingOptions["workingHoursPerDay"]);
            }
        }

        [Fact]
        public void UnknownTimeTrackingProviderIsTheSitesError() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var select = session.Context(null, "operationName", "SelectTimeTrackingProvider", "Key", "nobody");
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new StoredProcedureOperation().RunStep(select));
                // The error carries the site's refusal, which names the unknown key.
                Assert.Contains("nobody", ex.Message);
            }
        }

        [Fact]
        public void ValidateAccountSettingsChecksTheCredentials() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // ValidateAccountSettings reads BaseApiUrl from the properties, so it is set here
                // before the call.
                session.Properties.Set("BaseApiUrl", site.Url + "/rest/api/2/");
                new ValidateAccountSettings().Execute(session.Properties);

                var wrong = new JiraSession("Url=" + site.Url + ";User=admin;Password=nope");
                wrong.Properties.Set("BaseApiUrl", site.Url + "/rest/api/2/");
                // With the wrong password the failure is an HttpStatusException holding the site's
                // 401.
                var ex = Assert.Throws<HttpStatusException>(() => new ValidateAccountSettings().Execute(wrong.Properties));
                Assert.Equal(401, ex.GetStatusCode());
            }
        }

        [Fact]
        public void OAuth1AuthorizationUrlAccessTokenAndRefresh() {
            using (var site = new JiraStandIn()) {
                string pfx = SigningCertificate();
                // The site checks signatures against the public certificate written next to the
                // PFX.
                site.OAuthConsumerCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(Path.Combine(Path.GetDirectoryName(pfx), "cert.pem"));
                string connection = "Url=" + site.Url + ";OAuthClientId=" + site.OAuthConsumerKey + ";OAuthVersion=1.0;CertificateStore=" + pfx + ";CertificateStoreType=PFXFILE;CertificateStorePassword=pw";
                var session = new JiraSession(connection);
                Assert.Equal(site.Url + "/plugins/servlet/oauth/request-token", session.Settings.Get("request_token_url"));

                var url = session.Context(null, "operationName", "GetOAuthAuthorizationURL");
                new StoredProcedureOperation().RunStep(url);
                string authorizationUrl = url.Rows.Single().GetValue("url");
                Assert.StartsWith(site.Url + "/plugins/servlet/oauth/authorize?oauth_token=", authorizationUrl);
                // The authorization URL's only query value is oauth_token, so the text after the
                // first '=' is the request token, unescaped.
                string requestToken = Uri.UnescapeDataString(authorizationUrl.Substring(authorizationUrl.IndexOf('=') + 1));

                string verifier = site.Authorize(requestToken);
                var token = session.Context(null, "operationName", "GetOAuthAccessToken", "AuthToken", requestToken, "OAuthVerifier", verifier);
                new StoredProcedureOperation().RunStep(token);
                var granted = token.Rows.Single();
                Assert.StartsWith("at-", granted.GetValue("OAuthAccessToken"));
                Assert.StartsWith("sh-", granted.GetValue("OAuthRefreshToken"));

                // A refresh takes both tokens and must return a different access token.
                var refresh = session.Context(null, "operationName", "RefreshOAuthAccessToken", "OAuthAccessToken", granted.GetValue("OAuthAccessToken"), "OAuthRefreshToken", granted.GetValue("OAuthRefreshToken"));
                new StoredProcedureOperation().RunStep(refresh);
                Assert.NotEqual(granted.GetValue("OAuthAccessToken"), refresh.Rows.Single().GetValue("OAuthAccessToken"));

                // The exchange has spent the request token, so using it again is refused with
                // token_rejected.
                var reused = session.Context(null, "operationName", "GetOAuthAccessToken", "AuthToken", requestToken, "OAuthVerifier", verifier);
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new StoredProcedureOperation().RunStep(reused));
                Assert.Contains("token_rejected", ex.Message);

                // Requests signed with the refreshed token and its secret must pass the connection
                // test.
                var signed = new JiraSession(connection + ";AuthScheme=OAuth;OAuthAccessToken=" + refresh.Rows.Single().GetValue("OAuthAccessToken") + ";OAuthAccessTokenSecret=" + refresh.Rows.Single().GetValue("OAuthAccessTokenSecret")).Context(null);
                new TestConnectionOperation().RunStep(signed);
                Assert.Equal("admin", signed.Rows.Single().GetValue("name"));
            }
        }

        [Fact]
        public void OAuth1RequestSignedWithAnotherKeyIsRefused() {
            using (var site = new JiraStandIn()) {
                string registered = SigningCertificate();
                site.OAuthConsumerCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(Path.Combine(Path.GetDirectoryName(registered), "cert.pem"));
                // A second key pair that the site never registered signs the requests, so the
                // site's check fails with signature_invalid.
                string other = SigningCertificate();
                var session = new JiraSession("Url=" + site.Url + ";OAuthClientId=" + site.OAuthConsumerKey + ";OAuthVersion=1.0;CertificateStore=" + other + ";CertificateStoreType=PFXFILE;CertificateStorePassword=pw");
                var url = session.Context(null, "operationName", "GetOAuthAuthorizationURL");
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new StoredProcedureOperation().RunStep(url));
                Assert.Contains("signature_invalid", ex.Message);
            }
        }

        [Fact]
        public void OAuth2AuthorizationUrlCarriesAudienceAndConsent() {
            using (var site = new JiraStandIn()) {
                // OAuth 2.0 authorizes at auth.atlassian.com whatever Url is given.
                var session = new JiraSession("Url=" + site.Url + ";OAuthClientId=client-2;CallbackURL=http://127.0.0.1/cb;OAuthVersion=2.0;cloudId=cloud-1");
                Assert.Equal("https://auth.atlassian.com/authorize", session.Settings.Get("authorize_url"));

                var context = session.Context(null, "operationName", "GetOAuthAuthorizationURL");
                new StoredProcedureOperation().RunStep(context);
                string url = context.Rows.Single().GetValue("URL");
                Assert.StartsWith("https://auth.atlassian.com/authorize?", url);
                Assert.Contains("client_id=client-2", url);
                Assert.Contains("audience=api.atlassian.com", url);
                Assert.Contains("prompt=consent", url);
            }
        }

        [Fact]
        public void OAuth2TokenIsGrantedAndRefreshedThenReachesTheCloudSite() {
            using (var site = new JiraStandIn()) {
                string pfx = SigningCertificate();
                // The proxy answers for the Atlassian hosts with the fresh certificate, and
                // SSLServerCert names its cert.pem so the client accepts it.
                using (var proxy = new AtlassianProxy(site, new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx, "pw"))) {
                    string through = ";ProxyServer=127.0.0.1;ProxyPort=" + proxy.Port + ";SSLServerCert=" + Path.Combine(Path.GetDirectoryName(pfx), "cert.pem");
                    var session = new JiraSession("Url=" + site.Url + ";OAuthClientId=client-2;OAuthClientSecret=s;OAuthVersion=2.0" + through);
                    Assert.Equal("https://auth.atlassian.com/oauth/token", session.Settings.Get("access_token_url"));

                    var get = session.Context(null, "operationName", "GetOAuthAccessToken", "OAuthVerifier", site.IssueCode());
                    new StoredProcedureOperation().RunStep(get);
                    var granted = get.Rows.Single();
                    Assert.StartsWith("bearer-", granted.GetValue("OAuthAccessToken"));
                    // The connection string gives no cloudId; the grant step finds it.
                    Assert.Equal("cloud-1", granted.GetValue("cloudId"));

                    var refresh = session.Context(null, "operationName", "RefreshOAuthAccessToken", "OAuthRefreshToken", granted.GetValue("OAuthRefreshToken"));
                    new StoredProcedureOperation().RunStep(refresh);
                    string token = refresh.Rows.Single().GetValue("OAuthAccessToken");
                    Assert.NotEqual(granted.GetValue("OAuthAccessToken"), token);

                    var cloud = new JiraSession("Url=" + site.Url + ";AuthScheme=OAuth;OAuthClientId=client-2;OAuthVersion=2.0;OAuthAccessToken=" + token + through);
                    var me = cloud.Context(null);
                    new TestConnectionOperation().RunStep(me);
                    Assert.Equal("admin", me.Rows.Single().GetValue("name"));
                    // Each tunnelled connection is recorded in order: token requests go to
                    // auth.atlassian.com, and the data calls, this connection test included, go to
                    // api.atlassian.com.
                    Assert.Equal(new[] { "auth.atlassian.com", "api.atlassian.com", "auth.atlassian.com", "api.atlassian.com", "api.atlassian.com" }, proxy.Connected.ToArray());
                }
            }
        }

        [Fact]
        public void OAuth2CodeIsUsedOnce() {
            using (var site = new JiraStandIn()) {
                string pfx = SigningCertificate();
                using (var proxy = new AtlassianProxy(site, new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx, "pw"))) {
                    // SSLServerCert=* accepts whatever certificate the proxy presents.
                    var session = new JiraSession("Url=" + site.Url + ";OAuthClientId=client-2;OAuthVersion=2.0;cloudId=cloud-1;ProxyServer=127.0.0.1;ProxyPort=" + proxy.Port + ";SSLServerCert=*");
                    string code = site.IssueCode();
                    new StoredProcedureOperation().RunStep(session.Context(null, "operationName", "GetOAuthAccessToken", "OAuthVerifier", code));
                    var again = session.Context(null, "operationName", "GetOAuthAccessToken", "OAuthVerifier", code);
                    // A second exchange of the same code is refused with HTTP 400.
                    var ex = Assert.Throws<HttpStatusException>(() => new StoredProcedureOperation().RunStep(again));
                    Assert.Equal(400, ex.GetStatusCode());
                }
            }
        }

        /// <summary>A self-signed RSA certificate in a PFX file (made with openssl), the consumer's signing key.</summary>
        private static string SigningCertificate() {
            // Each call gets a fresh folder so two key pairs never overwrite each other's files,
            // as the signature test needs both.
            string folder = Path.Combine(Path.GetTempPath(), "jira-consumer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // -nodes leaves key.pem unencrypted, and the certificate lasts one day.
            Run(folder, "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=jira-consumer");
            // Legacy SHA1-3DES protection and a SHA1 MAC are asked for explicitly instead of the
            // newer OpenSSL defaults, which not every PFX loader reads.
            Run(folder, "pkcs12 -export -out consumer.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            return Path.Combine(folder, "consumer.pfx");
        }

        private static void Run(string folder, string arguments) {
            var start = new System.Diagnostics.ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(start)) {
                // Standard error is drained before the wait, so a full pipe cannot stall openssl
                // and hang the wait.
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit fails the test here rather than later on a missing file.
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
