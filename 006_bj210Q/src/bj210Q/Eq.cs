using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// An EvdeFenException that keeps its code and message and adds nothing else.
    /// </summary>
    class Eq : EvdeFenException { public Eq(string code, string message) : base(code, message) { } }
}
