using System;

namespace bj210Q {
    static class ExceptionText { public static string q(Exception ex) { return ex.Message; } }
}
