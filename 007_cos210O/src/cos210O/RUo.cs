using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class RUo : jcm {
    /// <summary>
    /// Uses the same OAuth settings as RUg.
    /// </summary>
    public override void Rq(jBV request, jPl settings) {
        RUg.E(request, settings);
    }
}
}
