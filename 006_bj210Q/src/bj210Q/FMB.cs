using System;

namespace bj210Q {
    /// <summary>A licence: this one grants nothing.</summary>
    class FMB {
        public static readonly FMB None = new FMB();
        private FMB() { }
        /// <summary>
        /// Always false. None is the only instance, since the constructor is private.
        /// </summary>
        public bool IsValid() { return false; }

        internal sealed class Refused : Exception {
            public Refused() : base("No licence.") { }
        }
    }
}
