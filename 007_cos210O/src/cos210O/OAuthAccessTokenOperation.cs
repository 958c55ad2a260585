/*
 * Obtains an OAuth access token and writes the access token, refresh token and expiry to the
 * context as one result row. lj builds OAuthCallSettings from the context, requests the token, and
 * replaces a plain timeout message with a longer explanation. E copies the param:* attributes and
 * sets scope, resource and a realm-suffixed value; RefreshOAuthTokenOperation reuses it.
 */
using EvdeFen.Core.SystemProcedures.Net;
using EvdeFen.Core.SystemProcedures.Net.OAuth;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class OAuthAccessTokenOperation : IOperation {
    private OperationContext context;
    private OAuthCallSettings oauth;

    public void lj(OperationContext request) {
        context = request;
        oauth = OAuthCallSettings.FK(request);
        try {
            RequestToken();
        } catch (Uz ex) {
            if (ex.H().Equals("Timeout. Please try again."))
            {
                throw new Uz("500", "Request timed out. Either there is a server issue, or you've entered wrong credentials or wrong callback url.");
            }
            throw ex;
        }
        this.J(request, oauth);
    }

    private void RequestToken() {
        bool success = true;
        oauth.tk().a("scope", context.FN("scope"));
        // The first token request runs only when Bc.EE holds for oauth.dj(). Otherwise success
        // stays true and only the final request runs.
        if (Bc.EE(oauth.dj()))
        {
            success = OAuthTokenRequests.X(oauth, context);
        }
        if (!success)
        {
            throw jPI.a("OAuthException", "Failed to retrieve OAuth token information.");
        }
        OAuthAccessTokenOperation.E(context, oauth);
        OAuthTokenRequests.X(oauth, context, true);
    }

    public static void E(OperationContext request, OAuthCallSettings settings) {
        settings.pL(Bc.Oa(request.Fe(), "param:*"));
        string siteUrl = request.FN("site_url");
        string realm = request.FN("realm");
        // For a realm R, a te() value X becomes "X@R".
        settings.i(settings.te() + "@" + realm);
        settings.tk().a("scope", request.FN("scope"));
        settings.tk().a("resource", request.FN("resource_identifier") + "/" + joP.i(siteUrl, siteUrl.IndexOf("://") + "://".Length) + "@" + realm);
    }

    public void J(OperationContext request, OAuthCallSettings settings) {
        request.Pw("OAuthAccessToken", settings.tO());
        request.Pw("OAuthRefreshToken", settings.ww());
        request.Pw("ExpiresIn", string.Concat(settings.wk()));
        request.FO();
    }
    public string eI() {
        string empty = "";
        return empty;
    }
}
}
