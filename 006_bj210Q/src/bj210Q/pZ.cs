using System;

namespace bj210Q {
    static class pZ { public const string A = "select,insert,update,delete,orderby"; }
}
