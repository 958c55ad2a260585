using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// Carries the code "404" with the message as an EvdeFenException.
    /// </summary>
    class NotFoundException : EvdeFenException { public NotFoundException(string message) : base("404", message) { } }
}
