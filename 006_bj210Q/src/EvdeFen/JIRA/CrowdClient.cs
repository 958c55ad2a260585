using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>Crowd sign-on: not rebuilt here, so it refuses.</summary>
    class CrowdClient {
        public CrowdClient(NameValueCollection settings, ActionProperties props) {
        }

        public string GetSamlResponse(ActionProperties props) {
            throw new EvdeFenException("501", "Crowd single sign-on is not available.");
        }

        public CollectionHelper GetCookies() {
            return new CollectionHelper();
        }

        public int GetSessionTimeout() {
            return 0;
        }
    }
}
