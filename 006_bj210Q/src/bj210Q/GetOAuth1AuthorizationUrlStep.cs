using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>GetOAuthAuthorizationURL with OAuth 1.0.</summary>
    sealed class GetOAuth1AuthorizationUrlStep : ActionStep {
        /// <summary>
        /// A new GetWebOAuthAuthorizationUrl handles each run, so no state carries over between
        /// runs.
        /// </summary>
        protected override void Run(ActionProperties props) { new GetWebOAuthAuthorizationUrl().Execute(props); }
    }
}
