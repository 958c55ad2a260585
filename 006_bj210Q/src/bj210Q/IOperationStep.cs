using System;

namespace bj210Q {
    /// <summary>An operation step that the context runs: uZ runs it, Ax names its result.</summary>
    interface IOperationStep { string Ax(); void uZ(OperationContext context); }
}
