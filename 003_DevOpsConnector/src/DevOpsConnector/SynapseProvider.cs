/*
 * Holds sync dialects for two targets plus two small helpers. The Synapse provider marks results
 * that have more than one key column, and installs a modifier that keeps only the first key column
 * in each statement it rewrites. The Teradata provider creates global temporary staging tables,
 * merges them into the target with a generated MERGE INTO, supplies its type mapping list and
 * alters column types through a nested writer. SyncSettings is a plain property holder. SyncLogger
 * prints to the console when its debug flag is set and forwards to a log writer when one is
 * present.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    //Azure的查询适配器
    internal class SynapseProvider : SyncDialectBase
    {
        public SynapseProvider(IDataConnection cn) : base(cn)
        {
        }

        public override MergeResult ReadTableResult(IResultSet rs, SqlTable table, MergeOptions tableInfo)
        {
            // Counts key columns in the result metadata; missing metadata counts as zero keys.
            int keyCount = 0;
            if (rs.GetMetadata() != null)
            {
                foreach (ColumnInfo info in rs.GetMetadata())
                {
                    if (info.GetIsKey())
                        keyCount += 1;
                }
            }
            // Only a bwr of 0 is changed, so a value already set is kept; for example two key
            // columns with bwr 0 give bwr 1, while one key column leaves it 0.
            if (keyCount > 1 && tableInfo.bwr == 0)
            {
                tableInfo.bwr = 1;
            }
            return base.ReadTableResult(rs, table, tableInfo);
        }
        protected internal override string GetProviderName()
        {
            string providerName = "CDATASynapse";
            return providerName;
        }
        protected internal override MetadataOptions CreateQueryModifier()
        {
            // Both flags are passed as true, unlike the Teradata provider, which passes false and
            // true to MetadataOptions.
            MetadataOptions modifier = new SynapseKeyModifier(this, true, true);
            return modifier;
        }

        public static bool IsSynapseProvider(string url)
        {
            // The url must pass the StringUtil.QL check and then match either marker string
            // through StringUtil.yF.
            bool isSynapse = !StringUtil.QL(url) && (StringUtil.yF(url, "synapse") || StringUtil.yF(url, "System.Data.CData.AzureSynapse"));
            return isSynapse;
        }
    }

    /// <summary>
    /// Lets only the first key column definition in a statement stay a key; later ones have IsKey
    /// cleared before the base visitor sees them.
    /// </summary>
    internal sealed class SynapseKeyModifier : MetadataOptions
    {
        public SynapseKeyModifier(RealDbDataAccess dataAccess, bool firstFlag, bool secondFlag) : base(dataAccess, firstFlag, secondFlag)
        {
        }

        /// <summary>
        /// Per-statement flag; it is reset in Modify, otherwise the first key of the next statement
        /// would also be cleared.
        /// </summary>
        private bool keySeen = false;
        protected override bool Modify(SqlStatement statement)
        {
            keySeen = false;
            return base.Modify(statement);
        }

        protected override SqlColumnDefinition Visit(SqlColumnDefinition definition)
        {
            // Example: key definitions A, B and C in one statement keep A as the key and turn B
            // and C into plain columns.
            if (definition.IsKey)
            {
                if (keySeen)
                    definition.IsKey = false;
                else
                    keySeen = true;
            }
            return base.Visit(definition);
        }
    }

    internal class TeradataProvider : SyncDialectBase
    {
        public TeradataProvider(IDataConnection cn) : base(cn)
        {
        }
        protected internal override MetadataOptions CreateQueryModifier()
        {
            MetadataOptions modifier = new MetadataOptions(this, false, true);
            return modifier;
        }
        /// <summary>
        /// Order: normalize the three name parts, optionally drop an existing table of that name,
        /// then create it from the original table's columns. A failed drop is logged as a warning
        /// and creation still goes ahead.
        /// </summary>
        public override SqlTable CreateTempTable(SqlTable originalTableName, SqlTable tableName, bool dropExisting, MergeOptions colInfo)
        {
            SqlTable tempTable = new SqlTable(NormalizeIdentifier(tableName.GetCatalog()), NormalizeIdentifier(tableName.GetSchema()), NormalizeIdentifier(tableName.GetName()));
            if (dropExisting)
            {
                string dupeTableName = tempTable.GetFullName();
                // The normalized full name is passed with the "DROP TABLE {0} ALL" pattern to
                // StringUtil.GU.
                string dropGlobalTempTable = StringUtil.GU("DROP TABLE {0} ALL", dupeTableName);
                SqlParser parser = new SqlParser(dropGlobalTempTable, null, EvdeFen.Sql.StatementType.UNKNOWN);

                try
                {
                    ExecuteNonQueryStatement(new SQLQuery(parser, 1), null, 0);
                }
                catch (Exception ex)
                {
                    this.LogFormatted(RealDbDataAccess.WarningLogLevel, "Unable to drop the temp table[{0}], error: {1}", new string[] { dupeTableName, StringUtil.LD(ex) });
                }
            }

            try
            {
                // These checks throw inside the try, so they reach the caller wrapped by
                // ExceptionFactory.Vi like any creation error.
                if (originalTableName == null || StringUtil.QL(originalTableName.GetName()) || tempTable == null || StringUtil.QL(tempTable.GetName()))
                    throw new Exception("Lack of the original table name or temp table name.");

                // Column metadata comes from the original table, so the temp table is created from
                // its columns.
                ColumnInfo[] columns = GetColumns(originalTableName.GetCatalog(), originalTableName.GetSchema(), originalTableName.GetName());
                if (columns == null || columns.Length < 1)
                    throw new Exception("Lack of the column information.");

                // Creation passes the GLOBAL TEMPORARY and PRESERVE options together with colInfo.
                SqlTableOperations.CreateBackupTable(this, tempTable, columns, "GLOBAL TEMPORARY", "PRESERVE", colInfo);
            }
            catch (Exception e)
            {
                throw ExceptionFactory.Vi(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", new object[] { tempTable == null ? "" : tempTable.GetFullName(), StringUtil.LD(e) });
            }

            return tempTable;
        }

        /// <summary>
        /// Validates both names, loads the original table's columns, then runs MergeIntoTable
        /// against the normalized temp table name; every failure is rethrown through
        /// ExceptionFactory.Vi with the table names in the message.
        /// </summary>
        public override void MergeRows(SqlTable originalTable, SqlTable tempTable, MergeOptions colInfo)
        {
            if (originalTable == null || StringUtil.QL(originalTable.GetName()) || tempTable == null || StringUtil.QL(tempTable.GetName()))
                throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new object[] { "UNKNOWN", "UNKNOWN", "Both the source table name and the temp table name are required." });

            ColumnInfo[] columns = null;
            Exception error = null;
            // Normalized part by part as in CreateTempTable, so the same input name resolves to
            // the same table name.
            SqlTable normalizedTempTable = new SqlTable(NormalizeIdentifier(tempTable.GetCatalog()), NormalizeIdentifier(tempTable.GetSchema()), NormalizeIdentifier(tempTable.GetName()));
            try
            {
                columns = GetColumns(originalTable.GetCatalog(), originalTable.GetSchema(), originalTable.GetName());
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                // The check runs in finally, so both a thrown GetColumns and an empty result end
                // here; the caught error's text is used when there is one, otherwise a generic
                // message.
                if (columns == null || columns.Length == 0)
                {
                    throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new object[] { originalTable.GetFullName(), BuildTableName(normalizedTempTable), error != null ? StringUtil.LD(error) : "Failed to retrieve the source table schema" });
                }
            }

            try
            {
                // The temp table is the MERGE source and the original table is the target.
                MergeIntoTable(this, normalizedTempTable, columns, originalTable, colInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.Vi(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", new object[] { originalTable.GetFullName(), BuildTableName(normalizedTempTable), StringUtil.LD(ex) });
            }
            return;
        }
        public override string ResolveStatementText(SqlStatement statement)
        {
            // Delegates to the parent access when there is one; otherwise the query modifier, if
            // any, is applied to a fresh parse and the text is built with a SqliteDialect builder.
            RealDbDataAccess parent = ((RealDbDataAccess)this).GetParentAccess();
            if (parent != null)
            {
                return parent.ResolveStatementText(statement);
            }
            SqlParser parser = new SqlParser(statement);
            if (queryModifier != null)
                queryModifier.Modify(parser);
            Dialect dialect = new SqliteDialect();
            SqlBuilder builder = SqlBuilder.CreateBuilder(dialect);
            return builder.Build(parser.GetStatement());
        }

        public static bool IsTeradataProvider(string providerName)
        {
            // Requires the StringUtil.QL check to fail and the name to match the Teradata marker
            // through StringUtil.yF.
            bool isTeradata = !StringUtil.QL(providerName) && StringUtil.yF(providerName, "System.Data.CData.Teradata");
            return isTeradata;
        }
        protected internal override DriverLoader CreateQueryProcessor(string provider, string connection, CacheDictionary<string, string> properties)
        {
            // The loader is resolved from the fixed Teradata provider name through DriverLoader.X.
            DriverLoader loader = DriverLoader.X("System.Data.CData.Teradata");
            return loader;
        }
        protected internal override ITransferEngine CreateVerbosityLogger()
        {
            // Column type changes for this provider go through TeradataColumnAlterer, built with
            // the connection's logger.
            TeradataColumnAlterer alterer = new TeradataColumnAlterer(this, dataConnection.GetLogger());
            return alterer;
        }

        protected internal override ChangeList CreateTypeMappings()
        {
            // Returns a new list of twelve ColumnTypeMap entries in a fixed order, each filled
            // field by field before it is added. Only the DECIMAL entry has a two-placeholder
            // format in N, non-null D and p, and Q false; the entries whose e is "length" are
            // exactly those with j false.
            ChangeList proc = new ChangeList();
            ColumnTypeMap proc2 = new ColumnTypeMap();
            proc2.H = "VARCHAR";
            proc2.U = 16;
            proc2.i = 2000;
            proc2.N = "VARCHAR";
            proc2.e = "length";
            proc2.g = "VARCHAR";
            proc2.j = false;
            proc2.Q = true;
            proc2.D = null;
            proc2.p = null;
            // varcharInfo is the same object as proc2, so setting y through it changes the entry
            // added below.
            ColumnTypeMap varcharInfo = proc2;
            string[] strArr1 = new string[1];
            strArr1[0] = "uuid";
            varcharInfo.y = strArr1;
            proc.Add(proc2);
            ColumnTypeMap proc3 = new ColumnTypeMap();
            proc3.H = "BYTEINT";
            proc3.U = 3;
            proc3.i = 1;
            proc3.N = "BYTEINT";
            proc3.e = null;
            proc3.g = "BYTEINT";
            proc3.j = true;
            proc3.Q = true;
            proc3.D = null;
            proc3.p = null;
            proc.Add(proc3);
            ColumnTypeMap proc4 = new ColumnTypeMap();
            proc4.H = "VARBYTE";
            proc4.U = 1;
            proc4.i = 64000;
            proc4.N = "VARBYTE";
            proc4.e = "length";
            proc4.g = "VARBYTE";
            proc4.j = false;
            proc4.Q = true;
            proc4.D = null;
            proc4.p = null;
            proc.Add(proc4);
            ColumnTypeMap proc5 = new ColumnTypeMap();
            proc5.H = "BIGINT";
            proc5.U = 12;
            proc5.i = 19;
            proc5.N = "BIGINT";
            proc5.e = null;
            proc5.g = "BIGINT";
            proc5.j = true;
            proc5.Q = true;
            proc5.D = null;
            proc5.p = null;
            proc.Add(proc5);
            ColumnTypeMap proc6 = new ColumnTypeMap();
            proc6.H = "INTEGER";
            proc6.U = 11;
            proc6.i = 0;
            proc6.N = "INTEGER";
            proc6.e = null;
            proc6.g = "INTEGER";
            proc6.j = true;
            proc6.Q = true;
            proc6.D = null;
            proc6.p = null;
            proc.Add(proc6);
            ColumnTypeMap proc7 = new ColumnTypeMap();
            proc7.H = "SMALLINT";
            proc7.U = 10;
            proc7.i = 5;
            proc7.N = "SMALLINT";
            proc7.e = null;
            proc7.g = "SMALLINT";
            proc7.j = true;
            proc7.Q = true;
            proc7.D = null;
            proc7.p = null;
            proc.Add(proc7);
            ColumnTypeMap proc8 = new ColumnTypeMap();
            proc8.H = "FLOAT";
            proc8.U = 15;
            proc8.i = 24;
            proc8.N = "FLOAT";
            proc8.e = null;
            proc8.g = "FLOAT";
            proc8.j = true;
            proc8.Q = true;
            proc8.D = null;
            proc8.p = null;
            // flInfo is the same object as proc8, so the three names in y land on the FLOAT entry.
            ColumnTypeMap flInfo = proc8;
            string[] strArr2 = new string[3];
            strArr2[0] = "float";
            strArr2[1] = "double";
            strArr2[2] = "real";
            flInfo.y = strArr2;
            proc.Add(proc8);
            ColumnTypeMap proc9 = new ColumnTypeMap();
            proc9.H = "DECIMAL";
            proc9.U = 7;
            proc9.i = 38;
            proc9.N = "DECIMAL({0},{1})";
            proc9.e = "precision, scale";
            proc9.g = "DECIMAL";
            proc9.j = true;
            proc9.Q = false;
            proc9.D = "38";
            proc9.p = "0";
            proc.Add(proc9);
            ColumnTypeMap proc10 = new ColumnTypeMap();
            proc10.H = "DATE";
            proc10.U = 5;
            proc10.i = 3;
            proc10.N = "DATE";
            proc10.e = null;
            proc10.g = "DATE";
            proc10.j = true;
            proc10.Q = true;
            proc10.D = null;
            proc10.p = null;
            proc.Add(proc10);
            ColumnTypeMap proc11 = new ColumnTypeMap();
            proc11.H = "TIME";
            proc11.U = 17;
            proc11.i = 5;
            proc11.N = "TIME";
            proc11.e = null;
            proc11.g = "TIME";
            proc11.j = true;
            proc11.Q = true;
            proc11.D = null;
            proc11.p = null;
            proc.Add(proc11);
            ColumnTypeMap proc12 = new ColumnTypeMap();
            proc12.H = "TIMESTAMP";
            proc12.U = 6;
            proc12.i = 8;
            proc12.N = "TIMESTAMP";
            proc12.e = null;
            proc12.g = "TIMESTAMP";
            proc12.j = true;
            proc12.Q = true;
            proc12.D = null;
            proc12.p = null;
            proc.Add(proc12);
            ColumnTypeMap proc13 = new ColumnTypeMap();
            // A second VARCHAR entry; it differs from the first in U and i and has no y list.
            proc13.H = "VARCHAR";
            proc13.U = 9;
            proc13.i = 16;
            proc13.N = "VARCHAR";
            proc13.e = "length";
            proc13.g = "VARCHAR";
            proc13.j = false;
            proc13.Q = true;
            proc13.D = null;
            proc13.p = null;
            proc.Add(proc13);
            ChangeList result = proc;
            return result;
        }
        /// <summary>
        /// Builds and runs one MERGE INTO with the target aliased D and the staging source aliased
        /// S. Key columns form the ON condition, non-key columns form the update list and a
        /// fallback ON condition, and every column goes into the insert lists.
        /// </summary>
        private void MergeIntoTable(RealDbDataAccess dataAccess, SqlTable sourceTable, ColumnInfo[] columns, SqlTable targetTable, MergeOptions options)
        {
            string sourceTableName = dataAccess.BuildTableName(sourceTable);
            string sourceAlias = "S";
            string targetTableName = dataAccess.BuildTableName(targetTable);
            string targetAlias = "D";
            SqlTextBuilder keyCondition = new SqlTextBuilder();
            SqlTextBuilder columnCondition = new SqlTextBuilder();
            SqlTextBuilder updateSet = new SqlTextBuilder();
            SqlTextBuilder insertColumns = new SqlTextBuilder();
            SqlTextBuilder insertValues = new SqlTextBuilder();
            foreach (ColumnInfo column in columns)
            {
                string sourceColumn = dataAccess.QuoteIdentifier(column.GetColumnName());
                string targetColumn = sourceColumn;
                // Example with columns Id (key) and Name: keyCondition is D.Id=S.Id,
                // columnCondition is D.Name=S.Name, updateSet is Name=S.Name, and the insert lists
                // are Id, Name and S.Id, S.Name, with each name as returned by QuoteIdentifier.
                if (SqlTableOperations.IsKeyColumn(column, options))
                {
                    if (keyCondition.L() > 0)
                    {
                        keyCondition.Uj(" AND ");
                    }
                    keyCondition.Uj(targetAlias).Uj(".").Uj(targetColumn);
                    keyCondition.Uj("=");
                    keyCondition.Uj(sourceAlias).Uj(".").Uj(sourceColumn);
                }
                else
                {
                    if (columnCondition.L() > 0)
                    {
                        columnCondition.Uj(" AND ");
                    }
                    columnCondition.Uj(targetAlias).Uj(".").Uj(targetColumn);
                    columnCondition.Uj("=");
                    columnCondition.Uj(sourceAlias).Uj(".").Uj(sourceColumn);

                    if (updateSet.L() > 0)
                    {
                        //Add the ","
                        updateSet.Uj(", ");
                    }
                    updateSet.Uj(targetColumn);
                    updateSet.Uj("=");
                    updateSet.Uj(sourceAlias).Uj(".").Uj(sourceColumn);
                }
                if (insertColumns.L() > 0)
                {
                    //Add the ","
                    insertColumns.Uj(", ");
                }
                insertColumns.Uj(targetColumn);

                if (insertValues.L() > 0)
                {
                    //Add the ","
                    insertValues.Uj(", ");
                }
                insertValues.Uj(sourceAlias).Uj(".").Uj(sourceColumn);
            }
            // When dataAccess.tableOptions.r is set and options.Q exists, the key condition is
            // discarded and rebuilt from the columns of options.Q for which Pj(i) holds; the
            // update and insert lists still come from the loop above.
            if (dataAccess.tableOptions.r && options.Q != null)
            {
                keyCondition = new SqlTextBuilder();
                ColumnGroup keys = options.Q;
                int size = keys.y();
                for (int i = 0; i < size; i++)
                {
                    string sourceColumn = dataAccess.QuoteIdentifier(keys.S(i));
                    string targetColumn = sourceColumn;
                    if (keys.Pj(i))
                    {
                        if (keyCondition.L() > 0)
                        {
                            keyCondition.Uj(" AND ");
                        }
                        keyCondition.Uj(targetAlias).Uj(".").Uj(targetColumn);
                        keyCondition.Uj("=");
                        keyCondition.Uj(sourceAlias).Uj(".").Uj(sourceColumn);
                    }
                }

            }
            //Build the MERGE INTO sql statement
            SqlTextBuilder mergeIntoSql = new SqlTextBuilder();
            // With no key condition, rows are matched on equality of every non-key column instead.
            mergeIntoSql.Uj("MERGE INTO ").Uj(targetTableName).Uj(" AS ").Uj(targetAlias).Uj(" USING ")
                .Uj(" ").Uj(sourceTableName).Uj(" AS ").Uj(sourceAlias).Uj(" ON (").Uj(keyCondition.L() > 0 ? keyCondition : columnCondition).Uj(")")
                .Uj(" WHEN MATCHED THEN").Uj(" UPDATE SET ").Uj(updateSet).Uj(" WHEN NOT MATCHED THEN")
                .Uj(" INSERT (").Uj(insertColumns).Uj(")").Uj(" VALUES (").Uj(insertValues).Uj(");");
            SQLQuery query = new SQLQuery(SqlParser.Parse(mergeIntoSql.ToString()), 1);
            IDataStatement statement = null;
            IResultSet resultSql = null;
            try
            {
                // The MERGE is sent through ExecuteQuery, and the result set and statement are
                // closed afterward; execution errors propagate to MergeRows, which wraps them.
                statement = dataAccess.CreateStatement(query);
                resultSql = dataAccess.ExecuteQuery(statement, new QueryParameterCollection(), 0);
            }
            finally
            {
                if (resultSql != null)
                {
                    try
                    {
                        resultSql.Close();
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
        /// Changes a column's type, size or scale with an ALTER TABLE statement built from the new
        /// column info while keeping the original column name.
        /// </summary>
        private sealed class TeradataColumnAlterer : CacheTableWriter
        {
            public TeradataColumnAlterer(RealDbDataAccess dataAccess, ILogger logger) : base(dataAccess, logger, 1)
            {
            }

            protected internal override void ModifyColumnType(SqlTable table, ColumnInfo originalColumnInfo, ColumnInfo colInfo, int lengthMultiplier)
            {
                if (table == null || originalColumnInfo == null || colInfo == null)
                    throw new Exception("Lack of the table name or the column information for changing column data type or column size or scale.");

                SqlCollection<SqlColumnDefinition> columns = new SqlCollection<SqlColumnDefinition>();
                SqlColumnDefinition lecInfo = ColumnDefinitionFactory.h(colInfo);
                // The new definition keeps the existing column name, so only the type, size or
                // scale changes.
                lecInfo.ColumnName = originalColumnInfo.GetColumnName();

                if (colInfo.GetDataType() == 16)
                {
                    // For data type 16 the size is scaled, so a size of 100 with a
                    // lengthMultiplier of 2 becomes "200".
                    lecInfo.ColumnSize = "" + (colInfo.GetColumnSize() * lengthMultiplier);
                }
                else if (colInfo.GetDataType() == 7)
                {
                    // For data type 7, precision and scale do not shrink: an original precision of
                    // 18 against a new 10 keeps 18, while an original scale of 2 against a new 4
                    // leaves the value from ColumnDefinitionFactory.h.
                    if (originalColumnInfo.GetPrecision() > colInfo.GetPrecision())
                        lecInfo.ColumnSize = "" + originalColumnInfo.GetPrecision();

                    if (originalColumnInfo.GetScale() > colInfo.GetScale())
                        lecInfo.Scale = "" + originalColumnInfo.GetScale();
                }
                columns.Add(lecInfo);

                // The single definition is wrapped in an alter statement for the given table,
                // built to text and parsed again before it runs.
                AddColumnAction columnAction = new AddColumnAction(columns, false, false);
                SqlAlterTableStatement alterTableStatement = new SqlAlterTableStatement(false, columnAction);
                alterTableStatement.SetTable(table);

                SqlBuilder builder = SqlBuilder.CreateBuilder();
                builder.SetStatement(alterTableStatement);
                SQLQuery query = new SQLQuery(SqlParser.Parse((builder.Build())), 1);

                //Debug Message
                LogQuery(Logger, 4, query.GetQuery(), null);
                IDataStatement statement = null;
                IResultSet resultSet = null;

                try
                {
                    // Runs through the owning provider; the result set and statement are closed
                    // afterward, and execution errors reach the caller.
                    statement = Provider.CreateStatement(query);
                    resultSet = Provider.ExecuteQuery(statement, new QueryParameterCollection(), 0);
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
    }

    /// <summary>
    /// Plain holder for one table's sync configuration; enabled starts false, and the setters store
    /// values without checks.
    /// </summary>
    internal class SyncSettings
    {
        private string catalog;
        private string schema;
        private string tableName;
        private string[] keyColumns;
        public bool IsEnabled()
        {
            bool a = enabled;
            return a;
        }

        public string GetCatalog()
        {
            string a = catalog;
            return a;
        }
        public string GetSchema()
        {
            string a = this.schema;
            return a;
        }
        public string GetTableName()
        {
            string a = tableName;
            return a;
        }
        public string[] GetKeyColumns()
        {
            string[] a = keyColumns;
            return a;
        }
        public void SetEnabled(bool a)
        {
            enabled = a;
        }

        public void SetCatalog(string a)
        {
            catalog = a;
        }
        public void SetSchema(string a)
        {
            this.schema = a;
        }
        public void SetTableName(string a)
        {
            tableName = a;
        }
        public void SetKeyColumns(string[] a)
        {
            keyColumns = a;
        }
        private bool enabled = false;
    }

    internal class SyncLogger
    {
        public static void Log(string message, object[] args)
        {
            // Console output happens only when debugEnabled is true, and forwarding happens
            // whenever logWriter is set; both can happen in one call.
            bool enabled = debugEnabled;
            if (enabled)
                System.Console.Out.WriteLine(string.Format("%1$-30s, %2$s", message, FormatArguments(args)));
            if (logWriter != null)
                logWriter.H(message, args);
        }

        public static string FormatArguments(object[] a)
        {
            // A null array gives "null", an empty one gives "[]", and otherwise the items are
            // joined with ", " inside brackets, so three items a, b and c give "[a, b, c]".
            if (a == null)
            {
                return "null";
            }
            int last = a.Length - 1;
            if (last == -1)
            {
                return "[]";
            }
            SqlTextBuilder text = new SqlTextBuilder();
            text.Uj('[');
            // The loop has no exit condition; it ends by returning after the item at index last,
            // which exists because the empty case already returned.
            for (int i = 0; true; i++)
            {
                text.Uj(a[i]);
                if (i == last)
                {
                    return text.Uj(']').ToString();
                }
                text.Uj(", ");
            }
        }
        /// <summary>
        /// Starts false and logWriter starts null, so by default Log writes nothing.
        /// </summary>
        private static bool debugEnabled = false;
        private static ILogWriter logWriter;
    }
}
