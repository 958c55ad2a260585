using System;

namespace bj210Q {
    /// <summary>A property table: AR is its flat array, 16 strings per property.</summary>
    class Wx {
        public virtual string[] AR() { return new string[0]; }
    }
}
