using System;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>
    /// The JIRA data connection the operations run on: its connection properties, its memory
    /// (CR), a sub-connection for INSERT/DELETE ... SELECT (uB), and the stored-procedure
    /// constraint it was asked for (E), and its settings: its properties, to which BaseDataConnection
    /// adds what opening it finds (authentication scheme, cookies, cloud or server).
    /// </summary>
    class JiraDataConnection : SqlConnectionBase {
        private readonly ConnectionMemory cache = new ConnectionMemory();
        internal string ConstraintType;
        internal string OperationName;

        internal readonly NameValueCollection Settings = new NameValueCollection();

        public JiraDataConnection(string connectionString) : base(connectionString) {
            foreach (var name in ListConnectionPropertyNames()) {
                Settings.Set(name, GetConnectionProperty(name));
            }
        }

        public ConnectionMemory CR() { return cache; }
        public SubConnection uB() { return new SubConnection(this); }
        public void E(string constraintType, string operationName) { ConstraintType = constraintType; OperationName = operationName; }
    }
}
