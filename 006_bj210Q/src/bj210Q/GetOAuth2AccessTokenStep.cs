using System;
using System.Linq;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>GetOAuthAccessToken with OAuth 2.0; GetCloudId gives the site's cloud id for an access token.</summary>
    sealed class GetOAuth2AccessTokenStep : ActionStep {
        protected override void Run(ActionProperties props) { new JiraOAuth2ClientConfiguration().GetAccessToken(props); }

        public static string GetCloudId(OperationContext context, ValueRow settings, string accessToken) {
            var metadata = new NameValueCollection();
            // Copies the settings row by index, so its names and values must line up.
            for (int i = 0; i < settings.GetNames().Count; i++) {
                metadata.AddWithoutName(settings.GetNames()[i], settings.GetValues()[i]);
            }
            // Without a stored connection an empty one is used, which has no connection
            // properties.
            var connection = context.GetObject("connection") as SqlConnectionBase ?? new SqlConnectionBase("");
            return JiraOAuth2ClientConfiguration.GetCloudId(new ActionProperties(connection, metadata), metadata, accessToken);
        }
    }
}
