/*
 * Wraps another result set and passes everything through except values. Any boxed double or float
 * that is NaN or positive or negative infinity is returned as null. Other values, including other
 * numeric types, come back unchanged.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class NanToNullResultSet : IResultSet {
        private IResultSet inner;

        public NanToNullResultSet(IResultSet rs) {
            this.inner = rs;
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
        }

        public ColumnInfo[] GetMetadata() {
            return this.inner.GetMetadata();
        }

        public Object GetValue(int i) {
            var val = this.inner.GetValue(i);
            // Both GetValue overloads run the same check, so typed reads are covered too.
            return this.ToNullIfNotFinite(val);
        }

        public Object GetValue(int i, int j) {
            var val = this.inner.GetValue(i, j);
            return this.ToNullIfNotFinite(val);
        }

        public int GetColumnCount() {
            return this.inner.GetColumnCount();
        }

        public int GetRowsAffected() {
            return this.inner.GetRowsAffected();
        }

        public void AddNextPageWatcher(INextPageWatcher onpw) {
            this.inner.AddNextPageWatcher(onpw);
        }

        /// <summary>
        /// Only values whose runtime type is exactly double or float are tested. For example,
        /// double.PositiveInfinity gives null, while 1.5 and the string "NaN" are returned as they
        /// are.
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
