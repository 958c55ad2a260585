using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>
    /// The inputs and outputs of one action: Get reads an input (or a value set since), Set
    /// writes one, Commit closes the output row that the Set calls built.
    /// </summary>
    class ActionProperties {
        private readonly NameValueCollection _metadataInfo;
        private readonly SqlConnectionBase _connection;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _outputColumns = new List<string>();
        private readonly List<Dictionary<string, string>> _committed = new List<Dictionary<string, string>>();
        private Dictionary<string, string> _pending = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ActionProperties(SqlConnectionBase connection, NameValueCollection metadataInfo) {
            _connection = connection;
            _metadataInfo = metadataInfo;
        }

        public string Get(string name) {
            string value;
            if (_values.TryGetValue(name, out value)) {
                return value;
            }
            return _metadataInfo.Get(name);
        }

        public void Set(string name, string value) {
            _values[name] = value;
            _pending[name] = value;
        }

        public void Commit() {
            _committed.Add(_pending);
            _pending = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public NameValueCollection GetMetadataInfo() {
            return _metadataInfo;
        }

        public List<string> GetOutputColumns() {
            return _outputColumns;
        }

        /// <summary>The rows that Commit closed, in order.</summary>
        public List<Dictionary<string, string>> GetCommittedRows() {
            return _committed;
        }

        internal SharedMemory GetSharedMemory() {
            return _connection.GetSharedMemory();
        }
    }
}
