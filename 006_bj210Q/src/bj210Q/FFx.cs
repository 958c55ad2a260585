using System;

namespace bj210Q {
    static class FFx { public const int I = 1; }
}
