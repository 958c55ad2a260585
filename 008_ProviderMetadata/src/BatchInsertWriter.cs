/*
 * Copies every row of a result set into a table through one prepared insert statement and returns
 * the row count in a CacheResult. BuildInsertSql names the parameters @p1 to @pN in the result
 * set's column order, and the row loop binds values under those same names, so both sides must
 * keep that numbering. The statement is prepared once, then reused with a single parameter
 * collection for each row.
 */
using System;
using EvdeFen.Sql;

namespace ProviderMetadata {
    internal class BatchInsertWriter : IQueryCache {
        internal IConnectionSource connection;

        public BatchInsertWriter(IConnectionSource connection) {
            this.connection = connection;
        }

        public CacheResult ExecuteBatchInsert(IResultSet resultSet, SqlTable table, QueryContext context) {
            CacheResult result = new CacheResult();

            // Only when both context checks hold do the ColumnMatcher calls run against the table,
            // and they run before anything is inserted.
            if (context.m(1) && context.k(1)) {
                if (ColumnMatcher.F(connection, table)) {
                    ColumnMatcher.x(connection, table);
                }

                ColumnMatcher.k(connection, table, resultSet.GetMetadata(), null, null);
            }

            IDataStatement statement = connection.CreateStatement(new SQLQuery(SqlParser.Parse(BuildInsertSql(table, resultSet.GetMetadata())), 1));
            connection.PrepareQuery(statement);


            int rowCount = 0;
            QueryParameterCollection parameters = new QueryParameterCollection();

            for (; resultSet.Next(); rowCount++) {
                for (int i = 0; i < resultSet.GetMetadata().Length; i++) {
                    parameters.Add(new QueryParameter("@p" + (i + 1), resultSet.GetValue(i)));
                }

                // A failing row does not stop the loop: its exception is stored in result.N,
                // replacing any earlier one, and the row still counts toward rowCount.
                try {
                    connection.ExecuteQuery(statement, parameters, 0);
                }
                catch (Exception ex) {
                    result.N = ex;
                }

                // Clearing lets the next row reuse the collection; without it, a second row of a
                // 3-column result would send 6 parameters.
                parameters.Clear();
            }

            result.H = rowCount;
            return result;
        }

        private string BuildInsertSql(SqlTable table, ColumnInfo[] columns) {
            SqlCollection<SqlColumn> insertColumns = new SqlCollection<SqlColumn>();

            for (int i = 0; i < columns.Length; i++) {
                insertColumns.Add(new SqlGeneralColumn(columns[i].GetColumnName(),
                    new SqlValueExpression("@p" + (i + 1))));
            }

            SqlInsertStatement insert = new SqlInsertStatement(null);
            insert.SetTable(table);
            insert.SetColumns(insertColumns);
            SqlBuilder builder = SqlBuilder.CreateBuilder();
            string sql = builder.Build(insert);
            return sql;
        }
    }
}
