using System;

namespace bj210Q {
    /// <summary>Writes a downloaded reply to a local file.</summary>
    class FileReplyReader : ReplyReader {
        internal readonly string Path;
        public FileReplyReader(OperationContext context, string path) { Path = path; }
    }
}
