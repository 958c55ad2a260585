using System;
using System.Collections.Generic;
using System.IO;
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

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rest010_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
