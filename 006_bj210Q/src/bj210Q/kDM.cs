using System;

namespace bj210Q {
    /// <summary>The kinds of row handler a request takes.</summary>
    static class kDM {
        public enum sY { Default, Custom }
    }
}
