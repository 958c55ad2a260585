/*
 * Adapts the shared RealDbDataAccess layer to a database reached through System.Data.OleDb under
 * the provider name "Access". Metadata calls report one fixed catalog "EvdeFen" and one schema
 * named by GetProviderName, and read tables, columns and primary keys from the connection's schema
 * collections. AdjustResultSet clears several cache options before handing over to the base class,
 * while CreateTempTableFrom and MergeTables build SELECT INTO and UPDATE ... RIGHT JOIN text that
 * ExecuteQueryNoResult runs. Values pass through MapSqlTypeName, BuildTypeInfoList, MapDbType and
 * ConvertValue, which nulls or rejects dates before year 1753.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Security.Cryptography;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Provider class whose overrides plug into RealDbDataAccess; the base class drives the calls,
    /// and this class supplies the SQL text, the metadata and the type rules.
    /// </summary>
    internal class AccessDataProvider : RealDbDataAccess
    {
        public AccessDataProvider(EvdeFen.Sql.IDataConnection ah) : base(ah)
        {
        }

        /// <summary>
        /// Builds the filter once and caches it in the inherited statementFilter field, so every
        /// later call returns the same object. The listed statement kinds and the "data source"
        /// connection property are the restricted ones.
        /// </summary>
        public override SchemaOptions GetStatementFilter()
        {
            if (statementFilter == null)
            {
                statementFilter = new SchemaOptions();
                statementFilter.RestrictedStatements = new string[] { "CREATE", "DROP", "INSERT", "UPDATE", "DELETE", "MERGE", "BULKINSERT", "BULKUPDATE", "BULKDELETE" };
                statementFilter.RestrictedProperties = new string[] { "data source" };
            }
            return statementFilter;
        }

        public override EvdeFen.Sql.CatalogInfo[] GetCatalogs()
        {
            EnsureConnected();
            LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);
            EvdeFen.Sql.CatalogInfo[] ah;
            LogMessage("Single Catalog:EvdeFen", RealDbDataAccess.InfoLevel);
            // Access has no catalogs, so a single fixed catalog named "EvdeFen" is reported.
            // GetCatalogName2 returns the same value so table rows match it.
            ah = new EvdeFen.Sql.CatalogInfo[] { new EvdeFen.Sql.CatalogInfo("EvdeFen", null) };
            return ah;
        }

        /// <summary>
        /// The schema name comes from GetProviderName, the same value GetSchemaName2 returns, so
        /// schema rows and table rows agree.
        /// </summary>
        public override EvdeFen.Sql.SchemaInfo[] GetSchemas(string ah)
        {
            EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getSchemas({0})", ah), RealDbDataAccess.InfoLevel);
            EvdeFen.Sql.SchemaInfo[] ap;
            // A null catalog means any catalog. Any catalog other than "EvdeFen", compared
            // without regard to case, yields no schemas.
            if (ah != null && !ProviderMetadata.StringUtil.EqualsIgnoreCase(ah, "EvdeFen"))
                ap = new EvdeFen.Sql.SchemaInfo[0];
            else
            {
                LogMessage(ProviderMetadata.StringUtil.Format("Single Schema. Catalog:{0}, Schema:{1}", "EvdeFen", GetProviderName()), RealDbDataAccess.InfoLevel);
                ap = new EvdeFen.Sql.SchemaInfo[] { new EvdeFen.Sql.SchemaInfo("EvdeFen", GetProviderName(), null) };
            }
            return ap;
        }

        /// <summary>
        /// Works on a clone of the context, so the caller's QueryContext keeps its flags. Each
        /// option that is on is cleared and logged as a warning: the bits whose messages name
        /// column type and column size alteration, and any non-zero BackupMode. The base class then
        /// sees only the reduced context.
        /// </summary>
        public override CacheResult AdjustResultSet(EvdeFen.Sql.IResultSet ah, EvdeFen.Sql.SqlTable ap, QueryContext @as)
        {
            QueryContext ay = @as.Clone();
            if ((ay.HasFlag(32)))
            {
                ay.Flags = (ay.Flags & ~ 32);
                LogWithLogger(RealDbDataAccess.WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column type alteration is disabled.", null);
            }
            if ((ay.HasFlag(16)))
            {
                ay.Flags = (ay.Flags & ~ 16);
                LogWithLogger(RealDbDataAccess.WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column size alteration is disabled.", null);
            }
            if (ay.BackupMode != 0)
            {
                ay.BackupMode = 0;
                LogWithLogger(RealDbDataAccess.WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The 'ROWS BACKUP MANAGER' is disabled, because it requires create table, drop table and rename table capabilities.", new string[0]);
            }
            CacheResult bh = base.AdjustResultSet(ah, ap, ay);
            return bh;
        }

        public override EvdeFen.Sql.SqlTable CreateTempTableFrom(EvdeFen.Sql.SqlTable ah, EvdeFen.Sql.SqlTable ap, bool @as, QueryContext ay)
        {
            EvdeFen.Sql.SqlTable bh = new EvdeFen.Sql.SqlTable(NormalizeIdentifier(ap.GetCatalog()), NormalizeIdentifier(ap.GetSchema()), NormalizeIdentifier(ap.GetName()));
            string bo = BuildTableName(bh);
            string bp = BuildTableName(ah);
            if (@as)
            {
                EvdeFen.Sql.TableInfo[] bs = GetTables(bh.GetCatalog(), bh.GetSchema(), bh.GetName(), null);
                if (bs.Length > 0)
                {
                    try
                    {
                        string bu = ProviderMetadata.StringUtil.Format("DROP TABLE {0}", bo);
                        ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(bu, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
                    }
                    catch (System.Exception by)
                    {
                        LogMessage(ProviderMetadata.StringUtil.Format("Dropping '{0}' table is failed. {1}", bo, ProviderMetadata.StringUtil.GetExceptionMessage(by)), RealDbDataAccess.InfoLevel);
                    }
                }
            }
            // WHERE 1=0 matches no row, so SELECT INTO creates the target with the source's
            // columns but leaves it empty.
            string ch = ProviderMetadata.StringUtil.Format("SELECT * INTO {0} FROM {1} WHERE 1=0;", bo, bp);
            ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(ch, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
            EvdeFen.Sql.SqlTable cp = bh;
            return cp;
        }

        /// <summary>
        /// Updates table ap from table ah, matching rows on ap's key columns. Columns and key flags
        /// are read from ap's normalized name, and key positions are collected as indexes into that
        /// column list for BuildMergeUpdateSql.
        /// </summary>
        public override void MergeTables(EvdeFen.Sql.SqlTable ah, EvdeFen.Sql.SqlTable ap)
        {
            EvdeFen.Sql.SqlTable @as = new EvdeFen.Sql.SqlTable(NormalizeIdentifier(ap.GetCatalog()), NormalizeIdentifier(ap.GetSchema()), NormalizeIdentifier(ap.GetName()));
            string ay = BuildTableName(ap);
            EvdeFen.Sql.ColumnInfo[] bh = GetColumns(@as.GetCatalog(), @as.GetSchema(), @as.GetName());
            ExpressionList<string> bo = new ExpressionList<string>();
            ExpressionList<int> bp = new ExpressionList<int>();
            int bs;
            for (bs = 0; bs < bh.Length; bs++)
            {
                EvdeFen.Sql.ColumnInfo by = bh[bs];
                bo.Add(by.GetColumnName());
                if ((by.GetIsKey()))
                    bp.Add(bs);
            }
            int[] ch = new int[bp.Size()];
            for (bs = 0; bs < ch.Length; bs++)
                ch[bs] = bp.Get(bs);
            // ap becomes alias A (the table updated) and ah becomes alias B (the source) in the
            // generated statement.
            string cp = BuildMergeUpdateSql(ay, BuildTableName(ah), bo, ch);
            ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(cp, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
        }

        /// <summary>
        /// Key column names come from GetColumnNames, restricted only by table name, and
        /// ReadColumns uses them to mark key columns. The Columns collection is likewise restricted
        /// by table name alone, with ah and ap passed on to ReadColumns.
        /// </summary>
        public override EvdeFen.Sql.ColumnInfo[] GetColumns(string ah, string ap, string @as)
        {
            EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getColumns({0}, {1}, {2})", ah, ap, @as), RealDbDataAccess.InfoLevel);
            ExpressionList<string> ay = GetColumnNames(null, null, @as);
            System.Data.DataTable bh = Connection.GetSchema("Columns", new string[] { null, null, @as });
            // Setting the sort only affects the view; ToTable copies the rows in ORDINAL_POSITION
            // order so ResultReader reads columns in their defined order.
            bh.DefaultView.Sort = "ORDINAL_POSITION";
            bh = bh.DefaultView.ToTable();
            ResultReader bo = new ResultReader(bh);
            EvdeFen.Sql.ColumnInfo[] bp = ReadColumns(bo, ay, ah, ap, @as);
            return bp;
        }

        /// <summary>
        /// Despite its name, this returns the primary key column names from the OLE DB Primary_Keys
        /// schema table, restricted by catalog, schema and table. Any connection other than
        /// OleDbConnection throws before a query is made. An empty list means no key columns were
        /// found.
        /// </summary>
        internal override ExpressionList<string> GetColumnNames(string ah, string ap, string @as)
        {
            ExpressionList<string> ay = new ExpressionList<string>();
            if (Connection is System.Data.OleDb.OleDbConnection)
            {
                System.Data.OleDb.OleDbConnection bh = Connection as System.Data.OleDb.OleDbConnection;
                System.Data.DataTable bo = bh.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Primary_Keys, new object[] { ah, ap, @as });
                System.Collections.IEnumerator bp = bo.Rows.GetEnumerator();
                try
                {
                    while (bp.MoveNext())
                    {
                        System.Data.DataRow bs = (System.Data.DataRow)bp.Current;
                        ay.Add(bs["COLUMN_NAME"] as string);
                    }
                }
                finally
                {
                    // The enumerator is disposed in finally when it supports IDisposable, matching
                    // what a foreach loop would do.
                    System.IDisposable bu = bp as System.IDisposable;
                    if (bu != null)
                        bu.Dispose();
                }
            }
            else
                throw ErrorFormatter2.Create("AccessDataAccess", "The Access only support the OleDbConnection.", new object[0]);
            return ay;
        }

        protected internal override EvdeFen.Sql.TableInfo[] GetTablesOfType(string ah, string ap, bool @as)
        {
            ResultReader ay = new ResultReader(Connection.GetSchema("Tables", new string[] { null, null, null, @as ? "TABLE" : "VIEW" }));
            EvdeFen.Sql.TableInfo[] bh = ReadTables(ay, ah, ap, @as);
            return bh;
        }

        protected internal override string GetProviderName()
        {
            string ah = "Access";
            return ah;
        }

        /// <summary>
        /// Only Provider and Data Source are read, and both are required; an empty or missing value
        /// throws DataAccessException. For Provider P and Data Source D the result is
        /// "Provider=P;Data Source=D;", and every other property is left out.
        /// </summary>
        protected internal override string BuildConnectionString(ConnectionProperties<string, string> ah)
        {
            SqlTextBuilder ap = new SqlTextBuilder();
            string @as = ah.Get("Provider");
            if (ProviderMetadata.StringUtil.IsNullOrEmpty(@as))
                throw new DataAccessException("Access", "You must provide a Provider to connect access.");
            ap.Append("Provider=").Append(@as).Append(";");
            string ay = ah.Get("Data Source");
            if (ProviderMetadata.StringUtil.IsNullOrEmpty(ay))
                throw new DataAccessException("Access", "You must provide a Data Source to connect access.");
            ap.Append("Data Source=").Append(ay).Append(";");
            string bh = ap.ToString();
            return bh;
        }

        /// <summary>
        /// The dialect is built from ah and the same rebuild options CreateRebuildOptions returns,
        /// so quoting in generated SQL matches this provider.
        /// </summary>
        protected internal override ProviderTypeInfo CreateDialect(string ah, string ap, ConnectionProperties<string, string> @as)
        {
            ProviderMetadata.ProviderTypeInfo ay = new ProviderMetadata.SchemaSource(ah, CreateRebuildOptions());
            return ay;
        }

        protected internal override ProviderMetadata.QueryModifier CreateQueryModifier()
        {
            ProviderMetadata.QueryModifier ah = new ProviderMetadata.QueryModifier(this, false, false);
            return ah;
        }

        /// <summary>
        /// Ignores the row and returns the fixed catalog name, so every table is placed in the
        /// single catalog GetCatalogs reports.
        /// </summary>
        protected internal override string GetCatalogName2(ResultReader ah)
        {
            string ap = "EvdeFen";
            return ap;
        }

        protected internal override string GetSchemaName2(ResultReader ah)
        {
            string ap = GetProviderName();
            return ap;
        }

        protected internal override string GetIdentitySql(string ah, string ap, string @as, string ay)
        {
            string bh = ProviderMetadata.StringUtil.Format("SELECT @@Identity AS {0}", ah);
            return bh;
        }

        /// <summary>
        /// DateTime parameters are sent as DbType.Object; every other DbType passes through
        /// unchanged.
        /// </summary>
        protected internal override System.Data.DbType MapDbType(System.Data.DbType ah)
        {
            System.Data.DbType ap;
            switch (ah)
            {
                case DbType.DateTime: ap = DbType.Object; break;
                default: ap = ah; break;
            }
            return ap;
        }

        protected internal override object ConvertValue(object ah, int ap, int @as)
        {
            object ay;
            if (ah == null)
                ay = null;
            else
            {
                if (ah is DataValueWrapper) ah = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper)ah, StoreGmtDateTime);
                if (ah is System.DateTime && ((System.DateTime)ah).Year < 1753)
                {
                    if ((@as & RealDbDataAccess.InvalidDateReplacement) > 0)
                        ay = null;
                    else
                        throw ProcedureException.Create("SQLException", "Value [{0}] does not fall within the expected range,", new object[] { ah.ToString() });
                }
                else
                    ay = base.ConvertValue(ah, ap, @as);
            }
            return ay;
        }

        protected internal override void SetCommandTimeout(System.Data.Common.DbCommand ah, int ap)
        {
            // The value is assigned as given; DbCommand.CommandTimeout counts seconds.
            ah.CommandTimeout = ap;
        }

        protected internal override EvdeFen.Sql.RebuildOptions CreateRebuildOptions()
        {
            // The first two arguments are format patterns: "[{0}]" turns a name such as Orders
            // into [Orders], and "@{0}" turns it into @Orders.
            EvdeFen.Sql.RebuildOptions ah = new EvdeFen.Sql.RebuildOptions("[{0}]", "@{0}", false, true, false, false, false);
            return ah;
        }

        /// <summary>
        /// The cast assumes the base logger is a CacheLogger; any other type throws
        /// InvalidCastException. The logger is returned disabled.
        /// </summary>
        protected internal override IQueryCache CreateLogger()
        {
            CacheLogger ah = (CacheLogger)base.CreateLogger();
            ah.SetEnabled(false);
            return ah;
        }

        /// <summary>
        /// ah holds a numeric OleDbType code as text; text that does not parse becomes 0, which no
        /// case matches, so it throws. For example "130" maps to 16 and "3" maps to 11. The error
        /// message casts the code to OleDbType so it shows the enum member name.
        /// </summary>
        protected internal override int MapSqlTypeName(string ah)
        {
            int ap = ProviderMetadata.StringUtil.ParseInt(ah, 0);
            int @as;
            switch (ap)
            {
                case 2: @as = 10; break;
                case 3: @as = 11; break;
                case 7: @as = 6; break;
                case 11: @as = 3; break;
                case 4: @as = 15; break;
                case 5: @as = 8; break;
                case 128: @as = 1; break;
                case 130: @as = 16; break;
                case 6: @as = 7; break;
                default: throw CreateException("Does not support data type: " + (System.Data.OleDb.OleDbType)ap + ".");
            } 
            return @as;
        }

        /// <summary>
        /// Each entry pairs a native type name with a DataType code and a generic SqlTypeName. Some
        /// names repeat with different codes, such as LONG for 12 and 11 and DATETIME for 5, 17 and
        /// 6, so one native type can serve several codes. Every code MapSqlTypeName returns has at
        /// least one entry here.
        /// </summary>
        protected internal override ColumnItem BuildTypeInfoList()
        {
            ColumnItem ah = new ColumnItem();
            ah.Add(new TypeInfo() { TypeName = "VARCHAR", DataType = 16, ColumnSize = 255, CreateFormat = "VARCHAR", CreateParameters = null, SqlTypeName = "VARCHAR", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "LONGTEXT", DataType = 16, ColumnSize = int.MaxValue, CreateFormat = "LONGTEXT", CreateParameters = null, SqlTypeName = "VARCHAR", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "BIT", DataType = 3, ColumnSize = 1, CreateFormat = "BIT", CreateParameters = null, SqlTypeName = "BIT", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "LONGBINARY", DataType = 1, ColumnSize = int.MaxValue, CreateFormat = "LONGBINARY", CreateParameters = null, SqlTypeName = "BINARY", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "LONG", DataType = 12, ColumnSize = 19, CreateFormat = "LONG", CreateParameters = null, SqlTypeName = "BIGINT", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "LONG", DataType = 11, ColumnSize = 19, CreateFormat = "LONG", CreateParameters = null, SqlTypeName = "INTEGER", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "SHORT", DataType = 10, ColumnSize = 5, CreateFormat = "SHORT", CreateParameters = null, SqlTypeName = "SMALLINT", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "SINGLE", DataType = 15, ColumnSize = 24, CreateFormat = "SINGLE", CreateParameters = null, SqlTypeName = "FLOAT", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "DOUBLE", DataType = 8, ColumnSize = 53, CreateFormat = "DOUBLE", CreateParameters = null, SqlTypeName = "DOUBLE", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "CURRENCY", DataType = 7, ColumnSize = 53, CreateFormat = "CURRENCY", CreateParameters = null, SqlTypeName = "DECIMAL", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "DATETIME", DataType = 5, ColumnSize = 8, CreateFormat = "DATETIME", CreateParameters = null, SqlTypeName = "DATE", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "DATETIME", DataType = 17, ColumnSize = 8, CreateFormat = "DATETIME", CreateParameters = null, SqlTypeName = "TIME", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ah.Add(new TypeInfo() { TypeName = "DATETIME", DataType = 6, ColumnSize = 8, CreateFormat = "DATETIME", CreateParameters = null, SqlTypeName = "TIMESTAMP", IsSearchable = true, IsNullable = true, LiteralPrefix = null, LiteralSuffix = null });
            ColumnItem dh = ah;
            return dh;
        }

        private string BuildMergeUpdateSql(string ah, string ap, ExpressionList<string> @as, int[] ay)
        {
            SqlTextBuilder bh = new SqlTextBuilder();
            SqlTextBuilder bo = new SqlTextBuilder();
            SqlTextBuilder bp = new SqlTextBuilder();
            SqlTextBuilder bs = new SqlTextBuilder();
            int bu;
            for (bu = 0; bu < @as.Size(); bu++)
            {
                string by = @as.Get(bu);
                if (bp.Length() > 0) bp.Append(",");
                bp.Append(QuoteIdentifier(by));
                int ch;
                // A column joins the ON condition once for every entry in ay equal to its index.
                // With no key indexes the parentheses stay empty.
                for (ch = 0; ch < ay.Length; ch++)
                {
                    if (ay[ch] == bu)
                    {
                        if (bh.Length() > 0) bh.Append(" AND ");
                        bh.Append("A.").Append(QuoteIdentifier(by)).Append("=B.").Append(QuoteIdentifier(by));
                    }
                }
                if (bo.Length() > 0) bo.Append(",");
                bo.Append("A.").Append(QuoteIdentifier(by)).Append("=B.").Append(QuoteIdentifier(by));
                if (bs.Length() > 0) bs.Append(",");
                bs.Append("B.").Append(QuoteIdentifier(by));
            }
            // The SET clause is added only when there is at least one column; it assigns every
            // column, key columns included.
            string cp = "UPDATE " + ah + " AS A RIGHT JOIN " + ap + " AS B ON (" + bh.ToString() + ")" + (bo.Length() > 0 ? " SET " + bo.ToString() : "");
            return cp;
        }

        /// <summary>
        /// True when the provider name contains "System.Data.OleDb" in any letter case; null or
        /// empty names give false.
        /// </summary>
        public static bool IsSupportedProvider(string ah)
        {
            bool ap = !ProviderMetadata.StringUtil.IsNullOrEmpty(ah) && ProviderMetadata.StringUtil.ContainsIgnoreCase(ah, "System.Data.OleDb");
            return ap;
        }
    }
}
