/*
 * Runs two sync filters in sequence, so the second works on the first's output. For columns, each
 * filter gets fresh arguments built from the previous result, and the last non-null
 * TransformedColumns becomes the chain's result. For rows, both filters share the caller's
 * arguments object.
 */
namespace DevOpsConnector {
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class TransformerChain : ISyncFilter {
        private ItemList<ISyncFilter> filters;

        public TransformerChain(ISyncFilter rt1, ISyncFilter rt2) {
            this.filters = new ItemList<ISyncFilter>();
            this.filters.Add(rt1);
            this.filters.Add(rt2);
        }

        public void TransformColumns(TransformEventArgs args) {
            if (this.filters == null) return;
            ColumnInfo[] transformed = null;
            // Columns move forward only when a filter sets TransformedColumns; otherwise the next
            // filter sees the same input. Example: if the first leaves it null and the second sets
            // it, the second's array is returned.
            TransformEventArgs current = new TransformEventArgs(args.Query, args.Columns);
            using (ItemEnumerator<ISyncFilter> it = this.filters.GetIterator()) {
                while (it.MoveNext()) {
                    ISyncFilter rt = it.Current;
                    rt.TransformColumns(current);
                    if (current.TransformedColumns != null) {
                        transformed = current.TransformedColumns;
                        current = new TransformEventArgs(args.Query, transformed);
                    } else {
                        current = new TransformEventArgs(args.Query, current.Columns);
                    }
                }
            }
            // Stays null when neither filter transformed anything, which makes
            // TransformingResultSet fall back to the inner metadata.
            args.TransformedColumns = transformed;
        }

        public void TransformRows(TransformEventArgs args) {
            if (this.filters == null) return;
            using (ItemEnumerator<ISyncFilter> it = this.filters.GetIterator()) {
                while (it.MoveNext()) {
                    // Each filter sees whatever the previous one wrote into args, such as
                    // TransformedRows.
                    it.Current.TransformRows(args);
                }
            }
        }
    }
}
