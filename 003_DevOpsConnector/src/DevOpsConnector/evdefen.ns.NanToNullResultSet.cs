namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    /// <summary>
    /// Replaces NaN and positive or negative infinity with null in double and float values.
    /// Everything else is passed through.
    /// </summary>
    internal sealed class NanToNullResultSet : IResultSet {
        private IResultSet inner;

        public NanToNullResultSet(IResultSet rs) {
            this.inner = rs;
        }

        public bool Previous() {
                var val = this.inner.Previous();
                return val;
        }

        public bool Next() {
            var val = this.inner.Next();
            return val;
        }

        public bool Absolute(int i) {
            var val = this.inner.Absolute(i);
            return val;
        }

        public void Close() {
            this.inner.Close();
        }

        public ColumnInfo[] GetMetadata() {
            var val = this.inner.GetMetadata();
            return val;
        }

        public Object GetValue(int i) {
            var val = this.inner.GetValue(i);
            var val1 = this.ToNullIfNotFinite(val);
            return val1;
        }

        public Object GetValue(int i, int j) {
            var val = this.inner.GetValue(i, j);
            var val1 = this.ToNullIfNotFinite(val);
            return val1;
        }

        public int GetColumnCount() {
            var val = this.inner.GetColumnCount();
            return val;
        }

        public int GetRowsAffected() {
            var val = this.inner.GetRowsAffected();
            return val;
        }

        public void AddNextPageWatcher(INextPageWatcher onpw) {
            this.inner.AddNextPageWatcher(onpw);
        }

        /// <summary>
        /// Only boxed double and float are checked, so decimal values and strings such as "NaN"
        /// pass through unchanged.
        /// </summary>
        private object ToNullIfNotFinite(object a) {
            if (a is double) {
                if (Double.IsInfinity((double) a) ||
                        Double.IsNaN((double) a)) {
                    return null;
                }
            } else if (a is float) {
                if (Single.IsInfinity((float) a)
                        || Single.IsNaN((float) a)) {
                    return null;
                }
            }
            return a;
        }
    }
}
