using System;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>
    /// The JIRA data connection the operations run on: its connection properties, its memory
    /// (GetMemory), a sub-connection for INSERT/DELETE ... SELECT (CreateSubConnection), and the stored-procedure
    /// constraint it was asked for (SetProcedure), and its settings: its properties, to which BaseDataConnection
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

        public ConnectionMemory GetMemory() { return cache; }
        public SubConnection CreateSubConnection() { return new SubConnection(this); }
        public void SetProcedure(string constraintType, string operationName) { ConstraintType = constraintType; OperationName = operationName; }
    }
}
