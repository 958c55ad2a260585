using System;
using System.Collections.Generic;

namespace bj210Q {
    class FMq<T> : List<T> {
        /// <summary>
        /// Same as Count. QG is the plain indexer and throws when out of range.
        /// </summary>
        public int wT() { return Count; }
        public T QG(int index) { return this[index]; }
        public kqZ<T> O() { return new kqZ<T>(this); }
    }
}
