/*
 * Wraps a result set as a forward-only stream filtered by an ISyncFilter. Next reads each inner
 * row into a shared buffer and hands it to TransformRows. It then emits the row unchanged, skips
 * it, or emits a list of replacement rows one per call. GetValue reads the current emitted row.
 * GetMetadata runs TransformColumns once and caches the result.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;



    internal sealed class TransformingResultSet : IResultSet {
        private SqlParser parser;
        private ISyncFilter transformer;
        private IResultSet inner;
        private ColumnInfo[] columns;
        private TransformRow[] pendingRows;
        private TransformEventArgs eventArgs;
        /// <summary>
        /// One buffer is reused for every inner row, so Row.Values is overwritten on each Next. A
        /// filter that keeps a row's values across calls must copy them.
        /// </summary>
        private object[] rowValues;
        /// <summary>
        /// Position within pendingRows; it is 0 before any expansion.
        /// </summary>
        private int pendingIndex;
        private TransformRow currentRow;

        public TransformingResultSet(ISyncFilter rt, SqlParser sp, IResultSet rs) {
            this.parser = sp;
            this.transformer = rt;
            this.inner = rs;
            // The arguments object is reused for the whole stream. Its Row is created on the first
            // inner row and refilled afterwards.
            this.eventArgs = new TransformEventArgs(this.parser, this.inner.GetMetadata());  {
                this.rowValues = new Object[this.inner.GetMetadata().Length];
                return;
            }
        }

        public bool Previous() {
            // Forward-only: moving back or to an absolute row reports false.
            return false;
        }

        public bool Next() {
            this.currentRow = null;
            {
                // Replacement rows left over from the last inner row are returned before another
                // inner row is read.
                if (this.pendingRows != null) {
                    if (++this.pendingIndex < this.pendingRows.Length) {
                        this.currentRow = this.pendingRows[this.pendingIndex];
                        return true;
                    } else {
                        this.pendingRows = null;
                        this.pendingIndex = -1;
                    }
                }
            }
            while (this.inner.Next()) {
                {
                    if (this.eventArgs.Row == null) {
                        this.eventArgs.Row = new TransformRow(this.GetRowData());
                    } else {
                        this.eventArgs.Row.Values = this.GetRowData();
                    }
                }
                {
                    this.transformer.TransformRows(this.eventArgs);
                }
                if (this.eventArgs.TransformedRows == null) {
                    // A null TransformedRows means the filter kept the row as it is.
                    this.currentRow = this.eventArgs.Row;
                    return true;
                } else if (this.eventArgs.TransformedRows.Length == 0) {
                    // A dropped row moves straight on to the next inner row.
                    continue;
                } else {
                    // Example: a filter that returns three rows makes this call emit the first,
                    // and the next two calls emit the others.
                    this.pendingRows = this.eventArgs.TransformedRows;
                    this.pendingIndex = 0;
                    this.currentRow = this.pendingRows[0];
                    return true;
                }
            }
            return false;
        }

        public bool Absolute(int o) {
            return false;
        }

        public void Close() {
            this.inner.Close();
        }

        public ColumnInfo[] GetMetadata() {
            ColumnInfo[] val;
            {
                if (this.columns == null) {
                    this.transformer.TransformColumns(this.eventArgs);
                    // A filter that leaves TransformedColumns null keeps the inner metadata.
                    this.columns = this.eventArgs.TransformedColumns == null ? this.inner.GetMetadata() : this.eventArgs.TransformedColumns;
                }
            }
            val = this.columns;
            return val;
        }

        public Object GetValue(int i) {
            // Valid only after Next returned true. The overload taking a type code reads the same
            // value.
            return this.currentRow.Values[i];
        }

        public Object GetValue(int i, int j) {
            return this.currentRow.Values[i];
        }

        public int GetColumnCount() {
            try {
                // Any failure while building the metadata is reported as zero columns.
                return this.GetMetadata().Length;
            } catch (Exception) {
                return 0;
            }
        }

        public int GetRowsAffected() {
            return this.inner.GetRowsAffected();
        }

        /// <summary>
        /// Paging watchers are not passed on to the inner set.
        /// </summary>
        public void AddNextPageWatcher(INextPageWatcher o) {
        }

        private object[] GetRowData() {
            for (int i = 0, num2 = this.rowValues.Length; i < num2; i += 1) {
                this.rowValues[i] = this.inner.GetValue(i);
            }
            return this.rowValues;
        }
    }
}
