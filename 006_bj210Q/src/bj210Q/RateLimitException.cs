using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A rate-limit refusal; j sets how long to wait before retrying.</summary>
    class RateLimitException : EvdeFenException {
        public int Delay;
        public RateLimitException(string message) : base("429", message) { }
        public void j(int delay) { Delay = delay; }
    }
}
