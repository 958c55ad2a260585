using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>RefreshOAuthAccessToken with OAuth 1.0.</summary>
    sealed class RefreshOAuth1AccessTokenStep : ActionStep {
        protected override void Run(ActionProperties props) { new RefreshOAuth2AccessToken().Execute(props); }
    }
}
