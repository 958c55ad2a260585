using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// Carries the code "500" with the message as an EvdeFenException.
    /// </summary>
    class MJ : EvdeFenException { public MJ(string message) : base("500", message) { } }
}
