using System;

namespace EvdeFen.JIRA {
    /// <summary>
    /// Sends an action's request to JIRA with the connection's credentials: Basic from user and
    /// password, Bearer from an OAuth 2.0 access token, and the LDAP or SSO session cookies.
    /// </summary>
    class JiraClient {
        private readonly ActionProperties _props;
        private string _postData;
        private string _url;

        public JiraClient(ActionProperties props) : this(props, null) {
        }

        public JiraClient(ActionProperties props, object handler) {
            _props = props;
        }

        public void PrepareRequest(string postData, string url) {
            _postData = postData;
            _url = url;
        }

        public JiraRows ExecuteQuery(string method) {
            var resultSet = new JiraResultSet(_props);
            resultSet.Initialize(null, "/json", true);
            resultSet.Load(Send(method));
            return resultSet.GetRows();
        }

        public void ExecuteUpdate(string method) {
            Send(method);
        }

        private string Send(string method) {
            var settings = new HttpRequestSettings(_props.GetMetadataInfo());
            settings.SetUri(_url);
            string token = _props.Get("OAuthAccessToken");
            if (string.IsNullOrEmpty(_props.Get("user")) && !string.IsNullOrEmpty(token)) {
                settings.SetAuthorization("Bearer " + token);
            }
            var request = new HttpRequest(settings);
            if (_postData != null) {
                request.SetContentType("application/json");
                request.SetPostData(_postData);
            }
            return new HttpUtility().Execute(request, method);
        }
    }
}
