/*
 * Calls the "contextinfo" path, using ServerCallOperation's default body, error and result
 * handling.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class ContextInfoOperation : ServerCallOperation {
    protected internal override string tY() {
        string path = "contextinfo";
        return path;
    }
}
}
