using System;

namespace bj210Q {
    static class kSM { public static string q(Exception ex) { return ex.Message; } }
}
