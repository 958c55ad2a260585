using System;

namespace bj210Q {
    class xAY { }
}
