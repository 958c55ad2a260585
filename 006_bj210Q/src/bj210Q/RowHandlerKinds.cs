using System;

namespace bj210Q {
    /// <summary>The kinds of row handler a request takes.</summary>
    static class RowHandlerKinds {
        public enum sY { Default, Custom }
    }
}
