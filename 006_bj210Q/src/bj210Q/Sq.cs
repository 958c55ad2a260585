using System;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>
    /// The JIRA data connection the operations run on: its connection properties, its memory
    /// (CR), a sub-connection for INSERT/DELETE ... SELECT (uB), and the stored-procedure
    /// constraint it was asked for (E).
    /// </summary>
    class Sq : SqlConnectionBase {
        private readonly GE cache = new GE();
        internal string ConstraintType;
        internal string OperationName;

        public Sq(string connectionString) : base(connectionString) { }

        public GE CR() { return cache; }
        public rA uB() { return new rA(this); }
        public void E(string constraintType, string operationName) { ConstraintType = constraintType; OperationName = operationName; }
    }
}
