/*
 * Reads MySQL binary log metadata for change data capture and opens readers that replay a table's
 * changes from a given binlog file and position. GetBinlogState checks once per instance that
 * log_bin is ON and binlog_format is ROW. It then caches, per table, a BinlogState holding the
 * binary log list and the master status. GetBinlogFile, GetBinlogPosition and CheckBinlogFile all
 * read that cached state, and RemoveState drops it so the next call queries the server again.
 * CreateTableReader resolves the table and its columns and starts a MySqlCdcResultSet at the
 * position passed as the first parameter.
 */
namespace DevOpsConnector {
    using EvdeFen.Sql;
    using System;

    internal class MySqlCdcSource : Dialect2 {
        /// <summary>
        /// Runs every metadata query and table lookup, and is passed on to each MySqlCdcResultSet.
        /// </summary>
        private DatabaseConnection connection;

        private IDataConnection dataConnection;

        /// <summary>
        /// Set only after both variable checks pass, so a failed check is retried on the next
        /// uncached lookup; it applies to the whole instance, not to one table.
        /// </summary>
        private bool binlogVariablesChecked = false;

        /// <summary>
        /// Maps BuildCacheKey strings to BinlogState objects; filled by GetBinlogState and emptied
        /// per key by RemoveState.
        /// </summary>
        private ObjectDictionary binlogStates = new ObjectDictionary();

        public MySqlCdcSource(DatabaseConnection c, IDataConnection con) {
            this.connection = c;
            this.dataConnection = con;
        }

