using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The column layer: a SELECT's result carries the columns the statement names, under their
    /// aliases, in its order; * stands for the table's columns (JiraDataAccessFactory's ExpandAsteriskColumn), or for
    /// every column the rows carry when the table lists none. A named column the rows lack reads as DBNull.
    /// </summary>
    class ColumnLayer : DataAccessLayer {
        public ColumnLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            IResultSet result = Inner.ExecuteQuery(statement, parameters, behavior);
            SqlParser parser = statement.GetQuery().GetQuery();
            if (parser.GetStatementType() != StatementType.SELECT) {
                return result;
            }
            string table = parser.GetStatement().GetTableName();
            ColumnInfo[] known = GetColumns(null, null, table);
            var columns = new List<ColumnInfo>();
            foreach (SqlColumn column in parser.GetStatement().GetColumns()) {
                if (column is SqlWildcardColumn) {
                    columns.AddRange(JiraDataAccessFactory.OptionBuilder.GetConfigAsBoolean(DbOptions.ExpandAsteriskColumn) && known.Length > 0 ? known : result.GetMetadata());
                    continue;
                }
                ColumnInfo info = Array.Find(known, c => Vo.ao(c.GetColumnName(), column.GetColumnName()));
                columns.Add(new ColumnInfo(table, null, column.GetColumnName(), column.HasAlias() ? column.GetAlias() : null, info == null ? 16 : info.GetDataType(), info == null ? 0 : info.GetColumnSize()));
            }
            return new Projection(result, columns.ToArray());
        }

        /// <summary>The inner rows read through other columns, each found by name.</summary>
        private sealed class Projection : ResultSetBase {
            private readonly ColumnInfo[] columns;
            private readonly int[] source;

            public Projection(IResultSet inner, ColumnInfo[] columns) : base(inner) {
                this.columns = columns;
                ColumnInfo[] metadata = inner.GetMetadata();
                source = Array.ConvertAll(columns, c => Array.FindIndex(metadata, m => Vo.ao(m.GetColumnName(), c.GetColumnName())));
            }

            public override ColumnInfo[] GetMetadata() {
                return columns;
            }

            public override int GetColumnCount() {
                return columns.Length;
            }

            public override object GetValue(int colIndex) {
                return source[colIndex] < 0 ? DBNull.Value : _innerRS.GetValue(source[colIndex]);
            }

            public override object GetValue(int colIndex, int dataType) {
                return GetValue(colIndex);
            }
        }
    }
}
