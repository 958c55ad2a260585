using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>RefreshOAuthAccessToken with OAuth 2.0.</summary>
    sealed class RefreshOAuth2AccessTokenStep : ActionStep {
        /// <summary>
        /// The refresh is left to JiraOAuth2ClientConfiguration with the step's properties.
        /// </summary>
        protected override void Run(ActionProperties props) { new JiraOAuth2ClientConfiguration().RefreshAccessToken(props); }
    }
}
