using System;

namespace bj210Q {
    static class kn { public const int T = 0; }
}
