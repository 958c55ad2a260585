using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>The source columns of an INSERT ... SELECT (j) and the target columns they go to (Y).</summary>
    class InsertSelectColumns {
        public string[] j; public ColumnInfo[] Y;
        /// <summary>
        /// j and Y are parallel by position: the i-th select column feeds the i-th insert column,
        /// so both lists must have the same length and order.
        /// </summary>
        public InsertSelectColumns(SubQueryRows rows, SqlCollection<SqlColumn> selectColumns, SqlCollection<SqlColumn> insertColumns, SqlTable table, IDataConnection connection) {
            var names = new List<string>();
            foreach (SqlColumn column in selectColumns) { names.Add(column.GetColumnName()); }
            j = names.ToArray();
            var targets = new List<ColumnInfo>();
            TableColumns known = OperationHelpers.GetListedColumns(connection, table.GetName());
            foreach (SqlColumn column in insertColumns) { targets.Add(OperationHelpers.FindColumn(column.GetColumnName(), known)); }
            Y = targets.ToArray();
        }
    }
}
