using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class RefreshOAuthTokenOperation : RefreshTokenOperationBase {
    /// <summary>
    /// Uses the same OAuth settings as OAuthAccessTokenOperation.
    /// </summary>
    public override void Rq(OperationContext request, OAuthCallSettings settings) {
        OAuthAccessTokenOperation.E(request, settings);
    }
}
}
