/*
 * Looks up replication status rows in a nine-column table matched on query text, source and
 * destination; the table stores no _id or ReplicateId column. FindQueryStatus normalizes the
 * statement into query text, picks a WHERE clause according to which of source and destination are
 * given, and wraps the match in a StatusRow owned by this table. GetFieldValue then serves stored
 * columns by position and derives _id, ReplicateId and a missing Destination from the connection
 * and the row's statement. As a result, these rows answer to the same field names as the replicate
 * log layout.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal sealed class ReplicateStatusTable : StatusTableBase {
        private DevOpsConnection connection;
        private EvdeFen.Sql.IDataAccess dataAccess;
        private AliasContext aliasContext;
        private EvdeFen.Sql.SqlTable table;

        /// <summary>
        /// Positions here fix the Values indexes that GetFieldValue reads: Source is at 0 and Other
        /// is at 8.
        /// </summary>
        private static EvdeFen.Sql.ColumnInfo[] columns = new EvdeFen.Sql.ColumnInfo[9] {
            new EvdeFen.Sql.ColumnInfo(1, "", "", "", "", "Source", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(2, "", "", "", "", "Destination", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(3, "", "", "", "", "Query", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(4, "", "", "", "", "LastModTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(5, "", "", "", "", "LastRunTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(6, "", "", "", "", "Status", (string)(null), 16, 1, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(7, "", "", "", "", "Info", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(8, "", "", "", "", "AffectedRows", (string)(null), 11, 11, 10, 0, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(9, "", "", "", "", "Other", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null))
        };

        public override bool IsMatchingType() {
            return TableRegistry.GetStatusTable() is ReplicateStatusTable;
        }

        public override bool HasColumns(EvdeFen.Sql.ColumnInfo[] a) {
            return StatusTableBase.ColumnsMatch(columns, a);
        }

        /// <summary>
        /// Returns a new bound copy and leaves the receiver unchanged, so the receiver can serve as
        /// a prototype.
        /// </summary>
        public override StatusTableBase CreateWith(DevOpsConnection a, EvdeFen.Sql.IDataAccess b, EvdeFen.Sql.SqlTable c, AliasContext d) {
            ReplicateStatusTable i = new ReplicateStatusTable();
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

        public override StatusRow FindQueryStatus(EvdeFen.Sql.SqlReplicateStatement a, string b, string c) {
            // Get replicate status from statustable
            string sqlString = "SELECT {0} FROM {1}";
            string queryString = StringUtil.Format(sqlString, new object[] { StatusTableBase.ColumnList(columns), table.GetFullName() });
            EvdeFen.Sql.QueryParameterCollection queryParams = new EvdeFen.Sql.QueryParameterCollection();

            // The query text is taken from a copy of the statement with its options cleared, so
            // cache options on the incoming statement do not change the text being compared.
            string destQuery = GetQueryText(a);
            string srcString = b;
            string dstString = c;
            if ((srcString != null) && (dstString != null)) {
                queryString += " WHERE Query = @p1 AND Source = @p2 AND (Destination = @p3 OR Destination IS NULL)";
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p1", 16, destQuery));
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p2", 16, srcString));
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p3", 16, dstString));
            } else if (srcString != null) {
                queryString += " WHERE Query = @p1 AND Source = @p2 AND Destination IS NULL";
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p1", 16, destQuery));
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p2", 16, srcString));
            } else {
                queryString += " WHERE Query = @p1 AND Source IS NULL AND Destination IS NULL";
                queryParams.Add(new EvdeFen.Sql.QueryParameter("p1", 16, destQuery));
            }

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
        /// Stored columns are read by position. _id and ReplicateId are computed from the row's
        /// statement and the connection's source and destination, so the row's statement must be
        /// set. A null Destination falls back to the connection's destination, and an unknown name
        /// throws.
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
                return b.Values[0];
            } else if (a.Equals("Destination")) {
                if (b.Values[1] == null) {
                    return ReplicateValues.GetDestination(connection);
                }
                return b.Values[1];
            } else if (a.Equals("Query")) {
                return b.Values[2];
            } else if (a.Equals("LastModTime")) {
                return b.Values[3];
            } else if (a.Equals("LastRunTime")) {
                return b.Values[4];
            } else if (a.Equals("Status")) {
                return b.Values[5];
            } else if (a.Equals("Info")) {
                return b.Values[6];
            } else if (a.Equals("AffectedRows")) {
                return b.Values[7];
            } else if (a.Equals("Other")) {
                return b.Values[8];
            }
            throw new Exception("Unknown status table field.");
        }

        /// <summary>
        /// Clones the statement before clearing options, so the caller's statement keeps its own
        /// options. The cleared clone is rendered to SQL and then normalized.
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
