using System;
using System.Data.CData.MicrosoftProject;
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

    public void Dispose() {
      Server.Dispose();
    }
  }
}
