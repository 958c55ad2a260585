/*
 * Holds one status-table row as its column array and raw values in matching positions, plus the
 * replicate statement and the owning table, which are set after construction. GetValue does not
 * read Values directly; it asks the owner's GetFieldValue. SetOwner must therefore run first, and
 * the owner decides which names are stored and which are derived.
 */
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography.X509Certificates;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal sealed class StatusRow {
        protected internal EvdeFen.Sql.ColumnInfo[] Columns;
        protected internal object[] Values;
        private EvdeFen.Sql.SqlReplicateStatement statement;
        private StatusTableBase owner;

        public StatusRow(EvdeFen.Sql.ColumnInfo[] columns, object[] values) {
            this.Columns = columns;
            this.Values = values;
        }

        public void SetStatement(EvdeFen.Sql.SqlReplicateStatement value) {
            this.statement = value;
        }

        public EvdeFen.Sql.SqlReplicateStatement GetStatement() {
            return this.statement;
        }

        public void SetOwner(StatusTableBase value) {
            this.owner = value;
        }

        /// <summary>
        /// For example, GetValue("_id") on a row owned by ReplicateStatusTable is computed from the
        /// connection and statement rather than read from Values.
        /// </summary>
        public object GetValue(string name) {
            return this.owner.GetFieldValue(name, this);
        }
    }
}
