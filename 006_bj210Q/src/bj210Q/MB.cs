using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A rate-limit refusal; j sets how long to wait before retrying.</summary>
    class MB : EvdeFenException {
        public int Delay;
        public MB(string message) : base("429", message) { }
        public void j(int delay) { Delay = delay; }
    }
}
