/*
 * Adapts the sync dialect to SQL Server. ConfigureReplication probes a table for change data
 * capture, then for change tracking, and sets the flag GetChangeHandler reads when it first
 * creates its handler. ConfigureReplication therefore has to run before that first call, because
 * the handler is reused afterwards. BuildQueryText lets an optional modifier adjust the parsed
 * statement, rewrites a query that has both a limit and an offset into a ROW_NUMBER window, and
 * builds all others directly. GetColumnTypes returns the type mappings, picking some entries by
 * the server's major version.
 */
using System;
using EvdeFen.Sql;
using System.Collections.Concurrent;
using System.Data;

namespace DevOpsConnector
{
    internal class SqlServerProvider : SyncDialectBase
    {
        /// <summary>
        /// Created on the first GetChangeHandler call and kept afterwards; it is null until then.
        /// </summary>
        private Dialect2 changeHandler = null;

        /// <summary>
        /// The flag starts true, so a handler requested before ConfigureReplication reads change
        /// data capture.
        /// </summary>
        private bool useChangeDataCapture = true;

        public SqlServerProvider(EvdeFen.Sql.IDataConnection connection) : base(connection)
        {
        }

        public static bool IsSqlProvider(string providerName)
        {
            // Both checks must pass: StringUtil.QL must be false for the name, and StringUtil.yF
            // must hold for the name with the fixed provider string.
            bool isSqlProvider = !StringUtil.QL(providerName) && StringUtil.yF(providerName, "System.Data.CData.SQL");
            return isSqlProvider;
        }

        public override Dialect2 GetChangeHandler()
        {
            Dialect2 handler;
            bool exists = !(changeHandler == null);
            if (!exists)
            {
                // Once a handler exists it is never replaced, so a later change to
                // useChangeDataCapture has no effect on this provider.
                bool useTracking = !useChangeDataCapture;
                if (!useTracking)
                {
                    // The provider itself serves as the handler's data access object, so the
                    // handler's queries run through this provider.
                    changeHandler = new SqlServerCdcReader(this);
                }
                else
                {
                    changeHandler = new ChangeTrackingSync(this);
                }
            }
            handler = changeHandler;
            return handler;
        }

        public override string BuildQueryText(EvdeFen.Sql.SqlStatement statement)
        {
            EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(statement);
            // The modifier is optional. When CreateQueryModifier returns null, the parsed
            // statement goes on unchanged.
            MetadataOptions modifier = CreateQueryModifier();
            bool hasModifier = !(modifier == null);
            if (hasModifier)
            {
                modifier.Modify(parser);
            }
            QueryContext2 dialect = new QueryContext2();
            // A fresh QueryContext2 is handed over as the dialect for the builder inside
            // BuildPagedSql.
            string sql = this.BuildPagedSql(parser, rebuildOptions, dialect);
            return sql;
        }

        public override void ConfigureReplication(EvdeFen.Sql.SqlTable table)
        {
            // Change data capture is checked first and wins when both features are enabled; change
            // tracking is used only as a fallback.
            bool cdcDisabled = !this.IsChangeDataCaptureEnabled(table);
            if (!cdcDisabled)
            {
                useChangeDataCapture = true;
            }
            else
            {
                bool trackingDisabled = !IsChangeTrackingEnabled(table);
                if (!trackingDisabled)
                {
                    useChangeDataCapture = false;
                }
                else
                {
                    // Both probes log their own errors and report false, so a probe that fails
                    // outright also ends in this exception.
                    throw new DataAccessException("Replicate", "Please enable the SQL Server Change Data Capture or SQL Server Change Tracking When ReplicationType is set to ChangeDataCapture");
                }
            }
        }

        protected internal override DriverLoader CreateDescriptor(string name, string connectionString, CacheDictionary<string, string> properties)
        {
            // The arguments are not used; the loader is chosen by the fixed provider name alone.
            DriverLoader loader = DriverLoader.X("System.Data.CData.SQL");
            return loader;
        }

