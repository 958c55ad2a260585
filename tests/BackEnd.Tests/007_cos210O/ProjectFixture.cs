using System;
using System.Data.CData.MicrosoftProject;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Stubs.Project;

namespace BackEnd.Tests.cos210O {
  /// <summary>
  /// A stand-in Project Server site with a few records, and connections to it through the URL
  /// setting.
  /// </summary>
  internal sealed class ProjectFixture : IDisposable {
    public readonly ProjectServer Server = new ProjectServer();
    public readonly string ProjectId;
    public readonly string PeriodId;

    public ProjectFixture() {
      ProjectId = (string)Server.Add("Projects", "Name", "Bridge", "IsCheckedOut", false)["Id"];
      Server.Add("Projects", "Name", "Tunnel", "IsCheckedOut", false);
      PeriodId = (string)Server.Add("TimeSheetPeriods", "Name", "Week 1", "Start", "2026-01-05T00:00:00")["Id"];
      Server.Add("Phases", "Name", "Create");
      Server.Sets["Stages"] = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
      Server.Sets["TimeSheets"] = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
    }

    public string CookieSignIn(string extra = "") {
      return "URL=" + Server.Url + ";User=" + Server.User + ";Password=" + Server.Password + ";" + extra;
    }

    public MicrosoftProjectConnection Open(string connectionString) {
      MicrosoftProjectConnection conn = new MicrosoftProjectConnection(connectionString);
      conn.Open();
      return conn;
    }

    /// <summary>
    /// The stand-in token service at its fixed host, behind a proxy on this machine, with a
    /// self-signed certificate for that host; thumbprint is what SSLServerCert accepts.
    /// </summary>
    public AccessControlService StartTokenService(out string thumbprint) {
      string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "acs-standin-" + Guid.NewGuid().ToString("N"));
      System.IO.Directory.CreateDirectory(folder);
      OpenSsl(folder, "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=" + AccessControlService.Host);
      OpenSsl(folder, "pkcs12 -export -out server.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
      X509Certificate2 certificate = new X509Certificate2(System.IO.Path.Combine(folder, "server.pfx"), "pw");
      thumbprint = certificate.Thumbprint;
      return new AccessControlService(Server, certificate);
    }

    private static void OpenSsl(string folder, string arguments) {
      ProcessStartInfo start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
      using (Process process = Process.Start(start)) {
        process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0) throw new InvalidOperationException("openssl " + arguments + " failed");
      }
    }

    public void Dispose() {
      Server.Dispose();
    }
  }
}
