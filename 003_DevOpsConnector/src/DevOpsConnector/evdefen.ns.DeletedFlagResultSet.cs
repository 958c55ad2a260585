/*
 * Wraps another result set and appends one extra column, _cdatasync_deleted, after the inner
 * columns. Navigation, counts and paging go straight to the inner set. The extra column's metadata
 * is built on the first GetMetadata call and cached until Close, and its value is the constant
 * false.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class DeletedFlagResultSet : IResultSet {
        private IResultSet inner;
        private ColumnInfo[] columns;

        public DeletedFlagResultSet(IResultSet c) {
            this.inner = c;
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
            this.columns = null;
        }

        public ColumnInfo[] GetMetadata() {
            ColumnInfo[] val;
            {
                // Built once; Close clears the cache, so a later call rebuilds it from the inner
                // metadata.
                if (this.columns == null) {
                    ColumnInfo[] innerColumns = this.inner.GetMetadata();
                    int i = innerColumns.Length;
                    ColumnInfo[] result = new ColumnInfo[i + 1];
                    for (int j = 0; j < i; j++) {
                        result[j] = innerColumns[j];
                    }
                    // The new column's ordinal equals the inner column count, so with four inner
                    // columns it sits at index 4.
                    ColumnInfo deleted = new MetaInfo(i, "", "", "",
                        "", "_cdatasync_deleted",
                        "_cdatasync_deleted", 3, 0, 0, 0, 0, false, false,
                        false, true, true, false, false, null, null, null);
                    result[i] = deleted;
                    this.columns = result;
                }
            }
            val = this.columns;
            return val;
        }

        public Object GetValue(int i) {
            Object val;
            {
                // The index equal to the inner count is the appended column and reads false. Every
                // other index is passed to the inner set.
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
                // Same rule as GetValue(int): the type code j is passed through for inner columns
                // and ignored for the flag column.
                if (i == this.inner.GetColumnCount()) {
                    val = false;
                } else {
                    val = this.inner.GetValue(i, j);
                }
            }
            return val;
        }

        public int GetColumnCount() {
            // Counts the appended column as well as the inner ones.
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
