/*
 * Rewrites a plain SELECT on a SQL Server table into a change tracking query and answers version
 * questions for incremental sync. Per-table state is loaded lazily by GetTableState and cached in
 * tableStates: the bracketed key, the object id from sys.change_tracking_tables, and the minimum
 * valid and current versions. ExecuteChangeQuery reads that state and lets the query's version
 * criterion set the starting version. It then builds a CHANGETABLE query joined back to the live
 * table, runs it, and drops the cached state so the next call reloads versions from the server.
 * Invalidate drops the cached state as well.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal sealed class ChangeTrackingSync : Dialect2
    {
        /// <summary>
        /// Used both to run the change tracking catalog queries and to fetch column metadata and
        /// execute the rewritten query.
        /// </summary>
        private RealDbDataAccess dataAccess;
        /// <summary>
        /// Cache of loaded table states, searched linearly by TableKey; an entry lives until
        /// ExecuteChangeQuery or Invalidate removes it.
        /// </summary>
        private ItemList<TableState> tableStates = new ItemList<TableState>();
        public ChangeTrackingSync(RealDbDataAccess dataAccess) {
            this.dataAccess = dataAccess;
        }
        public void OnTableChanged(object source, object state)
        {
        }
        public string GetMinVersion(string catalog, string schema, string table)
        {
            // The first call for a table creates and caches its state, which queries the server.
            string minVersion = StringUtil.QP(this.GetTableState(catalog, schema, table).MinValidVersion);
            return minVersion;
        }
        public string GetCurrentVersion(string catalog, string schema, string table)
        {
            string currentVersion = StringUtil.QP(this.GetTableState(catalog, schema, table).CurrentVersion);
            return currentVersion;
        }
        public string GetVersionColumnName(string catalog, string schema, string table)
        {
            // Must match the alias given to SYS_CHANGE_VERSION in BuildChangeQuery and the column
            // name looked up in the query criteria in ExecuteChangeQuery.
            string columnName = "version";
            return columnName;
        }
        public IResultSet ExecuteChangeQuery(IDataStatement statement, QueryParameterCollection parameters)
        {
            IResultSet result = null;
            // Without a SELECT inside the statement nothing runs and null is returned.
            if (statement != null && statement.GetQuery() != null && statement.GetQuery().GetQuery() != null && statement.GetQuery().GetQuery().GetSelect() != null)
            {
                //获取原表的名称
                SqlTable table = statement.GetQuery().GetQuery().GetSelect().GetTable();
                //获取表的起始版本和最大版本
                TableState state = this.GetTableState(table.GetCatalog(), table.GetSchema(), table.GetName());
                // ObjectId stays -1 when the table has no row in sys.change_tracking_tables or the
                // lookup failed, and that case lands in the exception below.
                if (state != null && state.ObjectId > 0)
                {
                    SqlConditionNode criteria = statement.GetQuery().GetQuery().GetSelect().GetCriteria();
                    if (criteria != null)
                    {
                        //查询版本
                        QueryParameter versionParameter = ColumnLister.v(parameters, (SqlValueExpression)ColumnLister.F(criteria, "version", false));
                        // The value bound to the version criterion goes through StringUtil.h with
                        // the cached minimum as its other argument, and the result becomes the
                        // starting version for CHANGETABLE; this changes the cached state, which
                        // is discarded after the query runs.
                        state.MinValidVersion = StringUtil.h(versionParameter.GetValueAsString(), state.MinValidVersion);
                    }

                    //获取查询语句任选集中的列
                    SqlCollection<SqlColumn> selectColumns = statement.GetQuery().GetQuery().GetSelect().GetColumns();
                    //表中的列信息
                    ColumnInfo[] tableColumns = dataAccess.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                    //用于返回给查询语句的列信息数组
                    ColumnInfo[] selectedColumns = new ColumnInfo[selectColumns.Size()];

                    //遍历列
                    for (int i = 0; i < selectColumns.Size(); i++)
                    {
                        // Each named column is matched to the table's column by name. A column
                        // with no match, such as the version column, leaves a null slot that
                        // BuildChangeQuery skips.
                        SqlColumn selectColumn = selectColumns.Get(i);
                        //如果该列为通用列 说明是select * 的情况
                        if (selectColumn is SqlWildcardColumn)
                        {
                            // A wildcard must be the only select item, because it replaces the
                            // whole column array with the table's columns.
                            if (selectColumns.Size() > 1)
                            {
                                //列规定过多
                                throw new DataAccessException("SQLServerChangeTracking", "Cannot support replicating both wildcard column and general columns, table: " + table.GetFullName());
                            }
                            // Every table column is then selected, so BuildChangeQuery takes all
                            // keys from [B] and all other columns from [A].
                            selectedColumns = tableColumns;
                        }
                        else
                        {
                            foreach (var column in tableColumns)
                            {
                                // If more than one table column matches by this comparison, the
                                // last one wins the slot.
                                if (StringUtil.yr(column.GetColumnName(), selectColumn.GetColumnName()))
                                {
                                    selectedColumns[i] = column;
                                }
                            }
                        }
                    }
                    // Example: selecting Id (key) and Name from [dbo].[T] with a starting version
                    // of 5 gives SELECT [B].[SYS_CHANGE_VERSION] AS version, CAST(...) AS
                    // _cdatasync_deleted, [B].[Id], [A].[Name] FROM CHANGETABLE(CHANGES [dbo].[T],
                    // 5) AS [B] LEFT OUTER JOIN [dbo].[T] AS [A] ON [A].[Id] = [B].[Id].
                    string changeSql = BuildChangeQuery(state, selectedColumns, tableColumns);
                    // The generated text is parsed again and set on the caller's statement,
                    // replacing its original SELECT in place.
                    SQLQuery changeQuery = new SQLQuery(SqlParser.Parse(changeSql), 1);
                    //将查询结果生成SQL的查询语句，替换当前表的操作语句
                    statement.SetQuery(changeQuery);
                }
                else
                {
                    throw new DataAccessException("SQLServerCT", "The  feature is disabled");
                }

                result = dataAccess.ExecuteQuery(statement, null, 0);
                // Dropping the state after each run makes the next call reload the minimum and
                // current versions instead of reusing the overridden minimum.
                this.RemoveTableState(table.GetCatalog(), table.GetSchema(), table.GetName());
            }
            IResultSet changes = result;
            return changes;
        }

        public int GetSyncState(string catalog, string schema, string table, object currentSelected)
        {
            if (currentSelected == null)
            {
                return RealDbDataAccess.DefaultRetryCount;
            }
            long minVersion = this.GetTableState(catalog, schema, table).MinValidVersion;
            long currentVersion = this.GetTableState(catalog, schema, table).CurrentVersion;
            // The string form of currentSelected goes through StringUtil.h with -1 as the other
            // argument; a non-string value fails the cast with an exception.
            long selectedVersion = StringUtil.h((string)currentSelected, -1L);
            // In range means minimum <= selected < current. Example with minimum 10 and current
            // 20: selected 15 returns DefaultVerbosity, selected 20 returns DefaultBatchSize, and
            // selected 5 or 25 returns DefaultRetryCount, as does a null selection.
            bool outOfRange = selectedVersion < minVersion || selectedVersion >= currentVersion;
            if (!outOfRange)
            {
                return RealDbDataAccess.DefaultVerbosity;
            }
            bool isCurrent = selectedVersion == currentVersion;
            if (isCurrent)
            {
                return RealDbDataAccess.DefaultBatchSize;
            }
            return RealDbDataAccess.DefaultRetryCount;
        }
        public void Invalidate(string catalog, string schema, string tableName, object currentSelected)
        {
            // currentSelected is ignored; dropping the cached state makes the next version lookup
            // query the server again.
            RemoveTableState(catalog, schema, tableName);
        }
        public bool SupportsBatchMerge()
        {
            // All three capability checks report false for this dialect.
            bool supported = false;
            return supported;
        }
        public bool SupportsTableSync()
        {
            bool supported = false;
            return supported;
        }
        public bool SupportsColumnAlter()
        {
            bool supported = false;
            return supported;
        }
        /// <summary>
        /// Never returns null: on a cache miss it creates an entry, fills ObjectId and the versions
        /// from the server, and stores it even when the lookups failed, so such a table keeps
        /// ObjectId -1 until its entry is removed.
        /// </summary>
        private TableState GetTableState(string catalog, string schema, string table)
        {
            string key = BuildTableKey(catalog, schema, table);
            if (tableStates != null && tableStates.GetCount() > 0)
            {
                for (int i = 0; i < tableStates.GetCount(); i++)
                {
                    if (StringUtil.yr(tableStates.ItemAt(i).TableKey, key))
                    {
                        return tableStates.ItemAt(i);
                    }
                }
            }
            TableState state = new TableState();
            state.TableKey = key;
            state.ObjectId = GetObjectId(new SqlTable(catalog, schema, table));
            //获得起始版本，最大版本
            LoadVersions(state);
            tableStates.Add(state);
            return state;
        }
        /// <summary>
        /// Returns the object_id when the table is listed in sys.change_tracking_tables, otherwise
        /// -1; errors are logged through dataAccess and also yield -1.
        /// </summary>
        private int GetObjectId(SqlTable table)
        {
            int objectId = -1;
            IResultSet resultSet = null;
            IDataStatement statement = null;
            try
            {
                SqlTextBuilder sql = new SqlTextBuilder("SELECT object_id FROM sys.change_tracking_tables WHERE object_id = OBJECT_ID('");
                // Single quotes in the name are doubled so the name stays inside the OBJECT_ID
                // string literal, for example O'Hara becomes O''Hara.
                sql.Uj(Escape(table.GetFullName(), "'")).Uj("')");
                SqlPassThroughStatement passThrough = new SqlPassThroughStatement(null);
                passThrough.SetSqlText(sql.ToString());
                SqlBuilder builder = SqlBuilder.CreateBuilder();
                builder.SetStatement(passThrough);
                statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(builder.Build()), 1));
                resultSet = dataAccess.ExecuteQuery(statement, new QueryParameterCollection(), 0);
                if (resultSet.Next())
                {
                    objectId = (int)resultSet.GetValue(0, 11);
                }
            }
            catch (Exception ex)
            {
                dataAccess.LogMessage(StringUtil.LD(ex), 2);
            }
            finally
            {
                // Closing is best effort; close failures are swallowed so they cannot replace the
                // result or the logged error.
                if (resultSet != null)
                {
                    try
                    {
                        resultSet.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (statement != null)
                {
                    try
                    {
                        statement.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            int result = objectId;
            return result;
        }
        private void LoadVersions(TableState state)
        {
            IResultSet resultSet = null;
            IDataStatement statement = null;
            try
            {
                //查询的参数类
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@p1", 11, state.ObjectId));
                SqlCriteria criteria = new SqlCriteria(new SqlGeneralColumn("object_id"), ComparisonType.EQUAL, new SqlValueExpression("@p1"));
                SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                columns.Add(new SqlGeneralColumn("min_valid_version", "MINIMUM_VERSION", null));
                columns.Add(new SqlFormulaColumn("CHANGE_TRACKING_CURRENT_VERSION", "CURRENT_VERSION", new SqlCollection<SqlExpression>()));
                SqlSelectStatement select = new SqlSelectStatement(null);
                select.SetTable(new SqlTable("", "sys", "change_tracking_tables"));
                select.SetColumns(columns);
                select.SetCriteria(criteria);
                SqlBuilder builder = SqlBuilder.CreateBuilder();
                builder.SetStatement(select);
                statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(builder.Build()), 1));
                resultSet = dataAccess.ExecuteQuery(statement, parameters, 0);
                ColumnGroup metadata = new ColumnGroup(resultSet.GetMetadata());
                // Columns are found by alias, not position; the code treats an index of -1 or less
                // as absent and leaves that version unchanged.
                int minIndex = metadata.a("MINIMUM_VERSION", null);
                int currentIndex = metadata.a("CURRENT_VERSION", null);
                if (resultSet.Next())
                {
                    if (minIndex > -1)
                    {
                        object minValue = resultSet.GetValue(minIndex, 12);
                        if (minValue != null)
                        {
                            // A null value also leaves the field unchanged.
                            state.MinValidVersion = (long)minValue;
                        }
                    }
                    if (currentIndex > -1)
                    {
                        object currentValue = resultSet.GetValue(currentIndex, 12);
                        if (currentValue != null)
                        {
                            state.CurrentVersion = (long)currentValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dataAccess.LogMessage(StringUtil.LD(ex), 2);
            }
            finally
            {
                if (resultSet != null)
                {
                    try
                    {
                        resultSet.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (statement != null)
                {
                    try
                    {
                        statement.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Builds the bracketed name used as the cache key and as the table reference in
        /// CHANGETABLE and the join; for example catalog db, schema dbo and table T give
        /// [db].[dbo].[T], and a closing bracket inside a part is doubled. Catalog and schema are
        /// included only when StringUtil.QL returns false for them.
        /// </summary>
        private string BuildTableKey(string catalog, string schema, string table)
        {
            SqlTextBuilder key = new SqlTextBuilder();
            //搜检参数，如果存在则包含
            if (!StringUtil.QL(catalog))
            {
                key.Uj("[").Uj(Escape(catalog, "]")).Uj("].");
            }
            if (!StringUtil.QL(schema))
            {
                key.Uj("[").Uj(Escape(schema, "]")).Uj("].");
            }
            key.Uj("[").Uj(Escape(table, "]")).Uj("]");
            string result = key.ToString();
            return result;
        }
        private void RemoveTableState(string catalog, string schema, string table)
        {
            // The key is built the same way as in GetTableState, so the same three parts find the
            // same entry.
            string key = BuildTableKey(catalog, schema, table);
            int i;
            if (tableStates != null && tableStates.GetCount() > 0)
            {
                for (i = 0; i < tableStates.GetCount(); i++)
                {
                    if (StringUtil.yr(tableStates.ItemAt(i).TableKey, key))
                    {
                        tableStates.RemoveAtPosition(i);
                    }
                }
            }
        }

        /// <summary>
        /// Key columns are read from the change row [B], so deleted rows still carry their keys.
        /// Non-key columns come from the live table [A] through a LEFT JOIN, so they are NULL for
        /// deletions. Deletions are flagged in _cdatasync_deleted. The join matches on every key
        /// column of the table, whether or not it is selected.
        /// </summary>
        private string BuildChangeQuery(TableState info, ColumnInfo[] columns, ColumnInfo[] tableColumns)
        {
            // Built from every key column of tableColumns, independent of which columns were
            // selected.
            SqlTextBuilder keyCondition = new SqlTextBuilder();
            //实际搜检的语句
            SqlTextBuilder sql = new SqlTextBuilder();
            sql.Uj("SELECT [B].[SYS_CHANGE_VERSION] AS ").Uj("version").Uj(", ");
            sql.Uj("CAST ((CASE [B].[SYS_CHANGE_OPERATION] WHEN 'D' THEN 1 ELSE 0 END) AS BIT) AS ").Uj("_cdatasync_deleted").Uj(", ");
            //遍历每一列
            int i;
            for (i = 0; i < columns.Length; i++)
            {
                // Null slots are select items that matched no table column, such as the version
                // column.
                if (columns[i] == null)
                {
                    continue;
                }
                string columnName = Escape(columns[i].GetColumnName(), "]");
                if (columns[i].GetIsKey())
                {
                    sql.Uj("[B].[").Uj(columnName).Uj("], ");
                }
                else
                {
                    sql.Uj("[A].[").Uj(columnName).Uj("], ");
                }
            }
            foreach (ColumnInfo column in tableColumns)
            {
                if (column.GetIsKey())
                {
                    string columnName = Escape(column.GetColumnName(), "]");
                    if (keyCondition.L() > 0)
                    {
                        keyCondition.Uj(" AND ");
                    }
                    keyCondition.Uj("[A].[").Uj(columnName);
                    keyCondition.Uj("] = [B].[").Uj(columnName).Uj("]");
                }
            }
            // Every select item above ends with ", " (two characters), which the length minus two
            // accounts for before FROM is added.
            sql.a(sql.L() - 2);
            sql.Uj(" FROM CHANGETABLE(CHANGES ");
            // The cached minimum, possibly overridden from the query criteria, is the version
            // after which CHANGETABLE reports changes.
            sql.Uj(info.TableKey).Uj(", ").Uj(info.MinValidVersion).Uj(") AS [B]");
            sql.Uj(" LEFT OUTER JOIN ").Uj(info.TableKey).Uj(" AS [A]");
            // Change tracking needs a primary key, so the table has key columns for the ON clause.
            sql.Uj(" ON ").Uj(keyCondition);
            string result = sql.ToString();
            return result;
        }

        private static string Escape(string value, string quote)
        {
            // Doubles every occurrence of the quote string, for example Escape("a]b", "]") gives
            // "a]]b"; null passes through as null.
            return value == null ? null : value.Replace(quote, quote + quote);
        }

        /// <summary>
        /// Per-table cache entry: TableKey is the bracketed name from BuildTableKey, ObjectId is -1
        /// when the change tracking lookup found nothing, and both versions stay 0 unless
        /// LoadVersions reads them.
        /// </summary>
        internal sealed class TableState
        {
            public string TableKey;
            public int ObjectId;
            public long MinValidVersion;
            public long CurrentVersion;
        }
    }
}
