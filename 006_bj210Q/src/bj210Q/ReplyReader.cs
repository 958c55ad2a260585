using System;

namespace bj210Q {
    /// <summary>Reads a reply's rows.</summary>
    class ReplyReader { }
}
