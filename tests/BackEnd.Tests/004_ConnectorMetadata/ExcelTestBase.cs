using System;
using System.Collections.Generic;
using System.Data.CData.Excel;
using System.IO;
using System.Linq;
using ConnectorMetadata;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>
    /// Starts right behind the licence check: the data connection that ExcelConnection.Open makes
    /// once a licence passes, over real .xlsx files in a folder of the test's own.
    /// </summary>
    public abstract class ExcelTestBase : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "t004-" + Guid.NewGuid().ToString("N"));

        protected ExcelTestBase()
        {
            Directory.CreateDirectory(Folder);
        }

        internal static ConnectionAdapter Connect(string connectionString)
        {
            return ExcelConnection.CreateDataConnection(connectionString);
        }

        internal static ConnectionProperties Request(params string[] pairs)
        {
            ConnectionProperties request = new ConnectionProperties();
            for (int i = 0; i < pairs.Length; i += 2) request.SetValue(pairs[i], pairs[i + 1]);
            return request;
        }

        internal static List<string> Column(IEnumerable<ConnectionProperties> rows, string name)
        {
            return rows.Select(r => r.GetValue(name)).ToList();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
