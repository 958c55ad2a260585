using System;
using System.Collections;
using System.Collections.Generic;

namespace bj210Q {
    sealed class kqZ<T> : IDisposable {
        private readonly IEnumerator<T> inner;
        public kqZ(IEnumerable<T> items) { inner = items.GetEnumerator(); }
        public T Current;
        /// <summary>
        /// Once the sequence ends, Current is reset to default(T), so a stale item is never read
        /// after false.
        /// </summary>
        public bool MoveNext() { bool more = inner.MoveNext(); Current = more ? inner.Current : default(T); return more; }
        public T get_Current() { return Current; }
        public void Dispose() { inner.Dispose(); }
    }
}
