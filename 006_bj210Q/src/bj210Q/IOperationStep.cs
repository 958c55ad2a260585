using System;

namespace bj210Q {
    /// <summary>An operation step that the context runs: RunStep runs it, GetResultName names its result.</summary>
    interface IOperationStep { string GetResultName(); void RunStep(OperationContext context); }
}
