/*
 * Adapts the shared OAuth 2.0 client flow for Atlassian cloud. It adds the audience and consent
 * prompt to the authorization request. Once an access token exists, it resolves and stores the
 * site's cloudId before the base processing runs.
 */
using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    class JiraOAuth2ClientConfiguration : BaseOAuth2ClientConfiguration {

        public override void AddCustomParameters(ActionProperties props, OAuthSettings config) {
            var customParams = config.GetOtherParameters();
            customParams.Set("audience", "api.atlassian.com");
            customParams.Set("prompt", "consent");
        }

        public override void ProcessAccessToken(ActionProperties props, OAuthSettings config) {
            props.Set("cloudId", GetCloudId(props, props.GetMetadataInfo(), config.GetAccessToken()));
            base.ProcessAccessToken(props, config);
        }

        /// <summary>
        /// Checks the cached cloudId first, then the metadata cloudId, then the
        /// accessible-resources API. In the API result, the first row whose Url equals the metadata
        /// url exactly supplies Id. An EvdeFenException during the lookup is ignored and ends as
        /// the 401 not-found error. A value that is found is cached on props, so later calls skip
        /// the request.
        /// </summary>
        public static string GetCloudId(ActionProperties props, NameValueCollection metadataInfo, string accessToken) {
            string cloudId = StringHelper.Coalesce((string)Cache.Get(props, "cloudId"), metadataInfo.Get("cloudId"));
            if (!(String.IsNullOrEmpty(cloudId))) {
                return cloudId;
            }

            var url = metadataInfo.Get("url");
            try {
                HttpRequestSettings request = new HttpRequestSettings(metadataInfo);
                request.SetUri("https://api.atlassian.com/oauth/token/accessible-resources");
                request.SetAuthorization("Bearer " + accessToken);

                HttpRequest wr = new HttpRequest(request);
                HttpUtility httpUtility = new HttpUtility();
                var response = httpUtility.ExecuteRequest(wr);

                var resultSet = new JiraResultSet(props);
                resultSet.Initialize(null, "/json", true);
                resultSet.Load(response);
                var resultsList = resultSet.GetRows();

                using (var resultsEnumerator = resultsList.Iterate()) {
                    while (resultsEnumerator.MoveNext()) {
                        var row = resultsEnumerator.Current;
                        if (url.Equals(row.Get("Url"))) {
                            cloudId = row.Get("Id");
                            break;
                        }
                    }
                }
            } catch (EvdeFenException) { }

            if (String.IsNullOrEmpty(cloudId)) {
                throw ValidationExceptionType.ForColumn("401", "Could not find the Cloud Id for the {0} Atlassian site.", metadataInfo.Get("url"));
            }

            Cache.Put(props, "cloudId", cloudId);
            return cloudId;
        }
    }
}
