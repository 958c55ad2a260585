/*
 * Wraps a result set and, once a row countdown runs out, replaces string values in non-key columns
 * with a fixed notice cut to the column's size.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class TrialResultSet : ResultSetBase {
        private int remainingRows;

        public TrialResultSet(IResultSet rs,
            int skip) : base(rs) {
            remainingRows = skip;
        }

        public override bool Next() {
            // Counts down on each Next until it reaches zero. Example: with skip 2, the first row
            // reads real values and masking starts from the second row; with skip 0, every row is
            // masked.
            if (remainingRows > 0) {
                remainingRows--;
            }
            var val = base.Next();
            return val;
        }

        public override Object GetValue(int i) {
            Object obj = base.GetValue(i);
            if ((remainingRows == 0) && (obj is string)) {
                {
                    var metadata = base.GetMetadata();
                    if ((metadata != null) && (i < metadata.Length)) {
                        ColumnInfo ci = metadata[i];
                        if (!ci.GetIsKey()) {
                            obj = "N/A-Trial Version";
                            // Example: a column size of 5 gives "N/A-T".
                            if (ci.GetColumnSize() < "N/A-Trial Version".Length) {
                                obj = "N/A-Trial Version".Substring(0, ci.GetColumnSize());
                            }
                        }
                    }
                }
            }
            return obj;
        }
    }
}
