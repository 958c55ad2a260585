using System;

namespace bj210Q {
    /// <summary>
    /// A comma-separated list without spaces.
    /// </summary>
    static class SqlCapabilities { public const string Criteria = "select,insert,update,delete,orderby"; }
}
