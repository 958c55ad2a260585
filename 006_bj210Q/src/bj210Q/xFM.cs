using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>GetOAuthAccessToken with OAuth 1.0.</summary>
    sealed class xFM : ActionStep {
        protected override void Run(ActionProperties props) { new GetOAuth1AccessToken().Execute(props); }
    }
}
