using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The rows an operation pushed (ValueRow) as the engine's result set: one string column per name
    /// the rows carry, in the order first seen; a name a row lacks reads as DBNull.
    /// </summary>
    class OperationRows : ResultSetBase {
        private readonly List<ValueRow> rows;
        private readonly ColumnInfo[] columns;
        private readonly int affected;
        private int position = -1;

        /// <summary>
        /// Columns are the union of the rows' names matched case-insensitively, first spelling
        /// kept: rows {Key, Summary} and {key, Status} give Key, Summary, Status.
        /// </summary>
        public OperationRows(string table, List<ValueRow> rows, int affected) {
            this.rows = rows;
            this.affected = affected;
            var names = new List<string>();
            foreach (var row in rows) {
                foreach (var name in row.GetNames()) {
                    if (!names.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))) {
                        names.Add(name);
                    }
                }
            }
            columns = names.ConvertAll(n => new ColumnInfo(table, null, n, null, 16, 0)).ToArray();
        }

        /// <summary>
        /// The position stops at Count, one past the last row, so further calls keep returning
        /// false.
        /// </summary>
        public override bool Next() {
            if (position < rows.Count) {
                position++;
            }
            return position < rows.Count;
        }

        /// <summary>
        /// The position stops at -1, before the first row.
        /// </summary>
        public override bool Previous() {
            if (position >= 0) {
                position--;
            }
            return position >= 0;
        }

        /// <summary>
        /// Any index is stored, even out of range; only the return says whether GetValue may be
        /// called.
        /// </summary>
        public override bool Absolute(int row) {
            position = row;
            return position >= 0 && position < rows.Count;
        }

        /// <summary>
        /// Parks the position past the end so Next returns false.
        /// </summary>
        public override void Close() {
            position = rows.Count;
        }

        public override ColumnInfo[] GetMetadata() {
            return columns;
        }

        public override int GetColumnCount() {
            return columns.Length;
        }

        public override int GetRowsAffected() {
            return affected;
        }

        /// <summary>
        /// Reads by column name, so a row lacking that name gives DBNull.
        /// </summary>
        public override object GetValue(int colIndex) {
            return rows[position].GetValue(columns[colIndex].GetColumnName()) ?? (object)DBNull.Value;
        }

        public override object GetValue(int colIndex, int dataType) {
            return GetValue(colIndex);
        }
    }
}
