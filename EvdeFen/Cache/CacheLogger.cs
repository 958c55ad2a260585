using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// Writes a source result set into a table of a cache database. It makes the table from the
    /// source columns when it is missing (or dropped by the drop-existing option), empties it
    /// when asked, and then writes the rows by the write mode: 3 inserts them into the table;
    /// 4 and 1 (the incremental write) load them into a temporary table made like the cache
    /// table and merge that into the rows already there, matched by the key columns. A table
    /// without key columns takes its rows by insert. With a backup mode (QueryContext.U), a table
    /// to be dropped is kept renamed and a table to be emptied has its rows copied first, into
    /// the table's backup; a failed write puts the table back as it was; a done one drops it.
    /// </summary>
    public class CacheLogger : IQueryCache
    {
        private const string Prefix = "[Bulk  |Cache ] ";

        private readonly IConnectionSource provider;
        private readonly ILogger logger;
        private readonly int verbosity;
        private readonly int defaultAction;
        private int actionOverride;
        private bool reuseStatements = true;

        public CacheLogger(IConnectionSource provider, ILogger logger, int verbosity) : this(provider, logger, verbosity, 1)
        {
        }

        public CacheLogger(IConnectionSource provider, ILogger logger, int verbosity, int writeMode)
        {
            this.provider = provider;
            this.logger = logger;
            this.verbosity = verbosity;
            defaultAction = writeMode;
        }

        /// <summary>Whether one prepared INSERT serves every row (true) or each row gets its own.</summary>
        public void I(bool reuse)
        {
            reuseStatements = reuse;
        }

        /// <summary>Overrides the write mode; 0 goes back to the writer's own.</summary>
        public void L(int action)
        {
            actionOverride = action;
        }

        public int q()
        {
            return actionOverride == 0 ? defaultAction : actionOverride;
        }

        public virtual CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context)
        {
            CacheResult result = new CacheResult();
            ColumnInfo[] source = resultSet.GetMetadata();
            ColumnInfo[] target = ReadColumns(table);
            int backup = 0;
            if (target.Length > 0 && context.k(1))
            {
                if (context.U != 0)
                {
                    Log(4, "Backup the table '{0}'", table.GetFullName());
                    RenameBackup(table);
                    backup = 1;
                    target = new ColumnInfo[0];
                }
                else if (provider.HasCapability(4))
                {
                    Log(4, "Drop the table '{0}'.", table.GetFullName());
                    provider.DropTable(table, true);
                    target = new ColumnInfo[0];
                }
                else
                {
                    Log(2, "Skipped table dropping operation.");
                }
            }
            try
            {
                if (target.Length == 0)
                {
                    if (!provider.HasCapability(1))
                        throw new DataAccessException("CacheLogger", "The cache database does not allow creating the table '" + table.GetName() + "'.");
                    CreateTable(table, source);
                    result.TableCreated = true;
                    target = ReadColumns(table);
                    if (target.Length == 0)
                        throw new DataAccessException("CacheLogger", "Unable to retrieve the column information of '" + table.GetName() + "' table from the cache database.");
                }
                int[] map = MapColumns(source, target, context.I);
                bool empty = context.O(1) && !result.TableCreated;
                if (empty && context.U != 0)
                {
                    Log(4, "Backup the table '{0}'", table.GetFullName());
                    CopyBackup(table);
                    backup = 2;
                }
                if (empty)
                    DeleteRows(table);
                result.RowsAffected = WriteRows(resultSet, table, target, map, context);
            }
            catch (Exception)
            {
                if (backup != 0)
                    RestoreBackup(table, backup, result.TableCreated);
                throw;
            }
            if (backup != 0)
                DropBackup(table);
            return result;
        }

        /// <summary>
        /// Inserts the rows (write mode 3, or a table without key columns); else loads them into
        /// a temporary table made like the cache table and merges that into it by the key.
        /// </summary>
        private int WriteRows(IResultSet resultSet, SqlTable table, ColumnInfo[] target, int[] map, QueryContext context)
        {
            if (q() == 3 || !HasKey(target))
                return InsertRows(resultSet, table, target, map);
            SqlTable temp = new SqlTable(table.GetCatalog(), table.GetSchema(), "evdefen_c_temp_" + table.GetName());
            temp = provider.CreateTempTableFrom(table, temp, true, context);
            try
            {
                int rows = InsertRows(resultSet, temp, target, map);
                provider.MergeTables(temp, table);
                return rows;
            }
            finally
            {
                try
                {
                    provider.DropTable(temp, true);
                }
                catch (Exception e)
                {
                    Log(2, "Unable to drop the table '{0}': {1}", temp.GetFullName(), e.Message);
                }
            }
        }

        /// <summary>The backup of a table: the table's name with _evdefen_backup_table_ after it.</summary>
        private static SqlTable BackupTable(SqlTable table)
        {
            return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_evdefen_backup_table_");
        }

        /// <summary>The table dropped again is kept as its backup (renamed), a backup left before dropped first.</summary>
        private void RenameBackup(SqlTable table)
        {
            provider.DropTable(BackupTable(table), true);
            Execute("ALTER TABLE " + BuildName(table) + " RENAME TO " + Quote(BackupTable(table).GetName()), null);
        }

        /// <summary>The rows of the table emptied are kept in its backup (a copy), a backup left before dropped first.</summary>
        private void CopyBackup(SqlTable table)
        {
            provider.DropTable(BackupTable(table), true);
            Execute("CREATE TABLE " + BuildName(BackupTable(table)) + " AS SELECT * FROM " + BuildName(table), null);
        }

        /// <summary>
        /// After a failed write, the table as it was: the renamed table takes its name back (the
        /// table made in its place dropped), or the copied rows go back into the emptied table.
        /// </summary>
        private void RestoreBackup(SqlTable table, int backup, bool created)
        {
            Log(2, "Restore the table '{0}' from its backup.", table.GetFullName());
            if (backup == 1)
            {
                if (created)
                    provider.DropTable(table, true);
                Execute("ALTER TABLE " + BuildName(BackupTable(table)) + " RENAME TO " + Quote(table.GetName()), null);
                return;
            }
            Execute("DELETE FROM " + BuildName(table), null);
            Execute("INSERT INTO " + BuildName(table) + " SELECT * FROM " + BuildName(BackupTable(table)), null);
            DropBackup(table);
        }

        /// <summary>Drops the backup once the write is done; a failure is only logged.</summary>
        private void DropBackup(SqlTable table)
        {
            try
            {
                provider.DropTable(BackupTable(table), true);
            }
            catch (Exception e)
            {
                Log(2, "Unable to drop the backup table of '{0}'. Error: {1}", table.GetFullName(), e.Message);
            }
        }

        private ColumnInfo[] ReadColumns(SqlTable table)
        {
            try
            {
                return provider.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName()) ?? new ColumnInfo[0];
            }
            catch (Exception)
            {
                return new ColumnInfo[0];
            }
        }

        /// <summary>
        /// Makes the table with the source's columns, each typed by the cache database's own
        /// data types (its sys_datatypes table): the first type of the column's type code, else
        /// the next wider number type, else its first text type; of several types of a code, the
        /// first whose largest size holds the column's size. Key columns of the source become
        /// the table's key.
        /// </summary>
        protected virtual void CreateTable(SqlTable table, ColumnInfo[] columns)
        {
            if (columns == null || columns.Length == 0)
                throw new DataAccessException("CacheLogger", "Lack of table name or the column information for creating table.");
            List<object[]> types = ReadDataTypes();
            SqlCreateTableStatement create = new SqlCreateTableStatement();
            create.SetTable(table);
            foreach (ColumnInfo column in columns)
            {
                SqlColumnDefinition definition = new SqlColumnDefinition();
                definition.ColumnName = column.GetColumnName();
                definition.DataType = TypeName(types, column);
                definition.IsKey = column.GetIsKey();
                definition.IsNullable = !column.GetIsKey();
                create.SetColumnDefinition(definition);
            }
            Log(4, "Create the table '{0}'.", table.GetFullName());
            SqlBuilder builder = SqlBuilder.CreateBuilder(provider.GetDialect().dN());
            Execute(builder.Build(create), null);
        }

        private List<object[]> ReadDataTypes()
        {
            List<object[]> types = new List<object[]>();
            IDataStatement statement = provider.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT * FROM sys_datatypes"), 1));
            IResultSet rows = provider.ExecuteQuery(statement, new QueryParameterCollection(), 0);
            try
            {
                while (rows.Next())
                {
                    object[] row = new object[Math.Min(rows.GetColumnCount(), 5)];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = rows.GetValue(i);
                    types.Add(row);
                }
            }
            finally
            {
                rows.Close();
                statement.Close();
            }
            return types;
        }

        /// <summary>
        /// A sys_datatypes row is the type's name, its type code, its largest size, the format
        /// that writes it ({0}, {1} for its parameters) and the names of those parameters.
        /// </summary>
        private static string TypeName(List<object[]> types, ColumnInfo column)
        {
            int wanted = column.GetColumnSize() > 0 ? column.GetColumnSize() : column.GetPrecision();
            object[] type = FindType(types, column.GetDataType(), wanted) ?? FindWiderType(types, column.GetDataType()) ?? FindType(types, 16, wanted);
            if (type == null)
                throw new DataAccessException("CacheLogger", "The cache database has no data type for the column '" + column.GetColumnName() + "'.");
            string format = Convert.ToString(type[3], CultureInfo.InvariantCulture);
            string parameters = Convert.ToString(type[4], CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(parameters) || format.IndexOf("{0}", StringComparison.Ordinal) < 0)
                return format;
            int size = column.GetColumnSize() > 0 ? column.GetColumnSize() : column.GetPrecision();
            int largest = Convert.ToInt32(type[2], CultureInfo.InvariantCulture);
            if (largest > 0 && (size <= 0 || size > largest))
                size = largest;
            if (parameters.IndexOf(',') < 0)
                return string.Format(CultureInfo.InvariantCulture, format, size);
            int precision = column.GetPrecision() > 0 ? Math.Min(column.GetPrecision(), largest > 0 ? largest : column.GetPrecision()) : size;
            return string.Format(CultureInfo.InvariantCulture, format, precision, Math.Max(column.GetScale(), 0));
        }

        /// <summary>
        /// For a whole or floating number type the database lacks, its next wider type (tinyint or
        /// signed byte, smallint, integer, bigint; an unsigned type the signed ones above it, then
        /// decimal; float, double); null for other types.
        /// </summary>
        private static object[] FindWiderType(List<object[]> types, int code)
        {
            foreach (int[] order in new int[][] { new int[] { 2, 10, 11, 12 }, new int[] { 14, 10, 11, 12 }, new int[] { 15, 8 },
                new int[] { 18, 11, 12, 7 }, new int[] { 19, 12, 7 }, new int[] { 20, 7 } })
            {
                int position = Array.IndexOf(order, code);
                if (position < 0)
                    continue;
                for (int i = position + 1; i < order.Length; i++)
                {
                    object[] wider = FindType(types, order[i]);
                    if (wider != null)
                        return wider;
                }
            }
            return null;
        }

        private static object[] FindType(List<object[]> types, int code)
        {
            foreach (object[] type in types)
            {
                if (type[1] != null && Convert.ToInt32(type[1], CultureInfo.InvariantCulture) == code)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// The first type of the code whose largest size holds the size (0: any); else the first
        /// type of the code.
        /// </summary>
        private static object[] FindType(List<object[]> types, int code, int size)
        {
            foreach (object[] type in types)
            {
                if (type[1] == null || Convert.ToInt32(type[1], CultureInfo.InvariantCulture) != code)
                    continue;
                long largest = type[2] == null ? 0 : Convert.ToInt64(type[2], CultureInfo.InvariantCulture);
                if (size <= 0 || largest <= 0 || size <= largest)
                    return type;
            }
            return FindType(types, code);
        }

        /// <summary>
        /// For each cache column, the position of the source column of its name, or -1.
        /// </summary>
        private static int[] MapColumns(ColumnInfo[] source, ColumnInfo[] target, bool caseSensitive)
        {
            int[] map = new int[target.Length];
            bool any = false;
            for (int i = 0; i < target.Length; i++)
            {
                map[i] = -1;
                for (int j = 0; j < source.Length; j++)
                {
                    if (string.Equals(source[j].GetColumnName(), target[i].GetColumnName(), caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        map[i] = j;
                        any = true;
                        break;
                    }
                }
            }
            if (!any)
                throw new DataAccessException("createUpdateMapping", "All columns can not be found in source.");
            return map;
        }

        private static bool HasKey(ColumnInfo[] columns)
        {
            foreach (ColumnInfo column in columns)
            {
                if (column.GetIsKey())
                    return true;
            }
            return false;
        }

        private void DeleteRows(SqlTable table)
        {
            Log(4, "Truncate the table '{0}'.", table.GetFullName());
            Execute("DELETE FROM " + BuildName(table), null);
        }

        /// <summary>Inserts every row of the result into the table; returns the rows written.</summary>
        private int InsertRows(IResultSet resultSet, SqlTable table, ColumnInfo[] target, int[] map)
        {
            List<string> names = new List<string>();
            List<string> markers = new List<string>();
            for (int i = 0; i < target.Length; i++)
            {
                if (map[i] < 0)
                    continue;
                names.Add(Quote(target[i].GetColumnName()));
                markers.Add("@p" + i);
            }
            SQLQuery query = new SQLQuery(SqlParser.Parse("INSERT INTO " + BuildName(table) + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", markers) + ")"), 1);
            IDataStatement statement = null;
            int rows = 0;
            try
            {
                while (resultSet.Next())
                {
                    QueryParameterCollection parameters = new QueryParameterCollection();
                    for (int i = 0; i < target.Length; i++)
                    {
                        if (map[i] < 0)
                            continue;
                        object value = resultSet.GetValue(map[i], target[i].GetDataType());
                        // A date or timestamp the source hands as the engine's date-time value goes
                        // to the provider as a DateTime (a time keeps it: the data access reads it).
                        if (value is DevOpsConnector.IntervalValue && target[i].GetDataType() != 17)
                            value = ((DevOpsConnector.IntervalValue)value).GetValue();
                        QueryParameter parameter = value == null ? new QueryParameter("p" + i, null) : new QueryParameter("p" + i, value);
                        parameter.SetDataType(target[i].GetDataType());
                        parameters.Add(parameter);
                    }
                    if (statement == null || !reuseStatements)
                    {
                        if (statement != null)
                            statement.Close();
                        statement = provider.CreateStatement(query);
                    }
                    IResultSet written = provider.ExecuteQuery(statement, parameters, 0);
                    written.Close();
                    rows++;
                }
            }
            finally
            {
                if (statement != null)
                    statement.Close();
            }
            Log(4, "{0} rows written into '{1}'.", rows.ToString(CultureInfo.InvariantCulture), table.GetFullName());
            return rows;
        }

        private void Execute(string sql, QueryParameterCollection parameters)
        {
            IDataStatement statement = provider.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
            try
            {
                provider.ExecuteQuery(statement, parameters ?? new QueryParameterCollection(), 0).Close();
            }
            finally
            {
                statement.Close();
            }
        }

        private string BuildName(SqlTable table)
        {
            SqlBuilder builder = SqlBuilder.CreateBuilder(provider.GetDialect().dN());
            return builder.BuildTable(new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName()));
        }

        private string Quote(string name)
        {
            return provider.GetDialect().Qr().QuoteIdentifierWithDot(name);
        }

        private void Log(int level, string format, params string[] args)
        {
            if (level > verbosity)
                return;
            provider.LogWithLogger(level, "[" + provider.GetUserConnectionId() + "|Q-Id]\t" + Prefix, format, args);
        }
    }
}
