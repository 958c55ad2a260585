using System;

namespace bj210Q {
    interface kM { }
}