        protected internal override ChangeList GetColumnTypes()
        {
            ChangeList types = new ChangeList();
            // The version stays 0 when reading it fails, which puts the list on the path for
            // version 8 and below.
            int serverVersion = 0;
            bool isModernServer = true;
            try
            {
                serverVersion = this.F().D;
            }
            catch (System.Exception ex)
            {
                // A failure to read the version is only logged at warning level, and the list is
                // still built.
                this.LogFormatted(RealDbDataAccess.WarningLogLevel, "[Sql Server] Retrieveing server version is failed. Error:{0}", new string[]
                {
                    StringUtil.LD(ex)
                });
            }
            // Entries are added in a fixed order. Above version 8 the list has 16 entries,
            // including nvarchar max, varbinary, varbinary max, date and time. At 8 or below it
            // has 14: image replaces both varbinary entries, and datetime2 entries stand in for
            // date and time.
            ColumnTypeMap nvarcharType = new ColumnTypeMap();
            nvarcharType.H = "nvarchar";
            nvarcharType.U = 16;
            nvarcharType.i = 4000;
            nvarcharType.N = "nvarchar({0})";
            nvarcharType.e = "length";
            nvarcharType.g = "VARCHAR";
            nvarcharType.j = false;
            nvarcharType.Q = true;
            nvarcharType.D = null;
            nvarcharType.p = null;
            nvarcharType.y = new string[] { "nvarchar", "varchar", "char", "nchar" };
            types.Add(nvarcharType);
            // The same test is repeated before each version-dependent group, and serverVersion
            // does not change between them, so all three tests agree. For example, version 9 adds
            // the max types and version 8 does not.
            isModernServer = !(serverVersion <= 8);
            if (isModernServer)
            {
                ColumnTypeMap nvarcharMaxType = new ColumnTypeMap();
                nvarcharMaxType.H = "nvarchar";
                nvarcharMaxType.U = 16;
                nvarcharMaxType.i = int.MaxValue;
                nvarcharMaxType.N = "nvarchar";
                nvarcharMaxType.e = "max length";
                nvarcharMaxType.g = "VARCHAR";
                nvarcharMaxType.j = true;
                nvarcharMaxType.Q = true;
                nvarcharMaxType.D = null;
                nvarcharMaxType.p = null;
                nvarcharMaxType.y = new string[] { "nvarchar", "varchar", "char", "nchar" };
                types.Add(nvarcharMaxType);
            }
            ColumnTypeMap bitType = new ColumnTypeMap();
            bitType.H = "bit";
            bitType.U = 3;
            bitType.i = 1;
            bitType.N = "bit";
            bitType.e = null;
            bitType.g = "BIT";
            bitType.j = true;
            bitType.Q = true;
            bitType.D = null;
            bitType.p = null;
            bitType.y = new string[] { "bit" };
            types.Add(bitType);
            isModernServer = !(serverVersion <= 8);
            if (isModernServer)
            {
                ColumnTypeMap varbinaryType = new ColumnTypeMap();
                varbinaryType.H = "varbinary";
                varbinaryType.U = 1;
                varbinaryType.i = 1000;
                varbinaryType.N = "varbinary({0})";
                varbinaryType.e = "length";
                varbinaryType.g = "BINARY";
                varbinaryType.j = false;
                varbinaryType.Q = true;
                varbinaryType.D = null;
                varbinaryType.p = null;
                varbinaryType.y = new string[] { "image", "varbinary", "binary" };
                types.Add(varbinaryType);
                ColumnTypeMap varbinaryMaxType = new ColumnTypeMap();
                varbinaryMaxType.H = "varbinary";
                varbinaryMaxType.U = 1;
                varbinaryMaxType.i = int.MaxValue;
                varbinaryMaxType.N = "varbinary";
                varbinaryMaxType.e = "max length";
                varbinaryMaxType.g = "BINARY";
                varbinaryMaxType.j = true;
                varbinaryMaxType.Q = true;
                varbinaryMaxType.D = null;
                varbinaryMaxType.p = null;
                varbinaryMaxType.y = new string[] { "image", "varbinary", "binary" };
                types.Add(varbinaryMaxType);
            }
            else
            {
                // On version 8 or below, this image entry is the only binary mapping.
                ColumnTypeMap imageType = new ColumnTypeMap();
                imageType.H = "image";
                imageType.U = 1;
                imageType.i = int.MaxValue;
                imageType.N = "image";
                imageType.e = null;
                imageType.g = "BINARY";
                imageType.j = true;
                imageType.Q = true;
                imageType.D = null;
                imageType.p = null;
                imageType.y = new string[] { "image", "varbinary", "binary" };
                types.Add(imageType);
            }
            ColumnTypeMap bigintType = new ColumnTypeMap();
            bigintType.H = "bigint";
            bigintType.U = 12;
            bigintType.i = 19;
            bigintType.N = "bigint";
            bigintType.e = null;
            bigintType.g = "BIGINT";
            bigintType.j = true;
            bigintType.Q = true;
            bigintType.D = null;
            bigintType.p = null;
            bigintType.y = new string[] { "bigint" };
            types.Add(bigintType);
            ColumnTypeMap intType = new ColumnTypeMap();
            intType.H = "int";
            intType.U = 11;
            intType.i = 10;
            intType.N = "int";
            intType.e = null;
            intType.g = "INTEGER";
            intType.j = true;
            intType.Q = true;
            intType.D = null;
            intType.p = null;
            intType.y = new string[] { "int" };
            types.Add(intType);
            ColumnTypeMap smallintType = new ColumnTypeMap();
            smallintType.H = "smallint";
            smallintType.U = 10;
            smallintType.i = 5;
            smallintType.N = "smallint";
            smallintType.e = null;
            smallintType.g = "SMALLINT";
            smallintType.j = true;
            smallintType.Q = true;
            smallintType.D = null;
            smallintType.p = null;
            smallintType.y = new string[] { "smallint" };
            types.Add(smallintType);
            ColumnTypeMap floatType = new ColumnTypeMap();
            floatType.H = "float";
            floatType.U = 15;
            floatType.i = 24;
            floatType.N = "float({0})";
            floatType.e = "precision";
            floatType.g = "FLOAT";
            floatType.j = true;
            floatType.Q = true;
            floatType.D = null;
            floatType.p = null;
            floatType.y = new string[] { "float" };
            types.Add(floatType);
            ColumnTypeMap doubleType = new ColumnTypeMap();
            // float appears twice: once above with 24 and float in its list, and here with 53 and
            // double in its list.
            doubleType.H = "float";
            doubleType.U = 8;
            doubleType.i = 53;
            doubleType.N = "float({0})";
            doubleType.e = "precision";
            doubleType.g = "DOUBLE";
            doubleType.j = true;
            doubleType.Q = true;
            doubleType.D = null;
            doubleType.p = null;
            doubleType.y = new string[] { "double" };
            types.Add(doubleType);
            ColumnTypeMap decimalType = new ColumnTypeMap();
            // Among the entries, only the decimal one sets D and p, to "38" and "0", and its
            // format string takes two arguments.
            decimalType.H = "decimal";
            decimalType.U = 7;
            decimalType.i = 38;
            decimalType.N = "decimal({0},{1})";
            decimalType.e = "precision, scale";
            decimalType.g = "DECIMAL";
            decimalType.j = true;
            decimalType.Q = false;
            decimalType.D = "38";
            decimalType.p = "0";
            decimalType.y = new string[] { "decimal", "money", "numeric" };
            types.Add(decimalType);
            isModernServer = !(serverVersion <= 8);
            if (isModernServer)
            {
                ColumnTypeMap dateType = new ColumnTypeMap();
                dateType.H = "date";
                dateType.U = 5;
                dateType.i = 3;
                dateType.N = "date";
                dateType.e = null;
                dateType.g = "DATE";
                dateType.j = true;
                dateType.Q = true;
                dateType.D = null;
                dateType.p = null;
                dateType.y = new string[] { "date" };
                types.Add(dateType);
                ColumnTypeMap timeType = new ColumnTypeMap();
                timeType.H = "time";
                timeType.U = 17;
                timeType.i = 5;
                timeType.N = "time";
                timeType.e = null;
                timeType.g = "TIME";
                timeType.j = true;
                timeType.Q = true;
                timeType.D = null;
                timeType.p = null;
                timeType.y = new string[] { "time" };
                types.Add(timeType);
            }
            else
            {
                // On version 8 or below, both the date and the time names map to datetime2
                // entries.
                ColumnTypeMap dateFallbackType = new ColumnTypeMap();
                dateFallbackType.H = "datetime2";
                dateFallbackType.U = 5;
                dateFallbackType.i = 3;
                dateFallbackType.N = "datetime2";
                dateFallbackType.e = null;
                dateFallbackType.g = "DATE";
                dateFallbackType.j = true;
                dateFallbackType.Q = true;
                dateFallbackType.D = null;
                dateFallbackType.p = null;
                dateFallbackType.y = new string[] { "date" };
                types.Add(dateFallbackType);
                ColumnTypeMap timeFallbackType = new ColumnTypeMap();
                timeFallbackType.H = "datetime2";
                timeFallbackType.U = 17;
                timeFallbackType.i = 5;
                timeFallbackType.N = "datetime2";
                timeFallbackType.e = null;
                timeFallbackType.g = "TIME";
                timeFallbackType.j = true;
                timeFallbackType.Q = true;
                timeFallbackType.D = null;
                timeFallbackType.p = null;
                timeFallbackType.y = new string[] { "time" };
                types.Add(timeFallbackType);
            }
            // The datetime2 entry covering datetime, datetime2 and smalldatetime is added for
            // every version, as are the entries after it.
            ColumnTypeMap timestampType = new ColumnTypeMap();
            timestampType.H = "datetime2";
            timestampType.U = 6;
            timestampType.i = 8;
            timestampType.N = "datetime2";
            timestampType.e = null;
            timestampType.g = "TIMESTAMP";
            timestampType.j = true;
            timestampType.Q = true;
            timestampType.D = null;
            timestampType.p = null;
            timestampType.y = new string[] { "datetime", "datetime2", "smalldatetime" };
            types.Add(timestampType);
            ColumnTypeMap offsetType = new ColumnTypeMap();
            offsetType.H = "datetimeoffset(7)";
            offsetType.U = -99;
            offsetType.i = 7;
            offsetType.N = "datetimeoffset(7)";
            offsetType.e = null;
            offsetType.g = null;
            offsetType.j = true;
            offsetType.Q = true;
            offsetType.D = null;
            offsetType.p = null;
            offsetType.y = new string[] { "datetimeoffset" };
            types.Add(offsetType);
            ColumnTypeMap guidType = new ColumnTypeMap();
            guidType.H = "uniqueidentifier";
            guidType.U = 9;
            guidType.i = 16;
            guidType.N = "uniqueidentifier";
            guidType.e = null;
            guidType.g = "UUID";
            guidType.j = false;
            guidType.Q = false;
            guidType.D = null;
            guidType.p = null;
            guidType.y = new string[] { "uniqueidentifier" };
            types.Add(guidType);
            ChangeList result = types;
            return result;
        }


