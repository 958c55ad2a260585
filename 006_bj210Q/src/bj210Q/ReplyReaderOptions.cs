using System;

namespace bj210Q {
    /// <summary>Options of a reply reader: s the reader kind, l the name separator, a the format, X the request.</summary>
    class ReplyReaderOptions {
        internal char Separator = '_';
        public void s(int kind) { }
        public void l(char separator) { Separator = separator; }
        public void a(string format) { }
        public void X(RestRequestStep request) { }
    }
}
