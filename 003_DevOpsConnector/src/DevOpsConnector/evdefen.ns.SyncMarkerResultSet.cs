/*
 * Wraps another result set to add sync bookkeeping columns. After the inner columns it appends
 * _cdatasync_active, _cdatasync_start and _cdatasync_end, and any inner key column is reported as
 * a plain copy without its key flag. FindKeyColumnName records the name of the first inner key
 * column. Navigation and paging pass through, and the column right after the inner ones reads
 * false.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class SyncMarkerResultSet : IResultSet {
        private IResultSet inner;
        private ColumnInfo[] columns;
        /// <summary>
        /// Set by FindKeyColumnName. It keeps its previous value, null at first, when no inner
        /// column is a key.
        /// </summary>
        public string KeyColumnName;

        public SyncMarkerResultSet(IResultSet c1) {
            this.inner = c1;
        }

        public string FindKeyColumnName() {
            ColumnInfo[] cols;
            {
                cols = this.inner.GetMetadata();
            }
            // Only the first key column is recorded; the scan stops there.
            for (int i = 0, m = cols.Length; i < m; i += 1) {
                if (cols[i].GetIsKey()) {
                    this.KeyColumnName = cols[i].GetColumnName();
                    // Cleared so that GetMetadata rebuilds its extended form with the three extra
                    // columns.
                    this.columns = null;
                    break;
                }
            }
            return this.KeyColumnName;
        }

        public bool Previous() {
            return this.inner.Previous();
        }

        public bool Next() {
            return this.inner.Next();
        }

        public bool Absolute(int i) {
            return this.inner.Absolute(i);
        }

        public void Close() {
            this.inner.Close();
            // Dropping the cached metadata means it is rebuilt from the inner set on the next
            // call.
            this.columns = null;
        }

        public ColumnInfo[] GetMetadata() {
            ColumnInfo[] val;
            {
                if (this.columns == null) {
                    ColumnInfo[] innerColumns = this.inner.GetMetadata();
                    int i = innerColumns.Length;
                    ColumnInfo[] result = new ColumnInfo[i + 3];
                    for (int j = 0; j < i; j++) {
                        // A key column is replaced by a copy that keeps only the name, data type
                        // and column size. Its ordinal is the position j, its table and schema
                        // names are empty, and every flag, including the key flag, is false.
                        if (innerColumns[j].GetIsKey()) {
                            result[j] = new MetaInfo(j, "", "", "", "",
                                innerColumns[j].GetColumnName(), innerColumns[j].GetColumnName(),
                                innerColumns[j].GetDataType(), 0, innerColumns[j].GetColumnSize(),
                                0, 0, false, false,
                            false, false, false, false, false, null, null, null);
                        } else {
                            result[j] = innerColumns[j];
                        }
                    }
                    // Example: with three inner columns, the extra columns take ordinals 3, 4 and
                    // 5.
                    ColumnInfo active = new MetaInfo(i, "", "", "", "",
                        "_cdatasync_active", "_cdatasync_active", 3, 0,
                        2, 0, 0, false, false,
                        false, true, false, false, false,
                        null, null, null);
                    // The start and end columns share type code 6 and size 20, and both are
                    // nullable.
                    ColumnInfo start = new MetaInfo(i + 1, "", "", "", "",
                        "_cdatasync_start", "_cdatasync_start", 6,
                        0, 20, 0, 0, false, false, false,
                        true, false, false, false, null,
                        null, null);
                    ColumnInfo end = new MetaInfo(i + 2, "", "", "", "",
                        "_cdatasync_end", "_cdatasync_end",
                        6, 0, 20, 0, 0, false, false, false,
                        true, false, false, false, null,
                        null, null);
                    result[i] = active;
                    result[i + 1] = start;
                    result[i + 2] = end;
                    this.columns = result;
                }
            }
            val = this.columns;
            return val;
        }

        public Object GetValue(int i) {
            Object val;
            {
                // Only the index equal to the inner count, the _cdatasync_active position, is
                // answered here with false. Other indexes go to the inner set.
                if (i == this.inner.GetColumnCount()) {
                    val = false;
                } else {
                    val = this.inner.GetValue(i);
                }
            }
            return val;
        }

        public Object GetValue(int i, int j) {
            Object val;
            {
                if (i == this.inner.GetColumnCount()) {
                    val = false;
                } else {
                    val = this.inner.GetValue(i, j);
                }
            }
            return val;
        }

        public int GetColumnCount() {
            // Counts the inner columns plus one, matching the single extra index that GetValue
            // answers itself.
            return this.inner.GetColumnCount() + 1;
        }

        public int GetRowsAffected() {
            return this.inner.GetRowsAffected();
        }

        public void AddNextPageWatcher(INextPageWatcher onpw) {
            this.inner.AddNextPageWatcher(onpw);
        }
    }
}
