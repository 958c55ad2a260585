// Starts one named stand-in of stubs/ on 127.0.0.1 at the port given on its command line, for the README's start
// lines: StandIn <name> <port>. Where a stand-in comes with a second server (the roadmap service's proxy, the DevOps
// server's cloud proxy, the Project site's token service), that one listens at <port>+1. It seeds the few records the
// README's lines read through the stand-in's own Add... members, prints the address and what a start line needs from
// it (the tokens, tenant and ids it issued, the SSLServerCert setting of a TLS-ending proxy), and runs until Enter,
// or, without a standard input, until it is killed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Stubs.Runner
{
    public static class Program
    {
        private static readonly string[] Names = { "roadmap", "odata", "jira", "devops", "project", "hubspot", "rest", "sharepoint", "excel", "salesforce", "xero" };

        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || Array.IndexOf(Names, args[0].ToLowerInvariant()) < 0 || !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("usage: StandIn <name> <port>");
                Console.Error.WriteLine("names: " + string.Join(", ", Names));
                return 2;
            }
            var started = new List<IDisposable>();
            switch (args[0].ToLowerInvariant())
            {
                case "roadmap":
                    var roadmap = new DALRITRO.RoadmapServer(port);
                    var proxy = new DALRITRO.ProxyServer(port + 1);
                    started.Add(roadmap); started.Add(proxy);
                    Console.WriteLine("roadmap service: " + roadmap.BaseUri);
                    Console.WriteLine("its HTTP proxy: " + proxy.Address);
                    break;
                case "odata":
                    var odata = new OData.ODataService(port);
                    started.Add(odata);
                    odata.Add("People", "Name", "Ann", "Age", 31, "City", "Oslo");
                    odata.Add("People", "Name", "Bob", "Age", 25, "City", "Rome");
                    Console.WriteLine("OData service: " + odata.Url + " (People: Ann, Bob)");
                    break;
                case "jira":
                    var jira = new Jira.JiraStandIn(port);
                    started.Add(jira);
                    jira.AddIssue("PRJ", "First issue");
                    jira.AddIssue("PRJ", "Second issue", "Bug");
                    jira.AddIssue("OTH", "Elsewhere");
                    Console.WriteLine("JIRA site: " + jira.Url + " (User=" + jira.User + ";Password=" + jira.Password + "; issues PRJ-1, PRJ-2, OTH-1)");
                    break;
                case "devops":
                    var devops = new DevOps.DevOpsServer("org", port);
                    var cloud = new DevOps.AzureCloudProxy(devops, Certificate("dev.azure.com", port + 1), port + 1);
                    started.Add(devops); started.Add(cloud);
                    string project = devops.AddProject("Alpha", "The first project");
                    devops.AddRepository(project, "alpha-repo");
                    devops.AddQuery(project, "Active Bugs", new[] { "System.Id", "System.Title", "System.State" }, "System.State", "Active");
                    devops.AddProject("Beta", "The second project");
                    var items = devops.AddEntitySet("WorkItems", "WorkItem", "WorkItemId", "WorkItemId", "Edm.Int32", "Title", "Edm.String", "ChangedDate", "Edm.DateTimeOffset");
                    items.Rows.Add(new Dictionary<string, object> { { "WorkItemId", 1 }, { "Title", "Item 1" }, { "ChangedDate", "2026-01-01T08:00:00Z" } });
                    items.Rows.Add(new Dictionary<string, object> { { "WorkItemId", 2 }, { "Title", "Item 2" }, { "ChangedDate", "2026-01-02T08:00:00Z" } });
                    Console.WriteLine("Azure DevOps server: " + devops.Url + " (Organization=" + devops.Organization + "; projects Alpha, Beta)");
                    Console.WriteLine("PersonalAccessToken=" + devops.PersonalAccessToken);
                    Console.WriteLine("ProjectId=" + project + " (Alpha: its saved query Active Bugs, its analytics view WorkItems)");
                    Console.WriteLine("cloud proxy: ProxyAutoDetect=false;ProxyServer=127.0.0.1;ProxyPort=" + cloud.Port + ";SSLServerCert=" + CertificateFile("dev.azure.com", port + 1));
                    break;
                case "project":
                    var site = new Project.ProjectServer(port);
                    var tokens = new Project.AccessControlService(site, Certificate(Project.AccessControlService.Host, port + 1), port + 1);
                    started.Add(site); started.Add(tokens);
                    site.Add("Projects", "Name", "Plan A");
                    Console.WriteLine("Project Server site: " + site.Url + " (User=" + site.User + ";Password=" + site.Password + ")");
                    Console.WriteLine("token service: ProxyServer=127.0.0.1;ProxyPort=" + tokens.Port + ";SSLServerCert=" + CertificateFile(Project.AccessControlService.Host, port + 1) + " (client " + tokens.ClientId + ", secret " + tokens.ClientSecret + ")");
                    break;
                case "hubspot":
                    var hubspot = new HubSpot.HubSpotStandIn(Certificate("api.hubapi.com", port), port);
                    started.Add(hubspot);
                    hubspot.Add("contacts", "email", "ann@example.com", "firstname", "Ann");
                    hubspot.Add("contacts", "email", "bob@example.com", "firstname", "Bob");
                    Console.WriteLine("HubSpot API (a TLS-ending proxy): ProxyServer=127.0.0.1;ProxyPort=" + hubspot.Port + ";SSLServerCert=" + CertificateFile("api.hubapi.com", port));
                    Console.WriteLine("APIKey=" + hubspot.ApiKey + " (contacts ann@example.com, bob@example.com)");
                    break;
                case "rest":
                    var rest = new Rest.RestSourceServer(port);
                    started.Add(rest);
                    rest.Add("people", new Dictionary<string, object> { { "name", "Ann" }, { "city", "Oslo" } }, new Dictionary<string, object> { { "name", "Bob" }, { "city", "Rome" } });
                    Console.WriteLine("REST source: " + rest.Url + " (people.json, people.xml, people.csv: Ann, Bob)");
                    break;
                case "sharepoint":
                    var sharepoint = new SharePoint.SharePointStandIn(port);
                    started.Add(sharepoint);
                    sharepoint.AddList("Tasks", "Tasks", 2);
                    sharepoint.AddItem("Tasks", new Dictionary<string, string> { { "Title", "First task" } });
                    sharepoint.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Second task" } });
                    Console.WriteLine("SharePoint site: " + sharepoint.Url + " (list Tasks: two items)");
                    break;
                case "excel":
                    var files = new Excel.WorkbookFileServer(port);
                    started.Add(files);
                    string folder = Folder("excel", port);
                    files.Put("people.xlsx", File.ReadAllBytes(BackEnd.Tests.ConnectorMetadata.Workbooks.People(folder)));
                    Console.WriteLine("workbook files: " + files.BaseUrl + "people.xlsx (Sheet1: Name, Age, City; Sheet2; the range Ages)");
                    break;
                case "salesforce":
                    var salesforce = new Salesforce.SalesforceStandIn(port);
                    started.Add(salesforce);
                    salesforce.Seed("Account", "Name", "Volt Power", "Industry", "Energy");
                    salesforce.Seed("Account", "Name", "Paper Mill", "Industry", "Manufacturing");
                    Console.WriteLine("Salesforce (HTTPS): " + salesforce.BaseUrl + " (LoginURL=" + salesforce.LoginUrl + ";SSLServerCert=*; User=" + salesforce.User + ";Password=" + salesforce.Password + ";Security Token=" + salesforce.SecurityToken + ")");
                    break;
                case "xero":
                    var xero = new Xero.XeroStandIn(port);
                    started.Add(xero);
                    xero.Add("Contacts", new Dictionary<string, string> { { "Name", "Bob" }, { "EmailAddress", "bob@example.com" } });
                    xero.Add("Contacts", new Dictionary<string, string> { { "Name", "Ann" }, { "EmailAddress", "ann@example.com" } });
                    Console.WriteLine("accounting API: http://" + xero.Host + ":" + xero.Port + "/ (Contacts Bob, Ann)");
                    Console.WriteLine("OAuthAccessToken=" + xero.IssueToken());
                    Console.WriteLine("Tenant=" + xero.TenantId);
                    break;
            }
            Console.WriteLine("Press Enter to stop.");
            if (Console.In.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            foreach (var server in started)
            {
                server.Dispose();
            }
            return 0;
        }

        /// <summary>The stand-in's own folder under the temporary folder (made when missing).</summary>
        private static string Folder(string name, int port)
        {
            string folder = Path.Combine(Path.GetTempPath(), "standin-" + name + "-" + port);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string CertificateFile(string host, int port)
        {
            return Path.Combine(Folder(host, port), "cert.pem");
        }

        /// <summary>A self-signed certificate for the host, made with openssl as the tests make theirs: cert.pem beside its key in proxy.pfx.</summary>
        private static X509Certificate2 Certificate(string host, int port)
        {
            string folder = Folder(host, port);
            foreach (string arguments in new[] {
                "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 30 -nodes -subj /CN=" + host,
                "pkcs12 -export -out proxy.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
            {
                var start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var process = Process.Start(start))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0) throw new InvalidOperationException("openssl " + arguments + ": " + error);
                }
            }
            return new X509Certificate2(Path.Combine(folder, "proxy.pfx"), "pw");
        }
    }
}
