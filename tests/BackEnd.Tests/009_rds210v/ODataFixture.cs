using System;
using System.Data.CData.OData;
using Stubs.OData;

namespace BackEnd.Tests.rds210v {
  /// <summary>
  /// A stand-in OData service with a few people, and connections to it that start right behind
  /// the licence check: the connection builds its implementation (Initialize) and the
  /// implementation connects, as Open does once the check has passed.
  /// </summary>
  internal sealed class ODataFixture : IDisposable {
    public readonly ODataService Service = new ODataService();

    public ODataFixture() {
      Service.Add("People", "Name", "Ann", "Age", 34, "City", "Oslo");
      Service.Add("People", "Name", "Bob", "Age", 27, "City", "Rome");
      Service.Add("People", "Name", "Cid", "Age", 45, "City", "Oslo");
      Service.Add("People", "Name", "Dee", "Age", 19, "City", "Lima");
      Service.Add("People", "Name", "Eve", "Age", 52, "City", "Oslo");
      Service.Add("Orders", "Amount", 12.5m, "Placed", "2021-03-01T10:00:00Z");
      Service.Add("Orders", "Amount", 99m, "Placed", "2021-04-02T11:30:00Z");
    }

    public string ConnectionString(string extra = "") {
      return "URL=" + Service.Url + ";" + extra;
    }

    public ODataConnection Connect(string extra = "") {
      ODataConnection conn = new ODataConnection(ConnectionString(extra));
      conn.Initialize();
      conn.connectionImplementation.open();
      return conn;
    }

    public void Dispose() {
      Service.Dispose();
    }
  }
}
