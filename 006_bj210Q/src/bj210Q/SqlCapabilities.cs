using System;

namespace bj210Q {
    static class SqlCapabilities { public const string A = "select,insert,update,delete,orderby"; }
}
