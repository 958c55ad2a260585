/*
 * Keeps one row per replication in an eleven-column table and reads, inserts and updates that row
 * through the data access layer, using SQL built for SQLite. A prototype instance makes bound
 * copies through CreateWith. FindRow then loads a row and tags it with this table as owner and
 * with the replicate statement, and the row's GetValue calls back into GetFieldValue. InsertRow
 * and UpdateRow write every column in Columns order and pull each value through the row's owner.
 * The alias context's key column decides whether rows are matched by ReplicateId or by _id.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal sealed class ReplicateLogTable : StatusTableBase {
        private DevOpsConnection connection;
        /// <summary>
        /// These four fields are assigned only in CreateWith, and every table operation below reads
        /// them, so calls must go through a copy returned by CreateWith.
        /// </summary>
        private EvdeFen.Sql.IDataAccess dataAccess;
        /// <summary>
        /// Supplies KeyColumn, which FindRow and UpdateRow compare case-insensitively with
        /// "ReplicateId" to choose which key to match on.
        /// </summary>
        private AliasContext aliasContext;
        private EvdeFen.Sql.SqlTable table;

        /// <summary>
        /// The order of this array is a contract. GetFieldValue reads Values by these positions,
        /// InsertRow and UpdateRow number their parameters p1 to p11 in this order, and UpdateRow
        /// takes the key columns from indexes 0 and 1. HasColumns compares another column set
        /// against this array.
        /// </summary>
        protected internal static EvdeFen.Sql.ColumnInfo[] Columns = new EvdeFen.Sql.ColumnInfo[11] {
            new EvdeFen.Sql.ColumnInfo(1, "", "", "", "", "_id", (string)(null), 16, 255, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(2, "", "", "", "", "ReplicateId", (string)(null), 16, 255, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(3, "", "", "", "", "Source", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(4, "", "", "", "", "Destination", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(5, "", "", "", "", "Query", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(6, "", "", "", "", "LastModTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(7, "", "", "", "", "LastRunTime", (string)(null), 6, 20, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(8, "", "", "", "", "Status", (string)(null), 16, 1, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(9, "", "", "", "", "Info", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(10, "", "", "", "", "AffectedRows", (string)(null), 11, 11, 10, 0, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null)),
            new EvdeFen.Sql.ColumnInfo(11, "", "", "", "", "Other", (string)(null), 16, 4000, -1, -1, false, false, false, true, true, false, false, (string)(null), (string)(null), (System.Collections.Hashtable)(null))
        };

        /// <summary>
        /// Returns true when the status table the registry currently returns is of this type; it
        /// does not look at this instance's own fields.
        /// </summary>
        public override bool IsMatchingType() {
            return TableRegistry.GetStatusTable() is ReplicateLogTable;
        }

        public override bool HasColumns(EvdeFen.Sql.ColumnInfo[] other) {
            return StatusTableBase.ColumnsMatch(Columns, other);
        }

        /// <summary>
        /// Builds a new instance instead of changing this one, so the receiver can act as a
        /// prototype while each copy holds its own connection, data access, table and alias
        /// context.
        /// </summary>
        public override StatusTableBase CreateWith(DevOpsConnection conn, IDataAccess access, SqlTable sqlTable, AliasContext context) {
            ReplicateLogTable r = new ReplicateLogTable();
            r.connection = conn;
            r.dataAccess = access;
            r.table = sqlTable;
            r.aliasContext = context;
            return r;
        }

        /// <summary>
        /// Turns every entry of Columns into a column definition and builds a CREATE TABLE for the
        /// bound table with the SQLite builder. It then parses and runs that text as a non-query;
        /// unlike EnsureTable, it calls CreateTableIfNotExists nowhere.
        /// </summary>
        public override void CreateTable() {
            // Create table
            SqlCollection<EvdeFen.Sql.SqlColumnDefinition> collection = new SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();

            foreach (EvdeFen.Sql.ColumnInfo col in Columns) {
                collection.Add(ColumnDefinitionFactory.ToColumnDefinition(col));
            }

            SqlCreateTableStatement statement = new SqlCreateTableStatement(null);
            statement.SetColumnDefinition(collection);
            statement.SetTable(table);

            string sqlString = SqlBuilder.CreateBuilder("Sqlite").Build(statement);
            IDataStatement stmt = null;
            IResultSet result = null;
            try {
                stmt = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sqlString), QueryParam.NonQuery));
                result = dataAccess.ExecuteQuery(stmt, null, 0);
            } finally {
                if (result != null) {
                    try {
                        result.Close();
                    } catch (Exception) {
                    }
                }
                if (stmt != null) {
                    try {
                        stmt.Close();
                    } catch (Exception) {
                    }
                }
            }
        }

        public override void EnsureTable() {
            // Create table
            ColumnDefinitionFactory.CreateTableIfNotExists(dataAccess, table, false);
        }

        public override StatusRow FindRow(SqlReplicateStatement statement, string source, string destination) {
            // Get replicate status from statustable
            string sqlString = "SELECT {0} FROM {1} WHERE {2} = @p1";
            string queryString = StringUtil.Format(sqlString, new object[] { StatusTableBase.ColumnList(Columns), table.GetFullName(), aliasContext.KeyColumn });

            string destQuery = ReplicateValues.GetReplicateId(statement);
            // The composite key of replicate id, source and destination is bound only when the key
            // column is not ReplicateId. For example, a KeyColumn of "_id" binds this key, while
            // "replicateid" in any letter case binds the bare id.
            string key = ReplicateValues.BuildKey(destQuery, source, destination);
            EvdeFen.Sql.QueryParameterCollection queryParams = new EvdeFen.Sql.QueryParameterCollection();
            if (StringUtil.EqualsIgnoreCase(aliasContext.KeyColumn, "ReplicateId")) {
                queryParams.Add(new EvdeFen.Sql.QueryParameter("@p1", 16, destQuery));
            } else {
                queryParams.Add(new EvdeFen.Sql.QueryParameter("@p1", 16, key));
            }
            object[] data = StatusTableBase.QueryRow(dataAccess, queryString, queryParams);
            if (data != null) {
                StatusRow o = new StatusRow(Columns, data);
                // Both the owner and the statement must be set on the row: GetValue routes through
                // the owner, and the other status tables derive some fields from the statement.
                o.SetOwner(this);
                o.SetStatement(statement);
                return o;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Inserts one row holding every column. Values come from row.GetValue, so a row produced
        /// by another status table supplies them through that table's own field mapping.
        /// </summary>
        public override void InsertRow(StatusRow row) {
            SqlCollection<SqlColumn> collection = new SqlCollection<SqlColumn>();
            QueryParameterCollection queryParams = new QueryParameterCollection();
            for (int i = 0; i < Columns.Length; i++) {
                EvdeFen.Sql.ColumnInfo col = Columns[i];
                // Column i pairs with placeholder @p(i+1) and parameter p(i+1). With eleven
                // columns that gives @p1 to @p11, in the same order as Columns.
                collection.Add(new SqlGeneralColumn(col.GetColumnName(), new SqlValueExpression("@p" + (i + 1))));
                queryParams.Add(new QueryParameter("p" + (i + 1), col.GetDataType(), row.GetValue(col.GetColumnName())));
            }

            // A fresh builder with SQLite options produces the INSERT text. That text is parsed
            // back and executed as a non-query with the collected parameters.
            SqlBuilder builder = SqlBuilder.CreateBuilder();
            builder.SetBuildOptions(RebuildOptions.SQLite);
            SqlInsertStatement statement = new SqlInsertStatement(null);
            statement.SetTable(table);
            statement.SetColumns(collection);

            IDataStatement stmt = null;
            IResultSet result = null;
            try {
                SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(builder.Build(statement)), QueryParam.NonQuery);
                stmt = dataAccess.CreateStatement(sqlQuery);
                result = dataAccess.ExecuteQuery(stmt, queryParams, 0);
            } finally {
                if (result != null) {
                    try {
                        result.Close();
                    } catch (Exception) {
                    }
                }
                if (stmt != null) {
                    try {
                        stmt.Close();
                    } catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites every column of the matching row, including the key columns themselves. The row
        /// is selected by ReplicateId or by _id, depending on the alias context.
        /// </summary>
        public override void UpdateRow(StatusRow row) {
            SqlCollection<SqlColumn> collection2 = new SqlCollection<SqlColumn>();
            QueryParameterCollection queryParams = new QueryParameterCollection();
            for (int i = 0; i < Columns.Length; i++) {
                EvdeFen.Sql.ColumnInfo col = Columns[i];
                collection2.Add(new SqlGeneralColumn(col.GetColumnName(), new SqlValueExpression("@p" + (i + 1))));
                queryParams.Add(new QueryParameter("p" + (i + 1), col.GetDataType(), row.GetValue(col.GetColumnName())));
            }

            // The WHERE placeholder is numbered after the SET placeholders. With eleven columns,
            // Size() returns 11 both when the criteria is built and when the parameter is added,
            // so both use 12. Swapping the criteria line and the Add line would give them
            // different numbers.
            SqlCriteria criteria = null;
            EvdeFen.Sql.ColumnInfo column0 = Columns[0];
            EvdeFen.Sql.ColumnInfo column1 = Columns[1];
            // A ReplicateId key matches on Columns[1]; any other key column name matches on
            // Columns[0], which is _id.
            if (StringUtil.EqualsIgnoreCase(aliasContext.KeyColumn, "ReplicateId")) {
                criteria = new SqlCriteria(new SqlGeneralColumn(column1.GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression("@p" + (queryParams.Size() + 1)));
                queryParams.Add(new QueryParameter("p" + (queryParams.Size() + 1), column1.GetDataType(), row.GetValue(column1.GetColumnName())));
            } else {
                criteria = new SqlCriteria(new SqlGeneralColumn(column0.GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression("@p" + (queryParams.Size() + 1)));
                queryParams.Add(new QueryParameter("p" + (queryParams.Size() + 1), column0.GetDataType(), row.GetValue(column0.GetColumnName())));
            }

            SqlBuilder builder = SqlBuilder.CreateBuilder();
            builder.SetBuildOptions(RebuildOptions.SQLite);
            SqlUpdateStatement statement = new SqlUpdateStatement(null);
            statement.SetTable(table);
            statement.SetColumns(collection2);
            statement.AddCondition(criteria);

            IDataStatement stmt = null;
            IResultSet result = null;
            try {
                SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(builder.Build(statement)), QueryParam.NonQuery);
                stmt = dataAccess.CreateStatement(sqlQuery);
                result = dataAccess.ExecuteQuery(stmt, queryParams, 0);
            } finally {
                if (result != null) {
                    try {
                        result.Close();
                    } catch (Exception) {
                    }
                }
                if (stmt != null) {
                    try {
                        stmt.Close();
                    } catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Maps a field name to its position in Columns. Names are compared case-sensitively, and
        /// any name outside the eleven columns throws.
        /// </summary>
        public override object GetFieldValue(string fieldName, StatusRow row) {
            if (fieldName.Equals("_id")) {
                return row.Values[0];
            } else if (fieldName.Equals("ReplicateId")) {
                return row.Values[1];
            } else if (fieldName.Equals("Source")) {
                return row.Values[2];
            } else if (fieldName.Equals("Destination")) {
                return row.Values[3];
            } else if (fieldName.Equals("Query")) {
                return row.Values[4];
            } else if (fieldName.Equals("LastModTime")) {
                return row.Values[5];
            } else if (fieldName.Equals("LastRunTime")) {
                return row.Values[6];
            } else if (fieldName.Equals("Status")) {
                return row.Values[7];
            } else if (fieldName.Equals("Info")) {
                return row.Values[8];
            } else if (fieldName.Equals("AffectedRows")) {
                return row.Values[9];
            } else if (fieldName.Equals("Other")) {
                return row.Values[10];
            }
            throw new Exception("Unknown status table field.");
        }
    }
}
