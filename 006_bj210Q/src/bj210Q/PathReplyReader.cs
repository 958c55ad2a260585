using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>A reply reader with its repeat paths (N) and the step it reports to.</summary>
    class PathReplyReader : ReplyReader {
        public readonly List<string> N = new List<string>();
        public readonly ReplyReaderOptions F = new ReplyReaderOptions();
        public PathReplyReader(OperationContext context, bool single) { }
        public void SQ(object owner) { }
        public void BJ() { }
    }
}
