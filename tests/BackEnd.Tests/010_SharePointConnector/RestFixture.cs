using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using SharePointConnector;
using Stubs.Rest;

namespace BackEnd.Tests.SharePointConnector
{
    /// <summary>
    /// The stand-in REST source with five people, and the core connection a passed licence check
    /// would open on it (the tests start right behind RESTConnection.ValidateLicense).
    /// </summary>
    internal static class RestFixture
    {
        public static RestSourceServer Server()
        {
            RestSourceServer server = new RestSourceServer();
            for (int i = 1; i <= 5; i++)
            {
                server.Add("people", new Dictionary<string, object> { { "name", "Person " + i }, { "age", 20 + i } });
            }
            return server;
        }

        public static CoreConnection Open(string connectionString)
        {
            CoreConnection core = new CoreConnection(connectionString);
            core.Connect();
            return core;
        }

        /// <summary>A self-signed certificate for the host (made with openssl) in a new folder: cert.pem, key.pem and cert.pfx (password pw).</summary>
        public static X509Certificate2 Certificate(string host, out string folder)
        {
            folder = TempFolder();
            foreach (string arguments in new[] { "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=" + host,
                "pkcs12 -export -out cert.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
            {
                var start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var process = Process.Start(start))
                {
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
            }
            return new X509Certificate2(Path.Combine(folder, "cert.pfx"), "pw");
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rest010_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
