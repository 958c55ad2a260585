/*
 * Carries no state or behavior, only a public parameterless constructor.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class RUR {
    public RUR() {
    }
}
}