        protected internal override string PassThroughText(string text, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            // The text is returned unchanged; the parameters are not merged into it.
            string result = text;
            return result;
        }

        private string BuildPagedSql(EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.RebuildOptions options, EvdeFen.Sql.Dialect dialect)
        {
            EvdeFen.Sql.SqlQueryStatement select = parser.GetSelect();
            EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder(dialect);
            builder.SetBuildOptions(options);
            // Paging is rewritten only when both limit and offset are positive. A limit with
            // offset 0, or a statement with no select, goes straight to the builder.
            bool noPaging = select == null || select.GetLimit() <= 0 || !(select.GetOffset() > 0);
            string sql;
            if (!noPaging)
            {
                // ROW_NUMBER needs an ORDER BY inside OVER, so paging without one is rejected
                // before any text is built.
                bool hasOrderBy = select.GetOrderBy().Size() > 0;
                if (!hasOrderBy)
                {
                    throw new System.Exception("SQL Server requires OrderBy clause to be set when Limit is used.");
                }
                int offset = select.GetOffset();
                int limit = select.GetLimit();
                select.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "" + (select.GetLimit() + offset)));
                select.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "" + limit));
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = select.GetColumns();
                SqlTextBuilder text = new SqlTextBuilder();
                // The outer query names each column through the RowConstrainedResult alias and the
                // middle one through InnerQueryResult. Both lists come from the same column
                // aliases, so every column needs an alias that the inner select exposes.
                text.Uj("SELECT ").Uj(this.BuildQualifiedColumns(columns, "RowConstrainedResult", options)).Uj(" FROM (SELECT ROW_NUMBER() OVER (").Uj(this.BuildOrderByClause(select, options)).Uj(") AS RowNum, ").Uj(this.BuildQualifiedColumns(columns, "InnerQueryResult", options)).Uj(" FROM ");
                // The clone keeps the select's columns, table and criteria but drops ordering,
                // limit and offset, which move into the OVER clause and the RowNum filter.
                EvdeFen.Sql.SqlQueryStatement innerSelect = (EvdeFen.Sql.SqlQueryStatement)select.Clone();
                innerSelect.SetOrderBy(null);
                innerSelect.SetLimitExpr(null);
                innerSelect.SetOffsetExpr(null);
                // Worked example: offset 20 and limit 10 give "WHERE RowNum >= 21 AND RowNum <
                // 31", which is rows 21 to 30 in the requested order, returned sorted by RowNum.
                text.Uj("(").Uj(builder.Build(innerSelect)).Uj(") AS InnerQueryResult").Uj(") AS RowConstrainedResult WHERE RowNum >= ").Uj("" + (offset + 1)).Uj(" AND RowNum < ").Uj("" + (limit + offset + 1)).Uj(" ORDER BY RowNum");
                sql = text.ToString();
            }
            else
            {
                sql = builder.Build(parser.GetStatement());
            }
            return sql;
        }

        private string BuildQualifiedColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, string alias, EvdeFen.Sql.RebuildOptions options)
        {
            SqlTextBuilder text = new SqlTextBuilder();
            // The enumerator is disposed in the finally block even when quoting throws partway
            // through.
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    EvdeFen.Sql.SqlColumn column = enumerator.Current;
                    bool needsSeparator = text.L() > 0;
                    if (needsSeparator)
                    {
                        text.Uj(", ");
                    }
                    // Each entry is the alias and the column's alias joined by a dot, both passed
                    // through QuoteIdentifier. The column's alias is used rather than its source
                    // name.
                    text.Uj(options.QuoteIdentifier(alias)).Uj(".").Uj(options.QuoteIdentifier(column.GetAlias()));
                }
            }
            finally
            {
                bool hasEnumerator = enumerator != null;
                if (hasEnumerator)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }
            string result = text.ToString();
            return result;
        }

        private string BuildOrderByClause(EvdeFen.Sql.SqlQueryStatement select, EvdeFen.Sql.RebuildOptions options)
        {
            string clause = "ORDER BY ";
            // Example: specs Name ascending and then Id descending give "ORDER BY " + quoted Name
            // + " ASC " + "," + quoted Id + " DESC ". The first spec gets no comma.
            for (int index = 0; index < select.GetOrderBy().Size(); index++)
            {
                string separator = ",";
                EvdeFen.Sql.SqlOrderSpec orderSpec = select.GetOrderBy().Get(index);
                string columnName = options.QuoteIdentifier(orderSpec.GetResolvedColumnName());
                // Any order other than SortOrder.Asc is written as DESC.
                bool ascending = orderSpec.GetOrder().Equals(EvdeFen.Sql.SortOrder.Asc);
                bool isFirst = index == 0;
                if (isFirst)
                {
                    separator = "";
                }
                clause = string.Concat(new string[]
                {
                    clause,
                    separator,
                    columnName,
                    ascending ? " ASC " : " DESC "
                });
            }
            string result = clause;
            return result;
        }

        private bool IsChangeTrackingEnabled(EvdeFen.Sql.SqlTable table)
        {
            EvdeFen.Sql.IResultSet results = null;
            EvdeFen.Sql.IDataStatement statement = null;
            // -1 stands for "not found". It stays -1 when no row comes back or when any step
            // throws.
            int objectId = -1;
            try
            {
                SqlTextBuilder text = new SqlTextBuilder("SELECT object_id FROM sys.change_tracking_tables WHERE object_id = OBJECT_ID('");
                string fullName = table.GetFullName();
                // Single quotes in the full name are doubled because the name sits inside a quoted
                // string literal; a name containing O'Brien becomes O''Brien.
                text.Uj(fullName == null ? null : fullName.Replace("'", "''")).Uj("')");
                EvdeFen.Sql.SqlPassThroughStatement passThrough = new EvdeFen.Sql.SqlPassThroughStatement((EvdeFen.Sql.Dialect)null);
                passThrough.SetSqlText(text.ToString());
                EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
                builder.SetStatement(passThrough);
                statement = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(builder.Build()), 1));
                results = ExecuteQuery(statement, new EvdeFen.Sql.QueryParameterCollection(), 0);
                bool hasRow = results.Next();
                if (hasRow)
                {
                    objectId = (int)results.GetValue(0, System.Data.DbType.Int32);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so a failed check reads as "change tracking
                // disabled".
                this.LogMessage(StringUtil.LD(ex), 2);
            }
            finally
            {
                bool hasResults = results != null;
                if (hasResults)
                {
                    // Close failures are ignored, so they cannot replace the result or an earlier
                    // exception.
                    try
                    {
                        results.Close();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                bool hasStatement = statement != null;
                if (hasStatement)
                {
                    try
                    {
                        statement.Close();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            bool enabled = !(objectId == -1);
            return enabled;
        }

        private bool IsChangeDataCaptureEnabled(EvdeFen.Sql.SqlTable table)
        {
            EvdeFen.Sql.IResultSet results = null;
            EvdeFen.Sql.IDataStatement statement = null;
            bool enabled;
            try
            {
                string schema = table.GetSchema();
                string name = table.GetName();
                string[] tableTypes = new string[]
                {
                    "table"
                };
                // This runs the same exact-name lookup as GetCdcInfo in the change data capture
                // reader, so both send the procedure the same spelling.
                EvdeFen.Sql.TableInfo[] tables = this.GetTables(table.GetCatalog(), schema, name, tableTypes);
                bool singleMatch = tables != null && tables.Length == 1;
                if (singleMatch)
                {
                    schema = tables[0].GetSchemaName();
                    name = tables[0].GetTableName();
                }
                EvdeFen.Sql.SqlPassThroughStatement passThrough = new EvdeFen.Sql.SqlPassThroughStatement((EvdeFen.Sql.Dialect)null);
                passThrough.SetSqlText("sys.sp_cdc_help_change_data_capture");
                EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
                parameters.Add(new EvdeFen.Sql.QueryParameter("@source_schema", schema));
                parameters.Add(new EvdeFen.Sql.QueryParameter("@source_name", name));
                EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
                builder.SetStatement(passThrough);
                statement = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(builder.Build()), 4));
                results = ExecuteQuery(statement, parameters, 0);
                // Any returned row means change data capture is enabled. Returning from inside the
                // try still runs the finally block that closes the result and statement.
                bool hasRow = results.Next();
                if (hasRow)
                {
                    enabled = true;
                    return enabled;
                }
            }
            catch (System.Exception ex)
            {
                // A failure is logged, and the method falls through to false.
                this.LogMessage(StringUtil.LD(ex), 2);
            }
            finally
            {
                bool hasResults = results != null;
                if (hasResults)
                {
                    try
                    {
                        results.Close();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                bool hasStatement = statement != null;
                if (hasStatement)
                {
                    try
                    {
                        statement.Close();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            enabled = false;
            return enabled;
        }
    }
}
