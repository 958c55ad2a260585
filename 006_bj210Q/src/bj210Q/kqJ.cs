using System;
using System.Collections.Generic;

namespace bj210Q {
    class kqJ<T> : List<T> { }
}
