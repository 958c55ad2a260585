using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>GetOAuthAuthorizationURL with OAuth 2.0.</summary>
    sealed class GetOAuth2AuthorizationUrlStep : ActionStep {
        protected override void Run(ActionProperties props) {
            props.Set("URL", new JiraOAuth2ClientConfiguration().GetAuthorizationUrl(props));
            // The URL is set before Commit so that the commit includes it.
            props.Commit();
        }
    }
}
