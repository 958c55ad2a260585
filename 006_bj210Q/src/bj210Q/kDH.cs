using System;

namespace bj210Q {
    /// <summary>Writes a downloaded reply to a local file.</summary>
    class kDH : ReplyReader {
        internal readonly string Path;
        public kDH(OperationContext context, string path) { Path = path; }
    }
}
