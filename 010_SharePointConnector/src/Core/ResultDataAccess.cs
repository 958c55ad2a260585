using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The outer layer of the data-access chain: it turns the items a query pushed into the
    /// result the caller asked for, the selected columns in their order, after OFFSET, at most
    /// LIMIT rows and at most the connection's row cap.
    /// </summary>
    internal class ResultDataAccess : ProxyIDataAccess
    {
        public ResultDataAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            IResultSet result = _next.ExecuteQuery(statement, commandParameters, behavior);
            SqlParser parser = statement.GetQuery().GetQuery();
            ItemResultSet items = result as ItemResultSet;
            SqlQueryStatement select = parser.GetStatementType() == StatementType.SELECT ? parser.GetSelect() : null;
            // Only a SELECT over pushed items is reshaped. Any other result passes through
            // untouched.
            if (items == null || select == null)
            {
                return result;
            }
            List<RSBItem> rows = new List<RSBItem>(items.Rows);
            // A negative offset counts as zero. An offset at or past the end gives no rows instead
            // of letting GetRange throw.
            int offset = Math.Max(0, select.GetOffset());
            rows = offset >= rows.Count ? new List<RSBItem>() : rows.GetRange(offset, rows.Count - offset);
            int limit = select.GetLimit();
            CoreConnection core = _connection as CoreConnection;
            // A negative limit means none was given, and a row cap of 0 or less means no cap.
            // LIMIT 500 with a cap of 100 returns 100 rows; LIMIT 50 keeps 50.
            if (core != null && core.maxRows > 0 && (limit < 0 || limit > core.maxRows))
            {
                limit = core.maxRows;
            }
            if (limit >= 0 && rows.Count > limit)
            {
                rows = rows.GetRange(0, limit);
            }
            string table = select.GetTableName();
            ColumnInfo[] all = items.GetMetadata();
            if (select.IsAsteriskQuery())
            {
                // SELECT * keeps every known column in its pushed order.
                return new ItemResultSet(rows, all, -1);
            }
            List<ColumnInfo> chosen = new List<ColumnInfo>();
            foreach (SqlColumn column in select.GetColumns())
            {
                string key = EnhancedQueryAccess.KeyOf(column);
                // Type and size come from the column matched case-insensitively. An unknown name
                // still becomes a string column of size 2000, and an alias only renames it.
                ColumnInfo known = Array.Find(all, c => string.Equals(c.GetColumnName(), key, StringComparison.OrdinalIgnoreCase));
                chosen.Add(new ColumnInfo(table, null, key, column.HasAlias() ? column.GetAlias() : null,
                    known == null ? (int)System.Data.DbType.String : known.GetDataType(), known == null ? 2000 : known.GetColumnSize()));
            }
            return new ItemResultSet(rows, chosen.ToArray(), -1);
        }
    }
}
