/*
 * Reads SQL Server change data capture for one source table and turns it into a query over that
 * table's change table. GetCdcInfo calls sys.sp_cdc_help_change_data_capture and packs the capture
 * instance, the start and end positions and the index columns into a SyncSettings object, which it
 * keeps per table under a lowercased name key. ExecuteCdcQuery reads those settings and may take a
 * start position from the caller's criteria. It then replaces the caller's query with SQL over
 * cdc.<instance>_CT, runs it and drops the cache entry. GetSyncStatus compares a saved position
 * with the start and end positions from the same settings.
 */
using System;
using System.Collections.Concurrent;
using EvdeFen.Sql;
using System.Data;

namespace DevOpsConnector
{
    internal sealed class SqlServerCdcReader : Dialect2
    {
        /// <summary>
        /// Every query in this class runs through this object, which is set once by the
        /// constructor.
        /// </summary>
        private RealDbDataAccess dataAccess;

        /// <summary>
        /// Keyed by BuildCacheKey. GetCdcInfo hands its settings to cache.G and reads them back
        /// with cache.T. RemoveCacheEntry clears a key after ExecuteCdcQuery and from
        /// InvalidateCache.
        /// </summary>
        private ObjectDictionary cache = new ObjectDictionary();

        public SqlServerCdcReader(RealDbDataAccess access)
        {
            dataAccess = access;
        }

        /// <summary>
        /// Uses the settings object as a holder. Catalog holds the start position, Schema holds the
        /// end position, and TableName holds the capture instance. When capture returns no row for
        /// the table, nothing is cached and the result is the disabled settings, with no positions.
        /// </summary>
        public SyncSettings GetCdcInfo(string catalog, string schema, string table)
        {
            EvdeFen.Sql.IResultSet results = null;
            EvdeFen.Sql.IDataStatement statement = null;
            SyncSettings settings = new SyncSettings();
            // The key is built before the try, so the lookup after the finally block uses the same
            // key as the check inside it.
            string key = BuildCacheKey(catalog, schema, table);
            try
            {
                // When the key is already present the server is not queried at all. In that case
                // results and statement stay null, and the finally block closes nothing.
                bool notCached = !cache.ContainsKey(key);
                if (notCached)
                {
                    string[] tableTypes = new string[]
                    {
                        "table"
                    };
                    EvdeFen.Sql.TableInfo[] tables = dataAccess.GetTables(catalog, schema, table, tableTypes);
                    // The catalog lookup only replaces schema and table with the names it reports,
                    // and only when exactly one table matches. With zero or several matches, the
                    // caller's spelling goes to the procedure unchanged.
                    bool singleMatch = tables != null && tables.Length == 1;
                    if (singleMatch)
                    {
                        schema = tables[0].GetSchemaName();
                        table = tables[0].GetTableName();
                    }
                    // The procedure name goes in as pass-through text, and its two arguments are
                    // bound as named parameters in the ExecuteQuery call below.
                    EvdeFen.Sql.SqlPassThroughStatement passThrough = new EvdeFen.Sql.SqlPassThroughStatement((EvdeFen.Sql.Dialect)null);
                    passThrough.SetSqlText("sys.sp_cdc_help_change_data_capture");
                    EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
                    parameters.Add(new EvdeFen.Sql.QueryParameter("@source_schema", schema));
                    parameters.Add(new EvdeFen.Sql.QueryParameter("@source_name", table));
                    EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
                    builder.SetStatement(passThrough);
                    statement = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(builder.Build()), 4));
                    results = dataAccess.ExecuteQuery(statement, parameters, 0);
                    ColumnGroup columns = new ColumnGroup(results.GetMetadata());
                    int startIndex = columns.a("start_lsn", (string)null);
                    int endIndex = columns.a("end_lsn", (string)null);
                    int instanceIndex = columns.a("capture_instance", (string)null);
                    int indexColumnsIndex = columns.a("index_column_list", (string)null);
                    // Only the first row is read, so when the procedure reports more than one
                    // capture instance for the table, the later ones are ignored.
                    bool hasRow = results.Next();
                    if (hasRow)
                    {
                        settings.SetEnabled(true);
                        // Each column is read only when the value from columns.a is non-negative
                        // and the row value is not null; otherwise that part of the settings stays
                        // unset.
                        bool hasInstance = instanceIndex >= 0 && results.GetValue(instanceIndex) != null;
                        if (hasInstance)
                        {
                            settings.SetTableName((string)results.GetValue(instanceIndex));
                        }
                        bool hasStart = startIndex >= 0 && results.GetValue(startIndex) != null;
                        if (hasStart)
                        {
                            // The start position is kept as text: "0x" followed by the uppercased
                            // result of StringUtil.Qv on the binary value. GetSyncStatus requires
                            // this prefix, and BuildCdcQuery writes the text straight into the
                            // SQL.
                            settings.SetCatalog("0x" + StringUtil.Qv((byte[])results.GetValue(startIndex)).ToUpper());
                        }
                        bool hasEnd = endIndex >= 0 && results.GetValue(endIndex) != null;
                        if (hasEnd)
                        {
                            settings.SetSchema("0x" + StringUtil.Qv((byte[])results.GetValue(endIndex)).ToUpper());
                        }
                        else
                        {
                            // With no end position in the row, GetEndPosition reads the highest
                            // __$start_lsn from the change table. When that table is empty it
                            // falls back to the start position just stored, so start and end are
                            // then equal.
                            settings.SetSchema(this.GetEndPosition(settings.GetTableName(), settings.GetCatalog()));
                        }
                        bool hasIndexColumns = indexColumnsIndex >= 0 && results.GetValue(indexColumnsIndex) != null;
                        if (hasIndexColumns)
                        {
                            settings.SetKeyColumns(StringUtil.ye((string)results.GetValue(indexColumnsIndex), ","));
                        }
                        // Only an enabled result reaches cache.G. When the procedure returns no
                        // row, the settings are not handed over, so the next call queries the
                        // server again.
                        cache.G(key, settings);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including one from GetTables or from a cast of a column value, is
                // rethrown wrapped around the original exception. The finally block still closes
                // whatever was opened.
                throw new DataAccessException("SQLServerCDC", "Get CDC info failed", ex);
            }
            finally
            {
                bool hasResults = results != null;
                if (hasResults)
                {
                    results.Close();
                }
                bool hasStatement = statement != null;
                if (hasStatement)
                {
                    statement.Close();
                }
            }
            // The result is what cache.T returns for the key, or the local settings when that is
            // null; the local settings are the disabled object when no row was found.
            SyncSettings result = (SyncSettings)cache.T(key) ?? settings;
            return result;
        }

