using System;

namespace bj210Q {
    class kqn {
        private readonly object[] keys; private int index;
        public kqn(object[] keys) { this.keys = keys; }
        public bool BV() { return index < keys.Length; }
        /// <summary>
        /// Call only while BV is true; past the end this throws IndexOutOfRangeException.
        /// </summary>
        public object Bo() { return keys[index++]; }
    }
}
