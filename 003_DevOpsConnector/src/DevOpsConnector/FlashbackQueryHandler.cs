/*
 * Reads a table's change history through flashback version queries and rewrites an incoming select
 * into a query over that table's row versions. Version info for each table is cached in
 * versionInfos: an enabled flag plus a minimum and a current SCN. An entry is created on first
 * lookup by querying DBA_FLASHBACK_ARCHIVE_TABLES and then the table's full version range.
 * ExecuteFlashbackQuery uses the cached entry to build the versions query, runs it through
 * dataAccess and then drops the entry, so the next call loads the range again. ReleaseTable drops
 * the entry the same way, and CompareVersion classifies a requested version against the cached
 * range.
 */
using System;
using System.Data;
using System.Management;
namespace DevOpsConnector
{
    using EvdeFen.Sql;
    internal sealed class FlashbackQueryHandler : Dialect2
    {
        private RealDbDataAccess dataAccess;
        /// <summary>
        /// Cache of version info per table, searched linearly by TableName. GetVersionInfo adds
        /// entries and RemoveVersionInfo takes them out.
        /// </summary>
        private ItemList<TableVersionInfo> versionInfos = new ItemList<TableVersionInfo>();
        public FlashbackQueryHandler(RealDbDataAccess access)
        {
            dataAccess = access;
        }
        public void OnChanged(object sender, object state)
        {
        }
        public string GetMinimumVersion(string catalog, string schema, string table)
        {
            // If the table has no cached entry yet, reading a version creates one and loads it,
            // which runs two queries against the database.
            string version = StringUtil.QP(this.GetVersionInfo(catalog, schema, table).MinimumVersion);
            return version;
        }
        public string GetCurrentVersion(string catalog, string schema, string table)
        {
            string version = StringUtil.QP(this.GetVersionInfo(catalog, schema, table).CurrentVersion);
            return version;
        }
        public string GetVersionColumnName(string catalog, string schema, string table)
        {
            // The same for every table. It matches the "version" alias that BuildVersionsQuery
            // gives versions_startscn and the name searched for in the select's criteria.
            string columnName = "version";
            return columnName;
        }
        public IResultSet ExecuteFlashbackQuery(IDataStatement statement, QueryParameterCollection parameters)
        {
            // Only a select statement on a table with flashback enabled is rewritten and run. If
            // the statement or any step of its query chain is null, nothing runs and CdcResultSet
            // gets null for both arguments.
            IResultSet result = null;
            ColumnInfo[] tableColumns = null;
            SqlTable table;
            TableVersionInfo versionInfo;
            SqlCollection<SqlColumn> selectColumns;
            ColumnInfo[] selectedColumns;
            int i;
            SqlColumn selectColumn;
            {
                if (statement != null)
                {
                    if (statement.GetQuery() != null)
                    {
                        if (statement.GetQuery().GetQuery() != null)
                        {
                            if (statement.GetQuery().GetQuery().GetSelect() != null)
                            {
                                table = statement.GetQuery().GetQuery().GetSelect().GetTable();
                                versionInfo = this.GetVersionInfo(table.GetCatalog(), table.GetSchema(), table.GetName());
                                // A disabled entry stays cached because the throw below skips
                                // RemoveVersionInfo. Later calls reuse IsEnabled false without
                                // querying again until ReleaseTable removes the entry.
                                if (versionInfo != null && versionInfo.IsEnabled)
                                {
                                    tableColumns = dataAccess.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                                    selectColumns = statement.GetQuery().GetQuery().GetSelect().GetColumns();
                                    // One slot per select column, in select order. A named column
                                    // that matches a table column fills the slot at the same
                                    // index.
                                    selectedColumns = new ColumnInfo[selectColumns.Size()];
                                    for (i = 0; i < selectColumns.Size(); i++)
                                    {
                                        selectColumn = selectColumns.Get(i);
                                        if (selectColumn is SqlWildcardColumn)
                                        {
                                            // A wildcard is accepted only as the sole select
                                            // column, and it then stands for every table column.
                                            if (selectColumns.Size() > 1)
                                            {
                                                throw new DataAccessException("OracleFlashback", "Cannot support replicating both wildcard column and general columns, table: " + table.GetFullName());
                                            }
                                            selectedColumns = tableColumns;
                                        }
                                        else
                                        {
                                            // A named column that matches no table column leaves
                                            // its slot null, and BuildVersionsQuery skips that
                                            // null entry.
                                            foreach (ColumnInfo column in tableColumns)
                                            {
                                                if (StringUtil.yr(column.GetColumnName(), selectColumn.GetColumnName()))
                                                {
                                                    selectedColumns[i] = column;
                                                }
                                            }
                                        }
                                    }
                                    string sqlSelectFilter;
                                    SqlExpression filterExpr;
                                    SqlConditionNode filterCriteria = statement.GetQuery().GetQuery().GetSelect().GetCriteria();
                                    // The criteria and the name "version" are passed to
                                    // ColumnLister.F. The value that ColumnLister.v resolves from
                                    // parameters is combined by StringUtil.h with the cached
                                    // minimum to give a new lower bound. The versions query then
                                    // returns only versions whose start SCN is above that bound.
                                    if (filterCriteria != null)
                                    {
                                        filterExpr = ColumnLister.F(filterCriteria, "version", false);
                                        QueryParameter filterParam = ColumnLister.v(parameters, (SqlValueExpression)filterExpr);
                                        sqlSelectFilter = filterParam.GetValueAsString();
                                        versionInfo.MinimumVersion = StringUtil.h(sqlSelectFilter, versionInfo.MinimumVersion);
                                    }
                                    string sqlSelect = BuildVersionsQuery(versionInfo, selectedColumns);
                                    // The query is replaced on the caller's statement object
                                    // itself, so after this call that statement holds the versions
                                    // query.
                                    statement.SetQuery(new SQLQuery(SqlParser.Parse(sqlSelect), 1));
                                }
                                else
                                {
                                    throw new DataAccessException("OracleFlashBack", "The  feature is disabled");
                                }
                                result = dataAccess.ExecuteQuery(statement, null, 0);
                                // Removing the entry after execution keeps the changed minimum
                                // from persisting past this query. The next call reloads the range
                                // from the database.
                                RemoveVersionInfo(table.GetCatalog(), table.GetSchema(), table.GetName());
                            }
                        }
                    }
                }
                return new CdcResultSet(result, tableColumns);
            }
        }
        /// <summary>
        /// Example: with a cached minimum of 100 and current of 150, "120" returns DefaultVerbosity
        /// and "150" returns DefaultBatchSize. "90" or "160" returns DefaultRetryCount, as does a
        /// null version.
        /// </summary>
        public int CompareVersion(string catalog, string schema, string table, object version)
        {
            long minimum;
            long current;
            long requested;
            {
                if (version == null)
                {
                    return RealDbDataAccess.DefaultRetryCount;
                }
                else
                {
                    // Both reads go through GetVersionInfo, so the first of them may create and
                    // load the entry.
                    minimum = this.GetVersionInfo(catalog, schema, table).MinimumVersion;
                    current = this.GetVersionInfo(catalog, schema, table).CurrentVersion;
                    // The version object must be a string for this cast. StringUtil.h receives it
                    // with -1 as the other argument.
                    requested = StringUtil.h((string)version, -1L);
                    if (requested >= minimum && requested < current)
                    {
                        return RealDbDataAccess.DefaultVerbosity;
                    }
                    else
                    {
                        if (requested == current)
                        {
                            return RealDbDataAccess.DefaultBatchSize;
                        }
                        else
                        {
                            return RealDbDataAccess.DefaultRetryCount;
                        }
                    }
                }
            }
        }
        public void ReleaseTable(string catalog, string schema, string table, object version)
        {
            // Only the cached entry is dropped; the version argument is not read.
            RemoveVersionInfo(catalog, schema, table);
        }
        public bool SupportsSchemaFiltering()
        {
            return false;
        }
        public bool SupportsCaseSensitiveNames()
        {
            return false;
        }
        public bool SupportsVersionedQueries()
        {
            return true;
        }
        private TableVersionInfo GetVersionInfo(string catalog, string schema, string table)
        {
            // Lookups and removals must pass the same catalog, schema and table parts, because
            // both build their key with BuildTableKey.
            string key = FlashbackQueryHandler.BuildTableKey(catalog, schema, table);
            if (versionInfos != null)
            {
                if (versionInfos.GetCount() > 0)
                {
                    for (int i = 0; i < versionInfos.GetCount(); i++)
                    {
                        if (StringUtil.yr(versionInfos.ItemAt(i).TableName, key))
                        {
                            return versionInfos.ItemAt(i);
                        }
                    }
                }
            }
            // On a miss the new entry is cached even if the enablement or range query failed, so
            // the failed values are reused until the entry is removed.
            TableVersionInfo info = new TableVersionInfo();
            info.TableName = key;
            // Enablement is checked with the bare table name, without catalog or schema.
            info.IsEnabled = this.IsFlashbackEnabled(table);
            this.LoadVersionRange(info);
            versionInfos.Add(info);
            return info;
        }
        private bool IsFlashbackEnabled(string tableName)
        {
            IResultSet resultSet = null;
            IDataStatement statement = null;
            // This value stays unchanged when no row matches or the query throws, and it is the
            // value compared with tableName at the end.
            string trackingStatus = "";
            {
                try
                {
                    QueryParameterCollection parameters = new QueryParameterCollection();
                    // The table name and the status ENABLED are bound as parameters @p1 and @p2,
                    // matching the two value expressions in the criteria below.
                    parameters.Add(new QueryParameter("@p1", 16, tableName));
                    parameters.Add(new QueryParameter("@p2", 16, "ENABLED"));
                    SqlCriteria tableCriteria = new SqlCriteria(new SqlGeneralColumn("TABLE_NAME"), ComparisonType.EQUAL, new SqlValueExpression("@p1"));
                    SqlCriteria statusCriteria = new SqlCriteria(new SqlGeneralColumn("STATUS"), ComparisonType.EQUAL, new SqlValueExpression("@p2"));
                    SqlCondition condition = new SqlCondition(tableCriteria, SqlLogicalOperator.And, statusCriteria);
                    SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                    columns.Add(new SqlGeneralColumn("TABLE_NAME", "TABLE_NAME", null));
                    SqlSelectStatement select = new SqlSelectStatement();
                    select.SetTable(new SqlTable("", "", "DBA_FLASHBACK_ARCHIVE_TABLES"));
                    select.SetColumns(columns);
                    select.AddCondition(condition);
                    SqlBuilder builder = SqlBuilder.CreateBuilder();
                    builder.SetStatement(select);
                    statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(builder.Build()), 1));
                    resultSet = dataAccess.ExecuteQuery(statement, parameters, 0);
                    // Only the first row is read, and its TABLE_NAME is the value compared at the
                    // end.
                    if (resultSet.Next())
                    {
                        trackingStatus = (string)resultSet.GetValue(0, 16);
                    }
                }
                catch (Exception ex)
                {
                    // Query errors are logged, not thrown, so a failure reaches the final
                    // comparison with trackingStatus unchanged.
                    dataAccess.LogMessage(StringUtil.LD(ex), 2);
                }
                finally
                {
                    // Close failures are swallowed so they cannot replace the result being
                    // returned.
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
                return StringUtil.yr(trackingStatus, tableName);
            }
        }
        /// <summary>
        /// Loads the minimum and maximum versions_startscn over the table's whole version history,
        /// using the cache key as the table name in the SQL text. If an aggregate is null or the
        /// query fails, that field keeps its current value, which is 0 for a new entry.
        /// </summary>
        private void LoadVersionRange(TableVersionInfo info)
        {
            IResultSet resultSet = null;
            IDataStatement statement = null;
            {
                try
                {
                    SqlTextBuilder viewTextBuilder = new SqlTextBuilder();
                    viewTextBuilder.Uj("SELECT MIN(versions_startscn) AS MINIMUM_VERSION, ");
                    viewTextBuilder.Uj("MAX(versions_startscn) AS CURRENT_VERSION FROM ");
                    viewTextBuilder.Uj(info.TableName);
                    viewTextBuilder.Uj(" versions between SCN MINVALUE AND MAXVALUE");
                    SqlPassThroughStatement pass = new SqlPassThroughStatement(new SqlTokenizer(viewTextBuilder.ToString()));
                    SqlBuilder builder = SqlBuilder.CreateBuilder();
                    builder.SetStatement(pass);
                    statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(builder.Build()), 1));
                    resultSet = dataAccess.ExecuteQuery(statement, null, 0);
                    ColumnGroup columns = new ColumnGroup(resultSet.GetMetadata());
                    // Columns are located by alias, and an index of -1 skips the matching field.
                    int minIndex = columns.a("MINIMUM_VERSION");
                    int curIndex = columns.a("CURRENT_VERSION");
                    if (resultSet.Next())
                    {
                        if (minIndex > -1)
                        {
                            object tempMin = resultSet.GetValue(minIndex, 12);
                            if (tempMin != null)
                            {
                                // The cast expects the value to be a boxed long. Any other type
                                // throws, and the catch below logs that exception.
                                info.MinimumVersion = (long)tempMin;
                            }
                        }
                        if (curIndex > -1)
                        {
                            object tempCur = resultSet.GetValue(curIndex, 12);
                            if (tempCur != null)
                            {
                                info.CurrentVersion = (long)tempCur;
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
        }
        /// <summary>
        /// A catalog or schema for which StringUtil.QL returns true is left out together with its
        /// dot. Example: catalog A, schema B and table T, with QL false for both, give the key
        /// A.B.T.
        /// </summary>
        private static string BuildTableKey(string catalog, string schema, string table)
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            if (!StringUtil.QL(catalog))
            {
                builder.Uj(catalog).Uj(".");
            }
            if (!StringUtil.QL(schema))
            {
                builder.Uj(schema).Uj(".");
            }
            builder.Uj(table);
            return builder.ToString();
        }
        private void RemoveVersionInfo(string catalog, string schema, string table)
        {
            // Removes cached entries whose TableName matches the key built from the same parts
            // GetVersionInfo uses.
            string key = FlashbackQueryHandler.BuildTableKey(catalog, schema, table);
            if (versionInfos != null)
            {
                if (versionInfos.GetCount() > 0)
                {
                    for (int i = 0; i < versionInfos.GetCount(); i++)
                    {
                        if (StringUtil.yr(versionInfos.ItemAt(i).TableName, key))
                        {
                            versionInfos.RemoveAtPosition(i);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Example: minimum 100, current 150, table X, columns ID and NAME. The result is SELECT
        /// versions_startscn AS "version", CASE … AS "_cdatasync_deleted", "ID", "NAME" FROM X
        /// VERSIONS BETWEEN SCN 100 AND 150 where … AND versions_startscn &gt; 100.
        /// </summary>
        private static string BuildVersionsQuery(TableVersionInfo info, ColumnInfo[] columns)
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            builder.Uj("SELECT versions_startscn AS \"version\", ");
            // Delete versions are flagged 1 in _cdatasync_deleted and all other operations 0.
            builder.Uj("CASE versions_operation when 'D' THEN 1 ELSE 0 END AS \"_cdatasync_deleted\"");
            for (int i = 0; i < columns.Length; i++)
            {
                // Null slots come from named select columns that matched no table column.
                if (columns[i] == null)
                {
                    continue;
                }
                builder.Uj(", \"").Uj(columns[i].GetColumnName()).Uj("\"");
            }
            builder.Uj(" FROM ").Uj(info.TableName).Uj(" VERSIONS BETWEEN SCN ");
            builder.Uj((object)info.MinimumVersion).Uj(" AND ").Uj((object)info.CurrentVersion);
            // Keeps the latest surviving version of each row (no end SCN, a transaction id, not a
            // delete) and the delete versions. The final condition excludes versions that start
            // exactly at the minimum.
            builder.Uj(" where  ((versions_endscn IS NULL AND versions_xid IS NOT NULL AND versions_operation != 'D') or ");
            builder.Uj(" (versions_operation = 'D')) ");
            builder.Uj(" AND versions_startscn > ").Uj((object)info.MinimumVersion);
            return builder.ToString();
        }
        /// <summary>
        /// TableName holds the BuildTableKey key, and the two versions are the SCN bounds that
        /// BuildVersionsQuery uses. IsEnabled stays false until GetVersionInfo sets it.
        /// </summary>
        internal sealed class TableVersionInfo
        {
            public string TableName;
            public long MinimumVersion;
            public long CurrentVersion;
            public bool IsEnabled = false;
            public TableVersionInfo()
            {
            }
        }
    }
}
