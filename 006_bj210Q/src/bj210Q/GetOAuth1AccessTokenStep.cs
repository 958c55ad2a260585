using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>GetOAuthAccessToken with OAuth 1.0.</summary>
    sealed class GetOAuth1AccessTokenStep : ActionStep {
        /// <summary>
        /// A new GetOAuth1AccessToken handles each run, so no state carries over between runs.
        /// </summary>
        protected override void Run(ActionProperties props) { new GetOAuth1AccessToken().Execute(props); }
    }
}
