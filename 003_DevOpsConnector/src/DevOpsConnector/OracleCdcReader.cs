/*
 * Reads the row changes of one Oracle table through LogMiner and returns them as an ordinary
 * result set. Prepare must run first. It fixes the start and end SCN from the archived and online
 * redo logs. The first time it gets a start other than "0" and an end not below that start, it
 * also checks the database log mode, registers the redo log files and starts LogMiner at start +
 * 1. ExecuteCdcQuery then turns the caller's select into a query over V$LOGMNR_CONTENTS that keeps
 * only the newest change per primary key, and runs it with the caller's SCN filter value.
 * CdcResultSet wraps those rows, rebuilding column metadata from the table's columns and
 * converting each value to its column's data type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using EvdeFen.Sql;

using IRS = EvdeFen.Sql.IResultSet;

namespace DevOpsConnector
{
    /// <summary>
    /// Reads the changed rows of Oracle tables through LogMiner
    /// </summary>
    internal class OracleCdcReader : Dialect2
    {

        /// <summary>
        /// Every metadata lookup, statement and query of this reader goes through this connection,
        /// including the LogMiner session it starts.
        /// </summary>
        private RealDbDataAccess connection;
        /// <summary>
        /// SCN text set by Prepare. It is returned by GetStartScn and is the left side of the
        /// comparison in CheckScnRange.
        /// </summary>
        private String start;
        /// <summary>
        /// SCN text set by Prepare. It holds the first change of the unarchived online log, or null
        /// when LogMiner is being started instead.
        /// </summary>
        private String end;
        /// <summary>
        /// Stays true until StartLogMiner has returned, so a LogMiner session is opened at most
        /// once per reader. A failed start throws before the flag is cleared, so the next Prepare
        /// tries again.
        /// </summary>
        private bool isFirst = true;

        public OracleCdcReader(RealDbDataAccess conn)
        {
            this.connection = conn;
        }

        #region Override Method

        /// <summary>
        /// Must run before GetStartScn, GetEndScn or ExecuteCdcQuery, because those read the start
        /// and end it stores.
        /// </summary>
        public void Prepare(object startPosition, object endPosition)
        {
            if (startPosition != null)
            {
                // GetStartPosition raises a requested SCN to the earliest SCN still covered by the
                // logs. For example, if 50 is requested but the oldest matching archive starts at
                // 80, the start becomes 80.
                this.start = GetStartPosition((string)startPosition);
            }
            else
            {
                // "0" is both the default start and the marker that stops the LogMiner start
                // further down.
                this.start = startOffset;
            }

            // Trace with start "200". A null end, or an end of "150" (200 - 150 = 50 > 0), both
            // return DefaultRetryCount and take this branch. An end of "200" or more returns
            // DefaultVerbosity and goes to the else branch.
            if (CheckScnRange(null, null, null, endPosition) == RealDbDataAccess.DefaultRetryCount)
            {
                // With no usable end, the end becomes the first change number of the online log
                // that is not yet archived.
                this.end = GetEndPosition();
            }
            else
            {
                this.end = null;
                // LogMiner is started only on the first qualifying call and only for a real start
                // position. A start of "0" never opens a session.
                if (this.isFirst && !StringUtil.AreEqual(this.start, startOffset))
                {
                    this.CheckLogMode();
                    string[] logs = this.GetLogFiles(this.start);
                    // LogMiner starts one past the stored position, so a start of "100" mines from
                    // SCN 101.
                    string start_scn = (StringUtil.ToInt64(this.start, 0L) + 1L).ToString();

                    this.StartLogMiner(logs, start_scn);
                    this.isFirst = false;
                }
            }
        }

        /// <summary>
        /// Returns only what Prepare stored. The three arguments are not read.
        /// </summary>
        public String GetStartScn(String arg0, String arg1, String arg2)
        {
            return start;
        }

        public String GetEndScn(String arg0, String arg1, String arg2)
        {
            return end;
        }

        public String GetScnColumnName(String arg0, String arg1, String arg2)
        {
            return scn;
        }

        /// <summary>
        /// Returns a CdcResultSet over the rows produced by the rewritten LogMiner query, not over
        /// the caller's original select.
        /// </summary>
        public IRS ExecuteCdcQuery(IDataStatement stmt, QueryParameterCollection pc)
        {
            IRS rs = null;
            string schema = null;
            string table = null;
            if (stmt != null && stmt.GetQuery() != null && stmt.GetQuery().GetQuery() != null
                    && stmt.GetQuery().GetQuery().GetSelect() != null)
            {
                SqlQueryStatement select = stmt.GetQuery().GetQuery().GetSelect();
                SqlCollection<SqlColumn> columns = select.GetColumns();
                SqlTable sqlTable = select.GetTable();
                // A lone "SELECT *" is replaced by an explicit list of every table column. The
                // generated query needs each column name to build its MINE_VALUE calls.
                if (columns.Size() == 1 && columns.Get(0) is SqlWildcardColumn)
                {
                    ColumnInfo[] cis = connection.GetColumns(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
                    columns.Clear();
                    foreach (var sci in cis)
                    {
                        columns.Add(new SqlGeneralColumn(sci.GetColumnName()));
                    }
                }

                // The lookup must match exactly one table. Zero matches and several matches both
                // throw, and the resolved schema and table names are used from here on.
                TableInfo[] tables = this.connection.GetTables(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName(), new string[] { "table" });
                if (tables != null && tables.Length == 1)
                {
                    schema = tables[0].GetSchemaName();
                    table = tables[0].GetTableName();
                }
                else
                {
                    throw new DataAccessException("[Oracle CDC]", StringUtil.Format("The table {0} does not exist.", sqlTable.GetName()));
                }

                SqlConditionNode node = stmt.GetQuery().GetQuery().GetSelect().GetCriteria();
                QueryParameterCollection parameters = new QueryParameterCollection();
                if (node != null)
                {
                    // The value that the criteria compare against the SCN column is resolved
                    // against pc into a single parameter.
                    QueryParameter param = ColumnLister.GetParameter(pc, (SqlValueExpression)ColumnLister.GetFilter(node, scn, false));
                    // Once for each "SCN > ?" of the query: the changed rows and their newest versions.
                    parameters.Add(param);
                    parameters.Add(param);
                }

                // The table's supplemental log group is checked before any query is built. A table
                // without ALL COLUMN LOGGING throws.
                if (!this.TryGetSupplementalLogFlag(schema, table))
                {
                    throw new DataAccessException("[Oracle CDC]", StringUtil.Format("The table {0} need to enable the ALL COLUMNS SUPPLEMENTAL LOG.", table));
                }

                // The table's primary keys become the PARTITION BY columns that choose the newest
                // change per row.
                string query = BuildLogMinerQuery(schema, table, columns, this.connection.GetPrimaryKeys(null, schema, table));
                // The rebuilt text replaces the statement's query, so the same stmt then executes
                // the LogMiner select.
                stmt.SetQuery(new SQLQuery(SqlParser.Parse(GetSqlQuery(query)), 1));
                rs = this.connection.ExecuteQuery(stmt, parameters, 0);
            }

            // Metadata for the wrapper comes from the table's full column list. The second
            // argument is that list, not only the key columns.
            return new CdcResultSet(rs, this.connection.GetColumns(null, schema, table));
        }

        /// <summary>
        /// Compares the stored start with value using start minus value. Any positive difference,
        /// or a null value, gives DefaultRetryCount, and everything else gives DefaultVerbosity.
        /// </summary>
        public int CheckScnRange(String catalogName, String schemaName, String tableName, Object value)
        {
            if (value == null)
            {
                return RealDbDataAccess.DefaultRetryCount;
            }
            else if (GetScnRange(start, (string)value) > 0)
            {
                return RealDbDataAccess.DefaultRetryCount;
            }

            return RealDbDataAccess.DefaultVerbosity;
        }

        public void Reset(String catalogName, String schemaName, String tableName, Object value)
        {

        }

        public bool AllowsNextPage()
        {
            return true;
        }

        /// <summary>
        /// Scrolling is reported as unsupported, which fits CdcResultSet, whose Previous and
        /// Absolute always return false.
        /// </summary>
        public bool SupportsScrolling()
        {
            return false;
        }

        public bool IsOpen()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Get the SQL statement to execute
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="columns"></param>
        /// <param name="primaryKeys"></param>
        /// <returns></returns>
        public static string BuildLogMinerQuery(string schema, string tableName, SqlCollection<SqlColumn> columns, PrimaryKeyInfo[] primaryKeys)
        {
            // Template shared by both inner selects: the table's DELETE, INSERT and UPDATE entries
            // past the SCN bound. It appears twice, so the finished query has two "?"
            // placeholders, each taking the same value.
            string query = " FROM V$LOGMNR_CONTENTS WHERE SEG_OWNER = '{0}' AND SEG_NAME = '{1}' AND OPERATION IN ('DELETE','INSERT','UPDATE') AND " + scn + " > ?";
            StringBuilder buffer = new StringBuilder();

            // The outer select returns the SCN, the deleted flag and the requested columns, read
            // from the joined subqueries.
            buffer.Append("SELECT ").Append(scn).Append(", ");
            buffer.Append("_cdatasync_deleted").Append(", ");
            for (int i = 0; i < columns.Size(); i++)
            {
                buffer.Append(columns.Get(i).GetColumnName());
                if (i != columns.Size() - 1)
                {
                    buffer.Append(", ");
                }
            }

            // subQuery1 lists every matching change. The deleted flag is 1 only for DELETE
            // operations.
            buffer.Append(" FROM (");
            buffer.Append("SELECT ").Append(scn);
            buffer.Append(", CASE WHEN OPERATION = 'DELETE' THEN 1 ELSE 0 END AS ");
            buffer.Append("_cdatasync_deleted").Append(", ");
            buffer.Append("SEQUENCE#, ");
            for (int i = 0; i < columns.Size(); i++)
            {
                // A deleted row's values exist only in its undo data, so DELETE reads UNDO_VALUE
                // and other operations read REDO_VALUE. The MINE_VALUE path is
                // 'SCHEMA.TABLE.COLUMN' in upper case with quotes doubled.
                buffer.Append("CASE WHEN OPERATION = 'DELETE' THEN DBMS_LOGMNR.MINE_VALUE(UNDO_VALUE, ");
                buffer.Append("'").Append(EscapeLiteral(schema.ToUpper())).Append(".").Append(EscapeLiteral(tableName.ToUpper())).Append(".").Append(EscapeLiteral(columns.Get(i).GetColumnName().ToUpper())).Append("') ");
                buffer.Append("ELSE DBMS_LOGMNR.MINE_VALUE(REDO_VALUE, ");
                buffer.Append("'").Append(EscapeLiteral(schema.ToUpper())).Append(".").Append(EscapeLiteral(tableName.ToUpper())).Append(".").Append(EscapeLiteral(columns.Get(i).GetColumnName().ToUpper())).Append("') ");
                buffer.Append("END AS ").Append(columns.Get(i).GetColumnName());
                if (i != columns.Size() - 1)
                {
                    buffer.Append(", ");
                }
            }
            // SEG_OWNER and SEG_NAME are compared with the schema and table exactly as passed, not
            // upper-cased.
            buffer.Append(StringUtil.Format(query, new string[] { EscapeLiteral(schema), EscapeLiteral(tableName) }));
            // subQuery2 picks one SCN and SEQUENCE# pair per primary key. Joining on that pair
            // keeps only the matching change rows from subQuery1.
            buffer.Append(") subQuery1 RIGHT JOIN (");
            buffer.Append("SELECT ").Append(scn).Append(" AS LAST_SCN, SEQUENCE# AS LAST_SEQUENCE FROM (");
            buffer.Append("SELECT ").Append(scn).Append(", SEQUENCE#, ");
            // Rows are numbered within each primary key value, newest SCN first and then highest
            // SEQUENCE#. For example, key 7 updated at SCN 105 and deleted at SCN 110 gets index 1
            // on the SCN 110 delete.
            buffer.Append("ROW_NUMBER() OVER(PARTITION BY ");
            for (int i = 0; i < primaryKeys.Length; i++)
            {
                buffer.Append(primaryKeys[i].GetColumnName());
                if (i != primaryKeys.Length - 1)
                {
                    buffer.Append(",");
                }
            }
            buffer.Append(" ORDER BY ").Append(scn).Append(" desc, SEQUENCE# desc) AS _INDEX FROM (");
            buffer.Append("SELECT ").Append(scn).Append(", SEQUENCE#, ");
            for (int i = 0; i < primaryKeys.Length; i++)
            {
                // Key values are mined the same undo-or-redo way, so a deleted row still has its
                // key and falls into the right partition.
                buffer.Append("CASE WHEN OPERATION = 'DELETE' THEN DBMS_LOGMNR.MINE_VALUE(UNDO_VALUE, ");
                buffer.Append("'").Append(EscapeLiteral(schema.ToUpper())).Append(".").Append(EscapeLiteral(tableName.ToUpper())).Append(".").Append(EscapeLiteral(primaryKeys[i].GetColumnName().ToUpper())).Append("') ");
                buffer.Append("ELSE DBMS_LOGMNR.MINE_VALUE(REDO_VALUE, ");
                buffer.Append("'").Append(EscapeLiteral(schema.ToUpper())).Append(".").Append(EscapeLiteral(tableName.ToUpper())).Append(".").Append(EscapeLiteral(primaryKeys[i].GetColumnName().ToUpper())).Append("') ");
                buffer.Append("END AS ").Append(primaryKeys[i].GetColumnName());
                if (i != primaryKeys.Length - 1)
                {
                    buffer.Append(", ");
                }
            }
            buffer.Append(StringUtil.Format(query, new string[] { EscapeLiteral(schema), EscapeLiteral(tableName) }));
            // Keeping _INDEX = 1 leaves one newest change per key. In the example, only the SCN
            // 110 delete of key 7 survives, flagged as deleted.
            buffer.Append(")) WHERE _INDEX = 1");
            buffer.Append(") subQuery2 ON subQuery1.").Append(scn).Append("  = subQuery2.LAST_SCN");
            buffer.Append(" AND subQuery1.SEQUENCE# = subQuery2.LAST_SEQUENCE");
            return buffer.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal. Null is returned
        /// as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// logmnr start offset
        /// </summary>
        private static string startOffset = "0";

        /// <summary>
        /// LogMiner Offset
        /// </summary>
        private static string scn = "SCN";

        /// <summary>
        /// ADD_LOGFILE option that adds a file to the list
        /// </summary>
        private static int addFileOption = 3;

        /// <summary>
        /// Added to committedDataOnly in StartLogMiner, so LogMiner is started with OPTIONS 16 + 2
        /// = 18.
        /// </summary>
        private static int dictFromOnlineCatalog = 16;

        private static int committedDataOnly = 2;

        /// <summary>
        /// Validate the log mode of the database
        /// </summary>
        private void CheckLogMode()
        {
            // Reads the first row of V$DATABASE. Both checks throw inside the try, so their
            // messages reach the caller as the inner exception of the "Failed to check" error.
            // With no row returned, nothing fails.
            IDataStatement stmt = null;
            IResultSet rs = null;
            try
            {
                /* Check the log mode of the database */
                string query = "SELECT LOG_MODE, SUPPLEMENTAL_LOG_DATA_MIN FROM V$DATABASE";
                // Closing errors in the finally block are swallowed, so they never hide the result
                // or the exception from the try.
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, null, 0);
                if (rs.Next())
                {
                    if (!StringUtil.AreEqual((string)rs.GetValue(0), "ARCHIVELOG"))
                    {
                        throw new DataAccessException("[Oracle CDC]", "It is necessary to enable the ARCHIVELOG");
                    }

                    if (!StringUtil.AreEqual((string)rs.GetValue(1), "YES"))
                    {
                        throw new DataAccessException("[Oracle CDC]", "It is necessary to enable the SUPPLEMENTAL LOG");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to check the database log mode", ex);
            }
            finally
            {
                if (rs != null)
                {
                    try
                    {
                        rs.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                if (stmt != null)
                {
                    try
                    {
                        stmt.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Validate the SUPPLEMENTAL LOG of the table 
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool TryGetSupplementalLogFlag(string schema, string table)
        {
            IDataStatement stmt = null;
            IResultSet rs = null;
            try
            {
                // The two parameters bind to the two "?" placeholders in order: owner first, then
                // table name.
                string query = "SELECT LOG_GROUP_TYPE FROM DBA_LOG_GROUPS WHERE OWNER = ? AND TABLE_NAME = ?";
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@1", schema));
                parameters.Add(new QueryParameter("@2", table));
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, parameters, 0);

                // Returns true at the first ALL COLUMN LOGGING group; the return still runs the
                // finally block that closes rs and stmt. Other group types, or no rows at all, end
                // in false.
                while (rs.Next())
                {
                    if (StringUtil.AreEqual((string)rs.GetValue(0), "ALL COLUMN LOGGING"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to check the table-level SUPPLEMENTAL logging", ex);
            }
            finally
            {
                if (rs != null)
                {
                    rs.Close();
                }
                if (stmt != null)
                {
                    stmt.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Add required logs and start LogMiner
        /// </summary>
        /// <param name="logs"></param>
        /// <param name="start_scn"></param>
        private void StartLogMiner(string[] logs, string start_scn)
        {
            // Sends one anonymous PL/SQL block, so the log files are added and LogMiner is started
            // in a single call.
            IDataStatement stmt = null;
            StringBuilder buffer = new StringBuilder();
            buffer.Append("BEGIN ");

            // Each log path is added with addFileOption. An empty array leaves only the
            // START_LOGMNR call.
            for (int i = 0; i < logs.Length; i++)
            {
                buffer.Append("DBMS_LOGMNR.ADD_LOGFILE(LOGFILENAME => '").Append(EscapeLiteral(logs[i]));
                buffer.Append("' , OPTIONS => ").Append(addFileOption).Append(" );");
            }

            buffer.Append("DBMS_LOGMNR.START_LOGMNR(OPTIONS => ");
            buffer.Append(dictFromOnlineCatalog + committedDataOnly);
            // start_scn goes into the block as bare number text, without quotes.
            buffer.Append(", STARTSCN => ").Append(start_scn).Append(");");

            buffer.Append("END;");
            try
            {
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(buffer.ToString()), 1));
                this.connection.ExecuteQuery(stmt, null, 0);
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to start the LogMiner", ex);
            }
            finally
            {
                if (stmt != null)
                {
                    try
                    {
                        stmt.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Get the local path of logs
        /// </summary>
        /// <param name="start_scn"></param>
        private string[] GetLogFiles(string start_scn)
        {
            // Lists the redo files LogMiner needs from start_scn on, in sequence order, with the
            // current online log last.
            List<String> paths = new List<String>();
            IDataStatement stmt = null;
            IResultSet rs = null;
            try
            {
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@1", start_scn));
                // Archived logs whose range ends after start_scn are kept. With start 1000 and
                // archives ending at 900, 1200 and 1500, the last two paths are returned.
                string query = "SELECT NAME FROM V$ARCHIVED_LOG WHERE STATUS = 'A' and NEXT_CHANGE# > ? order by SEQUENCE#";
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, parameters, 0);

                while (rs.Next())
                {
                    paths.Add((string)rs.GetValue(0));
                }

                // Only the first row of this result is used, which appends one member file of an
                // online log that is not yet archived.
                query = "SELECT b.MEMBER,a.FIRST_CHANGE# from V$LOG a left join V$LOGFILE b on a.GROUP# = b.GROUP# where a.ARCHIVED = 'NO'";
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, null, 0);

                if (rs.Next())
                {
                    paths.Add((string)rs.GetValue(0));
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to get the redo log files", ex);
            }
            finally
            {
                if (rs != null)
                {
                    rs.Close();
                }
                if (stmt != null)
                {
                    stmt.Close();
                }
            }
            return paths.ToArray();
        }

        /// <summary>
        /// Returns the difference between the start and end SCN.
        /// </summary>
        /// <param name="startScn"></param>
        /// <param name="endScn"></param>
        /// <returns></returns>
        private long GetScnRange(string startScn, string endScn)
        {
            // Returns start minus end; "150" and "100" give 50. Both conversions pass
            // long.MaxValue to StringUtil.ToInt64 as the fallback.
            return StringUtil.ToInt64(startScn, long.MaxValue) - StringUtil.ToInt64(endScn, long.MaxValue);
        }

        /// <summary>
        /// Get the end Log Position
        /// </summary>
        private string GetEndPosition()
        {
            // Returns the first change number from the first unarchived online log row, or null
            // when there is no such row.
            IDataStatement stmt = null;
            IResultSet rs = null;

            try
            {
                string query = "SELECT a.FIRST_CHANGE# from V$LOG a left join V$LOGFILE b on a.GROUP# = b.GROUP# where a.ARCHIVED = 'NO'";
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, null, 0);
                if (rs.Next())
                {
                    return StringUtil.ToStringValue(rs.GetValue(0));
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to get the end SCN", ex);
            }
            finally
            {
                if (rs != null)
                {
                    rs.Close();
                }
                if (stmt != null)
                {
                    stmt.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Get the Start Log Position
        /// </summary>
        /// <param name="startPosition"></param>
        /// <returns></returns>
        private string GetStartPosition(string startPosition)
        {
            // Returns whichever is larger: the requested SCN or the earliest SCN the logs still
            // cover. A requested 120 with an earliest 80 stays 120.
            string result = null;
            IDataStatement stmt = null;
            IResultSet rs = null;

            try
            {
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@1", startPosition));

                // MIN returns a single row, and its value is null when no archived log reaches
                // past the requested SCN.
                string query = "SELECT MIN(FIRST_CHANGE#) FROM V$ARCHIVED_LOG WHERE STATUS = 'A' and NEXT_CHANGE# > ? order by SEQUENCE#";
                stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                rs = this.connection.ExecuteQuery(stmt, parameters, 0);

                if (rs.Next())
                {
                    string record = (string)rs.GetValue(0, 16);
                    if (GetScnRange(startPosition, record) >= 0)
                    {
                        result = startPosition;
                    }
                    else
                    {
                        result = record;
                    }
                }

                // When the archived logs give nothing, the online log's first change number is
                // compared the same way.
                if (StringUtil.IsNullOrEmpty(result))
                {
                    query = "SELECT a.FIRST_CHANGE# from V$LOG a left join V$LOGFILE b on a.GROUP# = b.GROUP# where a.ARCHIVED = 'NO'";
                    stmt = this.connection.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
                    rs = this.connection.ExecuteQuery(stmt, null, 0);
                    if (rs.Next())
                    {
                        string record2 = (string)rs.GetValue(0, 16);
                        if (GetScnRange(startPosition, record2) >= 0)
                        {
                            result = startPosition;
                        }
                        else
                        {
                            result = record2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[Oracle CDC]", "Failed to get the Start Position", ex);
            }
            finally
            {
                if (rs != null)
                {
                    rs.Close();
                }
                if (stmt != null)
                {
                    stmt.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Parse the SQL statement for LogMiner
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        private string GetSqlQuery(string select)
        {

            // Re-parses the generated text and rebuilds it with the Oracle rebuild options, naming
            // parameters by the "@replparam{0}" pattern.
            RebuildOptions options = RebuildOptions.Oracle;
            options.SetParaNamePattern("@replparam{0}");

            SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
            sqlBuilder.SetBuildOptions(options);

            return sqlBuilder.Build(SqlParser.Parse(select).GetStatement());
        }
    }

    /// <summary>
    /// Forward-only wrapper around the LogMiner rows. Metadata is rebuilt once in the constructor,
    /// and every GetValue goes through FormatValue.
    /// </summary>
    internal sealed class CdcResultSet : IRS
    {
        private IRS rs;
        private MetaInfo[] ci;
        private ConnectionSettings3 converter;

        /// <summary>
        /// For each result column, metadata is first built with the table identity of the first
        /// entry in the list. A column whose name matches an entry is then replaced by that entry's
        /// metadata, so table columns keep their declared types.
        /// </summary>
        public CdcResultSet(IRS rs, ColumnInfo[] primaryKeys)
        {
            this.rs = rs;
            converter = ConnectionSettings3.Default.CreateConverter();

            ColumnInfo[] ciSMs = rs.GetMetadata();
            ci = new MetaInfo[ciSMs.Length];

            for (int i = 0; i < ciSMs.Length; i++)
            {
                // primaryKeys[0] provides the catalog, schema, table and alias for columns not in
                // the list, such as SCN and _cdatasync_deleted.
                ci[i] = GetSyncMetaInfo(ciSMs[i], primaryKeys[0].GetCatalogName(), primaryKeys[0].GetSchemaName(), primaryKeys[0].GetTableName(), primaryKeys[0].GetTableAlias());

                for (int j = 0; j < primaryKeys.Length; j++)
                {
                    if (StringUtil.AreEqual(ci[i].GetColumnName(), primaryKeys[j].GetColumnName()))
                    {
                        ci[i] = GetMetaInfo(primaryKeys[j]);
                        break;
                    }
                }
            }
        }

        public bool Previous()
        {
            return false;
        }

        public bool Next()
        {
            return rs.Next();
        }

        public bool Absolute(int row)
        {
            return false;
        }

        public void Close()
        {
            if (rs != null)
            {
                rs.Close();
            }
        }

        public ColumnInfo[] GetMetadata()
        {
            return ci;
        }

        public object GetValue(int columnIndex)
        {
            // Converts the raw value by the data type recorded for that column in the rebuilt
            // metadata.
            return this.FormatValue(rs.GetValue(columnIndex), ci[columnIndex].GetDataType());
        }

        public object GetValue(int columnIndex, int dataType)
        {
            return this.FormatValue(rs.GetValue(columnIndex), dataType);
        }

        public int GetColumnCount()
        {
            return ci.Length;
        }

        public int GetRowsAffected()
        {
            return 0;
        }

        public void AddNextPageWatcher(INextPageWatcher wc)
        {
        }

        /// <summary>
        /// Null passes through as null. Type 16 uses ConvertValue, each other listed code is
        /// converted from the value's text, and any unlisted code returns the value unchanged.
        /// </summary>
        private object FormatValue(object value, int dataType)
        {
            if (value == null)
            {
                return null;
            }

            switch (dataType)
            {
                case 16:
                    return converter.ConvertValue(value);
                case 11:
                    return converter.Convert(value.ToString(), 11, 0);
                case 12:
                    return converter.Convert(value.ToString(), 12, 0);
                case 3:
                    return converter.Convert(value.ToString(), 3, 0);
                case 1:
                    return converter.Convert(value.ToString(), 1, 0);
                case 5:
                    return converter.Convert(value.ToString(), 5, 0);
                case 7:
                    return converter.Convert(value.ToString(), 7, 0);
                case 8:
                    return converter.Convert(value.ToString(), 8, 0);
                case 15:
                    return converter.Convert(value.ToString(), 15, 0);
                case 10:
                    return converter.Convert(value.ToString(), 10, 0);
                case 17:
                    return converter.Convert(value.ToString(), 17, 0);
                case 6:
                    return converter.Convert(value.ToString(), 6, 0);
                case 2:
                    return converter.Convert(value.ToString(), 2, 0);
            }
            return value;
        }

        private MetaInfo GetMetaInfo(ColumnInfo ciSM)
        {
            bool change = true;
            // When the data type is 7 and the precision is zero or less, the size and precision
            // become DefaultPrecision (38) and the scale becomes DefaultScale (0).
            if (ciSM.GetDataType() == 7 && ciSM.GetPrecision() <= 0)
            {
                change = false;
            }
            return new MetaInfo(ciSM.GetOrdinal(), ciSM.GetCatalogName(), ciSM.GetSchemaName(), ciSM.GetTableName(), ciSM.GetTableName(), ciSM.GetColumnName(), ciSM.GetColumnName(), ciSM.GetDataType(), ciSM.GetBinaryDataType(), change ? ciSM.GetColumnSize() : DefaultPrecision, change ? ciSM.GetPrecision() : DefaultPrecision, change ? ciSM.GetScale() : DefaultScale, false, false, false, true, false, false, false, ciSM.GetDescription(), ciSM.GetReference(), InfoUtilities.GetExtraInfo(ciSM));
        }

        private MetaInfo GetSyncMetaInfo(ColumnInfo ciSM, string catalogName, string schemaName, string tableName, string tableAlias)
        {
            bool change = true;
            if (ciSM.GetDataType() == 7 && ciSM.GetPrecision() <= 0)
            {
                change = false;
            }
            // The deleted flag column always gets data type 3, whatever type the query reported,
            // but keeps its own ordinal and description.
            if (StringUtil.AreEqual(ciSM.GetColumnName(), "_cdatasync_deleted"))
            {
                return new MetaInfo(ciSM.GetOrdinal(), catalogName, schemaName, tableName, tableAlias, ciSM.GetColumnName(), ciSM.GetColumnName(), 3, 3, change ? ciSM.GetColumnSize() : DefaultPrecision, change ? ciSM.GetPrecision() : DefaultPrecision, change ? ciSM.GetScale() : DefaultScale, false, false, false, true, false, false, false, ciSM.GetDescription(), ciSM.GetReference(), InfoUtilities.GetExtraInfo(ciSM)
                    );
            }

            return new MetaInfo(ciSM.GetOrdinal(), catalogName, schemaName, tableName, tableAlias, ciSM.GetColumnName(), ciSM.GetColumnName(), ciSM.GetDataType(), ciSM.GetBinaryDataType(), change ? ciSM.GetColumnSize() : DefaultPrecision, change ? ciSM.GetPrecision() : DefaultPrecision, change ? ciSM.GetScale() : DefaultScale, false, false, false, true, false, false, false, ciSM.GetDescription(), ciSM.GetReference(), InfoUtilities.GetExtraInfo(ciSM)
                );
        }

        private static int DefaultPrecision = 38;

        private static int DefaultScale = 0;
    }
}