        /// <summary>
        /// Either argument may be null and is then skipped; close errors are swallowed so that,
        /// inside a finally block, they cannot replace the exception already being thrown.
        /// </summary>
        private void CloseQuietly(ResultReader dr, IDataStatement s) {
            if (dr != null) {
                try {
                    dr.Close();
                } catch (Exception) {
                }
            }

            if (s != null) {
                try {
                    s.Close();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Lowercases each part and joins them with dots, leaving out a null or empty catalog or
        /// schema, e.g. ("Shop", null, "Orders") gives "shop.orders". A null tableName throws on
        /// ToLower.
        /// </summary>
        private string BuildCacheKey(string catalog, string schema, string tableName) {
            SqlTextBuilder k = new SqlTextBuilder();
            string res;
            if (!StringUtil.IsNullOrEmpty(catalog)) {
                k.Append(catalog.ToLower()).Append(".");
            }

            if (!StringUtil.IsNullOrEmpty(schema)) {
                k.Append(schema.ToLower()).Append(".");
            }

            k.Append(tableName.ToLower());
            res = k.ToString();
            return res;
        }

        /// <summary>
        /// On a cache miss it queries the server and stores the result; later calls with the same
        /// case-insensitive names return the same object without querying again.
        /// </summary>
        public BinlogState GetBinlogState(string catalog, string schema, string tableName) {
            string s = this.BuildCacheKey(catalog, schema, tableName);
            if (!this.binlogStates.ContainsKey(s)) {
                BinlogState p = new BinlogState();
                p.Schema = schema;
                p.Table = tableName;
                ResultReader reader = null;
                if (!this.binlogVariablesChecked) {
                    // Variables.
                    try {
                        string q = "show variables like '%log_bin%'";
                        reader = this.connection.RunSimpleQuery(q, null);
                        // Column 1 is read as the variable name and column 2 as its value; rows
                        // for other matched variables are ignored.
                        while (reader.Read()) {
                            string variableName = reader.GetString(1);
                            if (StringUtil.EqualsIgnoreCase(variableName, "log_bin")) {
                                if (!StringUtil.EqualsIgnoreCase(reader.GetString(2), "ON")) {
                                    // Thrown inside the try so the catch below wraps it into a
                                    // DataAccessException like any query failure.
                                    throw new Exception("The variable 'log_bin' is not enabled.");
                                }
                            }

                        }
                    } catch (Exception e) {
                        throw new DataAccessException("[MySQL CDC]", "Binlog variables check failed, error: " + StringUtil.GetErrorMessage(e), e);
                    } finally {
                        this.CloseQuietly(reader, null);
                    }

                    try {
                        string q = "show variables like '%binlog%'";
                        reader = this.connection.RunSimpleQuery(q, null);
                        while (reader.Read()) {
                            string variableName = reader.GetString(1);
                            if (StringUtil.EqualsIgnoreCase(variableName, "binlog_format")) {
                                // Any format other than ROW, compared case-insensitively, aborts
                                // the lookup, and the current value is placed in the message.
                                if (!StringUtil.EqualsIgnoreCase(reader.GetString(2), "ROW")) {
                                    throw new Exception("Only support 'binlog_format=ROW', current value is: " + reader.GetString(2));
                                }
                            }
                        }
                    } catch (Exception e) {
                        throw new DataAccessException("[MySQL CDC]", "Binlog variables check failed, error: " + StringUtil.GetErrorMessage(e), e);
                    } finally {
                        this.CloseQuietly(reader, null);
                    }

                    this.binlogVariablesChecked = true;
                }

                // Get binlog file list.
                try {
                    string q = "show binary logs";
                    reader = this.connection.RunSimpleQuery(q, null);
                    // LogFiles and LogPositions are filled in step, so the same index refers to
                    // the same row.
                    while (reader.Read()) {
                        p.LogFiles.Add(reader.GetString(1));
                        p.LogPositions.Add(reader.GetString(2));
                    }

                    if (p.LogFiles.GetCount() == 0) {
                        throw new Exception("Binlog file list is empty.");
                    }
                } catch (Exception e) {
                    throw new DataAccessException("[MySQL CDC]", "Failed to get binlog file list, error: " + StringUtil.GetErrorMessage(e), e);
                } finally {
                    this.CloseQuietly(reader, null);
                }

                // Get master status.
                try {
                    string q = "show master status";
                    reader = this.connection.RunSimpleQuery(q, null);
                    // If several rows come back the last one wins; with no rows CurrentFile and
                    // CurrentPosition stay null.
                    while (reader.Read()) {
                        p.CurrentFile = reader.GetString(1);
                        p.CurrentPosition = reader.GetString(2);
                    }
                } catch (Exception e) {
                    throw new DataAccessException("[MySQL CDC]", "Failed to get Master Status, error: " + StringUtil.GetErrorMessage(e), e);
                } finally {
                    this.CloseQuietly(reader, null);
                }

                // Reached only when every query succeeded, because each failure throws, so a
                // partly filled state is never cached.
                this.binlogStates.Put(s, p);
            }

            return (BinlogState)this.binlogStates.Get(s);
        }

        public void NoOp(object a, object b) {
        }

        public string GetBinlogFile(string catalog, string schema, string tableName) {
            BinlogState md = this.GetBinlogState(catalog, schema, tableName);
            // Starts from the first listed binlog file with position "0", built into the same key
            // form that GetBinlogPosition uses.
            return MySqlCdcResultSet.BuildKey(md.LogFiles.ItemAt(0), "0");
        }

        public string GetBinlogPosition(string catalog, string schema, string tableName) {
            BinlogState md = this.GetBinlogState(catalog, schema, tableName);
            return MySqlCdcResultSet.BuildKey(md.CurrentFile, md.CurrentPosition);
        }

        public string GetPositionName(string catalog, string schema, string tableName) {
            return "log_pos";
        }

        /// <summary>
        /// Picks one of three RealDbDataAccess constants. A null value gives DefaultRetryCount. A
        /// value equal to the current master position key gives DefaultBatchSize. A value whose
        /// file field still appears in the cached file list gives DefaultVerbosity. Anything else
        /// gives DefaultRetryCount.
        /// </summary>
        public int CheckBinlogFile(string catalog, string schema, string tableName, object value) {
            if (value == null) {
                return RealDbDataAccess.DefaultRetryCount;
            }

            string cv = this.GetBinlogPosition(catalog, schema, tableName);
            if (cv.Equals(value)) {
                return RealDbDataAccess.DefaultBatchSize;
            }

            bool k = false;
            // The value is split as in CreateTableReader, with the binlog file name at index 1.
            string[] array = MySqlCdcResultSet.SplitFields((string)value);
            string f = array[1];
            BinlogState md = this.GetBinlogState(catalog, schema, tableName);
            // The file list comes from the cache, so it may be older than the server's until
            // RemoveState is called.
            using (ItemEnumerator<string> files = md.LogFiles.GetIterator()) {
                while (files.MoveNext()) {
                    if (f.Equals(files.Current)) {
                        k = true;
                        break;
                    }
                }
            }

            if (k) {
                return RealDbDataAccess.DefaultVerbosity;
            }

            return RealDbDataAccess.DefaultRetryCount;
        }

        /// <summary>
        /// Resolves the queried table through connection metadata, maps the selected columns, and
        /// starts the result set at the binlog position given in parameter 0.
        /// </summary>
        public IResultSet CreateTableReader(IDataStatement statement, QueryParameterCollection parameters) {
            SqlTable table = statement.GetQuery().GetQuery().GetSelect().GetTable();
            string catalogName = table.GetCatalog();
            string schemaName = table.GetSchema();
            string tableName = table.GetName();
            TableInfo[] tables = this.connection.GetTables(catalogName, schemaName, tableName, new string[]
            {
                "TABLE"
            });
            // Zero matches, several matches or a null entry all fail, so the reader is always
            // bound to exactly one table.
            if (tables == null || tables.Length != 1 || tables[0] == null) {
                throw new DataAccessException("[MySQL CDC]", "Cannot find the target table in CDC Source, table: " + table.GetFullName());
            }
            // Rebuilds the table from the names the metadata returned, so later calls use the
            // server's spelling instead of the query's.
            table = new SqlTable(tables[0].GetCatalogName(), tables[0].GetSchemaName(), tables[0].GetTableName());
            ColumnInfo[] selectedColumns = null;
            ColumnInfo[] columns = this.connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
            SqlCollection<SqlColumn> queryColumns = statement.GetQuery().GetQuery().GetSelect().GetColumns();
            // With no selected columns, selectedColumns stays null; a single wildcard takes every
            // column.
            if (queryColumns != null && queryColumns.Size() > 0) {
                if (queryColumns.Size() == 1 && queryColumns.Get(0) is SqlWildcardColumn) {
                    selectedColumns = columns;
                } else {
                    selectedColumns = new ColumnInfo[queryColumns.Size()];
                    for (int i = 0; i < selectedColumns.Length; i++) {
                        SqlColumn sqlColumn = queryColumns.Get(i);
                        if (sqlColumn is SqlWildcardColumn) {
                            throw new DataAccessException("[MySQL CDC]", "Cannot support replicating both wildcard column and general columns, table: " + table.GetFullName());
                        }
                        string columnName = sqlColumn.GetColumnName();
                        ColumnInfo[] allColumns = columns;
                        // Names are matched case-insensitively; a name with no match leaves a null
                        // slot in selectedColumns at that index.
                        for (int j = 0; j < allColumns.Length; j++) {
                            ColumnInfo columnInfo = allColumns[j];
                            if (StringUtil.EqualsIgnoreCase(columnInfo.GetColumnName(), columnName)) {
                                selectedColumns[i] = columnInfo;
                                break;
                            }
                        }
                    }
                }
            }
            string startPosition = null;
            // The start value must be a non-empty string in the first parameter; otherwise control
            // falls through to the exception below.
            if (parameters != null && parameters.Size() != 0 && parameters.Get(0) != null && !StringUtil.IsNullOrEmpty((string)parameters.Get(0).GetOriginalValue())) {
                startPosition = (string)parameters.Get(0).GetOriginalValue();
                // The split value gives the file name at index 1 and the position at index 2, the
                // same layout CheckBinlogFile reads.
                string[] fields = MySqlCdcResultSet.SplitFields(startPosition);
                string binlogFileName = fields[1];
                string binlogPos = fields[2];
                MySqlCdcResultSet resultSet = new MySqlCdcResultSet(this.connection, table, selectedColumns, columns);
                resultSet.SetPosition(0, binlogFileName, StringUtil.ToInt32(binlogPos, 4));
                return resultSet;
            }
            throw new DataAccessException("[MySQL CDC]", "The starting binlog name and position cannot be empty.");
        }

        /// <summary>
        /// Removing the cached state makes the next GetBinlogState call query the file list and
        /// master status again.
        /// </summary>
        public void RemoveState(string str, string schema, string tableName, object obj) {
            string s = this.BuildCacheKey(str, schema, tableName);
            if (this.binlogStates.ContainsKey(s)) {
                this.binlogStates.Remove(s);
            }
        }

        /// <summary>
        /// These capability flags return true unconditionally, without consulting the connection or
        /// cached state.
        /// </summary>
        public bool SupportsBatching() {
            return true;
        }

        public bool SupportsSnapshot() {
            return true;
        }

        public bool SupportsResume() {
            return true;
        }
    }

    /// <summary>
    /// Holds what GetBinlogState read for one table: the server's binary log list and the master's
    /// current file and position, all kept as strings.
    /// </summary>
    internal class BinlogState {
        public string Schema;

        public string Table;

        public string CurrentFile;

        public string CurrentPosition;

        public ItemList<string> LogFiles = new ItemList<string>();

        public ItemList<string> LogPositions = new ItemList<string>();
    }
}
