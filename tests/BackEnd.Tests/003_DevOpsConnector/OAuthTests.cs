using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DevOpsConnector;
using EvdeFen.Sql;
using Stubs.DevOps;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>
    /// In the cloud edition: the OAuth token procedures and the opening of a connection signed in with the token,
    /// each reaching the fixed cloud hosts (login.microsoftonline.com, dev.azure.com) only through the part's
    /// ProxyServer/ProxyPort settings, trusting the TLS-ending proxy stand-in by its SSLServerCert setting.
    /// </summary>
    public class OAuthTests
    {
        private static ObjectDictionary Inputs(params string[] pairs)
        {
            var inputs = new ObjectDictionary();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                inputs.G(pairs[i], pairs[i + 1]);
            }
            return inputs;
        }

        private static string Through(AzureCloudProxy proxy, string trusted)
        {
            return ";ProxyAutoDetect=false;ProxyServer=127.0.0.1;ProxyPort=" + proxy.Port + ";SSLServerCert=" + trusted;
        }

        [Fact]
        public void TokenIsGrantedAndRefreshedThenConnectOnOpenListsTheProjectsWithIt()
        {
            using (var session = new DevOpsSession())
            using (var proxy = new AzureCloudProxy(session.Server, Certificate(session.Folder)))
            {
                string cloud = "Organization=org;AuthScheme=OAuth;OAuthClientId=client;OAuthClientSecret=secret;AzureTenant=contoso;CallbackURL=http://localhost:33333"
                    + Through(proxy, Path.Combine(session.Folder, "cert.pem"));
                var granted = DevOpsStart.Procedure(DevOpsStart.Open(cloud), "GetOAuthAccessToken", Inputs("Verifier", session.Server.IssueAuthorizationCode())).Single();
                Assert.Contains(granted.GetValue("OAuthAccessToken"), session.Server.IssuedAccessTokens);
                Assert.Equal("3600", granted.GetValue("ExpiresIn"));

                var refreshed = DevOpsStart.Procedure(DevOpsStart.Open(cloud), "RefreshOAuthAccessToken", Inputs("OAuthRefreshToken", granted.GetValue("OAuthRefreshToken"))).Single();
                string token = refreshed.GetValue("OAuthAccessToken");
                Assert.NotEqual(granted.GetValue("OAuthAccessToken"), token);

                var output = new StringWriter();
                DevOpsStart.Run(cloud + ";OAuthAccessToken=" + token + ";ConnectOnOpen=true", new[] { "open" }, output);
                Assert.Equal("Opened", output.ToString().Trim());
                Assert.Equal(new[] { "login.microsoftonline.com", "login.microsoftonline.com", "dev.azure.com" }, proxy.Connected.ToArray());
                Assert.Contains(session.Server.Requests, r => r.StartsWith("POST /contoso/oauth2/token"));
                Assert.Contains(session.Server.Requests, r => r.StartsWith("GET /org/_apis/projects"));
            }
        }

        [Fact]
        public void AnUntrustedProxyCertificateStopsTheTokenRequestBeforeItIsSent()
        {
            using (var session = new DevOpsSession())
            using (var proxy = new AzureCloudProxy(session.Server, Certificate(session.Folder)))
            {
                string other = Path.Combine(session.Folder, "other");
                Directory.CreateDirectory(other);
                Certificate(other);
                string cloud = "Organization=org;AuthScheme=OAuth;OAuthClientId=client;OAuthClientSecret=secret" + Through(proxy, Path.Combine(other, "cert.pem"));
                Assert.Throws<DataAccessException>(() => DevOpsStart.Procedure(DevOpsStart.Open(cloud), "GetOAuthAccessToken", Inputs("Verifier", session.Server.IssueAuthorizationCode())));
                Assert.Empty(session.Server.Requests);
                Assert.Empty(session.Server.IssuedAccessTokens);
            }
        }

        [Fact]
        public void ARefreshTokenTheServiceNeverIssuedIsRefused()
        {
            using (var session = new DevOpsSession())
            using (var proxy = new AzureCloudProxy(session.Server, Certificate(session.Folder)))
            {
                string cloud = "Organization=org;AuthScheme=OAuth;OAuthClientId=client" + Through(proxy, "*");
                var ex = Assert.Throws<DataAccessException>(() => DevOpsStart.Procedure(DevOpsStart.Open(cloud), "RefreshOAuthAccessToken", Inputs("OAuthRefreshToken", "rt-unknown")));
                Assert.Contains("invalid_grant", ex.Message);
                Assert.Empty(session.Server.IssuedAccessTokens);
            }
        }

        /// <summary>The authorization-code handler with its token request counted.</summary>
        private sealed class CountingAuthCodeHandler : AzureAuthCodeHandler
        {
            internal int TokenRequests;
            protected internal override void OnConfigured() { TokenRequests++; }
        }

        [Fact]
        public void TheAuthorizationCodeHandlerRequestsTheTokenOnceOutsideAzureAD()
        {
            var context = new RequestContext();
            context.SetObject("connection", DevOpsStart.Open("Organization=org;AuthScheme=OAuth;OAuthClientId=client;OAuthClientSecret=secret;OAuthAccessTokenUrl=http://127.0.0.1/token"));
            context.SetInputItem(context.CreateItem());
            var handler = new CountingAuthCodeHandler();
            handler.Execute(context);
            Assert.Equal(1, handler.TokenRequests);
        }

        /// <summary>The tenant of the AzureTenant setting is the handlers' tenant when AzureADTenant is left empty.</summary>
        [Fact]
        public void TheAzureTenantSettingIsKeptWhenTheFallbackIsEmpty()
        {
            var handler = new OAuthHandlerBase { dcr = DevOpsStart.Open("Organization=org;AuthScheme=OAuth;AzureTenant=contoso"), dcn = new MutableRow() };
            handler.LoadSettings();
            Assert.Equal("contoso", handler.AzureTenant);
        }

        /// <summary>With an Azure resource, the tenant is handed on as the tenant and the OAuth version stays the version.</summary>
        [Fact]
        public void WithAResourceTheTenantIsHandedOnBesideTheOAuthVersion()
        {
            var handler = new OAuthHandlerBase { dcr = DevOpsStart.Open("Organization=org;AuthScheme=OAuth;OAuthVersion=2.0;AzureResource=https://resource;AzureTenant=contoso"), dcn = new MutableRow() };
            handler.LoadSettings();
            handler.ApplySettings();
            Assert.Equal("2.0", handler.dcn.Dz("version"));
            Assert.Equal("contoso", handler.dcn.Dz("tenant"));
        }

        /// <summary>A self-signed certificate (made with openssl) in the folder: cert.pem, and the proxy's key in proxy.pfx.</summary>
        internal static X509Certificate2 Certificate(string folder)
        {
            Run(folder, "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=dev.azure.com");
            Run(folder, "pkcs12 -export -out proxy.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            return new X509Certificate2(Path.Combine(folder, "proxy.pfx"), "pw");
        }

        private static void Run(string folder, string arguments)
        {
            var start = new System.Diagnostics.ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
