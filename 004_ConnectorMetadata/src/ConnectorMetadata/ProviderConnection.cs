using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Runs SELECT texts for an operation that must first fetch the rows it changes, and keeps
    /// the result records it is given by name.
    /// </summary>
    internal sealed class ProviderConnection
    {
        private readonly Func<string, ConnectionProperties[]> runner;
        private readonly Dictionary<string, List<ConnectionProperties>> results = new Dictionary<string, List<ConnectionProperties>>(StringComparer.OrdinalIgnoreCase);

        public ProviderConnection(Func<string, ConnectionProperties[]> runner)
        {
            this.runner = runner;
        }

        public ConnectionProperties[] RunQuery(string query)
        {
            if (runner == null)
            {
                throw new ExcelFastException("ExecuteOperation", "No query runner is set on the connection.");
            }
            return runner(query);
        }

        /// <summary>Starts a new set of result records.</summary>
        public void StartResults(string name)
        {
            results.Clear();
        }

        public void AddResult(string name, ConnectionProperties record)
        {
            List<ConnectionProperties> list;
            if (!results.TryGetValue(name, out list)) results[name] = list = new List<ConnectionProperties>();
            list.Add(record);
        }

        public List<ConnectionProperties> GetResults(string name)
        {
            List<ConnectionProperties> list;
            return results.TryGetValue(name, out list) ? list : new List<ConnectionProperties>();
        }
    }
}
