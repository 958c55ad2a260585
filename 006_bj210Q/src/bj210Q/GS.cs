using System;
using EvdeFen.Sql;

namespace bj210Q {
    class GS : EvdeFenException { public GS(string message) : base("404", message) { } }
}
