using System;

namespace bj210Q {
    static class PagingModes { public const int I = 1; }
}
