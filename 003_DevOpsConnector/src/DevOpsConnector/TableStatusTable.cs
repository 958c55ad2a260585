/*
 * Tracks status per table name in a six-column table and presents its rows under the same field
 * names the replicate tables use. FindStatus looks up the row whose TableName equals the
 * statement's table name and ties that row to this table and the statement. GetFieldValue serves
 * the stored timestamps, status, info and affected-row count by position. It computes _id,
 * ReplicateId, Source, Destination and Query from the connection and the statement, and returns
 * null for Other.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal sealed class TableStatusTable : StatusTableBase {
        private DevOpsConnection connection;
        private EvdeFen.Sql.IDataAccess dataAccess;
        private EvdeFen.Sql.SqlTable table;
        private AliasContext aliasContext;

        /// <summary>
        /// TableName at index 0 serves the lookup in FindStatus; GetFieldValue reads only indexes 1
        /// to 5.
        /// </summary>
        private static EvdeFen.Sql.ColumnInfo[] columns = new EvdeFen.Sql.ColumnInfo[6] {
            new EvdeFen.Sql.ColumnInfo(1, "", "", "", "", "TableName", (string)(null), 16, 250, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(2, "", "", "", "", "LastModTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(3, "", "", "", "", "LastRunTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(4, "", "", "", "", "Status", (string)(null), 16, 1, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(5, "", "", "", "", "Info", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(6, "", "", "", "", "AffectedRows", (string)(null), 11, 11, 10, 0, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null))
        };

        public override bool IsMatchingType() {
            return TableRegistry.GetStatusTable() is TableStatusTable;
        }

        public override bool HasColumns(EvdeFen.Sql.ColumnInfo[] a) {
            return StatusTableBase.ColumnsMatch(columns, a);
        }

        /// <summary>
        /// Returns a new bound copy and leaves the receiver unchanged; every query method relies on
        /// the fields this copy sets.
        /// </summary>
        public override StatusTableBase CreateWith(DevOpsConnection a, EvdeFen.Sql.IDataAccess b, EvdeFen.Sql.SqlTable c, AliasContext d) {
            TableStatusTable i = new TableStatusTable();
            i.connection = a;
            i.dataAccess = b;
            i.table = c;
            i.aliasContext = d;
            return i;
        }

        public override void EnsureTable() {
            // Create table
            ColumnDefinitionFactory.CreateTableIfNotExists(dataAccess, table, false);
        }

        public override StatusRow FindStatus(EvdeFen.Sql.SqlReplicateStatement a, string b, string c) {
            // Get replicate status from statustable
            string sqlString = "SELECT {0} FROM {1} WHERE TableName = @p1";
            string queryString = StringUtil.Format(sqlString, new object[] { StatusTableBase.ColumnList(columns), table.GetFullName() });
            EvdeFen.Sql.QueryParameterCollection queryParams = new EvdeFen.Sql.QueryParameterCollection();
            queryParams.Add(new EvdeFen.Sql.QueryParameter("@p1", 16, a.GetTable().GetName()));
            object[] data = StatusTableBase.QueryRow(dataAccess, queryString, queryParams);
            if (data != null) {
                StatusRow o = new StatusRow(columns, data);
                o.SetOwner(this);
                o.SetStatement(a);
                return o;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Only LastModTime through AffectedRows come from Values. The derived fields need the
        /// row's statement to be set, and a name with no case here, including TableName, throws.
        /// </summary>
        public override object GetFieldValue(string a, StatusRow b) {
            if (a.Equals("_id")) {
                string fEndpoint = ReplicateValues.GetSource(connection);
                string fEndpointId = ReplicateValues.GetDestination(connection);
                string key = ReplicateValues.GetReplicateId(b.GetStatement());
                return ReplicateValues.BuildKey(key, fEndpoint, fEndpointId);
            } else if (a.Equals("ReplicateId")) {
                return ReplicateValues.GetReplicateId(b.GetStatement());
            } else if (a.Equals("Source")) {
                return ReplicateValues.GetSource(connection);
            } else if (a.Equals("Destination")) {
                return ReplicateValues.GetDestination(connection);
            } else if (a.Equals("Query")) {
                return GetQueryText(b.GetStatement());
            } else if (a.Equals("LastModTime")) {
                return b.Values[1];
            } else if (a.Equals("LastRunTime")) {
                return b.Values[2];
            } else if (a.Equals("Status")) {
                return b.Values[3];
            } else if (a.Equals("Info")) {
                return b.Values[4];
            } else if (a.Equals("AffectedRows")) {
                return b.Values[5];
            } else if (a.Equals("Other")) {
                return null;
            }
            throw new Exception("Unknown status table field.");
        }

        /// <summary>
        /// Clones the statement before clearing options, so the caller's statement keeps its own
        /// options. The cleared clone is rendered to SQL and normalized, giving the text returned
        /// for the Query field.
        /// </summary>
        private static string GetQueryText(EvdeFen.Sql.SqlReplicateStatement a) {
            EvdeFen.Sql.SqlReplicateStatement cloneOfStatement = (EvdeFen.Sql.SqlReplicateStatement)a.Clone();
            cloneOfStatement.SetOptions(new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlCacheOption>());

            // clear_options
            string repl = ReplicateValues.NormalizeQuery(ReplicateValues.ToSql(cloneOfStatement));
            return repl;
        }
    }
}