        public void DoNothing(object sender, object args)
        {
        }

        public string GetMinPosition(string catalog, string schema, string table)
        {
            // This goes through GetCdcInfo, so for an uncached table it may run the help
            // procedure. The value is null when that procedure found no row.
            string position = GetCdcInfo(catalog, schema, table).GetCatalog();
            return position;
        }

        public string GetMaxPosition(string catalog, string schema, string table)
        {
            // This takes the same path as GetMinPosition but reads the end position, which may be
            // the value computed by GetEndPosition.
            string position = GetCdcInfo(catalog, schema, table).GetSchema();
            return position;
        }

        public string GetPositionColumnName(string catalog, string schema, string table)
        {
            // The name must match the alias given to the converted __$start_lsn in BuildCdcQuery
            // and the column that ExecuteCdcQuery looks for in the caller's criteria. The three
            // arguments are not used.
            string columnName = "position";
            return columnName;
        }

        public EvdeFen.Sql.IResultSet ExecuteCdcQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            EvdeFen.Sql.IResultSet results = null;
            // The chain is checked link by link, so a statement without a parsed select gives a
            // null result instead of an exception, and no query runs.
            bool noSelect = statement == null || statement.GetQuery() == null || statement.GetQuery().GetQuery() == null || statement.GetQuery().GetQuery().GetSelect() == null;
            if (!noSelect)
            {
                EvdeFen.Sql.SqlTable table = statement.GetQuery().GetQuery().GetSelect().GetTable();
                // Names come from the select's table, so the settings and the cache key are the
                // ones GetCdcInfo uses for the same table reference.
                SyncSettings settings = GetCdcInfo(table.GetCatalog(), table.GetSchema(), table.GetName());
                bool disabled = !settings.IsEnabled();
                if (!disabled)
                {
                    // The capture instance decides which columns the query selects. keyColumns
                    // stays null when no index column list was stored, which makes BuildCdcQuery
                    // skip the per-key filtering.
                    ItemList<string> capturedColumns = this.GetCapturedColumns(settings.GetTableName());
                    ItemList<string> keyColumns = settings.GetKeyColumns() != null ? StringUtil.Ls(settings.GetKeyColumns()) : null;
                    EvdeFen.Sql.SqlConditionNode criteria = statement.GetQuery().GetQuery().GetSelect().GetCriteria();
                    bool hasCriteria = criteria != null;
                    if (hasCriteria)
                    {
                        // The value bound to the position column in the criteria becomes the start
                        // position. It is accepted only when it passes IsHexPosition or
                        // StringUtil.QL holds for it, because the text is written into the
                        // generated SQL unquoted. For example, "0x0000002A" passes and "42" fails
                        // IsHexPosition.
                        EvdeFen.Sql.QueryParameter positionParameter = ColumnLister.v(parameters, (EvdeFen.Sql.SqlValueExpression)(object)ColumnLister.F(criteria, this.GetPositionColumnName(table.GetCatalog(), table.GetSchema(), table.GetName()), false));
                        string position = positionParameter.GetValueAsString();
                        if (!StringUtil.QL(position) && !IsHexPosition(position))
                        {
                            throw new DataAccessException("SQLServerCDC", "Unsupported position value");
                        }
                        // This writes into the settings object obtained from GetCdcInfo, which may
                        // be the one returned from the cache. The entry is removed after the query
                        // below.
                        settings.SetCatalog(position);
                    }
                    string sql = this.BuildCdcQuery(settings, capturedColumns, keyColumns);
                    // The generated text passes through NormalizeSql and is parsed again. It
                    // replaces the caller's query on the same statement object, which then runs
                    // with no parameters because the positions are inlined.
                    statement.SetQuery(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(this.NormalizeSql(sql)), 1));
                    results = dataAccess.ExecuteQuery(statement, (EvdeFen.Sql.QueryParameterCollection)null, 0);
                    // Removing the entry makes the next GetCdcInfo for this table query the server
                    // again, so a start position set above does not carry over and a newer end
                    // position is read.
                    this.RemoveCacheEntry(this.BuildCacheKey(table.GetCatalog(), table.GetSchema(), table.GetName()));
                }
                else
                {
                    // This is reached when GetCdcInfo found no capture row for the table.
                    throw new DataAccessException("SQLServerCDC", "The CDC feature is disabled");
                }
            }
            EvdeFen.Sql.IResultSet result = results;
            return result;
        }

        public void InvalidateCache(string catalog, string schema, string table, object state)
        {
            // The state argument is not used; only the key built from the three names matters.
            this.RemoveCacheEntry(BuildCacheKey(catalog, schema, table));
        }

        public bool SupportsDeletes()
        {
            bool supported = false;
            return supported;
        }

        public bool SupportsBatching()
        {
            bool supported = false;
            return supported;
        }

        public bool SupportsIncremental()
        {
            bool supported = true;
            return supported;
        }

        public int GetSyncStatus(string catalog, string schema, string table, object state)
        {
            // A null state means there is no saved position, and it gets the same status as a
            // position before the start.
            bool noState = state == null;
            int status;
            if (!noState)
            {
                string minPosition = this.GetMinPosition(catalog, schema, table);
                string maxPosition = GetMaxPosition(catalog, schema, table);
                string position = (string)state;
                // All three values must carry the 0x prefix, so that comparing them as strings
                // follows the hex order of uppercase values of equal length. A table without
                // capture has no positions.
                bool allHex = position.StartsWith("0x") && minPosition != null && minPosition.StartsWith("0x") && maxPosition != null && maxPosition.StartsWith("0x");
                if (!allHex)
                {
                    throw new DataAccessException("ReplicationCore", "Unsupported status value");
                }
                // Worked example: with start 0x0A, end 0x1F and saved position 0x05, the start
                // compares greater, so the status is DefaultRetryCount. A position of 0x10 gives
                // DefaultVerbosity, and 0x1F or above gives DefaultBatchSize.
                int minComparison = minPosition.CompareTo(position);
                bool notBeforeMin = minComparison <= 0;
                if (!notBeforeMin)
                {
                    status = RealDbDataAccess.DefaultRetryCount;
                }
                else
                {
                    int maxComparison = position.CompareTo(maxPosition);
                    // The end bound is inclusive: a position equal to the end position already
                    // counts as reached.
                    bool reachedMax = maxComparison >= 0;
                    if (!reachedMax)
                    {
                        status = RealDbDataAccess.DefaultVerbosity;
                    }
                    else
                    {
                        status = RealDbDataAccess.DefaultBatchSize;
                    }
                }
            }
            else
            {
                status = RealDbDataAccess.DefaultRetryCount;
            }
            return status;
        }

        public ItemList<string> GetCapturedColumns(string captureInstance)
        {
            EvdeFen.Sql.IResultSet results = null;
            EvdeFen.Sql.IDataStatement statement = null;
            ItemList<string> columns = new ItemList<string>();
            // Unlike GetCdcInfo there is no catch here, so failures reach the caller unwrapped,
            // after the finally block closes the result and statement.
            try
            {
                EvdeFen.Sql.SqlPassThroughStatement passThrough = new EvdeFen.Sql.SqlPassThroughStatement((EvdeFen.Sql.Dialect)null);
                passThrough.SetSqlText("sys.sp_cdc_get_captured_columns");
                EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
                parameters.Add(new EvdeFen.Sql.QueryParameter("@capture_instance", captureInstance));
                EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
                builder.SetStatement(passThrough);
                statement = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(builder.Build()), 4));
                results = dataAccess.ExecuteQuery(statement, parameters, 0);
                ColumnGroup metadata = new ColumnGroup(results.GetMetadata());
                int nameIndex = metadata.a("column_name", (string)null);
                // Each row adds its column_name in the order the procedure returns them; rows with
                // a null name are skipped.
                while (results.Next())
                {
                    bool hasName = nameIndex >= 0 && results.GetValue(nameIndex) != null;
                    if (hasName)
                    {
                        columns.Add((string)results.GetValue(nameIndex));
                    }
                }
            }
            finally
            {
                bool hasResults = results != null;
                if (hasResults)
                {
                    results.Close();
                }
                bool hasStatement = statement != null;
                if (hasStatement)
                {
                    statement.Close();
                }
            }
            ItemList<string> result = columns;
            return result;
        }

        public string BuildCdcQuery(SyncSettings settings, ItemList<string> capturedColumns, ItemList<string> keyColumns)
        {
            SqlTextBuilder text = new SqlTextBuilder();
            // Convert style 1 turns the binary LSN into text with a 0x prefix, the same form
            // GetCdcInfo stores. The result is exposed under the name GetPositionColumnName
            // returns.
            text.Uj("select convert(varchar(32), __$start_lsn, 1) as ").Uj("position").Uj(", ");
            // In a change table, __$operation 1 marks a delete, so each row carries a bit flag
            // that is 1 for deletes and 0 otherwise.
            text.Uj("cast ((CASE __$operation WHEN 1 THEN 1 else 0 END) as BIT) as ").Uj("_cdatasync_deleted").Uj(", ");
            for (int index = 0; index < capturedColumns.GetCount(); index++)
            {
                text.Uj(capturedColumns.ItemAt(index));
                bool isLast = index == capturedColumns.GetCount() - 1;
                if (!isLast)
                {
                    text.Uj(", ");
                }
            }
            text.Uj(" from ");
            // With key columns, ROW_NUMBER partitions the changes by key, newest LSN and command
            // first, and the outer filter keeps lastIndex = 1. Each key then returns only its
            // latest change in the range. For key Id the text reads "partition by Id order by
            // __$start_lsn desc, __$command_id desc".
            bool hasKeys = keyColumns != null && keyColumns.GetCount() > 0;
            if (hasKeys)
            {
                text.Uj("(select *, ROW_NUMBER() over(partition by ");
                for (int index = 0; index < keyColumns.GetCount(); index++)
                {
                    text.Uj(keyColumns.ItemAt(index));
                    bool isLast = index == keyColumns.GetCount() - 1;
                    if (!isLast)
                    {
                        text.Uj(", ");
                    }
                }
                text.Uj(" order by __$start_lsn desc, __$command_id desc) as lastIndex from cdc.").Uj(settings.GetTableName()).Uj("_CT");
                // __$operation 3 is the before-image of an update. Excluding it leaves inserts,
                // deletes and update after-images.
                text.Uj(" where __$operation != 3");
                bool noStart = StringUtil.QL(settings.GetCatalog());
                if (!noStart)
                {
                    // The start bound is exclusive and the end bound inclusive, so resuming from
                    // the last returned position does not return that change again.
                    text.Uj(" and __$start_lsn > ").Uj(settings.GetCatalog());
                }
                bool noEnd = StringUtil.QL(settings.GetSchema());
                if (!noEnd)
                {
                    text.Uj(" and __$start_lsn <= ").Uj(settings.GetSchema());
                }
                text.Uj(") temp where temp.lastIndex = 1");
            }
            else
            {
                // Without key columns, every change row in the range is returned, not only the
                // latest per key.
                text.Uj("cdc.").Uj(settings.GetTableName()).Uj("_CT ");
                text.Uj("where __$operation != 3");
                bool noStart = StringUtil.QL(settings.GetCatalog());
                if (!noStart)
                {
                    text.Uj(" and __$start_lsn > ").Uj(settings.GetCatalog());
                }
                bool noEnd = StringUtil.QL(settings.GetSchema());
                if (!noEnd)
                {
                    text.Uj(" and __$start_lsn <= ").Uj(settings.GetSchema());
                }
            }
            string sql = text.ToString();
            return sql;
        }

        private void RemoveCacheEntry(string key)
        {
            bool cached = cache.ContainsKey(key);
            if (cached)
            {
                cache.Remove(key);
            }
        }

        private string BuildCacheKey(string catalog, string schema, string table)
        {
            // Lowercasing makes names that differ only in case share one entry. Catalog and schema
            // are each followed by a dot and are left out when StringUtil.QL holds for them. The
            // table has no such check, so a null table throws at ToLower.
            SqlTextBuilder text = new SqlTextBuilder();
            bool noCatalog = StringUtil.QL(catalog);
            if (!noCatalog)
            {
                text.Uj(catalog.ToLower()).Uj(".");
            }
            bool noSchema = StringUtil.QL(schema);
            if (!noSchema)
            {
                text.Uj(schema.ToLower()).Uj(".");
            }
            text.Uj(table.ToLower());
            string key = text.ToString();
            return key;
        }

        private string GetEndPosition(string captureInstance, string fallback)
        {
            EvdeFen.Sql.IDataStatement statement = null;
            EvdeFen.Sql.IResultSet results = null;
            string position = null;
            // The capture instance is formatted into the text rather than bound as a parameter,
            // and _CT is appended to name its change table.
            string format = "SELECT max(__$start_lsn) FROM cdc.{0}";
            string sql = StringUtil.GU(format, captureInstance + "_CT");
            try
            {
                statement = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sql), 1));
                results = dataAccess.ExecuteQuery(statement, new EvdeFen.Sql.QueryParameterCollection(), 0);
                bool hasRow = results.Next();
                if (hasRow)
                {
                    // max over an empty change table returns one row holding NULL, which is when
                    // the fallback is used. If no row came back at all, the result stays null.
                    bool hasValue = results.GetValue(0) != null;
                    if (hasValue)
                    {
                        position = "0x" + StringUtil.Qv((byte[])results.GetValue(0)).ToUpper();
                    }
                    else
                    {
                        position = fallback;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new DataAccessException("SqlServerCDC", "Failed to get the end position", ex);
            }
            finally
            {
                bool hasResults = results != null;
                if (hasResults)
                {
                    results.Close();
                }
                bool hasStatement = statement != null;
                if (hasStatement)
                {
                    statement.Close();
                }
            }
            string result = position;
            return result;
        }

        private string NormalizeSql(string sql)
        {
            // The text is parsed and built again through a default builder, so ExecuteCdcQuery
            // parses the builder's own rendering of the query.
            EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
            string result = builder.Build(EvdeFen.Sql.SqlParser.Parse(sql).GetStatement());
            return result;
        }

        private static bool IsHexPosition(string value)
        {
            // A position needs a 0x or 0X prefix and at least one more character, and each of
            // those characters must be a hex digit in either case. For example, "0x1F" and "0X1f"
            // pass, while "0x" and "0x1G" fail.
            if (value == null || value.Length <= 2 || !value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            for (int index = 2; index < value.Length; index++)
            {
                if (!Uri.IsHexDigit(value[index]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
