/*
 * Base for result-set wrappers. Every member forwards to the wrapped set when one was supplied and
 * otherwise returns a fixed default, so subclasses override only the calls they change. Without an
 * inner set, movement reports false, metadata and values are null, the column count is 0, and rows
 * affected and GetRow are -1. Close and AddNextPageWatcher then do nothing.
 */
namespace EvdeFen.Sql {
    using System;



    public abstract class ResultSetBase : IResultSet {
        /// <summary>
        /// Null when the parameterless constructor was used; every member checks for that before
        /// forwarding.
        /// </summary>
        protected IResultSet _innerRS;

        protected ResultSetBase(IResultSet rs) {
            this._innerRS = rs;
        }

        protected ResultSetBase() {
        }

        public IResultSet GetInnerRS() {
            var val = this._innerRS;
            return val;
        }

        /// <summary>
        /// Always -1 here; this call is not forwarded to the inner set.
        /// </summary>
        public virtual int GetRow() {
            var val = -1;
            return val;
        }

        public virtual bool Previous() {
            {
                if (this._innerRS != null) {
                    return this._innerRS.Previous();
                }
            }
            var val = false;
            return val;
        }

        public virtual bool Next() {
            {
                if (this._innerRS != null) {
                    return this._innerRS.Next();
                }
            }
            var val = false;
            return val;
        }

        public virtual bool Absolute(int row) {
            {
                if (this._innerRS != null) {
                    return this._innerRS.Absolute(row);
                }
            }
            var val = false;
            return val;
        }

        public virtual void Close() {
            {
                if (this._innerRS != null) {
                    this._innerRS.Close();
                }
            }
        }

        public virtual ColumnInfo[] GetMetadata() {
            {
                if (this._innerRS != null) {
                    return this._innerRS.GetMetadata();
                }
            }
            return null;
        }

        public virtual Object GetValue(int colIndex) {
            {
                if (this._innerRS != null) {
                    return this._innerRS.GetValue(colIndex);
                }
            }
            return null;
        }

        public virtual Object GetValue(int colIndex,
                int dataType) {
            {
                if (this._innerRS != null) {
                    return this._innerRS.GetValue(colIndex,
                        dataType);
                }
            }
            return null;
        }

        public virtual int GetColumnCount() {
            {
                if (this._innerRS != null) {
                    return this._innerRS.GetColumnCount();
                }
            }
            return 0;
        }

        public virtual int GetRowsAffected() {
            {
                if (this._innerRS != null) {
                    return this._innerRS.GetRowsAffected();
                }
            }
            // Without an inner set this returns -1, unlike the 0 returned by GetColumnCount.
            return -1;
        }

        public virtual void AddNextPageWatcher(
                INextPageWatcher watcher) {
            {
                if (this._innerRS != null) {
                    this._innerRS.AddNextPageWatcher(watcher);
                }
            }
        }
    }

}
